// Stand-in for the host program (the original is missing): loads the plug-ins and serves them as their IBosMonHost.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using BosMon;
using BosMon.Console;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

namespace StandInHost {
	/// <summary>
	/// The host: creates the main window, shows it and loads the plug-ins of a folder on <see cref="Start"/>,
	/// stops and disposes them on <see cref="Stop"/>. Registration and licence answers are "not licensed".
	/// </summary>
	public class HostApplication : IBosMonHost, IDisposable {
		private readonly string m_pluginFolder;
		private readonly Dictionary<string, IEventProcessor> m_processors = new Dictionary<string, IEventProcessor>();
		private readonly Dictionary<string, object> m_objects = new Dictionary<string, object>();
		private readonly List<IBosMonDBConfiguration> m_databases = new List<IBosMonDBConfiguration>();
		private readonly List<IBosMonDBDriver> m_drivers = new List<IBosMonDBDriver>();
		private readonly List<IBosMonObserverItem> m_observers = new List<IBosMonObserverItem>();
		private readonly Dictionary<Form, ToolStripMenuItem> m_dialogs = new Dictionary<Form, ToolStripMenuItem>();
		private readonly Stopwatch m_uptime = Stopwatch.StartNew();
		private readonly ConsoleManager m_console = new ConsoleManager();
		private BackgroundWorker m_worker;
		private long m_lastTimestamp;
		private bool m_stopped;
		/// <summary>Plug-ins whose InitializePlugin failed: neither started nor stopped.</summary>
		private readonly List<IBosMonPlugin> m_failed = new List<IBosMonPlugin>();

		public readonly MainForm MainForm;
		public readonly XmlConfigurationStorage Settings;
		public readonly List<IBosMonPlugin> Plugins = new List<IBosMonPlugin>();
		/// <summary>The wait dialog of the parts' running tasks (the core's <c>WaitDialogHandler</c>).</summary>
		public readonly WaitDialogForm WaitDialog;
		public readonly List<Tuple<string, string, UserControl>> ConfigPages = new List<Tuple<string, string, UserControl>>();
		/// <summary>The accounts (<see cref="AccountManager"/>, also <c>AccessManager.Instance</c>), read from the settings at start.</summary>
		public IAccessManager AccessManager { get; set; }
		public IAddressManager AddressManager { get; set; } = new AddressLists();
		/// <summary>No part implements these: the host's own list (empty until one is created).</summary>
		public IPerspectiveCollection Perspectives { get; set; } = new PerspectiveList();

		/// <param name="pluginFolder">Folder whose DLLs are loaded (null: the program's folder).</param>
		/// <param name="appDataPath">Settings folder (null: "Host" under the user's application data); the first host of a process fixes it.</param>
		public HostApplication(string pluginFolder, string appDataPath) {
			m_pluginFolder = pluginFolder ?? AppDomain.CurrentDomain.BaseDirectory;
			if (BosMonEnvironment.AppDataPath == null) {
				BosMonEnvironment.AppDataPath = appDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Host");
				BosMonEnvironment.AppExecPath = AppDomain.CurrentDomain.BaseDirectory;
				BosMonEnvironment.BackupDataPath = Path.Combine(BosMonEnvironment.AppDataPath, "Backup");
			}
			Directory.CreateDirectory(BosMonEnvironment.AppDataPath);
			string settingsFile = Path.Combine(BosMonEnvironment.AppDataPath, "settings.xml");
			try { BosMonEnvironment.IsFirstStart = !File.Exists(settingsFile); } catch (BosMonArgumentException) { }
			Settings = new XmlConfigurationStorage(settingsFile);
			BosMonConfigurationFactory.Factory = new ConfigurationFactory();

			// The core's holders take one instance per process; a second host shares them.
			try { MonitoredSourcesManager.SetInstance(new MonitoredSources()); } catch (BosMonInternalException) { }
			try { VariablesCollectionManager.SetInstance(new VariablesManager()); } catch (BosMonInternalException) { }
			try { TelegramExtensionManager.SetInstance(new TelegramExtensions()); } catch (BosMonInternalException) { }
			try { BosMon.UserManagement.AccessManager.Instance = new AccountManager(); } catch (BosMonInternalException) { }
			AccessManager = BosMon.UserManagement.AccessManager.Instance;
			((AccountManager)AccessManager).Load(Settings.GetSection("AccessManager"));
			m_objects["TelegramExtensionManager"] = TelegramExtensionManager.GetInstance();
			m_objects["VariablesCollectionManager"] = VariablesCollectionManager.GetInstance();
			m_objects["MonitoredSourcesManager"] = MonitoredSourcesManager.GetInstance();
			m_objects["ConsoleManager"] = m_console;

			RegisterEventProcessor("TelegramEventProcessor", new TelegramEventProcessor(this, "TelegramEventProcessor"));
			RegisterEventProcessor("WaveEventProcessor", new WaveEventProcessor("WaveEventProcessor"));
			RegisterEventProcessor("Alarm-Monitor-Event-Processor", new AlarmMonitorEventProcessor());

			Instance.Host = this;
			MainForm = new MainForm(this);
			IntPtr handle = MainForm.Handle;
			BosMon.Log.BosMonLog.Logger = new HostLog(MainForm);
			WaitDialog = new WaitDialogForm();
			Application.ThreadException += ShowThreadException;
		}

		/// <summary>An exception left unhandled in a UI event, taken as the framework on Windows takes it: written to the core
		/// log and shown in the core's error box; the program goes on, its windows and dialogs stay open (with no handler Mono
		/// prints it and closes every window).</summary>
		public static void ShowThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) {
			BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, "Host", "ThreadException", e.Exception);
			BosMonErrorBox.Show(e.Exception);
		}

		/// <summary>Shows the main window, loads the plug-ins, then initializes and starts them in the order StartPluginAfter
		/// asks (a plug-in that failed to initialize is not started). The main window shows first, so a window that a
		/// plug-in restores loads as it is shown.</summary>
		public void Start() {
			MainForm.Show();
			foreach (string file in Directory.GetFiles(m_pluginFolder, "*.dll")) {
				foreach (Type t in PluginTypes(file)) {
					Try(t.FullName, () => Plugins.Add((IBosMonPlugin)Activator.CreateInstance(t, true)));
				}
			}
			List<IBosMonPlugin> ordered = new List<IBosMonPlugin>();
			while (ordered.Count < Plugins.Count) {
				List<IBosMonPlugin> rest = Plugins.Except(ordered).ToList();
				// the first whose predecessors are all placed; with a cycle, the first left
				ordered.Add(rest.FirstOrDefault(p => (p.StartPluginAfter ?? new string[0]).All(n => !rest.Any(r => r != p && r.PluginName == n))) ?? rest[0]);
			}
			Plugins.Clear();
			Plugins.AddRange(ordered);
			foreach (IBosMonPlugin p in Plugins) {
				p.PluginHost = this;
				p.ConfigurationStorage = Settings.GetSection(p.PluginName ?? p.GetType().FullName);
				if (p is IBosMonSignedPlugin signed) {
					signed.LicenseInformation = NotLicensed.Instance;
				}
				if (!Try(p.PluginName, p.InitializePlugin)) {
					m_failed.Add(p);
				}
			}
			foreach (IBosMonPlugin p in Plugins.Except(m_failed)) {
				Try(p.PluginName, p.StartPlugin);
			}
		}

		private IEnumerable<Type> PluginTypes(string file) {
			Assembly a;
			Type[] types;
			try {
				a = Assembly.LoadFrom(file);
				if (a == typeof(IBosMonPlugin).Assembly || !a.GetReferencedAssemblies().Any(n => n.Name == typeof(IBosMonPlugin).Assembly.GetName().Name)) {
					return new Type[0];
				}
				types = a.GetTypes();
			} catch (ReflectionTypeLoadException ex) {
				types = ex.Types;
			} catch (Exception ex) {
				AddMessage(MessageType.Message, file + ": " + ex.Message);
				return new Type[0];
			}
			return types.Where(IsPluginType);
		}

		/// <summary>A type that does not load (a field of a class the runtime lacks, e.g. 007's cipher under Mono) is no plug-in, as for a loader.</summary>
		private static bool IsPluginType(Type t) {
			try {
				return t != null && t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IBosMonPlugin).IsAssignableFrom(t);
			} catch (TypeLoadException) {
				return false;
			}
		}

		private bool Try(string what, System.Action action) {
			try {
				action();
				return true;
			} catch (Exception ex) {
				AddMessage(MessageType.Message, what + ": " + ex);
				return false;
			}
		}

		/// <summary>Stops the plug-ins (last started first), disposes them and saves the settings. Runs once.</summary>
		public void Stop() {
			if (m_stopped) {
				return;
			}
			m_stopped = true;
			IsClosing = true;
			List<IBosMonPlugin> reversed = Plugins.AsEnumerable().Reverse().ToList();
			foreach (IBosMonPlugin p in reversed.Except(m_failed)) {
				Try(p.PluginName, p.StopPlugin);
			}
			foreach (IBosMonPlugin p in reversed) {
				Try(p.PluginName, p.Dispose);
			}
			m_worker?.Stop();
			Settings.Save();
		}

		public void Dispose() {
			Stop();
			Application.ThreadException -= ShowThreadException;
			WaitDialog.Dispose();
			MainForm.Dispose();
		}

		// event processors
		public void RegisterEventProcessor(string name, IEventProcessor processor) { lock (m_processors) { m_processors[name] = processor; } }

		public void UnregisterEventProcessor(IEventProcessor processor) {
			lock (m_processors) {
				foreach (string k in m_processors.Where(p => p.Value == processor).Select(p => p.Key).ToList()) {
					m_processors.Remove(k);
				}
			}
		}

		public void UnRegisterEventProcessor(IEventProcessor processor) { UnregisterEventProcessor(processor); }

		public IEventProcessor GetEventProcessor(string name) {
			IEventProcessor p;
			lock (m_processors) { m_processors.TryGetValue(name ?? string.Empty, out p); }
			return p;
		}

		/// <summary>The processor of that name; else the one registered processor that implements T.</summary>
		public T GetEventProcessor<T>(string name) where T : IEventProcessor {
			IEventProcessor p = GetEventProcessor(name);
			if (p is T) {
				return (T)p;
			}
			List<T> all;
			lock (m_processors) { all = m_processors.Values.OfType<T>().Distinct().ToList(); }
			return all.Count == 1 ? all[0] : default(T);
		}

		public bool TryGetEventProcessor<T>(string name, out T processor) where T : IEventProcessor {
			processor = GetEventProcessor<T>(name);
			return processor != null;
		}

		// plug-ins and licences
		public bool ExistsPlugin(string name) { return GetPlugin(name) != null; }
		public IBosMonPlugin GetPlugin(string name) { return Plugins.FirstOrDefault(p => p.PluginName == name); }
		public T GetPlugin<T>(string name) where T : IBosMonPlugin { return GetPlugin(name) is T ? (T)GetPlugin(name) : default(T); }
		public T GetPlugin<T>(Type type) where T : IBosMonPlugin { return Plugins.OfType<T>().FirstOrDefault(p => type.IsInstanceOfType(p)); }
		public bool IsPluginLicensed(string name) { return false; }

		/// <summary>What this host, which holds no key, hands every signed plug-in: no licence.</summary>
		public sealed class NotLicensed : IPluginLicenseInformation {
			public static readonly NotLicensed Instance = new NotLicensed();
			public bool IsLicensed => false;
			public DateTime Expires => DateTime.MinValue;
			public string FurtherData => null;
		}
		public BosMonRegistrationData GetRegistrationData() { return new BosMonRegistrationData(string.Empty, string.Empty, false); }

		// databases
		public void RegisterDatabase(IBosMonDBConfiguration configuration) { lock (m_databases) { m_databases.Add(configuration); } }
		public void UnRegisterDatabase(IBosMonDBConfiguration configuration) { lock (m_databases) { m_databases.Remove(configuration); } }
		public IBosMonDBConfiguration[] GetDatabases() { lock (m_databases) { return m_databases.ToArray(); } }
		public IBosMonDBConfiguration GetDatabase(int id) { return GetDatabases().FirstOrDefault(d => d.Id == id); }
		public bool ExistsDatabase(int id) { return GetDatabase(id) != null; }
		public void RegisterDBDriver(IBosMonDBDriver driver) { lock (m_drivers) { m_drivers.Add(driver); } }
		public void UnRegisterDBDriver(IBosMonDBDriver driver) { lock (m_drivers) { m_drivers.Remove(driver); } }
		public IBosMonDBDriver[] GetDBDrivers() { lock (m_drivers) { return m_drivers.ToArray(); } }
		public IBosMonDBDriver GetDBDriver(string name) { return GetDBDrivers().FirstOrDefault(d => d.Name == name); }
		public bool ExistsDBDriver(string name) { return GetDBDriver(name) != null; }

		/// <summary>Lists the registered databases; adds one through the chosen driver, edits or removes the selected one.</summary>
		public void ShowEditDatabasesDialog() {
			using (Form dlg = CreateDatabasesDialog()) {
				dlg.ShowDialog(MainForm);
			}
		}

		/// <summary>The databases dialog: the list, a driver choice and the buttons Add, Edit, Remove.</summary>
		public Form CreateDatabasesDialog() {
			Form dlg = new Form { Text = "Databases", StartPosition = FormStartPosition.CenterParent };
			ListBox list = new ListBox { Name = "Databases", Dock = DockStyle.Fill };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
			ComboBox drivers = new ComboBox { Name = "Drivers", DropDownStyle = ComboBoxStyle.DropDownList };
			drivers.Items.AddRange(GetDBDrivers());
			if (drivers.Items.Count > 0) {
				drivers.SelectedIndex = 0;
			}
			System.Action refresh = () => {
				list.Items.Clear();
				list.Items.AddRange(GetDatabases());
			};
			System.Action<string, System.Action<IBosMonDBConfiguration>> button = (text, action) => {
				Button b = new Button { Name = text, Text = text };
				b.Click += (s, e) => {
					IBosMonDBConfiguration db = list.SelectedItem as IBosMonDBConfiguration;
					if (db != null || text == "Add") {
						Try(text, () => action(db));
						refresh();
					}
				};
				buttons.Controls.Add(b);
			};
			buttons.Controls.Add(drivers);
			button("Add", db => (drivers.SelectedItem as IBosMonDBDriver)?.CreateDatabase());
			button("Edit", db => db.Edit());
			button("Remove", db => db.Driver.RemoveDatabase(db));
			list.DoubleClick += (s, e) => ((Button)buttons.Controls["Edit"]).PerformClick();
			refresh();
			dlg.Controls.Add(list);
			dlg.Controls.Add(buttons);
			return dlg;
		}

		// observer items: each keeps the time of its last Alive call
		private class ObserverItem : IBosMonObserverItem {
			public DateTime LastAliveUtc = DateTime.UtcNow;
			public string Description { get; set; }
			public ObserverCallbackMethod CallbackMethod { get; set; }
			public void Alive() { LastAliveUtc = DateTime.UtcNow; }
		}

		public IBosMonObserverItem RegisterObserverItem(string description, ObserverCallbackMethod method) {
			ObserverItem item = new ObserverItem { Description = description, CallbackMethod = method };
			lock (m_observers) { m_observers.Add(item); }
			return item;
		}

		public void UnRegisterObserverItem(IBosMonObserverItem item) { lock (m_observers) { m_observers.Remove(item); } }

		// main window
		public void RegisterMenuItem(int type, ToolStripMenuItem menuItem) { MainForm.AddMenuItem("Menu " + type, menuItem); }
		public void RegisterMenuItem(MenuItemLocation location, ToolStripMenuItem menuItem) { MainForm.AddMenuItem(location == MenuItemLocation.File ? MainForm.FileMenu : location.ToString(), menuItem); }
		public void UnregisterMenuItem(ToolStripMenuItem menuItem) { MainForm.RemoveMenuItem(menuItem); }
		public void UnRegisterMenuItem(ToolStripMenuItem menuItem) { UnregisterMenuItem(menuItem); }
		/// <summary>Adds the item to the status strip, an item of type 1 (a status icon) at its right end, the others in order at
		/// its left, and lays the strip out (Mono gives an item added later no width until then).</summary>
		public void RegisterStatusItem(int type, ToolStripItem item) {
			MainForm.Status.Items.Insert(type == 1 ? MainForm.Status.Items.Count : MainForm.Status.Items.IndexOf(MainForm.StatusSpring), item);
			MainForm.Status.PerformLayout();
		}
		public void UnRegisterStatusItem(ToolStripItem item) { MainForm.Status.Items.Remove(item); }

		public void RegisterDialog(Form frm) {
			ToolStripMenuItem item = new ToolStripMenuItem(frm.Text, null, (s, e) => frm.Show());
			m_dialogs[frm] = item;
			MainForm.AddMenuItem("Dialogs", item);
		}

		public void UnRegisterDialog(Form frm) {
			ToolStripMenuItem item;
			if (m_dialogs.TryGetValue(frm, out item)) {
				m_dialogs.Remove(frm);
				MainForm.RemoveMenuItem(item);
			}
		}

		public void RegisterMdiForm(IBosMonMdiForm frm) { RegisterForm(frm, true); }
		public void UnRegisterMdiForm(IBosMonMdiForm frm) { UnRegisterForm(frm); }

		public void RegisterForm(IBosMonMdiForm frm, bool asMdi) {
			Form form = (Form)(object)frm;
			if (asMdi) {
				form.MdiParent = MainForm;
			}
			form.Show();
		}

		public void UnRegisterForm(IBosMonMdiForm frm) {
			Form form = (Form)(object)frm;
			if (!form.IsDisposed) {
				form.Hide();
			}
		}

		public void ActivateMdiChild(IBosMonMdiForm frm) { ((Form)(object)frm).Activate(); }
		public Form GetMainFrm() { return MainForm; }
		public bool InvokeRequired { get { return MainForm.InvokeRequired; } }
		public bool IsClosing { get; private set; }
		public IAsyncResult BeginInvoke(Delegate method) { return MainForm.BeginInvoke(method); }
		public IAsyncResult BeginInvoke(Delegate method, params object[] args) { return MainForm.BeginInvoke(method, args); }
		public object EndInvoke(IAsyncResult asyncResult) { return MainForm.EndInvoke(asyncResult); }
		public object Invoke(Delegate method) { return MainForm.Invoke(method); }
		public object Invoke(Delegate method, params object[] args) { return MainForm.Invoke(method, args); }

		public void SetMainFrmState(ExtendedWindowState state) {
			MainForm.FormBorderStyle = state == ExtendedWindowState.Fullscreen ? FormBorderStyle.None : FormBorderStyle.Sizable;
			MainForm.WindowState = state == ExtendedWindowState.Minimized ? FormWindowState.Minimized : state == ExtendedWindowState.Normal ? FormWindowState.Normal : FormWindowState.Maximized;
		}

		public ExtendedWindowState GetMainFrmState() {
			if (MainForm.WindowState == FormWindowState.Minimized) {
				return ExtendedWindowState.Minimized;
			}
			if (MainForm.WindowState == FormWindowState.Normal) {
				return ExtendedWindowState.Normal;
			}
			return MainForm.FormBorderStyle == FormBorderStyle.None ? ExtendedWindowState.Fullscreen : ExtendedWindowState.Maximized;
		}

		public void RegisterConfigPage(string path, string name, UserControl configPage) { ConfigPages.Add(Tuple.Create(path, name, configPage)); }
		public void UnRegisterConfigPage(UserControl configPage) { ConfigPages.RemoveAll(p => p.Item3 == configPage); }

		// core services
		public IPerspectiveCollection GetPerspectives() { return Perspectives; }
		public IAccessManager GetAccessManager() { return AccessManager; }
		public IAddressManager GetAddressManager() { return AddressManager; }
		public IConsoleManager GetConsoleHandler() { return m_console; }
		public IMonitoredSourcesManager GetMonitoredSources() { return MonitoredSourcesManager.GetInstance(); }

		public BackgroundWorker GetBackgroundWorker() {
			lock (m_objects) {
				if (m_worker == null) {
					m_worker = new BackgroundWorker(true);
					m_worker.Start();
				}
				return m_worker;
			}
		}

		/// <summary>A core object by name (TelegramExtensionManager, VariablesCollectionManager, MonitoredSourcesManager, ConsoleManager).</summary>
		public object Get(string name) {
			object o;
			m_objects.TryGetValue(name ?? string.Empty, out o);
			return o;
		}

		/// <summary>The object of that name; else the one core object that is a T.</summary>
		public T Get<T>(string name) {
			object o = Get(name);
			if (o is T) {
				return (T)o;
			}
			List<T> all = m_objects.Values.OfType<T>().ToList();
			return all.Count == 1 ? all[0] : default(T);
		}

		// messages go to the console box
		public void AddMessage(MessageType type, string text) { AddMessage(DateTime.Now.Ticks, type, text); }
		public void AddMessage(long timestamp, MessageType type, string text) { MainForm?.WriteLine(new DateTime(timestamp).ToString("HH:mm:ss") + " [" + type + "] " + text); }
		public void ProtocolMessage(string text) { AddMessage(MessageType.Message, text); }

		/// <summary>Milliseconds since the host was made.</summary>
		public long Uptime { get { return m_uptime.ElapsedMilliseconds; } }
		public string ApiUrl { get { return string.Empty; } }

		/// <summary>Local time in ticks, each call later than the one before.</summary>
		public long GetUniqueTimestamp() {
			lock (m_processors) {
				m_lastTimestamp = Math.Max(DateTime.Now.Ticks, m_lastTimestamp + 1);
				return m_lastTimestamp;
			}
		}
	}
}
