/*
 * Serves one embedded assembly resource at a fixed URI with a fixed content type. Register
 * attaches the async request handler to a module handler under Uri, and Unregister removes it. The
 * registered flag makes a repeated call to either one do nothing until the other runs. Each
 * request reads the resource bytes from the assembly. It answers 404 when none come back, and
 * otherwise writes them with the stored content type and reports 200.
 */
using BosMon.IO;
using HttpServer;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace HttpPages.Handlers
{
    public class ResourceFileHandler
    {
        public readonly ResourceFile ResourceFile;
        public readonly string ContentType;
        public readonly System.Reflection.Assembly Assembly;
        public readonly string Uri;
        /// <summary>
        /// Set by Register and cleared by Unregister; it is one flag for the instance, whichever
        /// handler was passed.
        /// </summary>
        private bool registered;

        public ResourceFileHandler(System.Reflection.Assembly assembly, string uri, string resourceName, string contentType)
        {
            this.Assembly = assembly;
            this.Uri = uri;
            this.ResourceFile = new ResourceFile(resourceName, contentType);
        }

        public virtual void Register(IHttpModuleHandler handler)
        {
            if (!this.registered)
            {
                handler.Add(this.Uri, new BosMonHttpRequestEventHandlerAsync(this.BosMonHttpRequestEventHandlerAsync));
                this.registered = true;
            }
        }

        public virtual void Unregister(IHttpModuleHandler handler)
        {
            if (this.registered)
            {
                handler.Remove(Uri);
                this.registered = false;
            }
        }

        /// <summary>
        /// Both synchronous lookups ignore url and return the single configured resource and its
        /// content type; subclasses can override them.
        /// </summary>
        protected virtual bool TryGetResourceAsByteArray(string url, out byte[] resource, out string contentType)
        {
            contentType = ResourceFile.ContentType;
            return BosMon.IO.Assembly.TryGetResourceAsByteArray(this.Assembly, this.ResourceFile.ResourceName, out resource);
        }

        protected virtual bool TryGetResourceAsString(string url, out string resource, out string contentType)
        {
            contentType = ResourceFile.ContentType;
            return BosMon.IO.Assembly.TryGetResourceAsString(this.Assembly, this.ResourceFile.ResourceName, out resource);
        }

        public virtual async Task<HttpStatusCode?> BosMonHttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            // The resource is read anew through the library call on each request, and a null
            // result counts as missing.
            var resource = await BosMon.IO.Assembly.GetResourceAsByteArrayAsync(this.Assembly, this.ResourceFile.ResourceName, ct).ConfigureAwait(false);
            if (resource == null)
            {
                return HttpStatusCode.NotFound;
            }

            await context.RespondAsync(resource, this.ResourceFile.ContentType, ct).ConfigureAwait(false);
            return HttpStatusCode.OK;
        }
    }
}
