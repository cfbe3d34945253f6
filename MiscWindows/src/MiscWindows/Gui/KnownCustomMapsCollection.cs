using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using HttpPages.Pages;
using HttpServer;

namespace MiscWindows.Gui
{
    /// <summary>
    /// The map page of a map control (missing in the source; written from MapsControl, its caller): the page
    /// <c>Web/map.html</c> of this assembly, registered on the control's module handler, showing the current custom map
    /// (by its address, the CategoryInfo's tooltip: <c>MAP_URL</c> in the page) and the locations the control posts to it.
    /// </summary>
    internal sealed class KnownCustomMapsCollection : BasicPage
    {
        private static readonly string page = BosMon.IO.Assembly.GetResourceAsString(Assembly.GetExecutingAssembly(), "Web/map.html", System.Text.Encoding.UTF8);
        private CategoryInfo currentCustomMap;

        public void AddOrUpdateCustomMap(CategoryInfo customMap)
        {
            currentCustomMap = customMap;
        }

        public CategoryInfo GetCurrentCustomMap()
        {
            return currentCustomMap;
        }

        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            string url = WebUtility.HtmlEncode(currentCustomMap?.Tooltip ?? "about:blank");
            await context.RespondAsync(page.Replace("MAP_URL", url), "text/html", ct).ConfigureAwait(false);
            return HttpStatusCode.OK;
        }
    }
}
