/*
 * Manages four kinds of plugin window: clock forms, telegram forms, web browser forms and map
 * windows. For each kind it adds an application menu item, keeps a list of the open forms and
 * reopens the forms saved in the shared CollectionConfiguration. A menu click first creates a new
 * configuration entry and then opens a form with its settings shown. A FormClosed handler drops a
 * form from its list. Map windows also depend on a localhost WebServer, which runs while map
 * windows exist. Initialize sets up menus, the module handler, WebSocket routes and saved windows,
 * and Shutdown undoes them in reverse groups.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.Utils;
using MiscWindows;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;

internal sealed class WindowPluginController: IDisposable {
	#region Class members
	private const string Tag = "MiscWindowsPlugin";
	/// <summary>
	/// Set by each constructor call and cleared by Dispose(true), so GetInstance returns the most
	/// recently built controller, or null after disposal.
	/// </summary>
	private static WindowPluginController instance;
	
	private readonly MiscWindowsPlugin main;
	private readonly CollectionConfiguration configuration;
	private bool isInitialized;
	private bool disposed;

	private WebServer webServerWebbrowser;
	/// <summary>
	/// Port used by both StartServer calls in this class, from Initialize and from the map menu
	/// click.
	/// </summary>
	private int httpServerPort = 43456;
	private HttpPages.Handlers.HttpModuleHandler moduleHandler;
	#endregion

	#region Constructor
	/// <summary>
	/// Constructor
	/// </summary>
	public WindowPluginController(MiscWindowsPlugin main) {
		// Rejects null at once, because every menu registration later goes through
		// main.PluginHost.
		if(main == null)
			throw new BosMonArgumentNullException();
		// Init member.
		this.main = main;
		configuration = new CollectionConfiguration(this.main.ConfigurationStorage);
		instance = this;
		
		// Registration
		InitializeHardcopyActionProvider();
	}
	
	public MiscWindowsPlugin GetPlugin() { return main; }
	public CollectionConfiguration GetConfigStorage() { return configuration; }
	public HttpPages.Handlers.HttpModuleHandler GetModuleHandler() { return moduleHandler; }
	
	public static WindowPluginController GetInstance() { return instance; }
	#endregion

	#region Webserver
	/// <summary>
	/// Running means only that the field is non-null. It is set as soon as the server task is
	/// launched, not when the server is actually listening.
	/// </summary>
	public bool IsServerRunning() { return webServerWebbrowser != null; }
	public int GetServerPort() { return httpServerPort; }
	
	public void StartServer(int port) {
		if(!IsServerRunning()) {
			BosMonLog.WriteLine(LogSeverity.INFORMATION, Tag, "WebbrowserWebserverStart", "Starting WebbrowserWebserverStart on Port: " + port.ToString());
			
			WebServer server = new WebServer("http://localhost:" + port.ToString(), RoutingStrategy.Wildcard);
			// RunAsync runs on a thread-pool task that nobody awaits, so exceptions it throws
			// there never reach StartServer's caller or the try/catch in Initialize.
			Task.Run(() => server.RunAsync());
			webServerWebbrowser = server;
		}
	}
	
	public void StopServer() {
		if(IsServerRunning()) {
			// Disposes the server, then nulls the field so that a later StartServer builds a fresh
			// WebServer.
			webServerWebbrowser.Dispose();
			webServerWebbrowser = null;
		}
	}
	#endregion
	
	#region Main window
	private List<MainClockForm> bosMonMainWindows = new List<MainClockForm>();
	private ToolStripMenuItem miscWindowsMainToolStrip;
	
	/// <summary>
	/// This method inits the whole Menu and for all structure positions
	/// </summary>
	private void InitializeMainWindowMenu() {
		miscWindowsMainToolStrip = new ToolStripMenuItem(I18N.MiscWindowsPluginForm.Title);
		miscWindowsMainToolStrip.Click += new EventHandler(MiscWindowsMainMenuClick);
		main.PluginHost.RegisterMenuItem(MenuItemLocation.APPLICATION, miscWindowsMainToolStrip);
	}
	
	/// <summary>
	/// This method closes the whole Menu.
	/// </summary>
	private void UninitializeMainWindowMenu() {
		if(miscWindowsMainToolStrip != null) {
			miscWindowsMainToolStrip.Click -= new EventHandler(MiscWindowsMainMenuClick);
			main.PluginHost.UnregisterMenuItem(miscWindowsMainToolStrip);
			miscWindowsMainToolStrip = null;
		}
	}

	private void InitializeMainWindows() {
		Form possibleMaximizedForm = null;
		
		// One failing entry shows an error box, and the loop goes on with the remaining saved
		// windows.
		foreach(MdiFormSettings mainWindowConfiguration in configuration.GetSchedules()) {
			try {
				// Only the last maximized form is remembered, so if several saved forms are
				// maximized, only that one is maximized again below.
				if(mainWindowConfiguration.WindowState == FormWindowState.Maximized)
					possibleMaximizedForm = InitializeMainWindow(mainWindowConfiguration, false);
				else
					InitializeMainWindow(mainWindowConfiguration, false);
			} catch(Exception exp) {
				BosMonErrorBox.Show(exp);
			}
		}
		
		if(possibleMaximizedForm != null) {
			// After all forms are open, the state is first set to Normal, so the following
			// Maximized assignment is a real change rather than a repeat of the current value.
			possibleMaximizedForm.WindowState = FormWindowState.Normal;
			possibleMaximizedForm.WindowState = FormWindowState.Maximized;
		}
	}
	
	/// <summary>
	/// This method opens a MainWindow dialog.
	/// </summary>
	private MainClockForm InitializeMainWindow(MdiFormSettings configuration, bool show) {
		BosMonLog.WriteLine(LogSeverity.INFORMATION, Tag, "InitializeMainWindow", "Called.");
		MainClockForm MainWindow = new MainClockForm(this, configuration);
		MainWindow.FormClosed += new FormClosedEventHandler(MainWindow_FormClosed);
		// The list holds every open clock form until its FormClosed handler removes it.
		bosMonMainWindows.Add(MainWindow);
		MainWindow.Show();
		// Show is true only from the menu click, so the settings dialog opens just for a brand-new
		// entry.
		if(show)
			MainWindow.ShowSettings();
		
		return MainWindow;
	}
	
	private void UninitializeMainWindows() {
		// Only drops the references; the forms stay open, and their FormClosed handlers stay
		// hooked.
		bosMonMainWindows.Clear();
	}
	
	/// <summary>
	/// Menu item handler
	/// </summary>
	private void MiscWindowsMainMenuClick(object sender, EventArgs e) {
		// Adds a new schedule to the stored configuration before the form exists, so the form
		// edits that new entry.
		MdiFormSettings MainWindowConfiguration = configuration.AddSchedule();
		InitializeMainWindow(MainWindowConfiguration, true);
	}
	
	/// <summary>
	/// Window closed event handler.
	/// </summary>
	private void MainWindow_FormClosed(object sender, FormClosedEventArgs e) {
		MainClockForm MainWindow = sender as MainClockForm;
		if(MainWindow != null) {
			// Unhooks and removes the closed form, so later snapshots no longer contain it.
			MainWindow.FormClosed -= new FormClosedEventHandler(MainWindow_FormClosed);
			bosMonMainWindows.Remove(MainWindow);
		}
	}
	#endregion
	
	#region Hardcopy window
	private List<TelegramForm> bosMonHardcopyWindows = new List<TelegramForm>();
	private ToolStripMenuItem miscWindowsHardcopyToolStrip;
	/// <summary>
	/// Created once, by the constructor, and never removed from the action providers in this class.
	/// </summary>
	private AlarmActionProvider2 hardcopyActionProvider;

	private void InitializeHardcopyWindowMenu() {
		miscWindowsHardcopyToolStrip = new ToolStripMenuItem(I18N.HardcopyWindow.Title);
		miscWindowsHardcopyToolStrip.Click += new EventHandler(MiscWindowsHardcopyMenuClick);
		main.PluginHost.RegisterMenuItem(MenuItemLocation.APPLICATION, miscWindowsHardcopyToolStrip);
	}
	
	private void UninitializeHardcopyWindowMenu() {
		if(miscWindowsHardcopyToolStrip != null) {
			miscWindowsHardcopyToolStrip.Click -= new EventHandler(MiscWindowsHardcopyMenuClick);
			main.PluginHost.UnregisterMenuItem(miscWindowsHardcopyToolStrip);
			miscWindowsHardcopyToolStrip = null;
		}
	}
	
	private void InitializeHardcopyWindows() {
		Form possibleMaximizedForm = null;
		
		// Uses the same steps as InitializeMainWindows, but over the configuration's sections and
		// telegram forms.
		foreach(AppPreferences hardcopyWindowConfiguration in configuration.GetSections()) {
			try {
				if(hardcopyWindowConfiguration.WindowState == FormWindowState.Maximized)
					possibleMaximizedForm = InitalizeHardcopyWindow(hardcopyWindowConfiguration, false);
				else
					InitalizeHardcopyWindow(hardcopyWindowConfiguration, false);
			} catch(Exception exp) {
				BosMonErrorBox.Show(exp);
			}
		}
		
		if(possibleMaximizedForm != null) {
			possibleMaximizedForm.WindowState = FormWindowState.Normal;
			possibleMaximizedForm.WindowState = FormWindowState.Maximized;
		}
	}
	
	private TelegramForm InitalizeHardcopyWindow(AppPreferences config, bool show) {
		BosMonLog.WriteLine(LogSeverity.INFORMATION, Tag, "InitializeHardcopyWindow", "Called.");
		TelegramForm HardcopyWindow = new TelegramForm(this, config);
		HardcopyWindow.FormClosed += new FormClosedEventHandler(HardcopyWindow_FormClosed);
		bosMonHardcopyWindows.Add(HardcopyWindow);
		HardcopyWindow.Show();
		if(show)
			HardcopyWindow.ShowSettingsDialog();
		
		return HardcopyWindow;
	}
	
	private void UninitalizeHardcopyWindows() {
		bosMonHardcopyWindows.Clear();
	}
	
	private void MiscWindowsHardcopyMenuClick(object sender, EventArgs e) {
		AppPreferences hardcopyWindowConfiguration = configuration.AddSection();
		InitalizeHardcopyWindow(hardcopyWindowConfiguration, true);
	}
	
	private void HardcopyWindow_FormClosed(object sender, FormClosedEventArgs e) {
		TelegramForm HardcopyWindow = sender as TelegramForm;
		if(HardcopyWindow != null) {
			HardcopyWindow.FormClosed -= new FormClosedEventHandler(HardcopyWindow_FormClosed);
			bosMonHardcopyWindows.Remove(HardcopyWindow);
		}
	}
	
	/// <summary>
	/// Returns a copy of the telegram form list, so forms opened or closed later don't change the
	/// returned array.
	/// </summary>
	public TelegramForm[] GetMapWindows() {
		return bosMonHardcopyWindows.ToArray();
	}
	
	private void InitializeHardcopyActionProvider() {
		// The null guard ensures that a second call can't add this controller's provider to the
		// action providers twice.
		if(hardcopyActionProvider == null) {
			hardcopyActionProvider = new AlarmActionProvider2(this);
			TelegramsEvents.Actions.ActionProviders.Add(hardcopyActionProvider);
		}
	}
	#endregion

	#region MiscWindows webbrowser
	private List<WebbrowserForm> bosMonWebbrowserWindows = new List<WebbrowserForm>();
	private ToolStripMenuItem miscWindowsWebbrowserToolStrip;
	
	private void InitializeWebbrowserWindowMenu() {
		miscWindowsWebbrowserToolStrip = new ToolStripMenuItem(I18N.WebbrowserWindow.Title);
		// The handler is an anonymous lambda that isn't stored anywhere, so it can't be removed
		// with -=. Uninitialization only unregisters the menu item.
		miscWindowsWebbrowserToolStrip.Click += (object sender, EventArgs e) => {
			BrowserConfiguration WebbrowserWindowConfiguration = configuration.AddEntry();
			InitalizeWebbrowserWindow(WebbrowserWindowConfiguration, true);
		};
		main.PluginHost.RegisterMenuItem(MenuItemLocation.APPLICATION, miscWindowsWebbrowserToolStrip);
	}
	
	private void UninitializeWebbrowserWindowMenu() {
		// Called only from Shutdown, after Initialize has created the item; the field keeps its
		// reference afterwards.
		main.PluginHost.UnregisterMenuItem(miscWindowsWebbrowserToolStrip);
	}
	
	private void InitializeWebbrowserWindows() {
		Form possibleMaximizedForm = null;
		
		foreach(BrowserConfiguration WebbrowserWindowConfiguration in configuration.GetEntries()) {
			try {
				if(WebbrowserWindowConfiguration.WindowState == FormWindowState.Maximized)
					possibleMaximizedForm = InitalizeWebbrowserWindow(WebbrowserWindowConfiguration, false);
				else
					InitalizeWebbrowserWindow(WebbrowserWindowConfiguration, false);
			} catch(Exception exp) {
				BosMonErrorBox.Show(exp);
			}
		}
		
		if(possibleMaximizedForm != null) {
			possibleMaximizedForm.WindowState = FormWindowState.Normal;
			possibleMaximizedForm.WindowState = FormWindowState.Maximized;
		}
	}
	
	private WebbrowserForm InitalizeWebbrowserWindow(BrowserConfiguration config, bool show) {
		BosMonLog.WriteLine(LogSeverity.INFORMATION, Tag, "InitializeWebbrowserWindow", "Called.");
		WebbrowserForm WebbrowserWindow = new WebbrowserForm(this, config);
		WebbrowserWindow.FormClosed += new FormClosedEventHandler(WebbrowserWindow_FormClosed);
		bosMonWebbrowserWindows.Add(WebbrowserWindow);
		WebbrowserWindow.Show();
		if(show)
			WebbrowserWindow.ShowConfiguration();
		
		return WebbrowserWindow;
	}
	
	private void UninitializeWebbrowserWindows() {
		bosMonWebbrowserWindows.Clear();
	}
	
	private void WebbrowserWindow_FormClosed(object sender, FormClosedEventArgs e) {
		// Errors are caught here and shown in an error box, so they don't escape the event
		// dispatch.
		try {
			WebbrowserForm WebbrowserWindow = sender as WebbrowserForm;
			if(WebbrowserWindow != null) {
				WebbrowserWindow.FormClosed -= new FormClosedEventHandler(WebbrowserWindow_FormClosed);
				bosMonWebbrowserWindows.Remove(WebbrowserWindow);
			}
		}
		catch(Exception exp) {
			BosMonErrorBox.Show(exp);
		}
	}
	
	public WebbrowserForm[] GetWebBrowserWindows() {
		return bosMonWebbrowserWindows.ToArray();
	}

	/// <summary>
	/// Linear search by Id: the first form with a matching Id opens the URL and the method returns.
	/// With forms 1 and 3 open, Id 2 reaches the throw.
	/// </summary>
	public void NavigateBrowserWindow(Uri url, int Id)
	{
		// Search Webbrowser
		foreach(IWebbrowserForm bosMon_Form_Webbrowser in bosMonWebbrowserWindows)
		{
			if(bosMon_Form_Webbrowser.Id == Id)
			{
				bosMon_Form_Webbrowser.OpenUrl(url);
				return;
			}
		}
		
		throw new BosMonNotFoundException();
	}
	
	public void NavigateBrowser(Uri url)
	{
	}
	#endregion
	
	#region Map window
	private List<MapWindow> bosMonMapWindows = new List<MapWindow>();
	private ToolStripMenuItem miscWindowsMapToolStrip;
	
	private void InitializeMapWindowMenu() {
		// The caption is a fixed string, unlike the other menu items, which take a translated
		// title.
		miscWindowsMapToolStrip = new ToolStripMenuItem("Map");
		miscWindowsMapToolStrip.Click += new EventHandler(MiscWindowsMapMenuClick);
		main.PluginHost.RegisterMenuItem(MenuItemLocation.APPLICATION, miscWindowsMapToolStrip);
	}
	
	private void UninitializeMapWindowMenu() {
		main.PluginHost.UnregisterMenuItem(miscWindowsMapToolStrip);
	}
	
	private void MiscWindowsMapMenuClick(object sender, EventArgs e) {
		// Starts the server before the new map window is created; if the server is already
		// running, nothing happens.
		StartServer(httpServerPort);
		MapConfiguration mapWindowConfiguration = configuration.AddLink();
		InitializeMapWindow(mapWindowConfiguration, true);
	}
	
	private void InitializeMapWindows() {
		Form possibleMaximizedForm = null;
		
		foreach(MapConfiguration mapWindowConfiguration in configuration.GetLinks()) {
			try {
				if(mapWindowConfiguration.WindowState == FormWindowState.Maximized)
					possibleMaximizedForm = InitializeMapWindow(mapWindowConfiguration, false);
				else
					InitializeMapWindow(mapWindowConfiguration, false);
			} catch(Exception exp) {
				BosMonErrorBox.Show(exp);
			}
		}
		
		if(possibleMaximizedForm != null) {
			possibleMaximizedForm.WindowState = FormWindowState.Normal;
			possibleMaximizedForm.WindowState = FormWindowState.Maximized;
		}
	}
	
	private MapWindow InitializeMapWindow(MapConfiguration config, bool show) {
		BosMonLog.WriteLine(LogSeverity.INFORMATION, Tag, "InitializeMapWindow", "Called.");
		MapWindow mapWindow = new MapWindow(this, config);
		mapWindow.FormClosed += new FormClosedEventHandler(MapWindow_FormClosed);
		bosMonMapWindows.Add(mapWindow);
		mapWindow.Show();
		if(show)
			mapWindow.ShowSettings();
		
		return mapWindow;
	}
	
	private void UninitializeMapWindows() {
		bosMonMapWindows.Clear();
	}
	
	private void MapWindow_FormClosed(object sender, FormClosedEventArgs e) {
		try {
			MapWindow mapWindow = sender as MapWindow;
			if(mapWindow != null) {
				mapWindow.FormClosed -= new FormClosedEventHandler(MapWindow_FormClosed);
				bosMonMapWindows.Remove(mapWindow);
			}
			
			// Stops the server once the last map window is gone. With two open, closing the first
			// leaves a count of 1 and closing the second leaves 0, which stops it.
			if(bosMonMapWindows.Count == 0)
				this.StopServer();
		}
		catch(Exception exp) {
			BosMonErrorBox.Show(exp);
		}
	}
	
	/// <summary>
	/// Returns a copy of the map window list, as the other getters do.
	/// </summary>
	public MapWindow[] GetServerWindows() {
		return bosMonMapWindows.ToArray();
	}
	#endregion
	
	#region Embed webserver and module handler
	
	private void InitEmbedWebserver() {
		// Adds a /MarkersAPI WebSocket route to both host web servers and a /Webserver/MarkersAPI
		// route to the module handler. Each route gets a factory lambda that builds a new
		// MarkersWsApiPage with its own serializer factory on each call. This needs moduleHandler
		// to exist already, so Initialize calls it only after creating the handler.
		HttpPages.Handlers.WebServerWebSocketApiExtensions.Add<HttpPages.Handlers.MarkersWsApiPage>(HttpServer.HttpServerPlugin.GetInstance().PublicWebserver, "/MarkersAPI", () => new HttpPages.Handlers.MarkersWsApiPage(new BosMonJsonSerializationWriterFactory(false, true, 0)));
		HttpPages.Handlers.WebServerWebSocketApiExtensions.Add<HttpPages.Handlers.MarkersWsApiPage>(HttpServer.HttpServerPlugin.GetInstance().PrivateWebserver, "/MarkersAPI", () => new HttpPages.Handlers.MarkersWsApiPage(new BosMonJsonSerializationWriterFactory(false, true, 0)));
		HttpPages.Handlers.WebServerWebSocketApiExtensions.Add<HttpPages.Handlers.MarkersWsApiPage>(GetModuleHandler(), "/Webserver/MarkersAPI", () => new HttpPages.Handlers.MarkersWsApiPage(new BosMonJsonSerializationWriterFactory(false, true, 0)));
	}
	#endregion

	#region IDisposable implementation
	public void Initialize() {
		// The guard makes a second Initialize a no-op until Shutdown resets the flag.
		if(!isInitialized) {
			InitializeMainWindowMenu();
			InitializeHardcopyWindowMenu();
			InitializeWebbrowserWindowMenu();
			InitializeMapWindowMenu();

			// The module handler must be created and registered on both host servers before
			// InitEmbedWebserver adds routes to it.
			moduleHandler = new HttpPages.Handlers.HttpModuleHandler("MiscWindows");
			moduleHandler.Register(new HttpServer.IBosMonWebServer[] { HttpServer.HttpServerPlugin.GetInstance().PublicWebserver, HttpServer.HttpServerPlugin.GetInstance().PrivateWebserver });
			// The server is started at load only if saved map windows exist. A synchronous failure
			// becomes a host failure message, and initialization continues.
			if(this.configuration.GetLinks().Length > 0) {
				try {
					StartServer(httpServerPort);
				}
				catch(Exception exp) {
					main.PluginHost.AddMessage(MessageType.FAILURE, "Webbrowser-Webserver: " + exp.Message);
				}
			}
			InitEmbedWebserver();
			InitializeMainWindows();
			InitializeHardcopyWindows();
			InitializeWebbrowserWindows();
			InitializeMapWindows();
			// Set only at the end, so if an earlier unguarded step throws, the flag stays false
			// and Shutdown does nothing.
			isInitialized = true;
		}
	}
	
	/// <summary>
	/// Dispose the instance.
	/// </summary>
	public void Shutdown() {
		if(isInitialized) {
			// Clears all four window lists, stops the server, then removes the menu items. The
			// forms themselves are not closed here.
			UninitializeMainWindows();
			UninitalizeHardcopyWindows();
			UninitializeWebbrowserWindows();
			UninitializeMapWindows();
			
			StopServer();
			
			UninitializeMapWindowMenu();
			UninitializeMainWindowMenu();
			UninitializeHardcopyWindowMenu();
			UninitializeWebbrowserWindowMenu();
			isInitialized = false;
		}
	}
	
	/// <summary>
	/// Dispose the instance.
	/// </summary>
	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	
	/// <summary>
	/// Dispose the instance manually or by destructor.
	/// </summary>
	/// <param name="disp"></param>
	private void Dispose(bool disp) {
		// The disposed flag makes repeated Dispose calls no-ops. Only Dispose(true) runs Shutdown
		// and clears the static instance.
		if(!disposed) {
			if(disp) {
				Shutdown();
				instance = null;
			}
			
			disposed = true;
		}
	}
	#endregion
}
