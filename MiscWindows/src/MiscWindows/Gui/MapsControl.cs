/*
 * Hosts an embedded browser that shows a map page served by the internal HTTP server, and shows an
 * error label instead when that page cannot be shown. A Register method records the page path and
 * attaches the custom-map pages and API controllers to an HTTP handler. UpdateControlState then
 * switches between browser and label, and navigates when both a started server and a path exist.
 * Load subscribes to server status changes, which rerun that check on the UI thread, and Dispose
 * unsubscribes. VehicleTags and Topic write into one restController that every created API
 * controller receives.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using HttpPages.Handlers;
using HttpServer;
using Webbrowser;
using BosMon.Data.Location;
using BosMon.UserManagement;
using BosMon.Utils;

namespace MiscWindows.Gui {
    public class MapsControl : UserControl {
        private readonly WebbrowserControl webbrowser;
        private GeoCoordinates coordinates = GeoCoordinates.Empty;
        private readonly AlarmSerializableData restController = new AlarmSerializableData();
        private IBosMonApiControllerFactory controllerFactory;
        private readonly KnownCustomMapsCollection knownCustomMaps = new KnownCustomMapsCollection();
        /// <summary>
        /// True after the last UpdateControlState navigated; HttpServerStatusChanged compares it
        /// with the server's started state to skip events that change nothing.
        /// </summary>
        private bool webbrowserNavigated;
        /// <summary>
        /// Server-relative path with a leading slash. It stays null until a Register method runs,
        /// and while it is null the browser is never shown.
        /// </summary>
        private string absolutePath;
        private bool httpRequestHandlerRegistered;
        private bool suspended;
        private IContainer components;
        private Label labelError;

        public MapsControl() {
            controllerFactory = new BosMonApiControllerFactory<BosMonControllers>(CreateController);

            // Creates labelError, adds it and hooks Load, so the label's initial text shows until
            // the first state update replaces it.
            InitializeComponent();

            if(!DesignMode) {
                webbrowser = new WebbrowserControl {
                    BrowserControl = { IsStatusBarEnabled = false }
                };
            }
        }

        /// <summary>
        /// Suspend the Map, i.e. rendering pages is either not possible or to be avoided
        /// </summary>
        public void Suspend() {
            suspended = true;
            UpdateControlState();
        }

        /// <summary>
        /// Resume from suspended state
        /// </summary>
        public void Resume() {
            // Re-evaluating the state navigates again if the server is running and a path is
            // registered.
            suspended = false;
            UpdateControlState();
        }

        public WebbrowserControl Webbrowser => webbrowser;

        /// <summary>
        /// Gets or sets tags for allowed vehicles
        /// </summary>
        public AccountTag[] VehicleTags {
            get {
                return restController.AccountTags();
            }
            set {
                restController.SetAccountTags(value);
            }
        }

        /// <summary>
        /// Gets or sets the topic to track.
        /// </summary>
        public string Topic {
            get {
                return restController.Description();
            }
            set {
                restController.SetDescription(value);
            }
        }

        /// <summary>
        /// Sets a custom map to use
        /// </summary>
        public string CustomMap {
            set {
                // Wraps the value in a CategoryInfo named "default", whose id is built from that
                // same name.
                knownCustomMaps.AddOrUpdateCustomMap(new CategoryInfo("default", Misc.CreateUID("default"), value));
            }
        }

        internal CategoryInfo GetCustomMap() {
            return knownCustomMaps.GetCurrentCustomMap();
        }

        internal void SetCustomMap(CategoryInfo customMaps) {
            knownCustomMaps.AddOrUpdateCustomMap(customMaps);
        }

        private void AddWebbrowser() {
            // Checking the parent stops repeated state updates from adding the control twice;
            // docking makes it fill this control.
            if(webbrowser.Parent == null) {
                Controls.Add(webbrowser);
                webbrowser.Dock = DockStyle.Fill;
            }
        }

        private void RemoveWebbrowser() {
            Controls.Remove(webbrowser);
        }

        private void AddError(string error) {
            if(labelError.Parent == null) {
                Controls.Add(labelError);
            }
            labelError.Text = error;
        }

        private void RemoveError() {
            Controls.Remove(labelError);
        }

        public void NavigateToCoordinates(GeoCoordinates coordinates) {
            this.coordinates = coordinates;
            UpdateControlState();
        }

        public void SendLocation(GeoCoordinates location) {
            // Invariant formatting keeps a dot as the decimal separator, so 52.5 is written 52.5
            // even under a culture that prints 52,5. Nothing is sent when webbrowser is null.
            webbrowser?.PostWebMessageAsJson("{\"bosmon\": {\"type\": \"location\", \"location\": {\"latitude\": "
                + location.Latitude.ToString(NumberFormatInfo.InvariantInfo) + ", \"longitude\": "
                + location.Longitude.ToString(NumberFormatInfo.InvariantInfo) + "}}}");
        }

        public void Reload() {
            UpdateControlState();
        }

        public void RegisterAtPrivateHttpServer(string path) {
            //register the http module handler at the embedio internal http controller
            var handler = new HttpModuleHandler(path);
            handler.Register(new IBosMonWebServer[] { HttpServerPlugin.GetInstance().PrivateWebserver });
            // Custom-map pages are served at two routes under the path that differ only in the
            // fragment.
            knownCustomMaps.RegisterAsPage(handler, new[] { $"/{path}/#evririo_gis", $"/{path}/#evririo_gis_basic" });
            // API controllers sit under RootPath below the same path, which absolutePath also
            // records, so the browser is pointed at that root.
            controllerFactory.RegisterHttpHandler(handler, $"/{path}/{ApiPathOfEvririoGis.RootPath}");

            //remember this path
            absolutePath = $"/{path}/{ApiPathOfEvririoGis.RootPath}";

            // The flag makes later RegisterAtHttpServer calls return early. The display is not
            // refreshed here, only at the next UpdateControlState.
            httpRequestHandlerRegistered = true;
        }

        public void RegisterAtHttpServer(HttpModuleHandler httpModule, string absolutePath) {
            if(httpRequestHandlerRegistered) {
                return;
            }

            // Normalizes the path to a slash at both ends, e.g. "maps" becomes "/maps/", so the
            // page names below append cleanly; a null path throws here.
            if(!absolutePath.StartsWith("/")) {
                absolutePath = "/" + absolutePath;
            }
            if(!absolutePath.EndsWith("/")) {
                absolutePath += "/";
            }
            knownCustomMaps.RegisterAsPage(httpModule, new[] { absolutePath + "iframe_content.html", absolutePath + "#evririo_gis_basic" });
            // Unlike RegisterAtPrivateHttpServer, this uses the normalized path itself for the
            // controllers and absolutePath, with no RootPath added.
            controllerFactory.RegisterHttpHandler(httpModule, absolutePath ?? string.Empty);

            //remember this path
            this.absolutePath = absolutePath;

            httpRequestHandlerRegistered = true;
        }

        /// <summary>
        /// Unregister http handlers
        /// </summary>
        public void UnregisterFromHttpServer() {
            // absolutePath is left as it is; only the handler registrations are undone.
            if(httpRequestHandlerRegistered) {
                knownCustomMaps.Unregister();
                controllerFactory.UnregisterHttpHandler();
                httpRequestHandlerRegistered = false;
            }
        }

        private void OnLoad(object sender, System.EventArgs e) {
            var serverPlugin = HttpServerPlugin.GetInstance();
            // Without a plugin instance there is no status subscription and no first state update,
            // so the label's initial text remains.
            if(serverPlugin != null) {
                serverPlugin.ServerStatusChangedEvent += HttpServerStatusChanged;
                UpdateControlState();
            }
        }

        private void HttpServerStatusChanged(object sender, HttpServerStatusChangedEventArgs e) {
            // Reacts only to the plugin's own server, and only when its started state differs from
            // webbrowserNavigated: a start while the error shows, or any other state while the
            // page shows.
            if(e.ServerName == HttpServerPlugin.GetInstance().ServerName && (e.State == HttpServerStatusChangedEventArgs.STATE.STARTED) != webbrowserNavigated) {
                HttpServerPlugin.GetInstance().TryGetStartedServer(HttpServerPlugin.GetInstance().ServerName, out ServerInfo serverInfo);
                // Invoke runs the update on the thread that owns the control, as Windows Forms
                // requires when changing child controls.
                Invoke((System.Action) UpdateServerStateCoordinates);
            }
        }

        private void UpdateControlState() {
            HttpServerPlugin.GetInstance().TryGetStartedServer(HttpServerPlugin.GetInstance().ServerName, out ServerInfo serverInfo);
            UpdateControlState(serverInfo);
        }

        private void UpdateControlState(ServerInfo serverInfo) {
            if(suspended) {
                RemoveWebbrowser();
                RemoveError();
                return;
            }

            if(serverInfo != null && absolutePath != null) {
                //show webbrowser
                RemoveError();
                AddWebbrowser();

                // Substring(1) drops the leading slash, so "/maps/" contributes "maps/" after the
                // listen address, followed by the basic-map fragment.
                string url = string.Format("http://{0}{1}#evririo_gis_basic", serverInfo.ListenAddress, absolutePath.Substring(1), coordinates.Latitude, coordinates.Longitude);
                webbrowser.Navigate(url);
                webbrowserNavigated = true;
            } else {
                // show server not running error
                RemoveWebbrowser();
                AddError("Server not started.");
                // Cleared so that the next server start event triggers navigation again.
                webbrowserNavigated = false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                var serverPlugin = HttpServerPlugin.GetInstance();
                if(serverPlugin != null) {
                    serverPlugin.ServerStatusChangedEvent -= HttpServerStatusChanged;
                }
            }
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            labelError = new Label();

            SuspendLayout();
            // 
            // labelError
            // 
            labelError.Dock = DockStyle.Fill;
            labelError.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            labelError.Location = new Point(0, 0);
            labelError.Name = "labelError";
            labelError.Size = new Size(150, 150);
            labelError.TabIndex = 8;
            labelError.Text = "WebView2 Runtime not installed.";
            labelError.TextAlign = ContentAlignment.MiddleCenter;

            // 
            // MapsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelError);
            Name = "MapsControl";
            Load += OnLoad;
            ResumeLayout(false);
        }

        private BosMonControllers CreateController() {
            return new BosMonControllers(restController);
        }

        #endregion

        private void UpdateServerStateCoordinates() {
            UpdateControlState();
        }
    }
}
