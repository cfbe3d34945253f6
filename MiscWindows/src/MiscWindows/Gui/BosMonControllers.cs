using System.Threading.Tasks;
using HttpPages.Handlers;
using HttpPages.Models;
using HttpServer;
using HttpServer.Routing;

namespace MiscWindows.Gui
{
    /// <summary>
    /// The map page's API (missing in the source; written from MapsControl, its caller): the control's data (status
    /// descriptions, topic, vehicle tags) under the map's path.
    /// </summary>
    internal sealed class BosMonControllers : BosMonApiControllerBase
    {
        private readonly AlarmSerializableData data;

        public BosMonControllers(AlarmSerializableData data)
        {
            this.data = data;
        }

        [BmRoute(BmHttpVerbs.Get, "map.json", false)]
        public Task<BosMonActionResult> GetMap()
        {
            return Task.FromResult(OK(data));
        }
    }

    /// <summary>
    /// The path of the map's API below a module of the local server (missing in the source).
    /// </summary>
    internal static class ApiPathOfEvririoGis
    {
        public const string RootPath = "map";
    }
}
