/*
 * Runs the plugin's web servers and links them to the host application: a local GUI host, an
 * embedded host that carries the plain and secure listeners and the relay-backed admin side, and a
 * UPnP port mapper. Start and Stop drive everything in a fixed order, each guarded by _is_started,
 * and configuration values are read from _cfg_storage whenever a listener starts. Requests
 * reaching the embedded host are authenticated by _AuthEvalFunc against the access manager's
 * accounts and the session store chosen in OpenSessionStore. State changes from the embedded host
 * flow through _Status into UpdateWebServerStatus, which creates, refreshes or removes a
 * status-bar item; clicking that item toggles a connections popup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using BmConnect;
using BosMon.UserManagement;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Plugins;
using BosMon.Utils;
using HttpServer.Session;

namespace HttpServer
{
    internal sealed class ServerController
    {
        private HttpServerPlugin _plugin;
        private BmConnectPlugin _bm_connect;
        private string _service_provider;
        private EmbeddedWebHost _secure_web_server;
        private WebHost _web_server;
        private ServerConfiguration _cfg_storage;
        private PreferencesPanel _cfg_page;
        /// <summary>
        /// Set only when StartBmConnect runs with the GetServerEnabled option on; StopListeners
        /// checks it for null before stopping renewal.
        /// </summary>
        private RenewalService _secure_web_server_client;
        /// <summary>
        /// Created in StartListeners when HTTPS starts without the GetShowDetailedErrors option,
        /// and stopped, if set, in StopListeners.
        /// </summary>
        private CertificateRenewer _web_redirect_server;
        private Form _host_main_frm;
        private RequestLogWriter _request_log;
        /// <summary>
        /// Assigned in the constructor, so it refers to the most recently constructed controller.
        /// </summary>
        private static ServerController _this;
        private IHttpSessionStore _session_store;
        /// <summary>
        /// Null while no server state is active; UpdateWebServerStatus creates and removes it, and
        /// _GetPopupLocation reads its bounds, so the popup can only be placed while it exists.
        /// </summary>
        private ToolStripStatusLabel _client_status_item;
        /// <summary>
        /// Set only at the end of Start and cleared at the start of Stop, so repeated calls to
        /// either are ignored.
        /// </summary>
        private bool _is_started;
        /// <summary>
        /// Non-null exactly while the connections popup is open; _ToggleController uses it as the
        /// open/closed flag.
        /// </summary>
        private ConnectionsForm _external_module_controller_popup;

        /// <summary>
        /// The state handler is attached before anything can start the embedded host, so no status
        /// change is missed. UseIpv6 is a static setting of the listener library, so it affects
        /// every listener created afterwards in the process.
        /// </summary>
        public ServerController(HttpServerPlugin plugin_)
        {
            _plugin = plugin_;
            _cfg_storage = new ServerConfiguration(plugin_.ConfigurationStorage);
            _host_main_frm = _plugin.PluginHost.GetMainFrm();
            _this = this;
            // The relay plugin is looked up by name on the host; StopServer, StartListeners and
            // StopListeners call it directly and expect it to be present.
            _bm_connect = _plugin.PluginHost.GetPlugin<BmConnectPlugin>("BmConnect");
            _secure_web_server = new EmbeddedWebHost();
            this._secure_web_server.StateChanged += new EventHandler<WebServer2.ServerStateEventArgs>(_Status);
            this._web_server = new WebHost();
            Unosquare.Net.EndPointManagerEx.UseIpv6 = true;
            InitIPv6Support();
        }

        public IBosMonHost GetPluginHost() { return this._plugin.PluginHost; }
        public ServerConfiguration GetSettings() { return this._cfg_storage; }
        public IBosMonWebServer GetWebServer() { return this._secure_web_server; }
        public IBosMonWebServer GetLocalServer() { return this._web_server; }
        public IHttpSessionStore GetSessionStore() { return this._session_store; }
        public RenewalService GetBmConnectRelay() { return this._secure_web_server_client; }
        public CertificateRenewer GetPlainRelay() { return this._web_redirect_server; }

        /// <summary>
        /// Raised by the embedded host, possibly off the UI thread; UpdateWebServerStatus switches
        /// to the UI thread itself.
        /// </summary>
        private void _Status(object sender, WebServer2.ServerStateEventArgs e)
        {
            this.UpdateWebServerStatus();
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers see and change the same
        /// entries that StoreSettingsValues writes.
        /// </summary>
        public IDictionary<string, object> GetSessionValues() { return this._properties; }

        /// <summary>
        /// Dictionary to store global plugin object
        /// </summary>
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        #region IPv6 and local client support for web server
        private void InitIPv6Support()
        {
        }

        /// <summary>
        /// A specific configured address is returned alone. For IPAddress.Any or IPv6Any, every
        /// unicast address of every interface is listed, loopback included, and
        /// UpdateWebServerStatus filters loopback out for display.
        /// </summary>
        public IPAddress[] GetListenAddresses()
        {
            if(this._cfg_storage.GetListenAddress() != IPAddress.Any && this._cfg_storage.GetListenAddress() != IPAddress.IPv6Any)
            {
                return new IPAddress[] { this._cfg_storage.GetListenAddress() };
            }

            // Get all local ip addresses
            List<IPAddress> ret = new List<IPAddress>();

            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
                {
                    ret.Add(ip.Address);
                }
            }

            return ret.ToArray();
        }
        #endregion IPv6 and local client support for web server

        #region request log and web server certificate handling
        /// <summary>
        /// Creates the request log at most once, and only when remote access is allowed and a
        /// document root is set; otherwise _request_log stays null and the listeners later receive
        /// a null RequestProcessor. A construction failure is shown in a box and also leaves it
        /// null, so starting continues without logging.
        /// </summary>
        void _OpenRequestLog()
        {
            if (this._request_log == null)
            {
                if (this._cfg_storage.GetAllowRemote() && !string.IsNullOrEmpty(this._cfg_storage.GetDocumentRoot()))
                {
                    try
                    {
                        RequestLogWriter ret = new RequestLogWriter(this._cfg_storage.GetDocumentRoot());
                        ret.SetAutoFlush(true);
                        this._request_log = ret;
                    }
                    catch (System.Exception ex)
                    {
                        BosMonErrorBox.Show("Failed to load the selected certificate: \n" + ex.Message, "Error");
                    }
                }
            }
        }

        /// <summary>
        /// Disposes and clears the log, then hands the now-null field to the embedded host so that
        /// it no longer holds the disposed writer.
        /// </summary>
        void _CloseRequestLog()
        {
            if (this._request_log != null)
                this._request_log.Dispose();
            this._request_log = null;

            if (this._secure_web_server != null)
                this._secure_web_server.RequestProcessor = this._request_log;
        }

        /// <summary>
        /// Opens the store read-write, adds the certificate only if the store does not already
        /// contain it, and closes the store in the finally block even when adding throws. The
        /// optional message is shown just before an actual add, so it appears only for certificates
        /// that are new to the store.
        /// </summary>
        public void AddCertificateToStore(X509Store ret_, X509Certificate2 cert_, string error_message)
        {
            ret_.Open(OpenFlags.ReadWrite);
            try
            {
                if (!ret_.Certificates.Contains(cert_))
                {
                    if (error_message != null)
                        BosMonMessageBox.Show(error_message, StringResolver.Resolve(-712211807));

                    BosMonLog.WriteLine(LogSeverity.Debug, "HttpServerPlugin", "HttpServerPlugin._AddEmbeddedCert", "Store: " + ret_.ToString() + " , Cert: " + cert_.Subject);
                    ret_.Add(cert_);
                }
            }
            finally
            {
                ret_.Close();
            }
        }

        /// <summary>
        /// Imports every certificate in the file with the given password and sorts each by kind.
        /// One with a private key becomes the result (the last such one if there are several) and
        /// may go to the personal store; one whose issuer differs from its subject goes to the
        /// intermediate authority store; a self-signed one without a key goes to the root store,
        /// with a prompt. Each store write is gated by its own flag, and the result is null when no
        /// certificate has a private key.
        /// </summary>
        public X509Certificate2 LoadCertificateFromFile(string filename_, string password_, bool save_in_authority_, bool save_in_root_, bool save_in_keystore_)
        {
            X509Certificate2Collection store = new X509Certificate2Collection();
            X509Certificate2 ret = null;

            try
            {
                store.Import(filename_, password_, X509KeyStorageFlags.DefaultKeySet);
            }
            catch (CryptographicException ex_)
            {
                // Only this import failure is turned into a BosMonIOException, which
                // StartBmConnect catches in order to retry with a different password; any other
                // cryptographic error is rethrown unchanged.
                if (ex_.Message.Equals("Keyset does not exist"))
                    throw new BosMonIOException("A certificate can only be imported if a password has been set, due to security constraints");
                else
                    throw;
            }

            foreach (X509Certificate2 c in store)
            {
                if (c.HasPrivateKey)
                {
                    ret = c;
                    if (save_in_keystore_)
                    {
                        X509Store key_store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                        this.AddCertificateToStore(key_store, c, null);
                    }
                }
                else if (c.Issuer != c.Subject)
                {
                    if (save_in_authority_)
                    {
                        X509Store key_store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser);
                        this.AddCertificateToStore(key_store, c, null);
                    }
                }
                else if (save_in_root_)
                {
                    X509Store key_store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                    this.AddCertificateToStore(key_store, c, StringResolver.Resolve(-712211550));
                }
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// In Persistent mode, sessions live in a database-backed SessionManager, loaded right away
        /// unless skip_load_ is set, and the early return keeps it. If creating or loading it
        /// throws, the error is logged and shown, and control falls through to an in-memory
        /// SessionStore, which replaces even a store that was assigned before Load failed.
        /// </summary>
        public void OpenSessionStore(bool skip_load_)
        {
            if (this._cfg_storage.GetLogLevel() == ServerConfiguration.DatabaseMode.Persistent)
            {
                try
                {
                    SessionManager store = new SessionManager(BosMon.Instance.Host.GetDatabase(this._cfg_storage.GetMaxConnections()));
                    this._session_store = store;
                    if (!skip_load_)
                        store.Load();
                    return;
                }
                catch (Exception e)
                {
                    BosMonLog.WriteException(LogSeverity.Error, "HttpServerPlugin", "HttpServerPlugin.Initialize", e);
                    BosMonMessageBox.Show("Could not open the session store. The http server plugin will use none-persistent user session.", "Http Server Plugin");
                }
            }

            this._session_store = new SessionStore();
        }

        #region start, suspend, stop http server methods

        /// <summary>
        /// Copies the value returned by GetLogPath into the shared properties under the
        /// ServerBindingAddress key, overwriting any earlier value.
        /// </summary>
        public void StoreSettingsValues()
        {
            this._properties["ServerBindingAddress"] = this._cfg_storage.GetLogPath();
        }

        /// <summary>
        /// Does nothing while already started. The configuration page, the settings values and the
        /// session store are set up first, because the listeners authenticate through
        /// _session_store. The GUI host, the listeners and the relay then start in separate try
        /// blocks, so a failure in one is posted to the host messages without stopping the others.
        /// _is_started becomes true even if some of them failed, but an exception before those
        /// blocks escapes and leaves it false.
        /// </summary>
        public void Start()
        {
            if(!this._is_started)
            {
                this.RegisterConfigurationScreen();
                this.StoreSettingsValues();
                this.OpenSessionStore(false);
                this.UpdateWebServerStatus();

                try
                {
                    this.StartGui();
                }
                catch (Exception ex)
                {
                    this._plugin.PluginHost.AddMessage(MessageType.Error, StringResolver.Resolve(-712211253) + ex.Message);
                }

                try
                {
                    this.StartListeners();
                }
                catch (Exception ex)
                {
                    this._plugin.PluginHost.AddMessage(MessageType.Error, StringResolver.Resolve(-712211301) + ex.Message);
                }

                try
                {
                    this.StartBmConnect();
                }
                catch (Exception ex)
                {
                    this._plugin.PluginHost.AddMessage(MessageType.Error, StringResolver.Resolve(-712211360) + ex.Message);
                }
                _is_started = true;
            }
        }

        /// <summary>
        /// Clears the flag first, then stops the listeners, the relay and the GUI host, removes the
        /// configuration page and refreshes the status item, which is removed when the embedded
        /// host reports no active state.
        /// </summary>
        public void Stop()
        {
            if (this._is_started)
            {
                this._is_started = false;
                this.StopListeners();
                this.StopServer();
                this._web_server.Stop();
                this.UnRegisterConfigurationScreen();
                this.UpdateWebServerStatus();
            }
        }

        /// <summary>
        /// Stops before starting, so the start method reads the current configuration values.
        /// </summary>
        public void RestartListeners()
        {
            this.StopListeners();
            this.StartListeners();
        }

        public void RestartBmConnect()
        {
            this.StopServer();
            this.StartBmConnect();
        }

        /// <summary>
        /// Stops the relay plugin. If the admin side is ready, its port and URL are captured before
        /// it stops, so the Stopped event can still report them. The request log is closed only
        /// when the host still reports ready, running and secure afterwards.
        /// </summary>
        public void StopServer()
        {
            _bm_connect.Stop();

            if (this._secure_web_server.GetIsReady())
            {
                int port = this._secure_web_server.GetBoundPort();
                string url = this._secure_web_server.GetUrl();
                this._secure_web_server.StopListenAdmin();
                this._plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Stopped,
                    StringResolver.Resolve(-712211012), url, port));
            }

            if (this._secure_web_server.GetIsReady() && this._secure_web_server.GetIsRunning() && this._secure_web_server.GetIsSecure())
            {
                _CloseRequestLog();
            }
        }

        /// <summary>
        /// Starts the relay-backed admin listener only when the GetEnableLogging option is on and
        /// the host is not already ready. Any exception in the block calls StopServer to undo the
        /// partial start, then logs and shows the inner exception when there is one, instead of the
        /// wrapper.
        /// </summary>
        public void StartBmConnect()
        {
            if (this._cfg_storage.GetEnableLogging() && !this._secure_web_server.GetIsReady())
            {
                try
                {
                    BosMonLog.WriteLine(LogSeverity.Info, "HttpServerPlugin", StringResolver.Resolve(-712211028), StringResolver.Resolve(-712211042));
                    this._OpenRequestLog();
                    BosMonRegistrationData registration = BosMon.Instance.Host.GetRegistrationData();
                    int port = this._cfg_storage.GetDataPort();
                    string serial;
                    X509Certificate2 cert;

                    // The certificate password is first the first five segments of the
                    // registration serial. If the import fails with the keyset error mapped in
                    // LoadCertificateFromFile, it is retried with the whole serial; other errors
                    // go to the outer catch.
                    try
                    {
                        serial = registration.GetFirstFiveSegmentsOfSerial();
                        cert = LoadCertificateFromFile(this._cfg_storage.GetCertificateName(), serial, true, true, false);
                    }
                    catch (BosMon.Exceptions.BosMonIOException)
                    {
                        serial = registration.GetFirstFiveSegmentsOfSerial();
                        cert = LoadCertificateFromFile(this._cfg_storage.GetCertificateName(), registration.Serial, true, true, false);
                    }

                    // Example: an expiry three days ago gives -3, so the expired message reports 3
                    // days; values 0 to 4 queue the near-expiry message; 5 or more queue nothing.
                    // The messages go to WaitDialog and are not shown as boxes here.
                    int daysUntilExpire = CertificateDates.DifferenceInDaysFromNow(cert.GetExpirationDateString());

                    // If the Certificate is expired
                    if (daysUntilExpire < 0)
                    {
                        WaitDialog.Add(new WaitDialogMessage("Your Security certificate expired " + (-1 * daysUntilExpire) +
                            " days before your last introduction. Please renew it at [url]\n")
                        );
                    }
                    // If it is close to the expiry date
                    else if (daysUntilExpire < 5)
                    {
                        WaitDialog.Add(new WaitDialogMessage(string.Format("Your Security certificate expires {0} days.  Please renew it at[url]\n", daysUntilExpire))
                        );
                    }

                    string domain_name = string.Format(StringResolver.Resolve(-712210743), port);
                    // Binds the relay to every IPv4 interface on the configured data port.
                    IPEndPoint EP = new IPEndPoint(IPAddress.Parse("0.0.0.0"), port);

                    _bm_connect.Start(cert, EP);

                    // Kept for the status tooltip, which shows it while the host reports ready.
                    _service_provider = cert.GetNameInfo(X509NameType.SimpleName, false);

                    BmConnect.IBmConnectHandler bm_connect_hnd;
                    BmConnect.BmConnectPlugin.GetInstance().TryGetBmConnectHandler(0, out bm_connect_hnd);

                    this._secure_web_server.SetAuthenticationEnabled(true);

                    // With the GetServerEnabled option, a RenewalService with an empty status
                    // handler takes over starting the admin side; otherwise the host listens for
                    // admin requests directly with the loaded certificate. Both paths authenticate
                    // through _AuthEvalFunc.
                    if (this._cfg_storage.GetServerEnabled())
                    {
                        this._secure_web_server_client = new RenewalService(bm_connect_hnd, this._secure_web_server, cert, domain_name, port, new AccountLookupHandler(_AuthEvalFunc));
                        this._secure_web_server_client.SetStatusHandler(new RenewalService.StatusChangedHandler((service_, status_) =>
                            {
                            }));
                        this._secure_web_server_client.StartRenewal();
                    }
                    else
                    {
                        this._secure_web_server.ListenAdmin(domain_name, port, new AccountLookupHandler(_AuthEvalFunc), cert);
                    }

                    this._plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Started,
                        StringResolver.Resolve(-712211012), domain_name, port));
                    // Attaches the request log, which is null if _OpenRequestLog did not create
                    // one.
                    this._secure_web_server.RequestProcessor = this._request_log;
                }
                catch (Exception ex)
                {
                    StopServer();
                    System.Exception inner_ex = ex;
                    if (ex.InnerException != null)
                        inner_ex = ex.InnerException;

                    BosMonLog.WriteException(LogSeverity.Error, "HttpServerPlugin", "BmConnect", inner_ex);
                    BosMonErrorBox.Show(statusHttpsError + inner_ex.Message);
                }
            }
        }
        #endregion start, suspend, stop http server methods

        #region start gui
        /// <summary>
        /// Starts the local GUI host on the control port; errors propagate to Start, which posts
        /// them to the host messages.
        /// </summary>
        void StartGui()
        {
            string domain_name = string.Format(StringResolver.Resolve(-712210841), this._cfg_storage.GetControlPort());

            this._web_server.Start(domain_name, this._cfg_storage.GetControlPort());
            this._plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Started,
                statusHttp, domain_name, this._cfg_storage.GetControlPort()));
        }
        #endregion start gui

        #region start and stop listeners and upnp mappings
        /// <summary>
        /// Starts the plain listener, then the secure one, each only if it is enabled in
        /// configuration and not already active, and sends a Started event for each. A failure in
        /// either stops both and shows an error box instead of throwing. The UPnP part runs
        /// afterwards in every case and maps only the listeners the host reports as active, using
        /// the same external and internal port.
        /// </summary>
        void StartListeners()
        {
            try
            {
                this._secure_web_server.SetAuthenticationEnabled(true);

                if (this._cfg_storage.GetHttpEnabled() && !this._secure_web_server.GetIsRunning())
                {
                    BosMonLog.WriteLine(LogSeverity.Info, "HttpServerPlugin", StringResolver.Resolve(-712211028), StringResolver.Resolve(-712210895) + this._cfg_storage.GetHttpPort().ToString());
                    this._OpenRequestLog();

                    // For the IPv6 wildcard, a resolved host text replaces the address; any other
                    // address, including IPv4 Any, is written in its ToString form.
                    string host = this._cfg_storage.GetListenAddress() == IPAddress.IPv6Any
                        ? StringResolver.Resolve(-712210923)
                        : this._cfg_storage.GetListenAddress().ToString();
                    string domain_name = StringResolver.Resolve(-712207631) + host + StringResolver.Resolve(-712210915)
                        + this._cfg_storage.GetHttpPort().ToString() + StringResolver.Resolve(-712206186);

                    // In debug mode, the listener receives the API key from configuration instead
                    // of the account lookup, so _AuthEvalFunc is not used on this path.
                    if (this._cfg_storage.GetDebugMode())
                        this._secure_web_server.Listen(domain_name, this._cfg_storage.GetHttpPort(), this._cfg_storage.GetApiKey());
                    else
                        this._secure_web_server.Listen(domain_name, this._cfg_storage.GetHttpPort(), new AccountLookupHandler(_AuthEvalFunc));

                    this._plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Started,
                        StringResolver.Resolve(-712210939), domain_name, this._cfg_storage.GetHttpPort()));
                    this._secure_web_server.RequestProcessor = this._request_log;
                }

                if (this._cfg_storage.GetHttpsEnabled() && !this._secure_web_server.GetIsSecure())
                {
                    BosMonLog.WriteLine(LogSeverity.Info, "HttpServerPlugin", StringResolver.Resolve(-712211028), StringResolver.Resolve(-712210930) + this._cfg_storage.GetHttpsPort().ToString());
                    this._OpenRequestLog();

                    string host = this._cfg_storage.GetListenAddress() == IPAddress.IPv6Any
                        ? StringResolver.Resolve(-712210923)
                        : this._cfg_storage.GetListenAddress().ToString();
                    string domain_name = StringResolver.Resolve(-712207617) + host + StringResolver.Resolve(-712210915)
                        + this._cfg_storage.GetHttpsPort().ToString() + StringResolver.Resolve(-712206186);

                    // With this option, the certificate is loaded from the path returned by
                    // GetHostName and its expiry is checked with the same thresholds as in
                    // StartBmConnect, but the warnings appear as message boxes. Without it, a
                    // CertificateRenewer starts the secure listener using the section store from
                    // configuration.
                    if (this._cfg_storage.GetShowDetailedErrors())
                    {
                        X509Certificate cert = new X509Certificate2(this._cfg_storage.GetHostName(), string.Empty);
                        int daysUntilExpire = CertificateDates.DifferenceInDaysFromNow(cert.GetExpirationDateString());

                        if (daysUntilExpire < 0)
                        {
                            BosMonMessageBox.Show(StringResolver.Resolve(-712210475) + (-1 * daysUntilExpire).ToString() +
                                " days before your last introduction. Please renew it at [url]\n");
                        }
                        else if (daysUntilExpire < 5)
                        {
                            BosMonMessageBox.Show(StringResolver.Resolve(-712210519) + daysUntilExpire.ToString() + StringResolver.Resolve(-712210564));
                        }

                        this._secure_web_server.ListenSecure(domain_name, this._cfg_storage.GetHttpsPort(), new AccountLookupHandler(_AuthEvalFunc), cert);
                    }
                    else
                    {
                        this._web_redirect_server = new CertificateRenewer(this._secure_web_server, this._cfg_storage.GetSectionStore(), domain_name, this._cfg_storage.GetHttpsPort(), new AccountLookupHandler(_AuthEvalFunc));
                        this._web_redirect_server.Start();
                    }

                    this._secure_web_server.RequestProcessor = this._request_log;
                    this._plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Started,
                        StringResolver.Resolve(-712210607), domain_name, this._cfg_storage.GetHttpsPort()));
                }
            }
            catch (Exception ex)
            {
                this.StopListeners();
                BosMonErrorBox.Show(StringResolver.Resolve(-712211301) + ex.Message);
            }

            // Runs even after a listener failure; the UPnP handler is started on demand here and
            // stopped by StopListeners.
            if (this._cfg_storage.GetEnableCache())
            {
                BmConnect.IBmConnectUPnPHandler bm_connect_upnp = _bm_connect.GetUPnPHandler();

                if (!bm_connect_upnp.IsRunning)
                    bm_connect_upnp.Start();

                if (this._secure_web_server.GetIsRunning())
                {
                    bm_connect_upnp.AddTcpMapping(this._cfg_storage.GetHttpPort(), this._cfg_storage.GetHttpPort(), null, "BosMon Webserver");
                }
                if (this._secure_web_server.GetIsSecure())
                {
                    bm_connect_upnp.AddTcpMapping(this._cfg_storage.GetHttpsPort(), this._cfg_storage.GetHttpsPort(), null, "BosMon Secure Webserver");
                }
            }
        }

        /// <summary>
        /// Reverses StartListeners for the plain side and then the secure side: each removes its
        /// UPnP mapping, captures its port and address, stops the listener and sends a Stopped
        /// event. On the secure side, the renewal helpers are stopped before the listener. The UPnP
        /// handler is stopped afterwards even if this controller never started it.
        /// </summary>
        void StopListeners()
        {
            BmConnect.IBmConnectUPnPHandler bm_connect_upnp = _bm_connect.GetUPnPHandler();
            if (this._secure_web_server.GetIsRunning())
            {
                bm_connect_upnp.RemoveTcpMapping(this._cfg_storage.GetHttpPort());
                int port = this._secure_web_server.GetPort();
                string url = this._secure_web_server.GetHost();
                this._secure_web_server.StopListen();
                this._plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Stopped,
                    StringResolver.Resolve(-712210939), url, port));
            }

            if (this._secure_web_server.GetIsSecure())
            {
                bm_connect_upnp.RemoveTcpMapping(this._cfg_storage.GetHttpsPort());
                int port = this._secure_web_server.GetSecurePort();
                string url = this._secure_web_server.GetPrefix();

                if (_secure_web_server_client != null)
                    this._secure_web_server_client.StopRenewal();
                if (_web_redirect_server != null)
                    this._web_redirect_server.Stop();
                this._secure_web_server.StopListenSecure();
                this._plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Stopped,
                    StringResolver.Resolve(-712210607), url, port));
            }
            bm_connect_upnp.Stop();

            // Uses the same condition as StopServer for closing the log.
            if (this._secure_web_server.GetIsReady() && this._secure_web_server.GetIsRunning() && this._secure_web_server.GetIsSecure())
            {
                _CloseRequestLog();
            }
        }
        #endregion start and stop listeners and upnp mappings

        #region authentication logic
        /// <summary>
        /// Resolves the account for a request and leaves account_ null on any rejection; the
        /// account is assigned only after every check passes. Example: a cookie-scoped call with no
        /// username and no password reads the user name from the session, and because password_
        /// stays null, the password comparison is skipped, so a valid session alone authenticates
        /// an active account.
        /// </summary>
        void _AuthEvalFunc(
            LookupScope scope_,
            string session_id_,
            string username_,
            string password_,
            out IAccountSettings account_)
        {
            IAccountSettings account;
            account_ = null;

            // when a session content is allowed
            if (scope_ is CookieAuthHandler && username_ == null && password_ == null)
            {
                // An unknown session id rejects the request.
                IHttpSession session = this._session_store[session_id_];

                if (session == null)
                {
                    return;
                }

                // need to read the session content
                username_ = (string)session[StringResolver.Resolve(-712210642)];
            }

            // Rejects empty user names, unknown login names, accounts without a stored password
            // and inactive accounts. The non-empty password check also keeps _PasswordEquals from
            // taking a modulo by zero.
            if (
                string.IsNullOrEmpty(username_)
                || !AccessManager.GetInstance().Accounts.TryGetByLoginName(username_, out account)
                || string.IsNullOrEmpty(account.Password)
                || (!account.IsActive)
                )
            {
                return;
            }

            // Device accounts pass only when PasswordLocked is set; other account types skip this
            // check.
            IDeviceAccountSettings device_account = account as IDeviceAccountSettings;
            if (device_account != null && !device_account.PasswordLocked)
            {
                return;
            }

            // When no password is supplied, as on the cookie path, the comparison is skipped.
            if (password_ != null && !_PasswordEquals(password_, account.Password))
            {
                return;
            }

            account_ = account;
        }

        /// <summary>
        /// Returns true only when both strings have the same length and every character matches.
        /// The loop always runs given_.Length times and collects differences with OR instead of
        /// returning at the first mismatch. The modulo keeps the index inside expected_ when given_
        /// is longer, and the starting length XOR makes that case fail. Example: "abc" against
        /// "abd" starts at 0, but 'c' XOR 'd' is 7, so the result is false.
        /// </summary>
        private static bool _PasswordEquals(string given_, string expected_)
        {
            int diff = given_.Length ^ expected_.Length;
            for (int i = 0; i < given_.Length; i++)
                diff |= given_[i] ^ expected_[i % expected_.Length];
            return diff == 0;
        }
        #endregion authentication logic

        #region configuration page
        /// <summary>
        /// Creates a fresh page each time Start runs; UnRegisterConfigurationScreen removes it and
        /// clears the field, so Start/Stop pairs keep a single page registered.
        /// </summary>
        private void RegisterConfigurationScreen()
        {
            this._cfg_page = new PreferencesPanel(this);
            this.GetPluginHost().RegisterConfigPage(StringResolver.Resolve(-712197991), StringResolver.Resolve(-712205881), this._cfg_page);
        }

        private void UnRegisterConfigurationScreen()
        {
            PreferencesPanel page = this._cfg_page;
            if (page != null)
            {
                this.GetPluginHost().UnRegisterConfigPage(page);
            }
            this._cfg_page = null;
        }
        #endregion configuration page

        #region external module controller popup
        /// <summary>
        /// Aligns the popup's right edge with the status item's left edge and places its bottom at
        /// the main window's top plus its client height, minus one pixel. The width comes from the
        /// saved size when there is one and from the client size otherwise. The height is read from
        /// the popup field, which _ToggleController assigns before calling. Example: a window at
        /// (100, 50), item X 600 and width 300 give X 400; client height 700 and popup height 200
        /// give Y 549. Negative results are clamped to 0.
        /// </summary>
        private Point _GetPopupLocation(ConnectionsForm popup_, Form main_window_)
        {
            Point new_location;

            Rectangle self_rect;

            int popup_x;
            int popup_y;

            if (popup_.GetSavedSize().HasValue)
            {
                new_location = main_window_.Location;
                int host_x = new_location.X;
                Rectangle host_bounds = this._client_status_item.Bounds;
                self_rect = host_bounds;
                new_location = self_rect.Location;
                int x = host_x + new_location.X;
                Size size = popup_.GetSavedSize().Value;
                popup_x = x - size.Width;
                new_location = main_window_.Location;
                int host_y = new_location.Y;
                Size size2 = main_window_.ClientSize;
                int y2 = host_y + size2.Height;
                size = this._external_module_controller_popup.GetSavedSize().Value;
                popup_y = y2 - (size.Height) - 1;
            }
            else
            {
                new_location = main_window_.Location;
                int host_x2 = new_location.X;
                self_rect = this._client_status_item.Bounds;
                new_location = self_rect.Location;
                int x2 = host_x2 + new_location.X;
                Size client_size = popup_.ClientSize;
                popup_x = x2 - client_size.Width;

                new_location = main_window_.Location;
                int host_y2 = new_location.Y;
                client_size = main_window_.ClientSize;
                popup_y = host_y2 + client_size.Height - this._external_module_controller_popup.Height - 1;
            }

            if (popup_x < 0)
                popup_x = 0;
            if (popup_y < 0)
                popup_y = 0;

            return new Point(popup_x, popup_y);
        }
        #endregion external module controller popup

        #region status bar logic
        /// <summary>
        /// Builds an image-only item from the status icon, registers it with the host and wires its
        /// click to the popup toggle; _DestroyClientStatus undoes each step in reverse.
        /// </summary>
        private void _CreateClientStatus()
        {
            this._client_status_item = new ToolStripStatusLabel(DefaultImages.GetStatusIcon().ToBitmap())
            {
                ImageAlign = ContentAlignment.MiddleLeft,
                BorderSides = ToolStripStatusLabelBorderSides.Right,
                BorderStyle = Border3DStyle.Etched,
                DisplayStyle = ToolStripItemDisplayStyle.Image
            };
            this._plugin.PluginHost.RegisterStatusItem(1, this._client_status_item);
            this._client_status_item.Click += new EventHandler(this._ToggleController);
        }

        private void _DestroyClientStatus()
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in _CreateClientStatus.
            this._client_status_item.Click -= new EventHandler(this._ToggleController);
            this._plugin.PluginHost.UnRegisterStatusItem(this._client_status_item);
            this._client_status_item.Dispose();
            this._client_status_item = null;
        }

        /// <summary>
        /// May be called from any thread; off the UI thread, it re-runs itself synchronously
        /// through Invoke on the main form and returns. While the host reports running, secure or
        /// ready, the item is created if missing and its tooltip is rebuilt from the non-loopback
        /// listen addresses, grouped into IPv4 and IPv6, plus the relay provider name when ready.
        /// Otherwise, any existing item is destroyed.
        /// </summary>
        private void UpdateWebServerStatus()
        {
            if (this._host_main_frm.InvokeRequired)
            {
                this._host_main_frm.Invoke(new System.Action(UpdateWebServerStatus));
                return;
            }

            if (this._secure_web_server.GetIsRunning() || this._secure_web_server.GetIsSecure() || this._secure_web_server.GetIsReady())
            {
                if (this._client_status_item == null)
                    this._CreateClientStatus();

                string ipv4_addresses = string.Empty;
                string ipv6_addresses = string.Empty;
                string address_text = string.Empty;
                string relay_text = string.Empty;

                if (this._secure_web_server.GetIsRunning() || this._secure_web_server.GetIsSecure())
                {
                    foreach (IPAddress address in this.GetListenAddresses())
                    {
                        if (!IPAddress.IsLoopback(address))
                        {
                            if (address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                // A separator goes before every address except the first one of
                                // each family.
                                if (ipv4_addresses.Length != 0)
                                    ipv4_addresses += StringResolver.Resolve(-712204942);
                                ipv4_addresses = ipv4_addresses + address.ToString() + this._secure_web_server?.ToString();
                            }
                            else if (address.AddressFamily == AddressFamily.InterNetworkV6)
                            {
                                if (ipv6_addresses.Length != 0)
                                    ipv6_addresses += StringResolver.Resolve(-712204942);
                                ipv6_addresses += address.ToString();
                            }
                        }
                    }
                }

                if (this._secure_web_server.GetIsReady())
                    relay_text = StringResolver.Resolve(-712211713) + this._service_provider;

                // The address section is left out entirely when no non-loopback address was
                // collected.
                if (ipv4_addresses.Length > 0 || ipv6_addresses.Length > 0)
                {
                    address_text = StringResolver.Resolve(-712211757)
                        + (ipv4_addresses.Length > 0 ? StringResolver.Resolve(-712211776) + ipv4_addresses : string.Empty)
                        + (ipv6_addresses.Length > 0 ? StringResolver.Resolve(-712211776) + ipv6_addresses : string.Empty);
                }

                this._client_status_item.ToolTipText = StringResolver.Resolve(-712211765) + relay_text + address_text;
                return;
            }

            if (this._client_status_item != null)
                this._DestroyClientStatus();
        }
        #endregion status bar logic

        #region module controller popup and end
        /// <summary>
        /// Closes the popup if it is open. Otherwise, when a server state is active, it opens one
        /// placed by _GetPopupLocation and owned by the main window; with no active state, nothing
        /// happens.
        /// </summary>
        void _ToggleController(object sender, EventArgs e)
        {
            // if the popup is open, it will be closed
            if (this._external_module_controller_popup != null)
            {
                this._external_module_controller_popup.Close();
                this._external_module_controller_popup = null;
                return;
            }

            // If a server is running, the connections popup will be opened.
            if (this._secure_web_server.GetIsRunning() || this._secure_web_server.GetIsSecure() || this._secure_web_server.GetIsReady())
            {
                this._external_module_controller_popup = new ConnectionsForm(this);

                Form main_window = this._plugin.PluginHost.GetMainFrm();
                Point gui_location = this._GetPopupLocation(this._external_module_controller_popup, main_window);
                this._external_module_controller_popup.Location = gui_location;

                // Finally, display the client status.
                this._external_module_controller_popup.Show(main_window);
            }
        }
        /// <summary>
        /// Label for the GUI host's Started event.
        /// </summary>
        internal const string statusHttp = "Webserver";
        /// <summary>
        /// Prefix for the error box shown when StartBmConnect fails.
        /// </summary>
        private const string statusHttpsError = "Secure webserver not started! Error: ";

        #endregion module controller popup and end
    }
}
