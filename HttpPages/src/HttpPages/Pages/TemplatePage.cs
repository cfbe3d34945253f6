/*
 * Serves a page from an already compiled template supplied by the caller, with a required content
 * type. For each request it gets variables from GetVariables, takes the template from
 * GetCompilesTemplate, renders it and responds with status OK; subclasses override either virtual
 * method to change data or template.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;
using HttpPages.Templates;
using HttpServer;

namespace HttpPages.Pages
{
    public class TemplatePage : BasicPage
    {
        private readonly ICompiledTemplate _template;
        private readonly string _contentType;

        public TemplatePage(ICompiledTemplate template, string contentType)
        {
            // A null template and a null or empty content type are both rejected up front with the
            // same exception, so the request handler can use both fields without checks.
            if (template == null || String.IsNullOrEmpty(contentType))
            {
                throw new BosMonArgumentNullException();
            }

            _template = template;
            _contentType = contentType;
        }
        /// <summary>
        /// Override this method in other functional page handlers to easily add data
        /// </summary>
        public virtual IDictionary<string, object> GetVariables(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            return new Dictionary<string, object>();
        }
        /// <summary>
        /// Override this method to add other page handlers with custom templates
        /// </summary>
        public virtual ICompiledTemplate GetCompilesTemplate(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            return _template;
        }

        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            IDictionary<string, object> templateVariables = GetVariables(context, ct);

            // Overrides of GetCompilesTemplate must return a non-null template, since the result
            // is rendered directly.
            string result = GetCompilesTemplate(context,ct).RunTemplate(templateVariables);

            await context.RespondAsync(result, _contentType, ct).ConfigureAwait(false);

            return HttpStatusCode.OK;

        }
    }
}
