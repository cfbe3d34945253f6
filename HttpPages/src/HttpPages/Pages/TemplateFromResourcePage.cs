/*
 * Serves a page rendered from a Smarty template that is compiled once, at construction, from a
 * UTF-8 assembly resource. For each request the handler gets variables from GetVariables and the
 * template from GetCompiledTemplate, renders it and responds with the configured content type and
 * status OK. Subclasses override either virtual method to supply data or to pick a different
 * template.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;
using HttpPages.Templates;
using HttpServer;

namespace HttpPages.Pages
{
    public class TemplateFromResourcePage : BasicPage
    {
        private ICompiledTemplate _compiledTemplate;
        private string _contentType;

        public TemplateFromResourcePage(Assembly assembly, string resourceName , IDictionary<string, object> templateVariables, string contentType)
        {
            // Compiling here lets every request reuse the same compiled template instead of
            // reading and parsing the resource again.
            _compiledTemplate = SmartyEngine.BuildTemplate(GetAssemblyString(assembly,resourceName, System.Text.Encoding.UTF8), templateVariables);
            _contentType = contentType;
        }

        private static string GetAssemblyString(Assembly assembly, string resourceName, System.Text.Encoding encoding)
        {
            return BosMon.IO.Assembly.GetResourceAsString(assembly, resourceName, encoding);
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
        public virtual ICompiledTemplate GetCompiledTemplate(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            return _compiledTemplate;
        }

        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            IDictionary<string, object> templateVariables = GetVariables(context, ct);

            // The returned template is used directly, so an override of GetCompiledTemplate must
            // not return null.
            string result = GetCompiledTemplate(context,ct).RunTemplate(templateVariables);

            await context.RespondAsync(result, _contentType, ct).ConfigureAwait(false);

            return HttpStatusCode.OK;
        }
    }
}
