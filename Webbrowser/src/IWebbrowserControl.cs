/*
 * Defines what a browser engine wrapper must offer: navigation, document-completed, mouse-click
 * and web-message events for callers, switches for the status bar and default context menu, and
 * calls to navigate, stop and post messages.
 */
using System;
using System.Windows.Forms;

namespace Webbrowser
{
    public interface IWebbrowserControl
    {
        event WebBrowserNavigatingEventHandler Navigating;
        event WebBrowserNavigatedEventHandler Navigated;

        event WebBrowserDocumentCompletedEventHandler Completed;


        event MouseEventHandler BrowserMouseClick;

        event EventHandler<WebBrowserMessageReceivedEventArgs> MessageReceived;

        bool IsStatusBarEnabled { get; set; }

        bool IsDefaultContextMenuEnabled { get; set; }

        string Url { get; }

        void Navigate(string uri);

        void Stop();

        void PostWebMessageAsString(string message);

        void PostWebMessageAsJson(string json);
    }
}
