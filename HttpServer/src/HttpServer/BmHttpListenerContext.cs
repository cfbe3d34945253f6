/*
 * Wraps one listener request and response so handlers can read the decoded path, query string,
 * form data and content type, and write a reply. The constructor normalizes the request path once,
 * and the form data and content type are parsed lazily and cached on first read. Respond overloads
 * that take no status send 200 "OK" and pass everything on to the six- or seven-argument methods,
 * which set status, content type, length, cookies and headers before writing the body. The async
 * writers skip that header setup once headers have gone out, so later calls only append body
 * bytes. The chunked writers switch on chunked framing first so that no length is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net.Mime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using BosMon.UserManagement;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Net;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace HttpServer
{
    /// <summary>
    /// Thin adapter over the listener context; every request and response member reads through the
    /// wrapped context stored by the constructor.
    /// </summary>
    public class BmHttpListenerContext : IBosMonHttpListenerContext
    {
        /// <summary>
        /// The wrapped context, assigned once in the constructor; members use the null-forgiving
        /// operator on the assumption that it is set.
        /// </summary>
        private HttpListenerContext? parent;
        /// <summary>
        /// Cache for the parsed form body; null means not loaded yet, so if the parse itself
        /// returns null the next read asks again.
        /// </summary>
        private Dictionary<string, object>? _formData;
        /// <summary>
        /// Cache for the parsed Content-Type header, built on first read of RequestContentType.
        /// </summary>
        private ContentType? _contentType;
        private NameValueCollection? _queryString;
        private string? _requestPath;
        private IAccountSettings? _account;

        public BmHttpListenerContext(HttpListenerContext parent)
        {
            this.parent = parent;
            // Lower-cases and then URL-decodes the absolute path, so "/Docs/My%20File.HTM" becomes
            // "/docs/my file.htm"; all later path and filename members work on this form.
            this.RequestPath = HttpUtility.UrlDecode(parent.Request.Url.AbsolutePath.ToLowerInvariant());
            // A directory request gets a default document: "/" becomes "/index.htm" and "/docs/"
            // becomes "/docs/index.htm".
            if (this.RequestPath.EndsWith("/")) this.RequestPath += "index.htm";
            // Request reads through parent, so this must run after parent is assigned above.
            this.QueryString = this.Request.QueryString;
        }

        /// <summary>
        /// Gets the HTTP Listener Context.
        /// </summary>
        public HttpListenerContext Context => this.parent!;

        /// <summary>
        /// Gets the query string data.
        /// </summary>
        /// <value>
        /// The query string.
        /// </value>
        public NameValueCollection QueryString
        {
            get => this._queryString!;
            protected set => this._queryString = value;
        }

        /// <summary>
        /// Gets the requested path.
        /// </summary>
        /// <value>
        /// The request path.
        /// </value>
        public string RequestPath
        {
            get => this._requestPath!;
            protected set => this._requestPath = value;
        }

        /// <summary>
        /// Gets the requested directory.
        /// </summary>
        /// <value>
        /// The request directory.
        /// </value>
        public string RequestDirectory => Path.GetDirectoryName(this.RequestPath)!;

        /// <summary>
        /// Gets the filename of the requested resource.
        /// </summary>
        /// <value>
        /// The name of the request file.
        /// </value>
        public string RequestFilename
        {
            get
            {
                // Because the constructor appends index.htm to trailing slashes, an empty name
                // only arises when a subclass sets RequestPath through the protected setter.
                var fileName = Path.GetFileName(this.RequestPath);
                if (string.IsNullOrEmpty(fileName))
                    return "index.htm";
                // A name without a dot counts as a file only three or more segments deep:
                // "/api/status" splits into 3 parts and yields empty, "/api/v1/status" splits into
                // 4 and yields "status", and "/app.js" yields "app.js".
                return fileName.IndexOf('.') < 0 && this.RequestPath.Split('/').Length < 4
                    ? string.Empty
                    : fileName;
            }
        }

        /// <summary>
        /// Gets filename extension of the file being requested from the server.
        /// </summary>
        public string RequestFilenameExtension => Path.GetExtension(this.RequestPath)!;

        /// <summary>
        /// Returns the requested headers.
        /// </summary>
        public string RequestHeader(string headerName)
            => this.parent!.Request.Headers[headerName];

        /// <summary>
        /// Gets the request body.
        /// </summary>
        /// <returns></returns>
        public string RequestBody()
            => this.parent!.RequestBody();

        /// <summary>
        /// Gets the form data value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public string? RequestFormDataValue(string key)
        {
            // Form entries hold either a single string or a list of strings; for a list only the
            // first value is returned, and entries of any other type give null.
            if (this.RequestFormDataDictionary != null && this.RequestFormDataDictionary.TryGetValue(key, out var data))
            {
                var value = data as string;
                if (value != null)
                    return value;

                var lstValues = data as List<string>;
                if (lstValues != null)
                    return lstValues[0];
            }

            return null;
        }

        public Dictionary<string, object>? RequestFormDataDictionary
        {
            get
            {
                // Parses the body only on first access, then reuses the same dictionary for every
                // later key lookup.
                if (this._formData == null)
                    this._formData = this.parent!.RequestFormDataDictionary();
                return this._formData;
            }
        }

        public ContentType? RequestContentType
        {
            get
            {
                // A missing header yields a default ContentType (application/octet-stream); a
                // malformed header makes the ContentType constructor throw.
                if (this._contentType == null)
                {
                    if (string.IsNullOrEmpty(this.parent!.Request.ContentType))
                        this._contentType = new ContentType();
                    else
                        this._contentType = new ContentType(this.parent.Request.ContentType);
                }

                return this._contentType;
            }
        }

        /// <summary>
        /// Gets the request verb.
        /// </summary>
        public HttpVerbs RequestVerb
        {
            get
            {
                // Case-insensitive parse of the method name; an unknown method leaves verb at the
                // enum's default value instead of raising an error.
                Enum.TryParse(Request.HttpMethod, true, out HttpVerbs verb);
                return verb;
            }
        }

        public async Task WaitForCloseAsync(CancellationToken ct)
        {
            // One-byte buffer: incoming data is read and discarded until the stream reports end of
            // input.
            var b = new byte[1];
            // Completes only when a read returns 0, meaning the peer has closed, or when the token
            // cancels the pending read.
            while (await this.Context.GetStream().ReadAsync(b, 0, 1, ct) > 0)
            {
            }
        }

        /// <summary>
        /// Plain storage with no lookup; callers set the account and later read it back.
        /// </summary>
        public IAccountSettings? Account
        {
            get => this._account;
            set => this._account = value;
        }

        public HttpListenerRequest Request => this.parent!.Request;
        public HttpListenerResponse Response => this.parent!.Response;
        /// <summary>
        /// The description serves as both status text and plain-text body, so Respond(404, "Not
        /// Found") sends the body "Not Found".
        /// </summary>
        public void Respond(int code, string description) => this.Respond(code, description, description, "text/plain", null!, null!);

        /// <summary>
        /// Unlike the synchronous form, this sends an empty body and an empty content type.
        /// </summary>
        public async Task RespondAsync(int code, string description, CancellationToken ct)
            => await this.RespondAsync(code, description, string.Empty, string.Empty, null!, null!, ct).ConfigureAwait(false);

        /// <summary>
        /// HttpStatusCode.OK.ToString() yields "OK" as the status description.
        /// </summary>
        public void Respond(string content, string contentType) => this.Respond((int)HttpStatusCode.OK, HttpStatusCode.OK.ToString(), content, contentType, null!, null!);

        public async Task RespondAsync(string content, string contentType, CancellationToken ct)
            => await this.RespondAsync((int)HttpStatusCode.OK, HttpStatusCode.OK.ToString(), content, contentType, null!, null!, ct).ConfigureAwait(false);

        /// <summary>
        /// Same as the plain async form, but the body is sent with chunked framing and no
        /// Content-Length.
        /// </summary>
        public async Task RespondChunkedAsync(string content, string contentType, CancellationToken ct)
            => await this.RespondChunkedAsync((int)HttpStatusCode.OK, HttpStatusCode.OK.ToString(), content, contentType, null!, null!, ct).ConfigureAwait(false);

        public void Respond(byte[] content, string contentType) => this.Respond((int)HttpStatusCode.OK, HttpStatusCode.OK.ToString(), content, contentType, null!, null!);

        public async Task RespondAsync(byte[] content, string contentType, CancellationToken ct)
            => await this.RespondAsync(
                    (int)HttpStatusCode.OK,
                    HttpStatusCode.OK.ToString(),
                    content,
                    contentType,
                    null!,
                    null!,
                    ct)
                .ConfigureAwait(false);

        public async Task RespondChunkedAsync(byte[] content, string contentType, CancellationToken ct)
            => await this.RespondChunkedAsync(
                    (int)HttpStatusCode.OK,
                    HttpStatusCode.OK.ToString(),
                    content,
                    contentType,
                    null!,
                    null!,
                    ct)
                .ConfigureAwait(false);

        /// <summary>
        /// Overload for sending extra cookies and headers with a 200 text reply.
        /// </summary>
        public void Respond(string content, string contentType, ICollection cookie, NameValueCollection headers) => this.Respond(
            (int)HttpStatusCode.OK,
            HttpStatusCode.OK.ToString(),
            content,
            contentType,
            cookie,
            headers);

        public async Task RespondAsync(string content, string contentType, ICollection cookie, NameValueCollection headers, CancellationToken ct)
            => await this.RespondAsync(
                    (int)HttpStatusCode.OK,
                    HttpStatusCode.OK.ToString(),
                    content,
                    contentType,
                    cookie,
                    headers,
                    ct)
                .ConfigureAwait(false);

        public void Respond(byte[] content, string contentType, ICollection cookie, NameValueCollection headers) => this.Respond(
            (int)HttpStatusCode.OK,
            HttpStatusCode.OK.ToString(),
            content,
            contentType,
            cookie,
            headers);

        public async Task RespondAsync(byte[] content, string contentType, ICollection cookie, NameValueCollection headers, CancellationToken ct)
            => await this.RespondAsync(
                    (int)HttpStatusCode.OK,
                    HttpStatusCode.OK.ToString(),
                    content,
                    contentType,
                    cookie,
                    headers,
                    ct)
                .ConfigureAwait(false);

        /// <summary>
        /// Responds to the client with a string content and parameters.
        /// </summary>
        /// <param name="statusCode">The HTTP status code.</param>
        /// <param name="statusDescription">The HTTP status description which will appear on the first line of the response.</param>
        /// <param name="content">The content of the response.</param>
        /// <param name="contentType">The type of the content.</param>
        /// <param name="headers">The headers.</param>
        public void Respond(
            int statusCode,
            string statusDescription,
            string content,
            string contentType,
            ICollection cookie,
            NameValueCollection headers)
        {
            // Content-Length is the UTF-8 byte count rather than the character count: "ü" counts
            // as 2.
            var buffer = Encoding.UTF8.GetBytes(content);

            // Sets status and headers unconditionally, so it must be called before anything else
            // has been written to the response.
            this.parent!.Response.StatusCode = statusCode;
            this.parent.Response.StatusDescription = statusDescription;
            this.parent.Response.ContentType = contentType;
            this.parent.Response.ContentLength64 = buffer.Length;
            // The cookies and headers go out with the response headers.
            if (cookie != null)
                foreach (System.Net.Cookie c in cookie) this.parent.Response.SetCookie(c);
            // Merges the given collection into the headers already on the response.
            if (headers != null)
                this.parent.Response.Headers.Add(headers);
            this.parent.Response.OutputStream.Write(buffer, 0, buffer.Length);
        }

        public async Task RespondAsync(
            int statusCode,
            string statusDescription,
            string content,
            string contentType,
            ICollection cookie,
            NameValueCollection headers,
            CancellationToken ct)
        {
            var buffer = Encoding.UTF8.GetBytes(content);
            // Once headers are out, status, type, length, cookies and headers are left alone and
            // only the body below is written, so a second call appends to the first.
            if (!this.parent!.Response.HeadersSent)
            {
                this.parent.Response.StatusCode = statusCode;
                this.parent.Response.StatusDescription = statusDescription;
                this.parent.Response.ContentType = contentType;
                // In chunked mode the length stays unset because chunked framing carries no total
                // size.
                if (!this.parent.Response.SendChunked)
                    this.parent.Response.ContentLength64 = buffer.Length;
                if (cookie != null)
                    foreach (System.Net.Cookie c in cookie) this.parent.Response.SetCookie(c);
                if (headers != null)
                    this.parent.Response.Headers.Add(headers);
            }

            // Runs whether or not headers were already sent, which lets repeated calls stream
            // parts of the body.
            await this.parent.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false);
        }

        public async Task RespondChunkedAsync(
            int statusCode,
            string statusDescription,
            string content,
            string contentType,
            ICollection cookies,
            NameValueCollection headers,
            CancellationToken ct)
        {
            // Chunked mode must be set before the shared path writes, since it decides how the
            // body is framed. The shared path then leaves ContentLength64 unset.
            if (!this.parent!.Response.HeadersSent)
                this.parent.Response.SendChunked = true;
            // The shared path sees SendChunked already true and so skips ContentLength64.
            await this.RespondAsync(statusCode, statusDescription, content, contentType, cookies, headers, ct).ConfigureAwait(false);
        }

        public void Respond(
            int statusCode,
            string statusDescription,
            byte[] buf,
            string contentType,
            ICollection cookie,
            NameValueCollection headers)
        {
            // Same steps as the string overload, minus the encoding, since the caller supplies the
            // bytes.
            this.Response.StatusCode = statusCode;
            this.Response.StatusDescription = statusDescription;
            this.parent!.Response.ContentType = contentType;
            this.parent.Response.ContentLength64 = buf.Length;
            if (cookie != null)
                foreach (System.Net.Cookie c in cookie) this.parent.Response.SetCookie(c);
            if (headers != null)
                this.parent.Response.Headers.Add(headers);
            this.parent.Response.OutputStream.Write(buf, 0, buf.Length);
        }

        public async Task RespondAsync(
            int statusCode,
            string statusDescription,
            byte[] buf,
            string contentType,
            ICollection cookie,
            NameValueCollection headers,
            CancellationToken ct)
        {
            // Same header guard as the string version: a second call only appends bytes.
            if (!this.parent!.Response.HeadersSent)
            {
                this.parent.Response.StatusCode = statusCode;
                this.parent.Response.StatusDescription = statusDescription;
                this.parent.Response.ContentType = contentType;
                if (!this.parent.Response.SendChunked)
                    this.parent.Response.ContentLength64 = buf.Length;
                if (cookie != null)
                    foreach (System.Net.Cookie c in cookie) this.parent.Response.SetCookie(c);
                if (headers != null)
                    this.parent.Response.Headers.Add(headers);
            }

            await this.parent.Response.OutputStream.WriteAsync(buf, 0, buf.Length, ct).ConfigureAwait(false);
        }

        public async Task RespondChunkedAsync(
            int statusCode,
            string statusDescription,
            byte[] content,
            string contentType,
            ICollection cookies,
            NameValueCollection headers,
            CancellationToken ct)
        {
            // Must precede the shared call so that it leaves ContentLength64 unset.
            if (!this.parent!.Response.HeadersSent)
                this.parent.Response.SendChunked = true;

            await this.RespondAsync(
                statusCode,
                statusDescription,
                content,
                contentType,
                cookies,
                headers,
                ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Responds with an internal server error message.
        /// </summary>
        public void RespondWithInternalServerError()
            => this.Respond(
                (int)HttpStatusCode.InternalServerError,
                HttpStatusCode.InternalServerError.ToString(),
                "500 - Internal Server Error",
                "text/plain",
                null!,
                null!);

        /// <summary>
        /// Responds the with bad request.
        /// </summary>
        public async Task RespondWithBadRequestAsync(CancellationToken ct)
            => await this.RespondAsync(
                    (int)HttpStatusCode.BadRequest,
                    HttpStatusCode.BadRequest.ToString(),
                    "400 - Bad Request",
                    "text/plain",
                    null!,
                    null!,
                    ct)
                .ConfigureAwait(false);

        /// <summary>
        /// Sends 403 with a fixed plain-text body.
        /// </summary>
        public async Task RespondWithForbiddenAsync(CancellationToken ct)
            => await this.RespondAsync(
                    (int)HttpStatusCode.Forbidden,
                    HttpStatusCode.Forbidden.ToString(),
                    "403 - Forbidden",
                    "text/plain",
                    null!,
                    null!,
                    ct)
                .ConfigureAwait(false);

        /// <summary>
        /// Responds with an internal server error message.
        /// </summary>
        public async Task RespondWithInternalServerErrorAsync(CancellationToken ct)
            => await this.RespondAsync((int)HttpStatusCode.InternalServerError, HttpStatusCode.InternalServerError.ToString(), "500 - Internal Server Error",
                    "text/plain",
                    null!,
                    null!,
                    ct)
                .ConfigureAwait(false);

        /// <summary>
        /// Sends a 302 redirect; location is normally a path such as "/login".
        /// </summary>
        public async Task RespondWithRedirectAsync(string location, bool useAbsoluteUrl, CancellationToken ct)
        {
            if (useAbsoluteUrl)
            {
                string baseUrl = Request.Url.GetComponents(
                    UriComponents.Scheme | UriComponents.UserInfo | UriComponents.Host | UriComponents.StrongPort, UriFormat.Unescaped);
                location = $"{baseUrl}{location}";
            }

            // The header has to be added before RespondAsync sends the headers, or it would not go
            // out.
            Context.Response.AddHeader("Location", location);
            // Uses the three-argument async form, so the redirect carries an empty body and an
            // empty content type.
            await RespondAsync(302, HttpStatusCode.Found.ToString(), ct).ConfigureAwait(false);
        }
    }
}
