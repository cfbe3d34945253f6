using System;
using HttpServer;

namespace HttpPages.Handlers
{
    /// <summary>
    /// Basic rest api endpoint url registering
    /// </summary>
    public class PageBase
    {
        private HttpServerPlugin httpServer;
        /// <summary>
        /// gets filename without extension
        /// </summary>
        protected string GetFilenameWithoutExtension(string filename)
        {
            // The last dot is the split point, so "a.tar.gz" gives "a.tar"; a leading-dot name
            // ".cfg" gives an empty string.
            int dotIndex = filename.LastIndexOf('.');
            if (dotIndex < 0)
            {
                return filename;
            }
            return filename.Substring(0, dotIndex);
        }
        /// <summary>
        /// gets filename extension
        /// </summary>
        protected string GetFilenameExtension(string filename)
        {
            // A name ending in a dot, such as "file.", yields an empty extension.
            int dotIndex = filename.LastIndexOf('.');
            if (dotIndex < 0)
            {
                return string.Empty;
            }
            return filename.Substring(dotIndex + 1);
        }
        /// <summary>
        /// splits filename into filename without extension and extension
        /// </summary>
        /// <param name="filename">filename string as input</param>
        /// <param name="filenameWithoutExtension">filename without extension</param>
        /// <param name="extension">extension</param>
        /// <returns>true if split was possible</returns>
        protected bool TrySplitFilename(string filename, out string filenameWithoutExtension, out string extension)
        {
            // Returns false only when there is no dot; a trailing dot still returns true with an
            // empty extension.
            int dotIndex = filename.LastIndexOf('.');
            if (dotIndex < 0)
            {
                filenameWithoutExtension = filename;
                extension = string.Empty;
                return false;
            }
            filenameWithoutExtension = filename.Substring(0, dotIndex);
            extension = filename.Substring(dotIndex + 1);
            return true;
        }

        protected HttpServerPlugin GetHttpServer()
        {
            // The instance is fetched lazily and cached; this is not guarded against concurrent
            // first calls.
            if (httpServer == null)
            {
                httpServer = HttpServerPlugin.GetInstance();
            }
            return httpServer;
        }
    }
}
