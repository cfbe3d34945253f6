/*
 * Replaces a Chromium context menu's entries before it is shown: every default item is removed
 * and, when enabled at construction, a single reload entry is added. Choosing that entry reloads
 * the browser without bypassing the cache. RunContextMenu returns false, so the default mechanism
 * still shows the menu.
 */
using CefSharp;

namespace Webbrowser
{
    public class CefBrowserCustomMenuHandler : IContextMenuHandler
    {
        private bool showReload;

        public CefBrowserCustomMenuHandler(bool showReload = false)
        {
            this.showReload = showReload;
        }

        public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // This runs on every call, so with showReload false the menu ends up empty.
            model.Clear();

            if (showReload)
            {
                model.AddItem(CefMenuCommand.Reload, "Seite aktualisieren");
            }
        }

        public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            if (commandId == CefMenuCommand.Reload)
            {
                browser.Reload(false);
            }

            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
    }
}
