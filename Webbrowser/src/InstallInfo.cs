/*
 * Wraps a browser version string and classifies it into an InstallType by searching the text for
 * channel markers.
 */
using System;

namespace Webbrowser
{
    public class InstallInfo
    {
        public string Version => _version;

        public InstallType InstallType
        {
            get
            {
                // The checks are case-sensitive and run in the order DEV, BETA, CANARY, so a
                // string holding several markers takes the first match; any other non-empty string
                // counts as WebView2, and an empty string gives NotInstalled.
                if (Version.Contains("DEV"))
                    return InstallType.EdgeChromiumDev;
                if (Version.Contains("BETA"))
                    return InstallType.EdgeChromiumBeta;
                if (Version.Contains("CANARY"))
                    return InstallType.EdgeChromiumCanary;
                if (!string.IsNullOrEmpty(Version))
                    return InstallType.WebView2;
                return InstallType.NotInstalled;
            }
        }


        private readonly string _version;

        public InstallInfo(string version)
        {
            _version = version;
        }
    }
}
