/*
 * Puts a WebView2-based browser inside a user control as a docked child and exposes it through the
 * same interface the control implements. Each property and method forwards to the inner browser.
 * Each event from the inner browser is raised again with this control as sender, so subscribers
 * see the outer control rather than the engine. The constructor does all of this wiring once,
 * after it creates the child.
 */
using System;
using System.Windows.Forms;
using Webbrowser;

namespace Webbrowser 
{
    public partial class WebbrowserControl : UserControl, IWebbrowserControl
    {
        private IWebbrowserControl _webbrowserControl;
        public WebbrowserControl()
        {
            InitializeComponent();

            // The engine is created and stored before the event subscriptions below, because
            // GetBrowser returns the field set here; subscribing first would dereference null.
            var webview2 = new WebView2.WebView2Control();
            webview2.Dock = DockStyle.Fill;
            Controls.Add(webview2);
            _webbrowserControl = webview2;

            GetBrowser().Navigating += OnBrowserNavigating;
            GetBrowser().Navigated += OnBrowserNavigated;
            GetBrowser().Completed += OnBrowserCompleted;
            GetBrowser().BrowserMouseClick += OnBrowserMouseClick;
            GetBrowser().MessageReceived += OnBrowserMessageReceived;
        }

        public WebbrowserControl(BrowserSettings settings) : this()
        {
        }

        /// <summary>
        /// The one access point for the wrapped engine; every forwarding member and event
        /// subscription in this class goes through it.
        /// </summary>
        internal IWebbrowserControl GetBrowser() => _webbrowserControl;

        public IWebbrowserControl BrowserControl => GetBrowser();

        public string Url => GetBrowser().Url;

        public event WebBrowserNavigatingEventHandler Navigating;
        public event WebBrowserNavigatedEventHandler Navigated;

        public event WebBrowserDocumentCompletedEventHandler Completed;

        public event MouseEventHandler BrowserMouseClick;

        public event EventHandler<WebBrowserMessageReceivedEventArgs> MessageReceived;
        public  bool IsStatusBarEnabled { get=> GetBrowser().IsStatusBarEnabled; set=>GetBrowser().IsStatusBarEnabled = value; }

        public  bool IsDefaultContextMenuEnabled { get => GetBrowser().IsDefaultContextMenuEnabled; set=>GetBrowser().IsDefaultContextMenuEnabled = value; }

        public void Navigate(string uri) => GetBrowser().Navigate(uri);

        public void Stop() => GetBrowser().Stop();

        public void PostWebMessageAsString(string message) => GetBrowser().PostWebMessageAsString(message);

        public void PostWebMessageAsJson(string json) => GetBrowser().PostWebMessageAsJson(json);

        /// <summary>
        /// The event is raised again with this as sender; the null-conditional call skips raising
        /// when no outside handler is attached.
        /// </summary>
        private void OnBrowserNavigating(object sender, WebBrowserNavigatingEventArgs e) => Navigating?.Invoke(this, e);

        private void OnBrowserNavigated(object sender, WebBrowserNavigatedEventArgs e) => Navigated?.Invoke(this, e);

        private void OnBrowserCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) => Completed?.Invoke(this, e);

        private void OnBrowserMouseClick(object sender, MouseEventArgs e) => BrowserMouseClick?.Invoke(this, e);

        private void OnBrowserMessageReceived(object sender, WebBrowserMessageReceivedEventArgs e) => MessageReceived?.Invoke(this, e);
    }
}
