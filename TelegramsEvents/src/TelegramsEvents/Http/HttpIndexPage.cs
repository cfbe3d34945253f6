/*
 * Provides a page that answers two fixed names, index.xml and index.html, both listed by
 * RelativePaths. Respond chooses the status code from the file name alone.
 */
using BosMon.Communication.Reiley.AlarmManager;
using BosMon.Data.Telegrams;
using BosMon.Notification;
using BosMon.Web;
using BosMon.Web.Request;
using HttpServer;
using System.Net;
using System.Reflection;
using System.Text;

namespace TelegramsEvents.Http
{
    class HttpIndexPage : IHttpPage
    {
        private const string INDEX_XML = "index.xml";
        private const string INDEX_HTML = "index.html";

        /// <summary>
        /// Ends in one newline, and AppendLine adds a second one after it.
        /// </summary>
        private const string XML_HELLO = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n";

        public HttpIndexPage()
        {
        }

        public string[] RelativePaths
        {
            get
            {
                return new string[] { INDEX_XML, INDEX_HTML };
            }
        }

        public HttpStatusCode Respond(IBosMonHttpListenerContext context, string fileName, string fileExt)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // A C# string switch compares exactly and case-sensitively; index.html falls through
            // to default and gets NotFound, like any unknown name.
            switch(fileName)
            {
                case INDEX_XML:
                    // Assembles the XML declaration followed by an empty events element.
                    var stream = new StringBuilder();
                    stream.AppendLine(XML_HELLO);
                    stream.AppendLine("<events>");
                    stream.AppendLine("</events>");

                    return HttpStatusCode.OK;

                case INDEX_HTML:
                default:
                    return HttpStatusCode.NotFound;

            }
            
        }
    }
}
