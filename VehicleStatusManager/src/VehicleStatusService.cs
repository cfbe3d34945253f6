/*
 * Runs the plugin's status handling: it picks the storage backend from the configured database,
 * runs a status monitor and a forwarder, and feeds telegrams from the host's telegram event
 * processor to the vehicle status processor. The constructor sets up a null storage handler, the
 * source bindings and the status processor, and stores itself as the static instance. Start builds
 * the workers and hooks the telegram event, Stop reverses this, Reload re-reads the settings while
 * running, and Dispose stops and unregisters everything once. Storage state changes are passed on
 * to subscribers added through AddStorageChangedHandler.
 */
using System;
using System.Windows.Forms;

using BosMon;

using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;

using BosMon.DBManagement;

using BosMon.Plugins;
using BosMon.Extensions;
using BosMon.Exceptions;

using BosMon.Log;

using VehicleStatusManager;
using VehicleStatusManager.Core;

internal sealed class VehicleStatusService : IDisposable
{
    /// <summary>
    /// Created on the first Start and registered as a configuration page; later Starts reuse it.
    /// </summary>
    private TelegramPreferencesControl          _configurationForm;

    private MonitorSettings                     _configurationStorage;

    private VehicleStatusManagerPlugin          _plugin;
    private ITelegramEventProcessor             _eventProcessor;
    private VehicleStatusProcessor              _statusEventProcessor;
    private VehicleStatusTracker                _storageProvider;
    private StatusMonitor                       _storageManager;
    private StatusForwarder                     _telegramInputProvider;
    /// <summary>
    /// Changed only through the compare-and-swap loops below and invoked by OnStorageChanged.
    /// </summary>
    private EventHandler<StorageEventArgs>      _statusManagerStateChanged;
    private StorageEventArgs                    _storageEventArguments;
    private long                                _lastTimestamp;
    private TelegramSourceProvider              _bindings;
    private Boolean                             _managerActive;
    private Boolean                             _managerDisposed;
    /// <summary>
    /// Set by each constructed service and returned by GetInstance; a newer instance replaces it.
    /// </summary>
    private static VehicleStatusService         _instance;

    public VehicleStatusService(VehicleStatusManagerPlugin root)
    {
        _plugin                     = root ?? throw new BosMonArgumentNullException();
        _configurationStorage       = new MonitorSettings(_plugin.ConfigurationStorage);
        _eventProcessor             = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("Telegram Event Processor");
        // Starts with a null storage handler so a provider exists before Start decides on the real
        // backend.
        _storageProvider            = new NullStatusHandler(this);

        _bindings                   = new TelegramSourceProvider(this);
        _bindings.Register();
        _bindings.ReloadSources();

        _statusEventProcessor       = new VehicleStatusProcessor(this);
        _statusEventProcessor.Register();

        _instance                   = this;
    }
    
    #region ConfigurationEvents

    /// <summary>
    /// Adds a handler without a lock: it combines the delegate it read and stores the result only
    /// if the field still holds that delegate, retrying otherwise, so concurrent adds do not lose
    /// each other's handler.
    /// </summary>
    private void OnStatusManagerStateChanged(EventHandler<StorageEventArgs> e)
    {
        EventHandler<StorageEventArgs> handler = _statusManagerStateChanged;
        EventHandler<StorageEventArgs> assumed;

        do
        {
            assumed = handler;
            EventHandler<StorageEventArgs> intended = (EventHandler<StorageEventArgs>)Delegate.Combine(assumed, e);
            handler = System.Threading.Interlocked.CompareExchange(ref _statusManagerStateChanged, intended, assumed);
        } while (handler != assumed);
    }

    /// <summary>
    /// Same retry loop, removing the handler instead; removing one that is not present leaves the
    /// delegate unchanged.
    /// </summary>
    private void OffStatusManagerStateChanged(EventHandler<StorageEventArgs> e)
    {
        EventHandler<StorageEventArgs> handler = _statusManagerStateChanged;
        EventHandler<StorageEventArgs> assumed;

        do
        {
            assumed = handler;
            EventHandler<StorageEventArgs> intended = (EventHandler<StorageEventArgs>)Delegate.Remove(assumed, e);
            handler = System.Threading.Interlocked.CompareExchange(ref _statusManagerStateChanged, intended, assumed);
        } while (handler != assumed);
    }

    #endregion

    public TelegramSourceProvider GetInputProvider()    => _bindings;
    public StatusMonitor GetStatusLoader() => _storageManager;
    public ITelegramEventProcessor GetTelegramProcessor() => _eventProcessor;
    public VehicleStatusProcessor GetVehicleStatusProcessor() => _statusEventProcessor;
    public MonitorSettings GetConfigStore() => _configurationStorage;
    public IBosMonHost GetPluginHost() => _plugin.PluginHost;
    public VehicleStatusTracker GetVehicleRegistry() => _storageProvider;
    public void AddStorageChangedHandler(EventHandler<StorageEventArgs> e) => OnStatusManagerStateChanged(e);
    public void RemoveStorageChangedHandler(EventHandler<StorageEventArgs> e) => OffStatusManagerStateChanged(e);

    public static VehicleStatusService GetInstance() => _instance;

    public void Reload()
    {
        // Reload is valid only while started, since it uses the monitor and forwarder that Start
        // creates.
        if (!_managerActive)
            throw new BosMonInternalException();

        // The backend is chosen again first so that Subscribe below acts on the current provider.
        HasToChangeStorageProvider();

        _storageProvider.Subscribe();

        // The worker is always stopped and restarted only if reset is still enabled, so turning
        // that setting off takes effect.
        _storageManager.StopWorker();

        if (_configurationStorage.GetResetEnabled())
            _storageManager.StartWorker();

        _telegramInputProvider.Unsubscribe();

        if (_configurationStorage.GetBusCommunication())
            _telegramInputProvider.Subscribe();
    }

    public void Start()
    {
        if (_managerActive)
            return;

        _eventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("Telegram Event Processor");

        if (_configurationForm == null)
            CreateConfigurationComponents();
        HasToChangeStorageProvider();

        _storageProvider.Subscribe();

        // The monitor and forwarder are created fresh on each Start and set to null by Stop.
        _storageManager = new StatusMonitor(this);

        if (_configurationStorage.GetResetEnabled())
            _storageManager.StartWorker();

        _telegramInputProvider = new StatusForwarder(this);

        if (_configurationStorage.GetBusCommunication())
            _telegramInputProvider.Subscribe();

        foreach (StatusTelegramSource itter in _bindings.GetSources())
            itter.Activate();

        // Telegrams are hooked last, after storage, workers and sources are ready, and the active
        // flag is set only after that.
        _eventProcessor.TelegramEvent += new TelegramEventHandler(ProcessTelegram);

        _managerActive = true;
    }

    /// <summary>
    /// Records the timestamp of the status just changed; the cast requires the status to be a
    /// Telegram.
    /// </summary>
    private void EventHandlerHasChanged(object oldBehavior, VehicleStatusEventArgs e)
    {
        _lastTimestamp = ((Telegram)e.Status).Timestamp;
    }

    public void Stop()
    {
        if (_managerActive != true)
            return;

        foreach (StatusTelegramSource itter in _bindings.GetSources())
            itter.Deactivate();

        // Delegate equality compares target and method, so this new delegate detaches the handler
        // added in Start.
        _eventProcessor.TelegramEvent -= new TelegramEventHandler(ProcessTelegram);
        _statusEventProcessor.StatusChangedEvent -= new VehicleStatusEvenHandler(EventHandlerHasChanged);

        _storageProvider.Unsubscribe();

        _storageManager.StopWorker();
        _storageManager = null;

        _telegramInputProvider.Unsubscribe();
        _telegramInputProvider = null;

        _managerActive = false;
    }

    public StorageEventArgs GetLastStorageEvent()          => _storageEventArguments;

    /// <summary>
    /// Keeps the latest event so GetLastStorageEvent can report it, then notifies subscribers with
    /// the plugin as sender.
    /// </summary>
    public void OnStorageChanged(StorageEventArgs c)
    {
        _storageEventArguments = c;
        _statusManagerStateChanged?.Invoke(this._plugin, c);
    }

    private void StorageProviderStateChanged(object sender, StorageEventArgs e)
    {
        // Wakes the monitor when loading finishes and reset is enabled; the null-conditional call
        // covers storage events that arrive while stopped, when the monitor is null.
        if (e.Action == StorageEventArgs.STORAGE_EVENT.LoadingFinished && _configurationStorage.GetResetEnabled())
            _storageManager?.WakeMonitor();

        OnStorageChanged(e);
    }

    /// <summary>
    /// Example: database id 3 exists and the current provider is the null handler, so it switches
    /// to a TelegramStorage2 for database 3; if the id is unset or the database is gone while a
    /// TelegramStorage2 is active, it falls back to a null handler; the same database leaves the
    /// provider alone. Returns whether a switch happened.
    /// </summary>
    private Boolean HasToChangeStorageProvider()
    {
        var bosmonDatabaseChanged       = false;
        Int32? id                       = _configurationStorage.GetDatabaseId();
        IBosMonDBConfiguration bosmonDB = null;

        if (id.HasValue)
        {
            if (_plugin.PluginHost.ExistsDatabase(id.Value))
                bosmonDB = _plugin.PluginHost.GetDatabase(id.Value);
        }

        if (bosmonDB != null)
        {
            TelegramStorage2 sp = _storageProvider as TelegramStorage2;

            // && binds before ||: it is a change when the current store holds another
            // configuration object (compared by reference) or is not a TelegramStorage2 at all.
            if (sp != null && sp.GetConfiguration() != bosmonDB || !(_storageProvider is TelegramStorage2))
                bosmonDatabaseChanged = true;
        }
        else
            if( _storageProvider is TelegramStorage2)
                bosmonDatabaseChanged        = true;

        // ------------------------------------------------------------------- //
        //                              CHANGE STORAGE PROVIDER                //
        // ------------------------------------------------------------------- //
        if (bosmonDatabaseChanged)
        {
            if (_storageProvider != null)
                DisposeStorageProvider();

            CreateStorageProvider(ref bosmonDB);
        }

        return bosmonDatabaseChanged;
    }

    private void CreateConfigurationComponents()
    {
        _configurationForm            = new TelegramPreferencesControl(this);
        _plugin.PluginHost.RegisterConfigPage("Vehicle Data Configuration", "Data Status Manager", _configurationForm);
    }

    private void DisposeConfigurationComponents()
    {
        if (_plugin != null)
        {
            _plugin.PluginHost.UnRegisterConfigPage(_configurationForm);
        }
    }

    private void ProcessTelegram(object sender, TelegramEventArgs arguments)
    {
        // Telegrams older than the newest timestamp the storage provider reports are dropped.
        if (arguments.Telegram.Timestamp < _storageProvider.GetLastTimestamp())
            return;

        Int32[] _sources = _configurationStorage.GetSourceIds();

        // A null or empty source list accepts every source; otherwise the telegram's source must
        // be in it, and BinarySearch finds it only if the ids are sorted ascending.
        if (_sources != null)
            if (_configurationStorage.GetSourceIds().Length != 0)
                if (Array.BinarySearch(_sources, arguments.Telegram.SourceId) < 0)
                    return;

        // Only status telegrams go on; other telegram types are ignored.
        StatusTelegram statusTelegram   = arguments.Telegram as StatusTelegram;

         if (statusTelegram != null)
            _statusEventProcessor.ProcessStatusTelegram(this, statusTelegram);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(Boolean disposing)
    {
        // The flag makes repeated Dispose calls do nothing; Stop runs before the bindings and
        // status processor are unregistered.
        if (_managerDisposed != true)
        {
            if (disposing)
            {
                Stop();

                _bindings.Unregister();
                _statusEventProcessor.Unregister();

                DisposeConfigurationComponents();
            }

            _managerDisposed = true;
        }
    }

    #region LargeMethods

    private void CreateStorageProvider(ref IBosMonDBConfiguration _bosmonDB)
    {
        if (_bosmonDB != null)
        {
            // An existing provider is passed to the new one's constructor, and the storage-changed
            // handler is attached only for the database-backed store.
            _storageProvider = _storageProvider == null ?
                new TelegramStorage2(this, _bosmonDB) :
                new TelegramStorage2(this, _bosmonDB, _storageProvider);

            _storageProvider.AddStorageChanged(StorageProviderStateChanged);
        }
        else
        {
            _storageProvider = _storageProvider == null ?
                new NullStatusHandler(this) :
                new NullStatusHandler(this, _storageProvider);
        }

        _storageProvider.Initialize();
    }

    private void DisposeStorageProvider()
    {
        // The outgoing provider is unsubscribed and detached from StorageProviderStateChanged,
        // then wrapped in a null handler that CreateStorageProvider passes on as the existing
        // provider.
        _storageProvider.Unsubscribe();
        _storageProvider.RemoveStorageChanged(StorageProviderStateChanged);

        if (!(_storageProvider is NullStatusHandler))
            _storageProvider = new NullStatusHandler(this, _storageProvider);
    }

    #endregion
}
