/*
 * Serves files from a local directory for requests under a URI prefix. The constructor fixes both
 * roots, and Register hooks BosMonHttpRequestEventHandlerAsync into the module handler under that
 * prefix. Each request passes through a filename check, the optional allow-list, URL-to-path
 * mapping and a containment check. It then prefers a precompressed ".gz" sibling when the client
 * accepts gzip, and streams the chosen file in 256 KiB chunks.
 */
using BosMon;
using BosMon.Utils;
using HttpServer;
using HttpServer.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace HttpPages.Handlers
{
    public class FilesystemHandler
    {
        /// <summary>
        /// When null, every file name is allowed; otherwise RequestPath must match an entry
        /// exactly.
        /// </summary>
        private string[] _AllowedFiles;

        public string[] AllowedFiles
        {
            get => this._AllowedFiles;
            set => this._AllowedFiles = value;
        }

        private bool IsRegistered;
        private string LocalPath;
        private string UriPath;

        public FilesystemHandler(string localPath, string uriPath)
        {
            LocalPath = localPath;
            // Appending a trailing slash lets CreateLocalPath add segments directly after the
            // root.
            if (!LocalPath.EndsWith("/"))
                LocalPath += "/";

            UriPath = uriPath;
            if (!UriPath.EndsWith("/"))
            {
                if (!(UriPath.EndsWith("/")))
                    UriPath += "/";
                UriPath += "/";
            }
        }

        public virtual void Register(IHttpModuleHandler handler)
        {
            // IsRegistered makes repeated Register or Unregister calls no-ops, so a prefix is
            // added or removed at most once.
            if (!IsRegistered)
            {
                handler.Add(UriPath, BosMonHttpRequestEventHandlerAsync);
                IsRegistered = true;
            }
        }

        public virtual void Unregister(IHttpModuleHandler handler)
        {
            if (IsRegistered)
            {
                handler.Remove(UriPath);
                IsRegistered = false;
            }
        }

        protected string CreateLocalPath(IBosMonHttpListenerContext context)
        {
            var localPath = LocalPath;
            var parts = UriPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int index = 0;
            // Starts at segment 1, skipping the leading "/" segment; each segment is unescaped and
            // lowercased before use.
            while (++index < context.Request.Url.Segments.Length)
            {
                var seg = Uri.UnescapeDataString(context.Request.Url.Segments[index]).ToLowerInvariant();
                // Segments that repeat the URI prefix are dropped. With UriPath "/files/" and URL
                // "/files/a/b.txt", "files/" is skipped and the result is LocalPath + "a/b.txt".
                if (parts.Length >= index && seg.Equals(parts[index - 1] + "/"))
                    continue;
                if (!localPath.EndsWith("/"))
                    localPath += "/";
                if (seg.EndsWith("/"))
                    localPath += seg.Substring(0, seg.Length - 1);
                else
                    localPath += seg.Substring(0, seg.Length);
            }
            return localPath;
        }

        private bool IsWithinLocalPath(string path)
        {
            try
            {
                // The base gets exactly one trailing separator, so a sibling such as "root2" does
                // not pass as inside "root". Resolving full paths also catches ".." segments.
                var basePath = Path.GetFullPath(LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                    + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any path that cannot be resolved counts as outside the root and gets Forbidden.
                return false;
            }
        }

        private void SetContentType(Unosquare.Net.HttpListenerResponse Response, string path, string contentTypeHint)
        {
            var ext = Path.GetExtension(path);
            string ctype;

            // The extension comes from the uncompressed path, so a ".gz" variant still gets the
            // original file's type.
            if (HttpServer.ContentTypes.MimeTypes.TryGetValue(ext, out ctype))
            {
                Response.ContentType = ctype;
                return;
            }
            Response.ContentType = "application/octet-stream";
        }

        private static async Task CopyToAsync(Unosquare.Net.HttpListenerResponse Response, Stream source, long length, CancellationToken ct)
        {
            var buffer = new byte[1024 * 256];
            int c, byteLeft = 0, count = 1024 * 256;

            while (true)
            {
                // Limits the last read to the bytes still expected. For a 300000-byte file this
                // reads 262144, then 37856, then a zero-length read that returns 0 and ends the
                // loop.
                if (byteLeft + 1024 * 256 > length)
                    count = (int)(length - byteLeft);
                c = await source.ReadAsync(buffer, 0, count, ct).ConfigureAwait(false);
                if (c == 0)
                    break;
                byteLeft += c;
                await Response.OutputStream.WriteAsync(buffer, 0, c, ct).ConfigureAwait(false);
            }
        }

        public async Task<HttpStatusCode?> BosMonHttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            if (!context.Request.Url.IsFileName())
                return HttpStatusCode.BadRequest;

            var allowedFiles = AllowedFiles;
            if (allowedFiles != null && Array.IndexOf(allowedFiles, context.RequestPath) < 0)
                return HttpStatusCode.Forbidden;

            var localPath = CreateLocalPath(context);
            if (!IsWithinLocalPath(localPath))
                return HttpStatusCode.Forbidden;
            var ext = context.RequestFilenameExtension;
            FileStream stream = null;
            // The ".gz" file is sent only when the header mentions gzip and the sibling exists;
            // otherwise the plain file is sent or NotFound is returned.
            if (context.RequestHeader("Accept-Encoding").NotNull().Contains("gzip")
                    && File.Exists(localPath + ".gz"))
            {
                context.Response.AddHeader("Content-Encoding", "gzip");
                stream = new FileStream(localPath + ".gz", FileMode.Open, FileAccess.Read, FileShare.Read);
                // The length is taken from the file actually opened, which may be the compressed
                // one.
                context.Response.ContentLength64 = stream.Length;
            }
            else if (File.Exists(localPath))
            {
                stream = new FileStream(localPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                context.Response.ContentLength64 = stream.Length;
            }
            else
                return HttpStatusCode.NotFound;

            using (stream)
            {
                SetContentType(context.Response, localPath, null);
                await CopyToAsync(context.Response, stream, stream.Length, ct).ConfigureAwait(false);
                stream = null;
            }
            return HttpStatusCode.OK;
        }
    }
}
