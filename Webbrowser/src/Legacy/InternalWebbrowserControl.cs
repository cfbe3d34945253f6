/*
 * Wraps the WinForms WebBrowser in a user control that implements IWebbrowserControl. The
 * constructor creates the inner browser, docks it to fill the control, turns off its context menu
 * and hooks its navigation events. Those events are raised again through private backing events,
 * with this control as the sender. When the settings enable mouse events, each completed document
 * gets a MouseDown hook, which reports clicks as BrowserMouseClick in screen coordinates.
 * Properties and methods mostly pass straight through to the inner browser.
 */
#region Using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Webbrowser.Legacy
{
    public class InternalWebbrowserControl : UserControl, IWebbrowserControl
    {
        public InternalWebbrowserControl(BrowserSettings settings)
        {
            // A null argument falls back to default settings, so _settings is never null
            // afterwards and EnableMouseEvents is then false.
            _settings = settings ?? new BrowserSettings();
            InitializeComponent();
            _webBrowser = new WebBrowser();
            _webBrowser.Navigating += _webBrowser_Navigating;
            _webBrowser.Navigated += _webBrowser_Navigated;
            _webBrowser.DocumentCompleted += _webBrowser_DocumentCompleted;
            // The context menu starts disabled, so IsDefaultContextMenuEnabled reads false until a
            // caller sets it.
            _webBrowser.IsWebBrowserContextMenuEnabled = false;
            Controls.Add(_webBrowser);
            // Docking to Fill keeps the browser covering this control's whole client area, which
            // the coordinate mapping in Document_MouseDown relies on.
            _webBrowser.Dock = DockStyle.Fill;
        }


        /// <summary>
        /// The private backing event holds the subscribers that the public add/remove accessors
        /// forward to. The handlers invoke it with this control as the sender, so callers never see
        /// the inner WebBrowser.
        /// </summary>
        private event WebBrowserNavigatingEventHandler _Navigating;


        public event WebBrowserNavigatingEventHandler Navigating
        {
            add => _Navigating += value;
            remove => _Navigating -= value;
        }

        private event WebBrowserNavigatedEventHandler _Navigated;

        public event WebBrowserNavigatedEventHandler Navigated
        {
            add => _Navigated += value;
            remove => _Navigated -= value;
        }

        private event WebBrowserDocumentCompletedEventHandler _Completed;

        public event WebBrowserDocumentCompletedEventHandler Completed
        {
            add => _Completed += value;
            remove => _Completed -= value;
        }


        private readonly WebBrowser _webBrowser;
        private readonly BrowserSettings _settings;

        #region Events

        private void _webBrowser_DocumentCompleted(object sender,
            WebBrowserDocumentCompletedEventArgs e)
        {
            _Completed?.Invoke(this, e);

            // This runs on every DocumentCompleted, which can fire more than once per navigation,
            // so the handler is detached first to keep it attached only once.
            if (_settings.EnableMouseEvents)
            {
                // The sender is the inner WebBrowser, because only it is subscribed to
                // DocumentCompleted.
                var document = ((WebBrowser) sender).Document;
                document.MouseDown -= Document_MouseDown;
                document.MouseDown += Document_MouseDown;
            }
        }


        private void Document_MouseDown(object sender, HtmlElementEventArgs e)
        {
            // MousePosition is relative to the document's client area, and because the browser
            // fills this control, PointToScreen can map it from this control's origin. For
            // example, a click at (10,20) in a control whose client origin sits at screen
            // (100,200) gives (110,220).
            var screenPoint = PointToScreen(new Point(e.MousePosition.X, e.MousePosition.Y));

            // Every MouseDown is reported as one click (clicks = 1) with the pressed buttons and a
            // wheel delta of 0.
            _BrowserMouseClick?.Invoke(this,
                new MouseEventArgs(e.MouseButtonsPressed, 1, screenPoint.X, screenPoint.Y, 0));
        }

        private event MouseEventHandler _BrowserMouseClick;

        public event MouseEventHandler BrowserMouseClick
        {
            add => _BrowserMouseClick += value;
            remove => _BrowserMouseClick -= value;
        }

        private event EventHandler<WebBrowserMessageReceivedEventArgs> _MessageReceived;

        public event EventHandler<WebBrowserMessageReceivedEventArgs> MessageReceived
        {
            add => _MessageReceived += value;
            remove => _MessageReceived -= value;
        }


        private void _webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            _Navigated?.Invoke(this, e);
        }

        private void _webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            _Navigating?.Invoke(this, e);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Before any navigation the inner Url is null, and the property returns an empty string
        /// instead.
        /// </summary>
        public string Url => _webBrowser.Url != null ? _webBrowser.Url.ToString() : string.Empty;

        public bool ScriptErrorsSuppressed
        {
            get => _webBrowser.ScriptErrorsSuppressed;
            set => _webBrowser.ScriptErrorsSuppressed = value;
        }

        /// <inheritdoc />
        public bool IsStatusBarEnabled
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool IsDefaultContextMenuEnabled
        {
            // Reads and writes the inner browser's flag, which the constructor sets to false.
            get => _webBrowser.IsWebBrowserContextMenuEnabled;
            set => _webBrowser.IsWebBrowserContextMenuEnabled = value;
        }

        #endregion

        #region Methods

        public void Navigate(string uri)
        {
            // WebBrowser.Navigate returns before the page loads; progress arrives later through
            // Navigating, Navigated and Completed.
            _webBrowser.Navigate(uri);
        }

        /// <inheritdoc />
        public void Stop()
        {
            // Stops any pending navigation of the inner browser.
            _webBrowser.Stop();
        }

        /// <inheritdoc />
        public void PostWebMessageAsString(string message)
        {
        }

        /// <inheritdoc />
        public void PostWebMessageAsJson(string json)
        {
        }

        #endregion


        #region InitializeComponent

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not on the
            // finalizer path.
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        private IContainer components;

        /// <summary>
        /// Creates the components container that Dispose releases and sets font-based scaling.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
