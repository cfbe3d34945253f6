using System;
using System.Windows.Forms;

using BosMon.Console;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.DBManagement;
using BosMon.Gui;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

namespace BosMon.Plugins {
	/// <summary>
	/// <para>The BosMon host provides methods for BosMon plugins (<see cref="IBosMonSignedPlugin"/>)</para>
	/// <para>An instance is passed to each <see cref="IBosMonSignedPlugin"/> instance in order to register new features as well as to request existing ones.</para>
	/// </summary>
	/// <seealso cref="IBosMonSignedPlugin.PluginHost"/>
	/// <seealso cref="IBosMonSignedPlugin"/>
	public interface IBosMonHost {
		/// <summary>
		/// Returns the IEventProcessor instance with the specified name or <c>null</c>.
		/// </summary>
		T GetEventProcessor<T>(string name = null) where T : IEventProcessor;
		/// <summary>
		/// Untyped lookup of the IEventProcessor with the specified name, or <c>null</c>.
		/// </summary>
		IEventProcessor GetEventProcessor(string name);
		/// <summary>
		/// <para>Returns the event processor specified by the name <paramref name="name"/> as well as a value indicating a successfull operation.</para>
		/// <para>Calls to this method may be used from <see cref="IBosMonSignedPlugin.StartPlugin"/> only.</para>
		/// </summary>
		/// <param name="name">Name of the event processor.</param>
		/// <param name="processor">Output</param>
		/// <returns><c>true</c> if the event processor instance matching <paramref name="name"/> exists; otherwise <c>false</c>.</returns>
		bool TryGetEventProcessor<T>(string name, out T processor) where T : IEventProcessor;

		/// <summary>
		/// Register new EventProcessors.
		/// </summary>
		void RegisterEventProcessor(string name, IEventProcessor processor);
		/// <summary>
		/// Unregister EventProcessor.
		/// </summary>
		void UnregisterEventProcessor(IEventProcessor processor);
		/// <summary>
		/// Unregister EventProcessor.
		/// </summary>
		[Obsolete("Use UnregisterEventProcessor instead.")]
		void UnRegisterEventProcessor(IEventProcessor processor);

		/// <summary>
		/// Returns if the plugin with the specified name exists.
		/// </summary>
		bool ExistsPlugin(string name);
		/// <summary>
		/// Returns the plugin cast to T, looked up by its name.
		/// </summary>
		T GetPlugin<T>(string name) where T : IBosMonPlugin;
		/// <summary>
		/// Returns the plugin with the specified name, or <c>null</c>.
		/// </summary>
		IBosMonPlugin GetPlugin(string name);
		/// <summary>
		/// Returns the plugin cast to T, looked up by its type instead of its name.
		/// </summary>
		T GetPlugin<T>(Type type) where T : IBosMonPlugin;

		/// <summary>
		/// Returns if the plugin with the specified name is licensed.
		/// </summary>
		bool IsPluginLicensed(string name);

		/// <summary>
		/// Open the database configuration dialog.
		/// </summary>
		void ShowEditDatabasesDialog();

		/// <summary>
		/// Registers a new database configuration.
		/// </summary>
		void RegisterDatabase(IBosMonDBConfiguration configuration);
		/// <summary>
		/// Unregisters a database configuration.
		/// </summary>
		void UnRegisterDatabase(IBosMonDBConfiguration configuration);
		/// <summary>
		/// Gets all database configurations.
		/// </summary>
		IBosMonDBConfiguration[] GetDatabases();
		/// <summary>
		/// Gets a database configuration with the specified database identifier (<see cref="BosMon.DBManagement.IBosMonDBConfiguration.DatabaseId"/>).
		/// </summary>
		IBosMonDBConfiguration GetDatabase(int id);

		/// <summary>
		/// Returns a value indicating if a database configuration with the specified database identifier (<see cref="IBosMonDBConfiguration.DatabaseId"/>) exists.
		/// </summary>
		bool ExistsDatabase(int id);

		/// <summary>
		/// Searches for a database driver with the specified name.
		/// </summary>
		IBosMonDBDriver GetDBDriver(string name);
		/// <summary>
		/// Gets all database drivers.
		/// </summary>
		IBosMonDBDriver[] GetDBDrivers();
		/// <summary>
		/// Registers a new database driver.
		/// </summary>
		void RegisterDBDriver(IBosMonDBDriver driver);
		/// <summary>
		/// Unregisteres a database driver.
		/// </summary>
		void UnRegisterDBDriver(IBosMonDBDriver driver);
		/// <summary>
		/// Returns a value indicating if a database matching the specified name exists.
		/// </summary>
		bool ExistsDBDriver(string name);

		/// <summary>
		/// Registers a new Observer instance.
		/// </summary>
		/// <param name="method">Callback method</param>
		/// <returns>the instance of the registered IBosMonObserverItem</returns>
		IBosMonObserverItem RegisterObserverItem(string description, ObserverCallbackMethod method);
		/// <summary>
		/// Removes a registered IBosMonObserverItem instance by calling BosMon.Host.IBosMonHost.
		/// </summary>
		void UnRegisterObserverItem(IBosMonObserverItem item);

		/// <summary>
		/// Add a new menu item to the main menu.
		/// </summary>
		/// <remarks>If you want to specify the menu item's position in the main menu use <see cref="RegisterMenuItem(MenuItemLocation, ToolStripMenuItem)"/> instead.</remarks>
		/// <param name="type">Specifies where to register the item.</param>
		void RegisterMenuItem(int type, ToolStripMenuItem menuItem);

		/// <summary>
		/// Add a new menu item to the main menu.
		/// </summary>
		/// <param name="location">Specifies where to register the item (<see cref="MenuItemLocation"/> for more information).</param>
		/// <seealso cref="RegisterMenuItem(int, ToolStripMenuItem)"/>
		void RegisterMenuItem(MenuItemLocation location, ToolStripMenuItem menuItem);

		/// <summary>
		/// Unregisteres a registered menu item from the main menu.
		/// </summary>
		void UnregisterMenuItem(ToolStripMenuItem menuItem);
		/// <summary>
		/// Unregisteres a registered menu item from the main menu.
		/// </summary>
		[Obsolete("Use UnregisterMenuItem instead.")]
		void UnRegisterMenuItem(ToolStripMenuItem menuItem);

		/// <summary>
		/// <para>Registers a new ToolStripItem in the status bar.</para>
		/// </summary>
		void RegisterStatusItem(int type, ToolStripItem item);
		/// <summary>
		/// Unregisters a registered new ToolStripItem instance from the status bar.
		/// </summary>
		void UnRegisterStatusItem(ToolStripItem item);

		/// <summary>
		/// Registers a Dialog instance.
		/// <para>A registered instance may be accessible from BosMon via a separated window entry in the tool bar menu.</para>
		/// </summary>
		void RegisterDialog(Form frm);
		/// <summary>
		/// Unregisters a previously registered Dialog instance.
		/// </summary>
		void UnRegisterDialog(Form frm);
		/// <summary>
		/// <para>Registers a window instance which is used as MDI child.</para>
		/// <para>Do not use this method to register any new dialog instance.</para>
		/// </summary>
		void RegisterMdiForm(IBosMonMdiForm frm);
		/// <summary>
		/// Unregisters a form window as MDI window.
		/// </summary>
		void UnRegisterMdiForm(IBosMonMdiForm frm);

		/// <summary>
		/// <para>Works the same as the UnRegisterForm and the RegisterForm but can be used within BosMon.Plugins.IBosMonHost only.</para>
		/// <para>Instead of <see cref="RegisterMdiForm(IBosMonMdiForm)"/> and <see cref="RegisterDialog(Form)"/> use <see cref="RegisterForm(IBosMonMdiForm, bool)"/>.</para>
		/// </summary>
		void RegisterForm(IBosMonMdiForm frm, bool asMdi);
		/// <summary>
		/// Unregisters a form window.
		/// </summary>
		void UnRegisterForm(IBosMonMdiForm frm);

		/// <summary>
		/// Gets a boolean value indicating if the current thread needs to call instance.BeginInvoke or instance.Invoke.
		/// </summary>
		bool InvokeRequired { get; }
		/// <summary>
		/// Gets a boolean value indicating if BosMon.Host is about to close down.
		/// </summary>
		/// <remarks>BosMon.Host may close down in case the user is logging off, the user clicked the BosMon.Host close button or because of an unexpected error.</remarks>
		bool IsClosing { get; }
		/// <summary>
		/// Gets the BosMon.Host.frmMain instance.
		/// </summary>
		Form GetMainFrm();
		/// <summary>
		/// Calls BosMon.Host to activate the window instance.
		/// </summary>
		void ActivateMdiChild(IBosMonMdiForm frm);
		/// <summary>
		/// These mirror the Control invoke methods, so work can be marshalled onto the main form's
		/// UI thread. Check InvokeRequired first.
		/// </summary>
		IAsyncResult BeginInvoke(Delegate method);
		/// <summary>
		/// Any arguments are passed to the delegate in order.
		/// </summary>
		IAsyncResult BeginInvoke(Delegate method, params object[] args);
		/// <summary>
		/// Takes an IAsyncResult from BeginInvoke and returns the delegate's return value.
		/// </summary>
		object EndInvoke(IAsyncResult asyncResult);
		/// <summary>
		/// Runs the delegate synchronously and blocks until it has finished.
		/// </summary>
		object Invoke(Delegate method);
		/// <summary>
		/// Synchronous invoke; the arguments are passed to the delegate in order.
		/// </summary>
		object Invoke(Delegate method, params object[] args);

		/// <summary>
		/// Gets all perspective instances.
		/// </summary>
		IPerspectiveCollection GetPerspectives();

		/// <summary>
		/// Sets the state of the BosMon.Host.frmMain window instance.
		/// </summary>
		void SetMainFrmState(ExtendedWindowState state);
		/// <summary>
		/// Gets the state of the BosMon.Host.frmMain window instance.
		/// </summary>
		ExtendedWindowState GetMainFrmState();

		/// <summary>
		/// Registers new ConfigPage instances.
		/// </summary>
		/// <param name="configPage">Use UserControl instead of Control! Wrong usage causes busy disk I/O access, don't ask me why!</param>
		void RegisterConfigPage(string path, string name, UserControl configPage);
		/// <summary>
		/// Unregisters ConfigPage instances.
		/// </summary>
		/// <param name="configPage">Use UserControl instead of Control! Wrong usage causes busy disk I/O access, don't ask me why!</param>
		void UnRegisterConfigPage(UserControl configPage);
		/// <summary>
		/// Entry point to the user and device access rules.
		/// </summary>
		IAccessManager GetAccessManager();
		/// <summary>
		/// Gives access to the address list descriptions.
		/// </summary>
		IAddressManager GetAddressManager();
		/// <summary>
		/// BackgroundWorker is resolved from the imported namespaces; System.ComponentModel is not
		/// among the using directives.
		/// </summary>
		BackgroundWorker GetBackgroundWorker();
		/// <summary>
		/// Gives access to the console manager.
		/// </summary>
		IConsoleManager GetConsoleHandler();
		/// <summary>
		/// Adds a message of the given type; the overload below also takes an explicit timestamp.
		/// </summary>
		void AddMessage(MessageType type, string text);
		void AddMessage(long timestamp, MessageType type, string text);
		/// <summary>
		/// Writes text to the protocol.
		/// </summary>
		void ProtocolMessage(string text);
		/// <summary>
		/// Gives access to the monitored sources, which telegrams identify by SourceId.
		/// </summary>
		IMonitoredSourcesManager GetMonitoredSources();
		/// <summary>
		/// Untyped lookup by name; the generic overload returns the result as T.
		/// </summary>
		object Get(string name);
		T Get<T>(string name);
		/// <summary>
		/// How long the host has been running; the unit is not stated here.
		/// </summary>
		long Uptime { get; }
		/// <summary>
		/// Address of the API endpoint used by the host.
		/// </summary>
		string ApiUrl { get; }
		BosMonRegistrationData GetRegistrationData();
		/// <summary>
		/// Returns a timestamp that is meant to be unique, for callers that need distinct keys even
		/// within one clock tick.
		/// </summary>
		long GetUniqueTimestamp();
	}
}
