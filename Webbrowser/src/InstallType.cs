/*
 * Install kinds that InstallInfo derives from a runtime version string.
 */
namespace Webbrowser
{
public enum InstallType
    {
        WebView2,
        EdgeChromiumBeta,
        EdgeChromiumCanary,
        EdgeChromiumDev,
        NotInstalled
    }
}
