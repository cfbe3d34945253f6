/*
 * Hosts a Chromium browser inside a WinForms user control, behind the same navigation interface as
 * the built-in browser control. The first Navigate call creates the browser, wires its loading,
 * error and status events, docks it and subscribes to ServerPage resource requests. Later calls
 * only load the new address. Loading-state changes become Navigating, Navigated and Completed
 * events, and resource requests are forwarded only when they come from this control's own browser.
 */
using BosMon;
using CefSharp;
using CefSharp.WinForms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Webbrowser
{
    public class CefWebbrowserControl : UserControl, IWebbrowserControl
    {
        protected static int s_numInstances;
        protected string m_cefPath = BosMonEnvironment.AppExecPath + "\\Environment\\Cef\\64";
        protected ChromiumWebBrowser m_webbrowser;

        private IContainer components;
        private IContextMenuHandler m_menuHandler;

        public CefWebbrowserControl() :
            this(new CefBrowserCustomMenuHandler())
        { }

        public CefWebbrowserControl(bool showReload = false) :
           this(new CefBrowserCustomMenuHandler(showReload))
        { }

        public CefWebbrowserControl(IContextMenuHandler menuHandler)
        {
            // The handler is kept until the first Navigate, because the browser and its
            // MenuHandler do not exist before then.
            m_menuHandler = menuHandler;
            InitializeComponent();
        }

        public event EventHandler<GetResourceEventArgs> OnResourceRequest;

        protected void InitBrowser(string url, IContextMenuHandler menuHandler)
        {
            m_webbrowser = new ChromiumWebBrowser(url);
            m_webbrowser.LoadingStateChanged += OnLoadingStateChanged;
            // The given handler is used; without one, a default handler with showReload false is assigned.
            m_webbrowser.MenuHandler = menuHandler ?? new CefBrowserCustomMenuHandler();
            m_webbrowser.LoadError += OnLoadError;
            m_webbrowser.StatusMessage += OnStatusMessage;
            Controls.Add(m_webbrowser);
            m_webbrowser.Dock = DockStyle.Fill;

            ServerPage.HandleOnGetResource(OnGetResource);
        }

        private void OnStatusMessage(object sender, StatusMessageEventArgs e)
        {
        }

        private void OnLoadError(object sender, LoadErrorEventArgs e)
        {
        }

        private void OnGetResource(object sender, GetResourceEventArgs e)
        {
            // Comparing identifiers lets through only requests whose Browser is this control's
            // browser; all others are ignored here.
            if (m_webbrowser.GetBrowser().Identifier == e.Browser.Identifier)
            {
                OnResourceRequest?.Invoke(this, e);
            }
        }

        private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (Url != null)
            {
                // A load start raises Navigating; a load end raises Navigated and then Completed,
                // both with the current address.
                if (e.IsLoading)
                {
                    Navigating(this, new WebBrowserNavigatingEventArgs(new Uri(Url), "Hello"));
                }
                else
                {
                    Navigated(this, new WebBrowserNavigatedEventArgs(new Uri(Url)));
                    Completed(this, new WebBrowserDocumentCompletedEventArgs(new Uri(Url)));
                }
            }
        }

        /// <summary>
        /// Url and Stop use m_webbrowser directly, so Navigate must have been called first.
        /// </summary>
        public string Url => m_webbrowser.Address;

        public void Navigate(string uri)
        {
            if (m_webbrowser == null)
            {
                InitBrowser(uri, m_menuHandler);
            }
            else
            {
                m_webbrowser.Load(uri);
            }
        }

        public void Stop()
        {
            m_webbrowser.Stop();
        }

        /// <summary>
        /// Empty default delegates let the loading handler raise these events without a null check.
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "CefWebbrowserControl";
            this.Size = new Size(265, 293);
            this.ResumeLayout(false);
        }
    }
}
