/*
 * Options handed to a browser control; mouse events start off and script-error suppression starts
 * on.
 */
namespace Webbrowser
{
    public class BrowserSettings
    {
        public bool EnableMouseEvents;
        public bool SuppressScriptErrors = true;
    }
}
