using System;

using BosMon.DBManagement;
using BosMon.Prefs;

using ResponseManager;
using TelegramsEvents.Actions;
using TelegramsEvents.EventSources;

/// <summary>
/// The response manager while its plug-in is loaded: statuses and settings, the response processor (registered with
/// the host), the expiry of old responses, the database log, the console commands, the preferences page, and the
/// alarm action and event source (handed to the alarm plug-in).
/// </summary>
internal sealed class PluginContext : IDisposable
{
	/// <summary>The number of response statuses (0: no response yet).</summary>
	private const int StatusCount = 10;

	private readonly ResponseProcessor processor;
	private ResponseStatusUpdater updater;
	private ResponseDbWriter dbWriter;
	private AccountCommands commands;
	private ResponseStatusPreferences preferences;

	public PluginContext(IBosMonConfigurationStorage storage)
	{
		Statuses = new ConfigurationSectionTemplate(StatusCount, storage.GetSection("statuses"));
		Settings = new CacheSettings(storage.GetSection("settings"));
		StatusMultipleTimer = new StatusMultipleTimer(this);
		processor = new ResponseProcessor();
	}

	public ConfigurationSectionTemplate Statuses { get; }

	public CacheSettings Settings { get; }

	public StatusMultipleTimer StatusMultipleTimer { get; }

	public ResponseProcessor GetAccountManager() => processor;

	/// <summary>Registers the processor and hands the alarm action and event source to the alarm plug-in (before it starts).</summary>
	public void Initialize()
	{
		BosMon.Instance.Host.RegisterEventProcessor(ResponseProcessor.processorName, processor);
		// 024 looks the processor up as "Response"
		BosMon.Instance.Host.RegisterEventProcessor("Response", processor);
		ActionProviders.Add(new ResponseActionProvider(this));
		EventProviders.Add(new ResponseEventSourceProvider(this));
	}

	public void Start()
	{
		updater = new ResponseStatusUpdater(this, Settings);
		updater.Start();
		if (Settings.DeleteStatusMultipleEnable)
			StatusMultipleTimer.Enable();
		IBosMonDBConfiguration database = BosMon.Instance.Host.GetDatabase(Settings.GetDatabaseId());
		if (database != null)
		{
			dbWriter = new ResponseDbWriter(this, Settings);
			dbWriter.SetDbConfiguration(database);
			dbWriter.Subscribe();
		}
		commands = new AccountCommands(this);
		commands.RegisterMethods();
		preferences = new ResponseStatusPreferences(this);
		// the page shows the settings from the start (the host's preferences dialog saves every page on OK)
		preferences.LoadSettings();
		BosMon.Instance.Host.RegisterConfigPage(string.Empty, "Beantwortungsmanager", preferences);
	}

	public void Stop()
	{
		BosMon.Instance.Host.UnRegisterConfigPage(preferences);
		commands?.UnregisterMethods();
		dbWriter?.Unsubscribe();
		dbWriter = null;
		StatusMultipleTimer.Disable();
		updater?.Stop();
	}

	public void Dispose()
	{
		BosMon.Instance.Host.UnregisterEventProcessor(processor);
		processor.Dispose();
		preferences?.Dispose();
	}
}
