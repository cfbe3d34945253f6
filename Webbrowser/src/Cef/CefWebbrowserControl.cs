/*
 * A WinForms user control that creates its Chromium browser lazily. The first Navigate call builds
 * the ChromiumWebBrowser, docks it, attaches the menu handler and event hooks, and registers a
 * resource callback with CustomSchemeHandlerFactory; later calls only load the new address.
 * Chromium loading-state changes are turned into WinForms-style Navigating, Navigated and
 * Completed events. Scheme resource requests reach OnResourceRequest only when they come from this
 * control's own browser. Until Navigate has run, m_webbrowser is null, so Url and Stop need that
 * call to have happened first.
 */
using System;
using System.Windows.Forms;
using CefSharp.WinForms;
using System.Security.Cryptography;
using CefSharp;
using BosMon;
using System.IO.MemoryMappedFiles;

namespace Webbrowser.Cef
{
    public partial class CefWebbrowserControl : UserControl, IWebbrowserControl
    {
        #region SettingsProperty
        protected static int s_numInstances;

        #endregion
        #region Deklarasi CallBack
        #endregion
        #region Deklarasi Variable

        protected string m_cefPath = BosMonEnvironment.AppExecPath + @"\Library\Cef\CefSharp\x86";
        protected ChromiumWebBrowser m_webbrowser = null;
        protected IContextMenuHandler m_menuHandler = null;

        #endregion
        #region Constructor & Destructor
        /// <summary>
        /// With the parameterless constructor the context menu ends up empty, since showReload is
        /// false.
        /// </summary>
        public CefWebbrowserControl()
            : this(new CefBrowserCustomMenuHandler(false))
        {

        }
        public CefWebbrowserControl(bool showReload = false)
                                : this(new CefBrowserCustomMenuHandler(showReload))
        {

        }
        /// <summary>
        /// No browser exists yet; m_menuHandler is kept until the first Navigate passes it to
        /// InitBrowser.
        /// </summary>
        public CefWebbrowserControl(IContextMenuHandler menuHandler)
        {
            InitializeComponent();
            m_menuHandler = menuHandler;
        }

        #endregion
        #region Events

        /// <summary>
        /// Starting with an empty delegate means raising the event never meets a null delegate.
        /// </summary>
        public event EventHandler<GetResourceEventArgs> OnResourceRequest = delegate { };

        protected void InitBrowser(string url, IContextMenuHandler menuHandler)
        {
            m_webbrowser = new ChromiumWebBrowser(url);
            m_webbrowser.LoadingStateChanged += Browser_LoadingStateChanged;
            m_webbrowser.MenuHandler = menuHandler;
            m_webbrowser.LoadError += Browser_LoadError;
            m_webbrowser.StatusMessage += Browser_StatusMessage;
            Controls.Add(m_webbrowser);

            m_webbrowser.Dock = DockStyle.Fill;
            // The callback goes to a shared factory, so requests can arrive for other browsers;
            // Browser_OnResourceRequest filters them by comparing browser identifiers.
            CustomSchemeHandlerFactory.RegisterContentResolver(Browser_OnResourceRequest);
        }

        public virtual event MouseEventHandler BrowserMouseClick = delegate { };
        #endregion
        #region Functions

        private void Browser_StatusMessage(object sender, StatusMessageEventArgs e)
        {
        }

        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
        }

        private void Browser_OnResourceRequest(object sender, GetResourceEventArgs e)
        {
            //DO NOT load content unless it's the intended browser
            if (m_webbrowser.GetBrowser().Identifier == e.Browser.Identifier)
            {
                OnResourceRequest?.Invoke(this, e);
            }
        }
        private void Browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Url reads the browser's Address, and new Uri throws on null, so no event is raised
            // while no address is set.
            if (Url != null)
            {
                if (e.IsLoading)
                {
                    Navigating.Invoke(this, new WebBrowserNavigatingEventArgs(new Uri(Url), "xxx"));
                }
                else
                {
                    // A single transition to not-loading raises both Navigated and Completed with
                    // the same address.
                    Navigated.Invoke(this, new WebBrowserNavigatedEventArgs(new Uri(Url)));
                    Completed.Invoke(this, new WebBrowserDocumentCompletedEventArgs(new Uri(Url)));
                }
            }
        }
        #endregion
        #region Implemented Interface
        public string Url
        {
            get => m_webbrowser.Address;
        }
        public void Navigate(string uri)
        {
            // The first call creates the browser with uri as its start address, so no separate
            // Load call is needed.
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
        /// Navigating, Navigated and Completed also start with empty delegates, which lets
        /// Browser_LoadingStateChanged call Invoke without null checks.
        /// </summary>
        public event WebBrowserNavigatingEventHandler Navigating = delegate { };
        public event WebBrowserNavigatedEventHandler Navigated = delegate { };
        public event WebBrowserDocumentCompletedEventHandler Completed = delegate { };
        #endregion
    }
}
