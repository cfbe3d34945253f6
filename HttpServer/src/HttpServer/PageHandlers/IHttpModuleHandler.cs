using HttpServer.Server;

namespace HttpServer.PageHandlers
{
    public interface IHttpModuleHandler
    {
        #region Properties
        /// <summary>
        /// Name of the module
        /// </summary>
        string ModuleName { get; } 
        #endregion

        #region Methods
        /// <summary>
        /// Adds event-handler for path
        /// </summary>
        /// <param name="path">Url path. Example: "index.htm"</param>
        /// <param name="eventHandler">Eventhandler that will be executed when client wants it</param>
        void Add(string path, BosMonHttpRequestEventHandler eventHandler);

        /// <summary>
        /// Removes a bound event handler
        /// </summary>
        /// <param name="path">Url path</param>
        void Remove(string path);
        #endregion
    }
}
