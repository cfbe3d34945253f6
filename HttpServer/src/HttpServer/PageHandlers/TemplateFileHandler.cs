/*
 * Answers a request by running one compiled template with a fixed variable dictionary and sending
 * the result with a set content type.
 */
using System.Collections.Generic;
using HttpServer.Templates;
using HttpServer.Server;
using System.Net;

namespace HttpServer.PageHandlers
{
    public class TemplateFileHandler
    {
        #region Members
        private ICompiledTemplate m_template;
        /// <summary>
        /// Held by reference, so changes the caller makes to the dictionary show up in later
        /// responses.
        /// </summary>
        private IDictionary<string, object> m_variables;
        private string m_contentType; 
        #endregion

        #region Constructors
        public TemplateFileHandler(ICompiledTemplate template, IDictionary<string, object> variables, 
            string contentType)
        {
            m_contentType = contentType;
            m_template = template;
            m_variables = variables;
        }
        #endregion

        #region Public methods
        public HttpStatusCode? BosMonHttpRequestEventHandler(object sender, RequestEventArgs e)
        {
            IHttpClientContext context = (IHttpClientContext)sender;
            // The template runs anew on every request.
            context.Respond(m_template.RunTemplate(m_variables), m_contentType);
            return HttpStatusCode.OK;
        } 
        #endregion
    }
}
