/*
 * Hosts a WebView2 browser inside a WinForms user control and adapts it to IWebbrowserControl.
 * When the control loads, the browser environment and child control are created with up to three
 * attempts. Until that finishes, Navigate only records its target in m_uriPending, which is
 * navigated to once initialization succeeds. After each successful core initialization, the stored
 * status-bar and context-menu settings are applied and handlers for web messages, new-window
 * requests and process failures are attached. A browser process exit disposes and recreates the
 * child control and replays the pending URI, a render process exit only reloads, and both share a
 * budget of three recoveries per rolling minute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;


namespace Webbrowser.WebView2
{
    public class WebView2Control : UserControl, IWebbrowserControl
    {
        /// <summary>
        /// Event raised when the Browser gets a mouse click.
        /// </summary>
        public event MouseEventHandler BrowserMouseClick;

        /// <summary>
        /// Replaced by a fresh control on every creation attempt and browser-process recovery, and
        /// null between m_Browser_Recover and the next creation.
        /// </summary>
        private Microsoft.Web.WebView2.WinForms.WebView2 m_Browser;
        /// <summary>
        /// Set only after EnsureCoreWebView2Async succeeded without the control being disposed;
        /// Navigate, Stop, Url and both post methods check it before touching
        /// m_Browser.CoreWebView2.
        /// </summary>
        private bool m_isWebView2IntializationCompleted = false;
        /// <summary>
        /// Last target given to Navigate, kept after navigating so Load and browser-process
        /// recovery can replay it; navigations from new-window requests do not change it.
        /// </summary>
        private string m_uriPending;
        /// <summary>
        /// Shared counter whose value is copied into m_Instance, so the third control constructed
        /// logs as "Browser 3".
        /// </summary>
        private static int instances = 0;
        private int m_Instance;
        /// <summary>
        /// Both settings are kept here so they can be applied to every core created later,
        /// including after recovery.
        /// </summary>
        private bool m_isStatusBarEnabled;
        private bool m_IsDefaultContextMenuEnabled;

        /// <summary>
        /// UTC times of accepted recoveries only; rejected attempts are not added, and CanIRecover
        /// prunes entries older than MaxProcessFailed.
        /// </summary>
        private readonly List<DateTime> m_lastProcessFailedEventTimes = new List<DateTime>();
        private static readonly TimeSpan MaxProcessFailed = TimeSpan.FromMinutes(1);

        public WebView2Control()
        {
            InitializeComponent();
            m_Instance = ++instances;
        }

        /// <summary>
        /// Creates the WebView2 environment and the browser control, trying up to three times.
        /// </summary>
        /// <returns></returns>
        private async Task CreateCoreWebView2ControllerAsync()
        {
            // Makes repeated calls, such as a second Load, return without building another
            // browser.
            if (m_isWebView2IntializationCompleted)
                return;
            int tryCount = 0;
            CoreWebView2Environment env;
            // The folder depends only on the type name, so every instance of this class shares one
            // user data folder under AppDataPath.
            string userDataFolder =
                Path.Combine(
                    BosMonEnvironment.AppDataPath,
                    "Webbrowser" + GetType().Name);
            try
            {
                // The environment is created once and reused for all attempts; a missing runtime
                // fails immediately with no retry.
                env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
            }
            catch (WebView2RuntimeNotFoundException ex)
            {
                throw new BosMonException("The Runtime of WebView2 has not been installed please install: Microsoft Edge WebView2 Runtime x64", ex);
            }
            // Each pass builds a new child, docks it and attaches the navigation and
            // initialization handlers; a successful EnsureCoreWebView2Async leaves the loop.
            while (true)
            {
                if (IsDisposed) break;
                tryCount++;
                m_Browser = new Microsoft.Web.WebView2.WinForms.WebView2();
                Controls.Add(m_Browser);
                m_Browser.Dock = DockStyle.Fill;
                m_Browser.NavigationStarting += m_Browser_NavigationStarting;
                m_Browser.NavigationCompleted += m_Browser_NavigationCompleted;
                m_Browser.CoreWebView2InitializationCompleted += m_Browser_CoreWebView2InitializationCompleted;
                try
                {
                    await m_Browser.EnsureCoreWebView2Async(env);
                    break;
                }
                catch (Exception ex)
                {
                    // The failed child is removed, detached and disposed before any retry, so no
                    // stale child or duplicate handlers remain.
                    m_Browser_Recover();
                    if (IsDisposed)
                        break;
                    BosMonLog.WriteException(LogSeverity.Error, $"Browser {m_Instance}", "Method CreateCoreWebViewControllerAsync", ex);
                    // Trace: attempts 1 and 2 fail, are logged and each wait one second; attempt 3
                    // fails and throws with the last error as inner exception.
                    if (tryCount >= 3)
                        throw new BosMonException("m_Browser.EnsureCoreWebView2Async: 3 mal gescheitert. Letzter Fehler:" + ex.Message, ex);
                    await Task.Delay(1000);
                    if (IsDisposed)
                        break;
                }
            }
            // On disposal the flag stays false, so later calls treat the browser as uninitialized.
            if (IsDisposed)
            { 
                return;
            }
            m_isWebView2IntializationCompleted = true;
        }

        /// <summary>
        /// Requires a non-null m_Browser; undoes what one creation pass set up and leaves the field
        /// null.
        /// </summary>
        private void m_Browser_Recover()
        {
            this.Controls.Remove(m_Browser);
            m_Browser.NavigationStarting -= m_Browser_NavigationStarting;
            m_Browser.NavigationCompleted -= m_Browser_NavigationCompleted;
            m_Browser.CoreWebView2InitializationCompleted -= m_Browser_CoreWebView2InitializationCompleted;
            m_Browser.Dispose();
            m_Browser = null;
            return;
        }
        /// <summary>
        /// Sliding one-minute window: recoveries at 0 s, 10 s and 20 s are accepted and one at 30 s
        /// is refused. At 70 s the 0 s entry is pruned (70 s &gt; 60 s) while 10 s is kept (exactly
        /// 60 s), so the count is 2 and the recovery is accepted.
        /// </summary>
        private bool CanIRecover()
        {
            var now = DateTime.UtcNow;
            m_lastProcessFailedEventTimes.RemoveAll(a => (now - a) > MaxProcessFailed);
            if (m_lastProcessFailedEventTimes.Count >= 3)
            {
                return false;
            }
            m_lastProcessFailedEventTimes.Add(now);
            return true;
        }

        private async void m_Browser_ProcessFailed(object _, CoreWebView2ProcessFailedEventArgs arg)
        {
            BosMonLog.WriteLine(
                LogSeverity.Warning,
                $"Browser {m_Instance}",
                "m_Browser_ProcessFailed",
                $"ProcessFailedKind={arg.ProcessFailedKind}, Reason={arg.Reason}, ExitCode={arg.ExitCode}");
            // Other failure kinds are only logged above.
            if (arg.ProcessFailedKind == CoreWebView2ProcessFailedKind.BrowserProcessExited
                || arg.ProcessFailedKind == CoreWebView2ProcessFailedKind.RenderProcessExited)
            {
                // Reloads and recreations draw on the same budget.
                if (!CanIRecover())
                {
                    BosMonLog.WriteLine(
                        LogSeverity.Warning,
                        $"Browser {m_Instance}",
                        "m_Browser_ProcessFailed",
                        $"too many Recovers, cancel");
                    return;
                }
                //! webBrowser has crashed, WebView2 has already closed so we need to create the WebView2 again.
                //! @see https://docs.microsoft.com/en-us/microsoft-edge/webview2/get-around/browser-process
                if (arg.ProcessFailedKind != CoreWebView2ProcessFailedKind.BrowserProcessExited)
                {
                    // After a render process exit the browser process and core remain, so
                    // reloading the current page is enough.
                    m_Browser.CoreWebView2.Reload();
                    return;
                }
                // Recreate the WebView2ControllerAsync and load the URL again.
                await Task.Yield();
                // Skips recovery if the control was disposed meanwhile or the child is already
                // gone.
                if (IsDisposed || m_Browser == null)
                    return;
                // Cleared first so CreateCoreWebView2ControllerAsync does not return early and the
                // guarded members stop using the dead core.
                m_isWebView2IntializationCompleted = false;
                m_Browser_Recover();
                await CreateCoreWebView2ControllerAsync();
                if (m_isWebView2IntializationCompleted && m_uriPending != null)
                {
                    BosMonLog.WriteLine(
                        LogSeverity.Debug,
                        $"Browser {m_Instance}",
                        "m_Browser_ProcessFailed",
                        $"Uri={m_uriPending}");
                    m_Browser.CoreWebView2.Navigate(m_uriPending);
                }
            }
        }

        /// <summary>
        /// Runs for each newly created child; on failure it only logs, because the flag is managed
        /// by the creating method. Developer tools are always switched off regardless of the stored
        /// settings.
        /// </summary>
        private void m_Browser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                BosMonLog.WriteException(LogSeverity.Error, $"Browser {m_Instance}", "CoreWebView2InitializationCompleted", e.InitializationException);
                return;
            }
            BosMonLog.WriteLine(LogSeverity.Debug, $"Browser {m_Instance}", "CoreWebView2InitializationCompleted", "Sucess");
            m_Browser.CoreWebView2.WebMessageReceived += M_Browser_CoreWebView2_WebMessageReceived;
            m_Browser.CoreWebView2.ProcessFailed += m_Browser_ProcessFailed;
            m_Browser.CoreWebView2.NewWindowRequested += Browser_CoreWebView2_NewWindowRequested;
            m_Browser.CoreWebView2.Settings.IsStatusBarEnabled = m_isStatusBarEnabled;
            m_Browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = m_IsDefaultContextMenuEnabled;
            m_Browser.CoreWebView2.Settings.AreDevToolsEnabled = false;
        }

        private void Browser_CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Marking the request handled suppresses the popup window; its URI is loaded in this
            // same browser instead.
            e.Handled = true;
            BosMonLog.WriteLine(
                LogSeverity.Debug, 
                $"Browser {m_Instance}", 
                "CoreWebView2NewWindowRequested", 
                $"Uri={e.Uri}");
            m_Browser.CoreWebView2.Navigate(e.Uri);
        }

        /// <summary>
        /// Before initialization reports the pending target, afterwards the browser's Source;
        /// either missing value yields an empty string.
        /// </summary>
        public string Url
        {
            get
            {
                if (m_isWebView2IntializationCompleted)
                    return m_Browser.Source != null ? m_Browser.Source.ToString() : string.Empty;
                return m_uriPending ?? string.Empty;
            }
        }

        /// <summary>
        /// Navigated and then Completed are raised even for failed navigations; cancelled
        /// navigations are logged at debug level, other errors as warnings.
        /// </summary>
        private void m_Browser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                BosMonLog.WriteLine(
                    e.WebErrorStatus == CoreWebView2WebErrorStatus.OperationCanceled
                    ? LogSeverity.Debug
                    : LogSeverity.Warning,
                    $"Browser {m_Instance}",
                    "NavigationCompleted", 
                    $"content of {m_Browser.Source} has WebErrorStatus {e.WebErrorStatus}");
            }
            Navigated?.Invoke(this, new WebBrowserNavigatedEventArgs(m_Browser.Source));
            Completed?.Invoke(this, new WebBrowserDocumentCompletedEventArgs(m_Browser.Source));
        }

        private void m_Browser_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // A non-absolute URI leaves uri null, and handlers receive the null.
            Uri.TryCreate(e.Uri, UriKind.Absolute, out Uri uri);
            var args = new WebBrowserNavigatingEventArgs(uri, string.Empty);
            Navigating?.Invoke(this, args);
            // Any Navigating handler setting Cancel stops the navigation.
            e.Cancel = args.Cancel;
        }

        /// <summary>
        /// Wired to Load in InitializeComponent, so nothing is created before the control loads; a
        /// target set earlier through Navigate is replayed here.
        /// </summary>
        private async void WebView2Control_Load(object sender, EventArgs e)
        {
            await CreateCoreWebView2ControllerAsync();
            if (m_isWebView2IntializationCompleted && m_uriPending != null)
            {
                BosMonLog.WriteLine(
                    LogSeverity.Debug,
                    $"Browser {m_Instance}",
                    "WebView2Control_Load",
                    $"Uri={m_uriPending}");
                m_Browser.CoreWebView2.Navigate(m_uriPending);
            }
        }

        #region Implementation of IWebbrowserControl

        public void Navigate(string uri)
        {
            // Stored before the readiness check so a call made before initialization is replayed
            // by Load.
            m_uriPending = uri.WithProtocolBoundInto();
            if (m_isWebView2IntializationCompleted)
            {
                BosMonLog.WriteLine(
                    LogSeverity.Debug,
                    $"Browser {m_Instance}",
                    "Navigate",
                    $"Uri={m_uriPending}");
                m_Browser.CoreWebView2.Navigate(m_uriPending);
            }
        }

        /// <summary>
        /// Does nothing before initialization.
        /// </summary>
        public void Stop()
        {
            if (!m_isWebView2IntializationCompleted)
                return;
                m_Browser.CoreWebView2.Stop();
        }

        /// <summary>
        /// The setter applies the value immediately only when a core exists; otherwise the
        /// initialization handler applies it later.
        /// </summary>
        public bool IsStatusBarEnabled
        {
            get => m_isStatusBarEnabled;
            set
            {
                m_isStatusBarEnabled = value;
                if (m_Browser?.CoreWebView2 != null)
                    m_Browser.CoreWebView2.Settings.IsStatusBarEnabled = value;
            }
        }

        public bool IsDefaultContextMenuEnabled
        {
            get => m_IsDefaultContextMenuEnabled;
            set
            {
                m_IsDefaultContextMenuEnabled = value;
                if (m_Browser?.CoreWebView2 != null)
                    m_Browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = value;
            }
        }

        public event WebBrowserNavigatingEventHandler Navigating;
        public event WebBrowserNavigatedEventHandler Navigated;
        public event WebBrowserDocumentCompletedEventHandler Completed;
        public event EventHandler<WebBrowserMessageReceivedEventArgs> MessageReceived;
        #endregion


        #region Overrides of Control

        /// <summary>
        /// A child window sends WM_PARENTNOTIFY when a button is pressed inside it, which is how
        /// clicks in the browser become visible here.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //Detect Mouse Click of the LEFT or RIGHT Button of MOUSE inside the browser.
            const int WM_PARENTNOTIFY = 0x0210;
            const int WM_LBUTTONDOWN = 0x0201;
            const int WM_RBUTTONDOWN = 0x0204;
            if (m.Msg == WM_PARENTNOTIFY)
            {
                // The low 16 bits hold the notifying message, so a wParam of 0x00010201 gives
                // 0x0201, a left-button press.
                var wparam = unchecked((int)(m.WParam.ToInt64() & 0xFFFF));
                if (wparam == WM_LBUTTONDOWN)
                {
                    // Cursor.Position is in screen coordinates, so event handlers receive screen
                    // rather than client positions.
                    var pos = Cursor.Position;
                    BrowserMouseClick?.Invoke(this, new MouseEventArgs(MouseButtons.Left, 1, pos.X, pos.Y, 0));
                }
                else if (wparam == WM_RBUTTONDOWN)
                {
                    var pos = Cursor.Position;
                    BrowserMouseClick?.Invoke(this, new MouseEventArgs(MouseButtons.Right, 1, pos.X, pos.Y, 0));
                }
            }
            // Always forwarded so normal message processing continues for every message.
            base.WndProc(ref m);
        }

        #endregion

        #region Implementation of IWebbrowserControlEx

        /// <summary>
        /// Messages sent before initialization are dropped and only logged.
        /// </summary>
        public void PostWebMessageAsString(string message)
        {
            if (!m_isWebView2IntializationCompleted)
            {
                BosMonLog.WriteLine(
                    LogSeverity.Debug,
                    $"Browser {m_Instance}",
                    "PostWebMessageAsString",
                    $"NotInitialized, ignore {message}");
                return;
            }
            m_Browser.CoreWebView2.PostWebMessageAsString(message);
        }

        public void PostWebMessageAsJson(string json)
        {
            if (!m_isWebView2IntializationCompleted)
            {
                BosMonLog.WriteLine(
                    LogSeverity.Debug,
                    $"Browser {m_Instance}",
                    "PostWebMessageAsJson",
                    $"NotInitialized, ignore {json}");
                return;
            }
            // Invalid JSON surfaces as BosMonArgumentException carrying the offending text.
            try
            {
                m_Browser.CoreWebView2.PostWebMessageAsJson(json);
            }
            catch (ArgumentException ex)
            {
                throw new BosMonArgumentException($"PostWebMessageAsJson: Invalid JSON string: {json}", ex);
            }
        }

        private void M_Browser_CoreWebView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            MessageReceived?.Invoke(this, new WebBrowserMessageReceivedEventArgs(e));
        }
        #endregion

        #region Overrides of UserControl

        #region Implementation of IDisposable

        /// <summary>
        /// Only the components container is disposed here; the browser child is in Controls and is
        /// disposed by the base control's disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WebView2Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WebView2Control";
            this.Load += new System.EventHandler(this.WebView2Control_Load);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
