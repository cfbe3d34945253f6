/*
 * Registers a module handler under the fixed name eventio by passing that name to the base
 * HttpModuleHandler.
 */
using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using HttpPages.Handlers;
using HttpServer;

namespace TelegramsEvents.Http
{
    class HttpHandler : HttpModuleHandler
    {
        public const string MODULE_NAME = "eventio";

        public HttpHandler() : base(MODULE_NAME) { }
    }
}
