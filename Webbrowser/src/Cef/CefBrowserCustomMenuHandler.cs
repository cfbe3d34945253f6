/*
 * Replaces the browser's context menu: before it opens, all default entries are removed, and a
 * single Reload item is added only when the handler was built with showReload true. Picking that
 * item reloads the current page.
 */
using CefSharp;

namespace Webbrowser.Cef
{
    public class CefBrowserCustomMenuHandler : IContextMenuHandler
    {
        private bool m_showReload;

        public CefBrowserCustomMenuHandler(bool showReload = false)
        {
            m_showReload = showReload;
        }

        public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Clearing first drops every default entry, so with showReload false the menu is left
            // empty.
            model.Clear();

            if(m_showReload)
            {
                model.AddItem(CefMenuCommand.Reload, "Reload");
            }
        }

        public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            switch (commandId)
            {
                case CefMenuCommand.Reload:
                    {
                        // The false argument means the reload does not ignore the cache.
                        browser.Reload(false);
                        break;
                    }
            }

            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // Returning false lets CefSharp show the model built in OnBeforeContextMenu as its
            // normal menu.
            return false;
        }
    }
}
