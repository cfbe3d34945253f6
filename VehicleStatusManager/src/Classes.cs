/*
 * Connects BosMon's telegram bus and a vehicle status tracker in both directions.
 * StatusTelegramSource registers itself as a telegram source and as a monitored source when it is
 * constructed. Once activated, it listens on the bus, keeps FMS and SDS telegrams that pass its
 * source-id limit and filter and carry a vehicle-with-status description, and republishes each one
 * as a StatusTelegram stamped with its own id. StatusForwarder and StatusTelegramRelay work the
 * other way: subscribed to the status processor's change event, they turn status changes back into
 * FmsTelegrams on the configured bus source, but only while a configuration is set, the bus source
 * id is positive and the vehicle registry is not loading. AppConfiguration holds the source's
 * persisted settings and its filter list, and NullStatusHandler is a tracker whose setup and
 * telegram handling do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramFilter;
using TelegramFilter.Filter;
using VehicleStatusManager;
using VehicleStatusManager.Models;

/// <summary>
/// Lifecycle: the constructor registers the source in both registries, Activate and Deactivate
/// attach and detach the bus handler, and Dispose deactivates and then removes the source from both
/// registries.
/// </summary>
internal sealed class StatusTelegramSource : IStatusTelegramSource {
    public readonly AppConfiguration configuration;
    public readonly VehicleStatusService services;
    public readonly ITelegramEventProcessor eventProcessor;
    /// <summary>
    /// Created only by __regSource and set back to null by __unregSource, so after Dispose the
    /// SourceState property has no object to read from.
    /// </summary>
    private MonitoredSource _monitoredSource;
    /// <summary>
    /// Guards against double subscription: repeated Activate calls attach __telegramEventHandler at
    /// most once, and Deactivate detaches it only if it was attached.
    /// </summary>
    private bool _isRunning;

    public StatusTelegramSource(VehicleStatusService services, AppConfiguration configuration) {
        if (configuration == null) {
            throw new BosMonArgumentNullException("manager");
        }

        this.configuration = configuration;
        if (services == null) {
            throw new BosMonArgumentNullException("plugin");
        }

        this.services = services;
        // The same "telegram" processor is used for listening (TelegramEvent), for publishing
        // (NewEvent) and for the Sources registry.
        eventProcessor = Instance.Host.GetEventProcessor<ITelegramEventProcessor>("telegram");

        // __regSource reads Id and the description from configuration, so this must run after
        // configuration is assigned above.
        __regSource();
        __registerTelegramEvents();
    }

    public MonitoredSource GetMonitoredSource() {
        return _monitoredSource;
    }

    private void SetMonitoredSource(MonitoredSource src) {
        _monitoredSource = src;
    }

    /// <summary>
    /// Also used as the SourceId of every republished StatusTelegram, so downstream code can tell
    /// these telegrams apart from the originals.
    /// </summary>
    public int Id => configuration.GetUid();

    public string SourceDescription => configuration.GetDescription() + " (Statusmeldungen)";

    public ITelegramInputProvider Provider => services.GetInputProvider();

    public bool IsSourceEnabled => configuration.IsEnabled();

    public SourceState SourceState => GetMonitoredSource().SourceState;

    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

    public void Activate() {
        // Does nothing if the source is already running or the configuration is disabled; in the
        // disabled case the monitored state is left unchanged and no handler is attached.
        if (!_isRunning && configuration.IsEnabled()) {
            _isRunning = true;
            GetMonitoredSource().SourceState = SourceState.Running;
            // Übernahme der Telegramme auf den Bus
            eventProcessor.TelegramEvent += __telegramEventHandler;
            Instance.Host.ProtocolMessage("Tabelle "+SourceDescription+" liest jetzt Statusmeldungen aus dem Bundesweiten Telegrammbus.");
        }
    }

    public void Deactivate() {
        if (_isRunning) {
            // Deregitstrieren der Telegramme vom Bus
            eventProcessor.TelegramEvent -= __telegramEventHandler;
            GetMonitoredSource().SourceState = SourceState.Stopped;
            _isRunning = false;
            Instance.Host.ProtocolMessage("Tabelle " + SourceDescription + " liest keine Statusmeldungen mehr aus dem Bundesweiten Telegrammbus.");
        }
    }

    /// <summary>
    /// The checks run cheapest first: telegram type, then source-id limit, then filter match, then
    /// the attached description. Any failed check silently drops the telegram.
    /// </summary>
    private void __telegramEventHandler(object src, TelegramEventArgs e) {
        FmsTelegram fmsTlg;
        SdsStatusTelegram sdsTlg;

        fmsTlg = e.Telegram as FmsTelegram;
        sdsTlg = e.Telegram as SdsStatusTelegram;

        // Anything that is neither an FMS nor an SDS status telegram is ignored.
        if (fmsTlg == null && sdsTlg == null) {
            return;
        }

        // Einschränkung des Telegrammbereichs?
        if (configuration.IsFilterEnabled()) {
            // When limiting is on, a null id list rejects everything. For example, with ids {3,
            // 7}, a telegram from source 5 is dropped.
            if (configuration.GetSourceIds() == null || !configuration.GetSourceIds().Contains(e.Telegram.SourceId)) {
                return;
            }
        }

        FilterList.MATCH m = configuration.GetFilter().Matching(e.Telegram);

        // Only MATCH_RECEIVED and MATCH_SENT let a telegram through; every other match result
        // drops it.
        if (m != FilterList.MATCH.MATCH_RECEIVED && m != FilterList.MATCH.MATCH_SENT) {
            return;
        }

        // The description is read from the telegram's "DescriptionWithStatusExtension" entry; the
        // extension, its vehicle part and its status part must all be present.
        VehicleWithStatusDescription vehicleWithStatus = e.Telegram.Extensions["DescriptionWithStatusExtension"] as VehicleWithStatusDescription;

        if (vehicleWithStatus == null || vehicleWithStatus.VehicleDescription == null || vehicleWithStatus.StatusDescription == null) {
            return;
        }

        ushort status;

        // The status description's Address string must convert to a ushort status, otherwise the
        // telegram is dropped.
        if (!StatusTelegram.TryConvertStatusFromString(vehicleWithStatus.StatusDescription.Address, out status)) {
            return;
        }

        if (fmsTlg != null) {
            // For FMS, timestamp, flags and direction (RECEIVED or SENT mapped one to one) are
            // carried over. The address comes from the vehicle description and the source id is
            // replaced by Id.
            StatusTelegram stlg = new StatusTelegram(fmsTlg.Timestamp, vehicleWithStatus.VehicleDescription.Address, fmsTlg.GetDirection() == BosMon.Data.Telegrams.FmsTelegram.Direction.RECEIVED ? BosMon.Data.Telegrams.StatusTelegram.DIRECTION.RECEIVED : BosMon.Data.Telegrams.StatusTelegram.DIRECTION.SENT, e.Telegram.Flags, Id, status, null);
            // Published with PROCESSED_BY_PLUGIN so the new event is marked as produced by this
            // plugin rather than by a receiver.
            eventProcessor.NewEvent(this, new TelegramEventArgs(stlg, TelegramEventArgs.TelegramFlags.PROCESSED_BY_PLUGIN));
        } else {
            // SDS telegrams carry no direction here, so the status telegram is always marked
            // RECEIVED.
            StatusTelegram stlg = new StatusTelegram(sdsTlg.Timestamp, vehicleWithStatus.VehicleDescription.Address, BosMon.Data.Telegrams.StatusTelegram.DIRECTION.RECEIVED, e.Telegram.Flags, Id, status, null);
            eventProcessor.NewEvent(this, new TelegramEventArgs(stlg, TelegramEventArgs.TelegramFlags.PROCESSED_BY_PLUGIN));
        }

    }

    private void __registerTelegramEvents() {
        eventProcessor.Sources.Add(this);
    }

    private void __unregisterTelegramEvents() {
        eventProcessor.Sources.Remove(this);
    }

    /// <summary>
    /// Idempotent: a monitored source is created and wired only if none exists yet.
    /// </summary>
    private void __regSource() {
        if (GetMonitoredSource() == null) {
            SetMonitoredSource(new MonitoredSource(Id, configuration.GetDescription(), "Statusmeldungen"));
            // The enabled flag is copied only at registration; later queries are answered live
            // through __getMonitoredSource_OnSourceEnabledRequest.
            GetMonitoredSource().IsSourceEnabled = configuration.IsEnabled();
            Instance.Host.GetMonitoredSources().Sources.Add(GetMonitoredSource());
            GetMonitoredSource().OnStartRequested += _monitoredSource_OnStartRequested;
            GetMonitoredSource().OnStopRequested += _monitoredSource_OnStopRequested;
            GetMonitoredSource().OnSourceEnabledRequest += __getMonitoredSource_OnSourceEnabledRequest;
        }
    }

    private void __unregSource() {
        if (GetMonitoredSource() != null) {
            GetMonitoredSource().OnStartRequested -= _monitoredSource_OnStartRequested;
            GetMonitoredSource().OnStopRequested -= _monitoredSource_OnStopRequested;
            GetMonitoredSource().OnSourceEnabledRequest -= __getMonitoredSource_OnSourceEnabledRequest;
            Instance.Host.GetMonitoredSources().Sources.Remove(GetMonitoredSource());
            SetMonitoredSource(null);
        }
    }

    /// <summary>
    /// Answers the host's query with the current configuration value instead of the value copied at
    /// registration.
    /// </summary>
    private void __getMonitoredSource_OnSourceEnabledRequest(object sender, MonitoredSource.SourceEnabledEventArgs e) {
        e.IsSourceEnabled = configuration.IsEnabled();
    }

    /// <summary>
    /// Catches exceptions and shows them in an error box instead of letting them reach the host
    /// code that raised the stop request.
    /// </summary>
    private void _monitoredSource_OnStopRequested(object sender, EventArgs e) {
        try {
            // Stoppen
            Deactivate();
        } catch (Exception ex) {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Same handling as the stop request, so a failing Activate is reported to the user instead of
    /// propagating.
    /// </summary>
    private void _monitoredSource_OnStartRequested(object sender, EventArgs e) {
        try {
            // Starten...
            Activate();
        }
        catch (Exception ex) {
            BosMonErrorBox.Show(ex);
        }
    }

    public void SourceStart() {
        Activate();
    }

    public void SourceStop() {
        Deactivate();
    }

    // Freigeben
    public void Dispose() {
        // Deactivate must run before __unregSource, because it sets SourceState on the monitored
        // source, which __unregSource then sets to null.
        Deactivate();
        __unregisterTelegramEvents();
        __unregSource();
    }
}

/// <summary>
/// Turns status changes into FmsTelegrams addressed by the vehicle's FMS code, when the vehicle has
/// one.
/// </summary>
internal sealed class StatusForwarder {
    private VehicleStatusService _service;
    /// <summary>
    /// Keeps Subscribe and Unsubscribe idempotent so the handler is never attached twice.
    /// </summary>
    private bool __registered;
    public StatusForwarder(VehicleStatusService service) {
        _service = service ?? throw new BosMonArgumentNullException("manager");
    }

    public void Subscribe() {
        if (!__registered) {
            __registered = true;
            _service.GetVehicleStatusProcessor().StatusChangedEvent += _EventProcessor_StatusChangedEvent;
        }
    }

    public void Unsubscribe() {
        if (__registered) {
            __registered = false;
            _service.GetVehicleStatusProcessor().StatusChangedEvent -= _EventProcessor_StatusChangedEvent;
        }
    }

    private void _EventProcessor_StatusChangedEvent(object sender, VehicleStatusEventArgs e) {
        // All three conditions must hold: a configuration is set, the bus source id is above 0,
        // and the registry is not in the Loading state.
        if (_service.GetConfigStore().IsConfigSet() && _service.GetConfigStore().GetBusSourceId() > 0 && _service.GetVehicleRegistry().GetStorageState() != StorageState.Loading) {
            VehicleWithStatusDescription status = e.Status.Extensions["DescriptionWithStatusExtension"] as VehicleWithStatusDescription;

            if (status != null) {
                // Hat der Fahrzeugcode überhaupt Statusse?
                IReadOnlyList<IDescriptionWithParent> vstatus = status.VehicleDescription.Descriptions;
                // The first FmsFzgDescription among the vehicle's descriptions supplies the FMS
                // address; vehicles without one produce no telegram.
                IDescriptionWithParent codeOfVehicle = vstatus.Where(x => x is FmsFzgDescription).FirstOrDefault();

                StatusDescription oldStatDescription = status.StatusDescription;

                if (codeOfVehicle != null) {
                    // Ja, der Fahrzeugcode hat Statusse, nur welcher ist übergeben worden
                    if (oldStatDescription != null) {
                        byte status_code;
                        // The status address must parse as a byte (0–255). For example, "3" gives
                        // 3, while "300" or "3a" produce nothing.
                        if (byte.TryParse(oldStatDescription.Address, out status_code)) {
                            // Wir müssen einen eigenen Telegramm wegen der MSTime erfinden...
                            FmsTelegram f = new FmsTelegram(_service.GetTelegramProcessor().GetUniqueTimestamp(), codeOfVehicle.Address, status_code, (byte)0, 0u, _service.GetConfigStore().GetBusSourceId(), string.Empty, null);
                            _service.GetTelegramProcessor().NewEvent(this, new TelegramEventArgs(f));
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Relays status changes to the bus when their sent or received flag matches the configured copy
/// direction.
/// </summary>
internal sealed class StatusTelegramRelay {
    /// <summary>
    /// Bit masks tested against e.Status.Flags to decide whether a status change was received or
    /// sent.
    /// </summary>
    private const uint FlagReceived = 2u;
    private const uint FlagSent = 4u;

    private VehicleStatusService _service;
    private bool _registered;

    public StatusTelegramRelay(VehicleStatusService service) {
        _service = service;
    }

    public bool IsSubscribed() {
        return _registered;
    }

    public void Subscribe() {
        if (!_registered) {
            _registered = true;
            _service.GetVehicleStatusProcessor().StatusChangedEvent += EventProcessor_StatusChangedEvent;
        }
    }

    public void Unsubscribe() {
        if (_registered) {
            _registered = false;
            _service.GetVehicleStatusProcessor().StatusChangedEvent -= EventProcessor_StatusChangedEvent;
        }
    }

    private void EventProcessor_StatusChangedEvent(object sender, VehicleStatusEventArgs e) {
        // Würde es passen?
        if (_service.GetConfigStore().IsConfigSet() && _service.GetConfigStore().GetBusSourceId() > 0 && _service.GetVehicleRegistry().GetStorageState() != StorageState.Loading) {
            // Die Botschaft wurde gesendet / empfangen?
            bool pass = false;
            // A status passes if either of its direction bits is allowed. For example, flags 6
            // with copy direction RECEIVED only: the sent test fails, the received test passes, so
            // it is relayed.
            if ((e.Status.Flags & FlagSent) > 0) {
                if ((_service.GetConfigStore().GetCopyDirection() & _CopyStatusConfig.COPY_DIRECTION.SENT) > 0) {
                    pass = true;
                }
            }
            if (!pass && (e.Status.Flags & FlagReceived) > 0) {
                if ((_service.GetConfigStore().GetCopyDirection() & _CopyStatusConfig.COPY_DIRECTION.RECEIVED) > 0) {
                    pass = true;
                }
            }

            // Uns interessiert erstmal die Richtung...
            if (pass) {
                // Wir müssen einen eigenen Telegramm wegen der MSTime erfinden...
                FmsTelegram f = new FmsTelegram(_service.GetTelegramProcessor().GetUniqueTimestamp(), e.Item.Address, (byte)e.Status.Status, (byte)0, 0u, _service.GetConfigStore().GetBusSourceId(), string.Empty, null);
                // Unlike StatusForwarder, the FMS address is taken directly from the changed
                // item's Address, and the status is used without checking for an FMS description.
                _service.GetTelegramProcessor().NewEvent(this, new TelegramEventArgs(f));
            }
        }
    }

}

/// <summary>
/// Persists the source's uid, enabled flag, name, source-id limit and filter list; the setters
/// write through immediately.
/// </summary>
internal sealed class AppConfiguration : BosMonConfiguration {

    #region Variables
    private int _sourceId;
    private bool _isEnabled=true;
    private string _sourceName="BOS-StMo";
    /// <summary>
    /// Parsed from and saved to the "sourceIds" key as a comma-separated list.
    /// </summary>
    private int[] _sourceIds;
    private bool _limitSourceIds;
    /// <summary>
    /// Cache for GetSources, resolved lazily from _sourceIds.
    /// </summary>
    private ITelegramSource[] _sources;
    private FilterList _filterList;

    #endregion

    public AppConfiguration() : base() {
        _filterList = new FilterList();
    }

    public AppConfiguration(IBosMonConfigurationStorage storage_provider) : base(storage_provider) {
        // The filter list lives in its own storage section, whose name comes from ResourceCache;
        // the same key is used in the Storage setter and in Sections.
        _filterList = new FilterList(storage_provider.GetSection(ResourceCache.GetString(582216381)));
    }

    public override IBosMonConfigurationStorage Storage {
        get {
            return base.Storage;
        }

        set {
            base.Storage = value;
            // Rebinds the filter list whenever the storage changes; a null storage leaves the
            // filter list with no storage.
            _filterList.Storage = value == null ? null : value.GetSection(ResourceCache.GetString(582216381));
        }
    }

    public override void ReadConfiguration() {
        base.ReadConfiguration();
        _sourceId = ReadInteger("sourceId");
        // The IntVariables default of -1 makes this branch run on first read, so a fresh
        // configuration gets a generated uid that is saved through SetUid.
        if (GetUid() <= 0) {
            SetUid(Misc.CreateUID());
        }
        _isEnabled = base.ReadBoolean("enableSource");
        _sourceName = base.ReadString("sourceName");
        // For example, "1,4,9" becomes {1, 4, 9}.
        _sourceIds = ArrayEx.ExplodeInt(',', base.ReadString("sourceIds"));
        _limitSourceIds = base.ReadBoolean("limitSourceIds");
    }

    public override void WriteConfiguration() {
        base.WriteConfiguration();
        base.Write("sourceId", _sourceId);
        base.Write("enableSource", _isEnabled);
        base.Write("sourceName", _sourceName);
        base.Write("sourceIds", ArrayEx.Concat(",", _sourceIds));
        base.Write("limitSourceIds", _limitSourceIds);
    }

    public FilterList GetFilter() {
        return _filterList;
    }

    public string GetDescription() {
        return _sourceName;
    }

    public void SetDescription(string value) {
        _sourceName = value;
        // Writes through to storage via WriteIfNotNull, in addition to updating the field.
        WriteIfNotNull("sourceName", value);
    }

    public int GetUid() {
        return _sourceId;
    }

    public void SetUid(int value) {
        _sourceId = value;
        WriteIfNotNull("sourceId", value);
    }

    public bool IsEnabled() {
        return _isEnabled;
    }

    public void SetEnabled(bool value) {
        _isEnabled = value;
        WriteIfNotNull("enableSource", value);
    }

    public bool IsFilterEnabled() {
        return _limitSourceIds;
    }

    public void SetFilterEnabled(bool value) {
        _limitSourceIds = value;
        WriteIfNotNull("limitSourceIds", value);
    }

    public int[] GetSourceIds() {
        return _sourceIds;
    }

    public ITelegramSource[] GetSources() {
        // Resolves registered telegram sources only when the cache is empty and ids exist; after
        // that the cached array is returned.
        if (_sources == null && _sourceIds != null && _sourceIds.Length > 0) {
            ITelegramEventProcessor telegram_event = Instance.Host.GetEventProcessor<ITelegramEventProcessor>("telegram");
            if (telegram_event != null) {
                _sources = telegram_event.Sources.Where(x => _sourceIds.Contains(x.Id)).ToArray();
            } else {
                _sources = null;
            }
        }

        // Never returns null; with no ids, or no telegram processor, the result is an empty array.
        return _sources ?? new ITelegramSource[] { };
    }

    public void SetSources(ITelegramSource[] value) {
        _sources = value;
        if (value != null) {
            // Ids are derived from the given sources; null clears them to an empty array, which is
            // saved as an empty list.
            _sourceIds = value.Select(x => x.Id).ToArray();
        } else {
            _sourceIds = new int[] { };
        }

        WriteIfNotNull("sourceIds", ArrayEx.Concat(",", _sourceIds));
    }

    /// <summary>
    /// Default values for the persisted keys; they match the field initializers above.
    /// </summary>
    public override TKeyVal<bool>[] BoolVariables {
        get {
            return new TKeyVal<bool>[] {
                new TKeyVal<bool>("enableSource",true),
                new TKeyVal<bool>("limitSourceIds",false),
            };
        }
    }

    public override TKeyVal<int>[] IntVariables {
        get {
            return new TKeyVal<int>[] {
                new TKeyVal<int>("sourceId",-1)
            };
        }
    }

    public override TKeyVal<string>[] StringVariables {
        get {
            return new TKeyVal<string>[] {
                new TKeyVal<string>("sourceName", "BOS-StMo"),
                new TKeyVal<string>("sourceIds", string.Empty),
            };
        }
    }

    public override TKeyVal<bool>[] Sections {
        get {
            // Adds the filter-list section, with value true, to the sections declared by the base
            // class.
            return Merge( base.Sections, new TKeyVal<bool>[] { new TKeyVal<bool>(ResourceCache.GetString(582216381),true), });
        }
    }
}

internal sealed partial class NullStatusHandler : VehicleStatusTracker {
	/// <summary>
	/// The single-argument form has no source tracker and starts directly in the Running storage
	/// state.
	/// </summary>
	public NullStatusHandler(VehicleStatusService service) : this(service, null) {
        SetStorageState(StorageState.Running);
    }

    public NullStatusHandler(VehicleStatusService service, VehicleStatusTracker source) : base(service, source) {
    }

    /// <summary>
    /// Intentionally empty: this handler has nothing to load.
    /// </summary>
    public override void Initialize() {

    }

    /// <summary>
    /// Ignores every telegram, so no status is ever tracked here.
    /// </summary>
    public override void ApplyTelegram(string oldStatus, StatusTelegram newStatus) {
        
    }
}
