/*
 * Ties the plug-in together: the constructor loads settings, registers the input provider with its
 * sources, chooses a position store and registers a PositionProcessor on it. Start and Stop,
 * guarded by m_registered, subscribe to telegram events and start or stop the store and every
 * source; Start also registers the options page and access tags. Incoming location telegrams,
 * filtered by the configured source ids, become positions in the processor. OnConfigurationChanged
 * swaps the store when the database choice changes.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Extensions;
using BosMon.UserManagement;
using BosMon.Utils;
using System;

internal sealed class VehicleLocationController : IDisposable
{
	private readonly VehicleLocationManager.VehicleLocationManagerPlugin m_parent;
	private readonly ITelegramEventProcessor m_telProcessor;
	private readonly BosMonSettings m_config;
	private readonly PositionProcessor m_posEventProcessor;
	private PositionStorage m_database;
	private SourceSettingsControl m_optionsPage;
	private TelegramSourceProvider m_telegramSourceProvider;
	private bool m_disposed;
	private bool m_registered;
	private readonly TagRule m_tagBan = new TagRule(Misc.CreateUID("VehicleLocationManager.Access.ban"), "VehicleLocationManager.Access.ban", new object[0], (TagRule)null);
	private readonly TagRule m_tagOptions = new TagRule(Misc.CreateUID("VehicleLocationManager.Access.options"),
	                                                           "VehicleLocationManager.Access.options", new object[0], (TagRule)null);

	public VehicleLocationController(VehicleLocationManager.VehicleLocationManagerPlugin parent)
	{
		this.m_parent = parent ?? throw new BosMonArgumentNullException();

		this.m_telProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(PluginInfo.EventProcessorIdentifier);
		this.m_config = new BosMonSettings(parent.ConfigurationStorage);
		this.m_telegramSourceProvider = new TelegramSourceProvider(this);
		this.m_telegramSourceProvider.Register();
		this.m_telegramSourceProvider.ReloadSettings();

		// The store must exist before the PositionProcessor, which is given it; during this first
		// call m_posEventProcessor is still null, hence the null-conditional SetStore below.
		this.RecreateDatabaseIfNeeded();

		this.m_posEventProcessor = new PositionProcessor(this, this.m_database);
		this.m_posEventProcessor.Register();
	}

	public TagRule GetPrimaryTagRule() => this.m_tagBan;

	public TagRule GetSecondaryTagRule() => this.m_tagOptions;

	public BosMonSettings GetConfiguration() => this.m_config;

	public TelegramSourceProvider GetInputProvider() => this.m_telegramSourceProvider;

	public IPositionEventProcessor GetPositionProcessor() => this.m_posEventProcessor;

	private void RegisterAccess()
	{
		this.m_tagBan.Register();
		this.m_tagOptions.Register();
	}

	private void RecreateDatabaseIfNeeded()
	{
		// An existing database-backed store is kept when its memory database Id still matches the
		// configured value from GetSourceLimit.
		if (this.m_database is QueuedPositionSource db && db.GetMemoryDatabase().Id == this.m_config.GetSourceLimit()) return;
		// Without a configured database the positions are kept in memory only, in the one store.
		BosMon.DBManagement.IBosMonDBConfiguration dbcfg = BosMon.Instance.Host.GetDatabase(this.m_config.GetSourceLimit());
		// With no database found and an in-memory store already in place, that store is kept.
		if (dbcfg == null && this.m_database != null && !(this.m_database is QueuedPositionSource)) return;

		this.m_database?.Dispose();
		this.m_database = null;
		this.m_database = dbcfg == null ? new PositionStorage(this) : new QueuedPositionSource(this, dbcfg);

		(this.m_database as QueuedPositionSource)?.CreateTables();
		// A new store is started only when the controller is running; otherwise Start will start
		// it.
		if (this.m_registered) this.m_database.Start();
		this.m_posEventProcessor?.SetStore(this.m_database);
	}

	private void RegisterOptionsUi()
	{
		this.m_optionsPage = new SourceSettingsControl(this);
		BosMon.Instance.Host.RegisterConfigPage(VehicleLocationManager.Properties.Resources.name, VehicleLocationManager.Properties.Resources.VLMAN_OPTIONS_TREEENTRY, this.m_optionsPage);
	}

	public void Start()
	{
		// Repeated Start calls do nothing until Stop clears m_registered.
		if (this.m_registered) return;

		this.RegisterOptionsUi();
		this.RegisterAccess();

		this.m_telProcessor.TelegramEvent += this.OnTelegramReceived;
		this.m_registered = true;
		this.m_database.Start();

		foreach (var t in this.m_telegramSourceProvider.GetSettings()) t.Start();
	}

	public void Stop()
	{
		if (this.m_registered)
		{
			this.m_telProcessor.TelegramEvent -= this.OnTelegramReceived;
			foreach (var t in this.m_telegramSourceProvider.GetSettings()) t.Stop();
			this.m_database.Stop();

			this.m_registered = false;
		}
	}

	public void OnConfigurationChanged()
	{
		this.RecreateDatabaseIfNeeded();
	}

	private void OnTelegramReceived(object sender, TelegramEventArgs e)
	{
		if (!(e.Telegram is BosMon.Data.Telegrams.LocationTelegram posTel)) return;
		var ids = this.m_config.GetSourceIds();
		// A null or empty id list accepts every source; otherwise the sorted ids are searched, so
		// with ids {3, 7} a telegram from source 5 gives a negative index and is dropped.
		if (ids != null && this.m_config.GetSourceIds().Length > 0 && Array.BinarySearch(ids, e.Telegram.SourceId) < 0) return;

		this.m_posEventProcessor.SetPosition(posTel.Address, 0, 0u, posTel.Coordinates);
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool disposing)
	{
		if (!this.m_disposed)
		{
			if (disposing)
			{
				// Disposing only stops the controller, and only the first time.
				this.Stop();
			}
			this.m_disposed = true;
		}
	}
}
