using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using HttpPages.Pages;
using HttpServer;

namespace MiscWindows.Gui
{
    /// <summary>
    /// The map page of a map control (missing in the source; written from MapsControl, its caller): the page
    /// <c>Web/map.html</c> of this assembly, registered on the control's module handler, showing the current custom map
    /// (by its address, the CategoryInfo's tooltip) and the locations the control posts to it.
    /// </summary>
    internal sealed class KnownCustomMapsCollection : TemplateFromResourcePage
    {
        private CategoryInfo currentCustomMap;

        public KnownCustomMapsCollection() : base(Assembly.GetExecutingAssembly(), "Web/map.html", null, "text/html")
        {
        }

        public void AddOrUpdateCustomMap(CategoryInfo customMap)
        {
            currentCustomMap = customMap;
        }

        public CategoryInfo GetCurrentCustomMap()
        {
            return currentCustomMap;
        }

        public override IDictionary<string, object> GetVariables(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            var variables = base.GetVariables(context, ct);
            variables["mapName"] = currentCustomMap?.Name ?? string.Empty;
            variables["mapUrl"] = currentCustomMap?.Tooltip ?? string.Empty;
            return variables;
        }
    }
}
