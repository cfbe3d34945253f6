/*
 * Detects the installed WebView2 runtime by asking CoreWebView2Environment for its available
 * browser version, then wraps the result in InstallInfo. Any exception is logged and turned into
 * an empty version, which InstallInfo reports as NotInstalled.
 */
using System;
using Microsoft.Web.WebView2.Core;
using BosMon.Log;

namespace Webbrowser
{
    public static class WebView2Install
    {
        public static InstallInfo GetInfo()
        {
            var version = GetInstalledVersionInfo();
            return new InstallInfo(version);
        }

        static string GetInstalledVersionInfo()
        {
            try
            {
                return CoreWebView2Environment.GetAvailableBrowserVersionString();
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, "Error", "Browser componenten", ex);
                return string.Empty;
            }
        }
    }
}
