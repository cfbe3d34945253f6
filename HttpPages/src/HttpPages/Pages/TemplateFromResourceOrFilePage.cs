/*
 * Renders a Smarty template into each HTTP response and returns OK. The constructor compiles a
 * template from an embedded UTF-8 resource. Each request may swap in a build from the file path,
 * then runs it with the variables from GetVariables and replies with the configured content type.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using HttpPages.Templates;
using HttpServer;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace HttpPages.Pages
{
    public class TemplateFromResourceOrFilePage : BasicPage
    {
        private ICompiledTemplate template;
        private string contentType;
        private string fileName;
        /// <summary>
        /// Handed to both the resource build and the file build.
        /// </summary>
        private IDictionary<string, object> templateVariables;
        
        public TemplateFromResourceOrFilePage(Assembly assembly, string resourceName, string fileName, IDictionary<string, object> templateVariables, string contentType)
        {
            this.fileName = fileName;
            this.templateVariables = templateVariables;

            template = SmartyEngine.BuildTemplate(GetResourceString(assembly, resourceName, Encoding.UTF8), templateVariables);
            this.contentType = contentType;
        }

        private static string GetResourceString(Assembly assembly, string resourceName, Encoding encoding)
        {
            return BosMon.IO.Assembly.GetResourceAsString(assembly, resourceName, encoding);
        }

        /// <summary>
        /// Gets all the variables that must be passed to the template engine.
        /// </summary>
        /// <returns>Variables to pass to the template engine in a dictionary.</returns>
        public virtual IDictionary<string, object> GetVariables(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            // By default no per-request variables are supplied; subclasses override this.
            return new Dictionary<string, object>();
        }

        public virtual ICompiledTemplate GetCompiledTemplate(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            // The file, when present, is re-read on every request and its build replaces the
            // stored template, so after the file disappears the last file build keeps being
            // served.
            if(File.Exists(fileName))
                template = SmartyEngine.BuildTemplateFromFile(fileName, templateVariables);
            return template;
        }


        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
		{
		    var variables = GetVariables(context, ct);
            string result = GetCompiledTemplate(context, ct).RunTemplate(variables);
            await context.RespondAsync(result, contentType, ct).ConfigureAwait(false);
            return HttpStatusCode.OK;
		}
	}
}
