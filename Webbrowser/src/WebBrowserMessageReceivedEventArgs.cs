using System;
using Microsoft.Web.WebView2.Core;

namespace Webbrowser
{
    /// <summary>
    /// A message the page posted, as JSON text.
    /// </summary>
    public class WebBrowserMessageReceivedEventArgs : EventArgs
    {
        public string JsonMessage { get; }

        public WebBrowserMessageReceivedEventArgs(CoreWebView2WebMessageReceivedEventArgs e)
        {
            JsonMessage = e.WebMessageAsJson;
        }
    }
}
