/*
 * Serves a page from a Smarty template that is compiled once, at construction, from a UTF-8
 * assembly resource; a file under a shared local folder can replace it on each request. Each
 * request gets runtime variables from GetVariables and a template from GetCompiledTemplate,
 * renders the template and responds with the fixed content type and status OK. The resource
 * template is used when LocalFolder is null, when the file lookup fails, or when the resolved path
 * leaves that folder.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;
using BosMon.Log;
using HttpPages.Templates;
using HttpServer;

namespace HttpPages.Pages
{
    public class TemplateFromResourceOrLocalPage : BasicPage
    {
        private readonly ICompiledTemplate _compiledTemplate;
        private readonly string _contentType;
        private readonly string _resourceName;
        private readonly IDictionary<string, object> _templateVariables;
        /// <summary>
        /// Static, so one value set through LocalFolder applies to every instance of this page
        /// class at once.
        /// </summary>
        private static string _localFolder;

        public TemplateFromResourceOrLocalPage(Assembly assembly, string resourceName , IDictionary<string, object> templateVariables, string contentType)
        {
            _templateVariables = templateVariables;
            // The construction-time variables go into the template build, while the ones from
            // GetVariables are supplied later at render time.
            _compiledTemplate = SmartyEngine.BuildTemplate(GetAssemblyString(assembly, resourceName, System.Text.Encoding.UTF8), templateVariables);
            _resourceName = resourceName;
            _contentType = contentType;
        }

        public static string LocalFolder
        {
            get { return _localFolder; }
            set { _localFolder = value; }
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
            if (LocalFolder != null)
            {
                // Example: LocalFolder C:\web, directory css and filename a.tpl give
                // C:\web\css\a.tpl before the path is normalized.
                string localFilePath = LocalFolder + "\\" + context.RequestDirectory + "\\" + context.RequestFilename;
                try
                {
                    // GetFullPath resolves segments such as "..". The trailing backslash keeps a
                    // sibling folder like C:\web2 from matching the prefix C:\web, and the prefix
                    // test ignores case.
                    string baseFolder = System.IO.Path.GetFullPath(LocalFolder + "\\");
                    string fullFilePath = System.IO.Path.GetFullPath(localFilePath);
                    if (!fullFilePath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        return _compiledTemplate;
                    }

                    // The file is read and compiled again on every request, with the
                    // construction-time variables, so edits to it take effect without recreating
                    // the page.
                    ICompiledTemplate newTemplate = SmartyEngine.BuildTemplateFromFile(fullFilePath, this._templateVariables);
                    if (newTemplate != null)
                    {
                        return newTemplate;
                    }
                    else
                    {
                        BosMonLog.WriteLine(LogSeverity.User, "Unhandled exception, while reading File", "GetCompiledTemplate","New Template was null. Filepath: "+ localFilePath + ". Get return value into debuggmode");
                    }
                }
                catch (System.IO.FileNotFoundException)
                {
                    
                }
                catch (System.IO.DirectoryNotFoundException)
                {

                }
                catch (Exception ex)
                {
                    // Missing files and folders are caught above without logging. Every other
                    // exception is logged here, and the method then falls through to the resource
                    // template.
                    BosMonLog.WriteException(LogSeverity.User, "Unhandled exception, while reading File", "GetCompiledTemplate", ex);
                }

            }
            return _compiledTemplate;

        }

        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            // The default GetVariables returns a new empty dictionary on each request; subclasses
            // override it to supply data.
            IDictionary<string, object> templateVariables = GetVariables(context, ct);

            string result = GetCompiledTemplate(context,ct).RunTemplate(templateVariables);

            await context.RespondAsync(result, _contentType, ct).ConfigureAwait(false);

            // OK is returned only after the response has been written; exceptions from rendering
            // or responding propagate to the caller.
            return HttpStatusCode.OK;
        }
    }
}
