/*
 * Wraps the built-in WinForms WebBrowser in a user control, behind the same navigation interface
 * as the Chromium control. The constructor creates and docks the inner browser with its context
 * menu turned off. The inner browser's navigating, navigated and completed events are re-raised
 * with this control as sender.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Webbrowser
{
    public class InternalWebbrowserControl : UserControl, IWebbrowserControl
    {
        private WebBrowser b_webbrowser;
        private IContainer components;

        public InternalWebbrowserControl()
        {
            InitializeComponent();

            b_webbrowser = new WebBrowser();
            b_webbrowser.Navigating += OnNavigating;
            b_webbrowser.Navigated += OnNavigated;
            b_webbrowser.DocumentCompleted += OnDocumentCompleted;
            b_webbrowser.IsWebBrowserContextMenuEnabled = false;
            Controls.Add(b_webbrowser);
            b_webbrowser.Dock = DockStyle.Fill;
        }

        private void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Completed(this, e);
        }

        private void OnNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Navigated(this, e);
        }

        private void OnNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            Navigating(this, e);
        }

        /// <summary>
        /// Returns an empty string instead of null while no document has been loaded.
        /// </summary>
        public string Url => b_webbrowser.Url == null ? string.Empty : b_webbrowser.Url.ToString();

        public void Navigate(string uri)
        {
            b_webbrowser.Navigate(uri);
        }

        public void Stop()
        {
            b_webbrowser.Stop();
        }

        /// <summary>
        /// Empty default delegates let the forwarding handlers raise these events without a null
        /// check.
        /// </summary>
        public event WebBrowserNavigatingEventHandler Navigating = delegate { };
        public event WebBrowserNavigatedEventHandler Navigated = delegate { };
        public event WebBrowserDocumentCompletedEventHandler Completed = delegate { };

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
