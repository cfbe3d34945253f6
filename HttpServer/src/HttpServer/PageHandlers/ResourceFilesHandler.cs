/*
 * Serves resources embedded in an assembly as HTTP responses, keyed by request path. A CSV
 * resource can list the mapping, one row per URL with the resource name and an optional content
 * type. The rows fill a dictionary whose paths Register binds to a module handler and Unregister
 * removes again. On a request the handler looks up the local path, reads the resource bytes from
 * the assembly and responds with them, or reports Not Found.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using BosMon.Utils;
using BosMon.Exceptions;
using HttpServer.Server;

namespace HttpServer.PageHandlers
{
    /// <summary>
    /// Pairs an embedded resource name with the content type sent for it.
    /// </summary>
    public class ResourceFile
    {
        public readonly string ResourceName;
        public readonly string ContentType;

        public ResourceFile(string resourceName, string contentType)
        {
            ResourceName = resourceName;
            ContentType = contentType;
        }
    }

    public class ResourceFilesHandler
    {
        #region Members

        /// <summary>
        /// Assembly where resource exists
        /// </summary>
        private Assembly m_assembly;

        /// <summary>
        /// Set to true if event handler has been hooked to event delegate
        /// </summary>
        private bool m_registred;

        /// <summary>
        /// Key = url to match
        /// value = resource
        /// </summary>
        private Dictionary<string, ResourceFile> m_resources = new Dictionary<string, ResourceFile>();

        #endregion

        #region Construtors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="assembly">Assembly where resources exist</param>
        /// <param name="csvResource">Resource with the CSV list of files</param>
        public ResourceFilesHandler(Assembly assembly, string csvResource)
        {
            if (assembly == null || csvResource == null)
                throw new BosMonArgumentNullException();

            m_assembly = assembly;
            CSVReader csvDoc = new CSVReader(BosMon.IO.Assembly.GetResourceAsString(assembly, csvResource, Encoding.UTF8),
                Encoding.UTF8);
            List<string> row;
            // Reading stops at the end of the CSV or at the first empty row, so any rows after an
            // empty one are ignored.
            while ((row = csvDoc.ReadRow()) != null && row.Count > 0)
            {
                // Two columns, e.g. "index.htm,Pages.index.htm", derive the content type from the
                // URL; three columns give it explicitly; any other count throws a format
                // exception. A URL listed twice makes Dictionary.Add throw.
                if (row.Count == 2)
                    Resources.Add(row[0], new ResourceFile(row[1], Utils.GetContentType(row[0])));
                else if (row.Count == 3)
                    Resources.Add(row[0], new ResourceFile(row[1], row[2]));
                else
                    throw new BosMonFormatException();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="assembly">Assembly where resources exist</param>
        public ResourceFilesHandler(Assembly assembly)
        {
            if (assembly == null)
                throw new BosMonArgumentNullException();
            m_assembly = assembly;
        }
        #endregion

        /// <summary>
        /// Gets list of resources in module	
        /// </summary>
        public Dictionary<string, ResourceFile> Resources
        {
            get { return m_resources; }
        }

        #region Public methods

        /// <summary>
        /// Registers event handler in module
        /// </summary>
        public virtual void Register(IHttpModuleHandler moduleHandler)
        {
            // The flag keeps repeated calls from adding the handler twice. Keys added to Resources
            // after registering are not bound until Unregister and Register run again.
            if (!m_registred)
            {
                foreach (string filename in m_resources.Keys)
                    moduleHandler.Add(filename, BosMonHttpRequestEventHandler);
                m_registred = true;
            }
        }

        /// <summary>
        /// Unregisters event handler from module
        /// </summary>
        public virtual void Unregister(IHttpModuleHandler moduleHandler)
        {
            // Removes only the keys present now, so a path added or dropped since Register changes
            // what gets removed.
            if (m_registred)
            {
                foreach (string filename in m_resources.Keys)
                    moduleHandler.Remove(filename);
                m_registred = false;
            }
        }

        #endregion

        #region Protected methods
        /// <summary>
        /// Gets file extension (counts from last dot)
        /// </summary>
        protected string GetFileExt(string filename)
        {
            // Uses the last dot, so "app.min.js" gives "js"; a name with no dot, or with a
            // trailing dot, gives an empty string.
            int dot = filename.LastIndexOf('.');
            if (dot >= 0)
                return filename.Substring(dot + 1);
            else
                return string.Empty;
        }

        protected virtual bool TryGetResourceAsByteArray(string url, out byte[] resource, out string contentType)
        {
            ResourceFile item;
            // The content type is set even when loading the named resource from the assembly fails
            // and the method returns false.
            if (Resources.TryGetValue(url, out item))
            {
                contentType = item.ContentType;
                return BosMon.IO.Assembly.TryGetResourceAsByteArray(m_assembly, item.ResourceName, out resource);
            }
            resource = null;
            contentType = null;
            return false;
        }

        protected virtual bool TryGetResourceAsString(string url, out string resource, out string contentType)
        {
            // Same URL lookup as the byte-array variant, but reads the resource as text.
            ResourceFile item;
            if (Resources.TryGetValue(url, out item))
            {
                contentType = item.ContentType;
                return BosMon.IO.Assembly.TryGetResourceAsString(m_assembly, item.ResourceName, out resource);
            }
            contentType = null;
            resource = null;
            return false;
        }

        /// <summary>
        /// Event handler for web request
        /// </summary>
        /// <param name="sender">Http Client context</param>
        /// <param name="e">Request parameters</param>
        /// <returns>Yes if file was found</returns>
        public virtual HttpStatusCode? BosMonHttpRequestEventHandler(object sender, RequestEventArgs e)
        {
            IHttpClientContext context = (IHttpClientContext)sender;
            byte[] resource;
            string contentType;
            // The key must match LocalPath exactly, since the dictionary uses the default
            // case-sensitive string comparer.
            if (TryGetResourceAsByteArray(e.Request.LocalPath, out resource, out contentType))
            {
                context.Respond(resource, contentType);
                return HttpStatusCode.OK;
            }
            // Not Found is returned without sending anything, which leaves the response to
            // whatever handles the returned status.
            return HttpStatusCode.NotFound;
        }


        #endregion
    }
}
