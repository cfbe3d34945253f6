/*
 * Serves a page from a Smarty template compiled once from a string passed to the constructor. For
 * each request it gets variables from GetVariables, takes the template from GetCompilesTemplate,
 * renders it and responds with the configured content type and status OK; subclasses override
 * either virtual method.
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
    public class TemplateFromStringPage : BasicPage
    {
        private string _contentType;

        private ICompiledTemplate _compiledTemplate;
        public TemplateFromStringPage(string templateString, IDictionary<string, object> templateVariables, string contentType)
        {
            // The template string is parsed only here, so each request renders the already
            // compiled result.
            _compiledTemplate = SmartyEngine.BuildTemplate(templateString, templateVariables);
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
            return _compiledTemplate;
        }

        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            IDictionary<string, object> templateVariables = GetVariables(context, ct);

            // The result of GetCompilesTemplate is used without a null check, so overrides must
            // always return a template.
            string result = GetCompilesTemplate(context,ct).RunTemplate(templateVariables);

            await context.RespondAsync(result, _contentType, ct).ConfigureAwait(false);

            return HttpStatusCode.OK;

        }
    }
}
