/*
 * Drives a radio through two dispatchers: Start registers handlers on the command dispatcher and
 * launches a startup sequence that identifies the radio, reads its serial number, ITSI, operation
 * mode and other data, and sends an init command batch, moving deviceState from Connecting to
 * Ready. Each operation takes a transfer from the message dispatcher and sends its sessions
 * through it. After startup, a background loop raises keepAlive every 30 seconds, and its handler
 * reads battery and signal strength and now and then resends the profile and SDS commands.
 * Dispatcher events update operation mode, active groups and the GSSI history kept in settings,
 * and they schedule item-list polls. Mode switches store group lists in memory and in CSV files
 * named after the serial number, and Stop unregisters everything and cancels the token shared by
 * all background work.
 */
using Misc = TetraInput.Utils.Misc;
using TetraInput.Models.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AddTelegramDescriptions;
using BosMon;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Threading;
using BosMon.Utils;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;

internal sealed partial class TetraDevice : ITetraDevice
{
    /// <summary>
    /// The settings source, read for brand, filters, flags and GSSI history, and told to stop when
    /// a command is rejected after initialization.
    /// </summary>
    private readonly TetraSource source;
    /// <summary>
    /// Raises the executed, session-closed and rejected events that Start subscribes to and Stop
    /// unsubscribes from; Stop also clears it.
    /// </summary>
    private readonly CommandDispatcher commandDispatcher;
    /// <summary>
    /// Hands out PendingTransfer objects; every exchange with the radio in this class awaits
    /// EnqueueAsync and disposes the transfer when done.
    /// </summary>
    private readonly MessageDispatcher messageDispatcher;
    /// <summary>
    /// Guarded by internalLock in Start and Stop; ThrowIfNotActivated makes public operations fail
    /// while it is false.
    /// </summary>
    private bool running;
    /// <summary>
    /// Multicast keep-alive handler raised by BackgroundMsgWorker; changed only through the
    /// compare-and-swap loops below.
    /// </summary>
    private EventHandler keepAlive;
    private LogPublisher watchdog;
    private IManufacturerInformation manufacturerInformation;
    private IModelInformation modelInformation;
    private ISerialNumber serialNumber;
    private IBatteryStatus batteryStatus;
    private ISignalStrength signalStrength;
    private IDeviceItsi deviceItsi;
    private IDeviceVersion deviceVersion;
    private IOptaInformation optaInformation;
    /// <summary>
    /// Holds the parsed count from TrailingCountRecord, or null when that request failed.
    /// </summary>
    private int? subscriptionId;
    private IGroupList groupListDmo;
    private IGroupList groupListTmo;
    private IOperationMode operationMode;
    /// <summary>
    /// The last group set reported by the radio; set to null after a mode change so that the next
    /// report counts every group as newly added.
    /// </summary>
    private IReadOnlyList<IGroupData> activeGroups;
    private EventHandler<EventArgs> started;
    private Task plMsgBackgroundTask;
    /// <summary>
    /// Written by StartSequenceAsync, InitializeDeviceAsync, Start and Stop without the lock; read
    /// through GetState.
    /// </summary>
    private DeviceState deviceState;
    public enum DeviceState { Stopped, Connecting, Identifying, Identified, Initializing, Ready }
    /// <summary>
    /// Created fresh on each Start; its token is captured by every background task, and Stop
    /// cancels it.
    /// </summary>
    private CancellationTokenSource backgroundCancellationTokenSource;
    /// <summary>
    /// True only after the startup sequence completes without cancellation; until then periodic
    /// descriptor resends and rejection-triggered stops are skipped. It is volatile because it is
    /// read from dispatcher and timer callbacks.
    /// </summary>
    private volatile bool initialized;
    /// <summary>
    /// UTC ticks of the last descriptor refresh; reset in Start so the first refresh comes one full
    /// interval after starting.
    /// </summary>
    private long lastRefreshTicks;
    /// <summary>
    /// Serializes Start and Stop, so concurrent calls cannot both register or both unregister
    /// handlers.
    /// </summary>
    private readonly object internalLock = new object();
    internal int startupDelayMs = 1000;
    internal int retryCount = 30;
    /// <summary>
    /// Timeout passed to the profile when it waits for the radio's answer to a mode switch.
    /// </summary>
    internal int operationTimeoutMs = 1000;
    /// <summary>
    /// Pause after enabling the mode tag and before the first identification request.
    /// </summary>
    internal int delayMs = 1000;
    /// <summary>
    /// Wait before the item-list poll in DelayAndSyncAsync, which gives the radio time to settle
    /// after a mode or group change.
    /// </summary>
    internal int pollIntervalMs = 1000;
    /// <summary>
    /// Directory for the per-serial group list CSV files; when it is null, lists are neither loaded
    /// nor saved.
    /// </summary>
    internal string dataDirectory = BosMonEnvironment.AppDataPath;

    public TetraDevice(TetraSource source, MessageDispatcher messageDispatcher, CommandDispatcher commandDispatcher)
    {
        // All three dependencies are required, and a null argument fails construction at once with
        // an argument-null exception.
        this.source = source
                      ?? throw new BosMonArgumentNullException(
                          "kernel");
        this.commandDispatcher = commandDispatcher
                                 ?? throw new BosMonArgumentNullException(
                                     "telegramDecoder");
        this.messageDispatcher = messageDispatcher
                                 ?? throw new BosMonArgumentNullException(
                                     "serialPortAdapter");
    }

    /// <summary>
    /// Lock-free add: read the current delegate, combine it with h, and publish the result only if
    /// no other thread replaced the field in between; otherwise loop and retry with the newer
    /// value.
    /// </summary>
    public void AddKeepAliveHandler(EventHandler h)
    {
        for (;;)
        {
            // Snapshot that CompareExchange compares against; if it no longer matches, the
            // combined delegate would lose a concurrent change, so the loop retries.
            EventHandler originalValue = keepAlive;
            EventHandler valueMinusRegistered =
                (EventHandler) Delegate.Combine(originalValue, h);
            if (object.ReferenceEquals(
                    Interlocked.CompareExchange(ref keepAlive, valueMinusRegistered,
                        originalValue),
                    originalValue) == true)
                return;
        }
    }

    /// <summary>
    /// Lock-free counterpart of AddKeepAliveHandler; Delegate.Remove matches by target and method,
    /// so a new delegate wrapping the same method removes the one added earlier.
    /// </summary>
    public void RemoveKeepAliveHandler(EventHandler h)
    {
        for (;;)
        {
            EventHandler originalValue = keepAlive;
            EventHandler valueMinusRegistered =
                (EventHandler) Delegate.Remove(originalValue, h);
            if (object.ReferenceEquals(
                    Interlocked.CompareExchange(ref keepAlive, valueMinusRegistered,
                        originalValue),
                    originalValue) == true)
                return;
        }
    }

    public LogPublisher GetWatchdog()
    {
        return this.watchdog;
    }

    public void SetWatchdog(LogPublisher value)
    {
        this.watchdog = value;
    }

    public IManufacturerInformation ManufacturerInformation
    {
        get => manufacturerInformation;
    }

    public void SetManufacturerInformation(IManufacturerInformation value)
    {
        this.manufacturerInformation = value;
    }

    public IModelInformation ModelIdentification
    {
        get => modelInformation;
    }

    public void SetModelInformation(IModelInformation value)
    {
        this.modelInformation = value;
    }

    public ISerialNumber SerialNumber
    {
        get => serialNumber;
    }

    public void SetSerialNumber(ISerialNumber value)
    {
        this.serialNumber = value;
    }

    public IBatteryStatus BatteryStatus
    {
        get => batteryStatus;
    }

    public void SetBatteryStatus(IBatteryStatus value)
    {
        this.batteryStatus = value;
    }

    public ISignalStrength SignalStrength
    {
        get => signalStrength;
    }

    public void SetSignalStrength(ISignalStrength value)
    {
        this.signalStrength = value;
    }

    public IDeviceItsi DeviceItsi
    {
        get => deviceItsi;
    }

    public void SetDeviceItsi(IDeviceItsi value)
    {
        this.deviceItsi = value;
    }

    public IDeviceVersion DeviceVersion
    {
        get => deviceVersion;
    }

    public void SetDeviceVersion(IDeviceVersion value)
    {
        this.deviceVersion = value;
    }

    public IOptaInformation OptaInformation
    {
        get => optaInformation;
    }

    public void SetOptaInformation(IOptaInformation value)
    {
        this.optaInformation = value;
    }

    public int? GetSubscriptionId()
    {
        return this.subscriptionId;
    }

    public void SetSubscriptionId(int? value)
    {
        this.subscriptionId = value;
    }

    public IGroupList GroupListDMO
    {
        get => groupListDmo;
    }

    public void SetGroupListDmo(IGroupList value)
    {
        this.groupListDmo = value;
    }

    public IGroupList GroupListTMO
    {
        get => groupListTmo;
    }

    public void SetGroupListTmo(IGroupList value)
    {
        this.groupListTmo = value;
    }

    public IOperationMode OperationMode
    {
        get => operationMode;
    }

    public void SetOperationMode(IOperationMode value)
    {
        this.operationMode = value;
    }

    public IReadOnlyList<IGroupData> ActiveGroups
    {
        get => activeGroups;
    }

    public void SetActiveGroups(IReadOnlyList<IGroupData> value)
    {
        this.activeGroups = value;
    }

    /// <summary>
    /// Same compare-and-swap pattern as the keep-alive handlers, applied to the started event
    /// raised at the end of StartSequenceAsync.
    /// </summary>
    public void AddStarted(EventHandler<EventArgs> h)
    {
        for (;;)
        {
            EventHandler<EventArgs> originalValue = started;
            EventHandler<EventArgs> valueMinusRegistered =
                (EventHandler<EventArgs>) Delegate.Combine(originalValue, h);
            if (object.ReferenceEquals(
                    Interlocked.CompareExchange(ref started,
                        valueMinusRegistered, originalValue), originalValue) == true)
                return;
        }
    }

    public void RemoveStarted(EventHandler<EventArgs> h)
    {
        for (;;)
        {
            EventHandler<EventArgs> originalValue = started;
            EventHandler<EventArgs> valueMinusRegistered =
                (EventHandler<EventArgs>) Delegate.Remove(originalValue, h);
            if (object.ReferenceEquals(
                    Interlocked.CompareExchange(ref started,
                        valueMinusRegistered, originalValue), originalValue) == true)
                return;
        }
    }

    public CommandDispatcher GetTransport()
    {
        return this.commandDispatcher;
    }

    /// <summary>
    /// Reads the GSSI history from settings on every access; UpdateActiveGroups appends to this
    /// same list.
    /// </summary>
    public GssiAndMode[] GroupsHistory
    {
        get { return this.source.GetSettings().GetGssiList(); }
    }

    public DeviceState GetState()
    {
        return this.deviceState;
    }

    /// <summary>
    /// Runs the worker on the thread pool; the same token both prevents the start and ends the
    /// delay loop.
    /// </summary>
    private void StartKeepAliveLoop(CancellationToken cancellationToken)
    {
        this.plMsgBackgroundTask = Task.Run(() => BackgroundMsgWorker(cancellationToken), cancellationToken);
    }

    /// <summary>
    /// Sleeps 30 seconds, raises keepAlive, and repeats until the token is cancelled. Cancellation
    /// ends the loop through TaskCanceledException, which is swallowed so the task completes
    /// normally, and any other failure is logged.
    /// </summary>
    private async Task BackgroundMsgWorker(CancellationToken cancellationToken)
    {
        try
        {
            using (var thread = ThreadLog.Create("BackgroundMsgWorker"))
            {
                for (;;)
                {
                    await Task.Delay(30 * 1000, cancellationToken).ConfigureAwait(false);
                    thread.Log("Wake up");

                    // The null-conditional call reads the field once, so a handler removed
                    // concurrently does not cause a null dereference.
                    this.keepAlive?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        catch (Exception ex)
        {
            if (ex is TaskCanceledException == false)
                BosMonLog.WriteException(LogSeverity.Error, "TetraInput",
                    "BackgroundMsgWorker", ex);
        }
    }

    /// <summary>
    /// Reacts to finished radio requests by their runtime type. Follow-up work runs as separate
    /// logged tasks so the dispatcher's callback returns at once, and all of it uses the token
    /// captured here so Stop cancels it.
    /// </summary>
    private void OnSessionClosed(object sender, IDeviceRequest request)
    {
        try
        {
            // Read before the type checks; if Start has never run the source is null and the catch
            // below logs the failure.
            var cancellationToken = this.backgroundCancellationTokenSource.Token;

            if (request is ActiveGroupsReport report)
            {
                UpdateActiveGroups(report.GetGroups());
                // The active groups are updated first, then a delayed item-list poll is scheduled
                // to confirm them.
                Misc.RunLoggedAsync(nameof(DelayAndSyncAsync), () => DelayAndSyncAsync(cancellationToken));
            }
            else if (request is AiModeSetting aiMode)
            {
                SetOperationMode(aiMode);
                // An air-interface mode change resends the profile and SDS commands, which
                // ApplyDescriptorsAsync skips until initialized is set.
                Misc.RunLoggedAsync(nameof(ApplyDescriptorsAsync), () => ApplyDescriptorsAsync(cancellationToken));
                // Clearing the list makes GetAddedGroups treat every group in the next report as
                // new, so the history is filled for the new mode.
                SetActiveGroups(null);
                Misc.RunLoggedAsync(nameof(DelayAndSyncAsync), () => DelayAndSyncAsync(cancellationToken));
            }
            else if (request is OperationModeRecord record)
            {
                SetOperationMode(record);
                SetActiveGroups(null);
                Misc.RunLoggedAsync(nameof(DelayAndSyncAsync), () => DelayAndSyncAsync(cancellationToken));
            }
            else if (request is ValueParser parser)
            {
                // Only a parser whose key is "OPTA" triggers a re-read; other parsed values are
                // ignored here.
                if (parser.GetKey() == "OPTA")
                    Misc.RunLoggedAsync(nameof(ReadOptaAsync), () => ReadOptaAsync(cancellationToken));
            }
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Error, "TetraInput",
                nameof(OnSessionClosed), e);
        }
    }

    /// <summary>
    /// The message object itself becomes the stored OPTA information, and only when SendOneAsync
    /// reports success; on failure the previous value stays.
    /// </summary>
    private async Task ReadOptaAsync(CancellationToken cancellationToken)
    {
        var message = new OptaMessage(3);
        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, cancellationToken).ConfigureAwait(false))
        {
            if (await transfer.SendOneAsync(message, cancellationToken).ConfigureAwait(false))
                SetOptaInformation(message);
        }
    }

    /// <summary>
    /// Waits pollIntervalMs, then requests the item list; the answer reaches UpdateActiveGroups
    /// through OnCommandExecuted.
    /// </summary>
    private async Task DelayAndSyncAsync(CancellationToken cancellationToken)
    {
        await Task.Delay(this.pollIntervalMs, cancellationToken).ConfigureAwait(false);
        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, cancellationToken).ConfigureAwait(false))
        {
            await transfer.SendOneAsync(new ItemList(), cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Returns null when there is no current list, the whole current list when there is no previous
    /// one, and otherwise the current groups not present in previous. For example, previous {A, B}
    /// and current {B, C} gives {C}.
    /// </summary>
    private IGroupData[] GetAddedGroups(IReadOnlyList<IGroupData> current, IReadOnlyList<IGroupData> previous)
    {
        if (current == null)
            return null;

        if (previous == null)
            return current.ToArray();

        return current.Except(previous).ToArray();
    }

    /// <summary>
    /// Only ItemList sessions carry active groups; other executed sessions are ignored.
    /// </summary>
    private void OnCommandExecuted(object sender, IDeviceSession session)
    {
        if (session is ItemList list)
            UpdateActiveGroups(list.GetItems());
    }

    /// <summary>
    /// Stores the new active groups and records the newly added ones in the GSSI history under the
    /// radio's current mode.
    /// </summary>
    private void UpdateActiveGroups(IReadOnlyList<IGroupData> groups)
    {
        // The difference must be computed before SetActiveGroups overwrites the previous list.
        var addedGroups = GetAddedGroups(groups, ActiveGroups);
        SetActiveGroups(groups);

        // When groups is null, addedGroups is also null, and this return keeps the Select below
        // from running on it.
        if (OperationMode == null || ActiveGroups == null)
            return;

        // TMO-family modes map to TMO and everything else to DMO. For example, DMORepeater gives
        // DMO and passes the check below, while a mode in neither family fails it and nothing is
        // recorded.
        var mode = IsModeCompatible(OperationMode.Mode, OPERATION_MODE.TMO)
            ? OPERATION_MODE.TMO
            : OPERATION_MODE.DMO;
        if (!IsModeCompatible(OperationMode.Mode, mode))
            return;

        var history = addedGroups.Select(g => new GssiAndMode(mode, g.Gssi)).ToArray();
        // Merges the new entries into the stored history through Misc.AddToGroupsHistory, passing
        // 10 along with the old and new lists.
        this.source.GetSettings().SetGssiList(
            Misc.AddToGroupsHistory(this.source.GetSettings().GetGssiList(), history, 10));
    }

    /// <summary>
    /// A brand fixed in settings wins. Otherwise the reported manufacturer string is trimmed and
    /// matched by prefix, ignoring case, against the two brand prefixes. A missing string or one
    /// with no matching prefix yields AUTOMATIC.
    /// </summary>
    internal BosMonSettings.RadioBrand GetManufacturerType()
    {
        if (this.source.GetSettings().GetBrand() == BosMonSettings.RadioBrand.MOTOROLA)
            return BosMonSettings.RadioBrand.MOTOROLA;

        if (this.source.GetSettings().GetBrand() == BosMonSettings.RadioBrand.SEPURA)
            return BosMonSettings.RadioBrand.SEPURA;

        var unitName = this.ManufacturerInformation?.ManufacturerInformation?.Trim();
        if (unitName != null)
        {
            if (unitName.StartsWith("motorola", StringComparison.OrdinalIgnoreCase))
                return BosMonSettings.RadioBrand.MOTOROLA;

            if (unitName.StartsWith("sepura", StringComparison.OrdinalIgnoreCase))
                return BosMonSettings.RadioBrand.SEPURA;
        }

        return BosMonSettings.RadioBrand.AUTOMATIC;
    }

    /// <summary>
    /// The profile that builds the brand-specific requests used during initialization, mode
    /// switching and polling; it is looked up again on each call.
    /// </summary>
    internal OperationModeBase GetDeviceProfile()
    {
        return OperationModeBase.ModeFor(this.GetManufacturerType());
    }

    /// <summary>
    /// Called from the startup sequence only when the brand resolves to AUTOMATIC, so the user sees
    /// what kind of radio was found.
    /// </summary>
    private void NotifyDevice()
    {
        var message = "Connected to " + ManufacturerInformation?.ManufacturerInformation + ".";

        BosMonLog.WriteLine(LogSeverity.Warning, "TetraInput", "NotifyDevice", message);
        BosMon.Instance.Host.AddMessage(MessageType.Information, message);
    }

    /// <summary>
    /// Asks the profile to switch mode and stores the result when one is returned. A
    /// DeviceLoadException is downgraded to a warning, so the stored mode stays as it was.
    /// </summary>
    private async Task UpdateOperationModeAsync(OperationModeBase profile, PendingTransfer transfer,
        CancellationToken cancellationToken)
    {
        try
        {
            var mode = await profile.SwitchModeAsync(transfer, this.operationTimeoutMs, cancellationToken)
                .ConfigureAwait(false);
            if (mode != null)
                SetOperationMode(mode);
        }
        catch (DeviceLoadException e)
        {
            BosMonLog.WriteLine(LogSeverity.Warning, "TetraInput",
                nameof(UpdateOperationModeAsync), "Operation mode not available: " + e.Message);
        }
    }

    /// <summary>
    /// Sends the profile's mode request, waits for the resulting mode and group list, stores the
    /// mode, and then applies the groups. It returns false when ApplyGroupList rejects them, and
    /// throws for targets other than DMO and TMO.
    /// </summary>
    private async Task<bool> ApplyOperationModeAsync(PendingTransfer transfer,
        BosMonSettings.ContactFilter filter,
        OPERATION_MODE targetMode,
        bool saveRecords,
        bool saveImmediately,
        CancellationToken cancellationToken)
    {
        if (targetMode != OPERATION_MODE.DMO && targetMode != OPERATION_MODE.TMO)
            throw new BosMonArgumentException("Unsupported operation mode");

        var profile = GetDeviceProfile();
        await transfer.SendOneAsync(profile.CreateModeRequest(targetMode), cancellationToken).ConfigureAwait(false);

        var (mode, groups) = await profile.SwitchModeWithGroupsAsync(transfer, this.operationTimeoutMs,
            cancellationToken).ConfigureAwait(false);
        // The mode is stored even when it is null or does not match the target; ApplyGroupList
        // then reports the mismatch.
        SetOperationMode(mode);

        return ApplyGroupList(groups, mode, targetMode, filter, saveRecords, saveImmediately);
    }

    /// <summary>
    /// Accepts the list only when it has entries and the radio's mode belongs to the target's
    /// family; otherwise it logs and returns false. An accepted list is kept in the matching slot,
    /// written to CSV, and, unless the filter is None, used to update the description of each
    /// group.
    /// </summary>
    internal bool ApplyGroupList(IGroupList groups,
        IOperationMode mode,
        OPERATION_MODE targetMode,
        BosMonSettings.ContactFilter filter,
        bool saveRecords,
        bool saveImmediately)
    {
        var entries = groups?.Groups;
        if (entries == null || mode == null || !IsModeCompatible(mode.Mode, targetMode))
        {
            BosMonLog.WriteLine(LogSeverity.Warning, "TetraInput", nameof(ApplyOperationModeAsync),
                string.Format("Cannot apply group list for {0} in mode {1}", targetMode,
                    mode?.Mode.ToString() ?? "unknown"));
            return false;
        }

        if (targetMode == OPERATION_MODE.TMO)
            SetGroupListTmo(groups);
        else
            SetGroupListDmo(groups);

        // The file path depends on the serial number, so nothing is written before
        // InitializeDeviceAsync has read it.
        SaveGroupList(groups, targetMode);

        if (filter != BosMonSettings.ContactFilter.None)
        {
            BosMonLog.WriteLine(LogSeverity.Info, "TetraInput", nameof(ApplyGroupList),
                "Updating group descriptions");

            var descriptionMode = OperationModeConverter.ToGssiDescriptionMode(targetMode);
            foreach (var entry in entries)
            {
                // The description record is found by the SSI taken from the group's GTSI, and its
                // text comes from the radio's group name.
                ApplyGroupDescription(
                    AddTelegramDescriptionsPlugin.GetTetraGssiDescription(TsiUtils.GetSsi(entry.Value.Gtsi)),
                    descriptionMode, entry.Value.Name, filter);
            }

            // Descriptions are persisted in one batch after the loop; callers choose whether to
            // save at all and whether to save at once.
            if (saveRecords)
                AddTelegramDescriptionsPlugin.SaveRecords(saveImmediately, false);

            BosMonLog.WriteLine(LogSeverity.Info, "TetraInput", nameof(ApplyGroupList),
                "Group descriptions updated");
        }

        return true;
    }

    /// <summary>
    /// Filter None leaves the description alone, and filter New changes only descriptions that are
    /// still empty; every other filter overwrites. The mode is always set when the record is
    /// written, but an empty name keeps the existing text.
    /// </summary>
    internal static void ApplyGroupDescription(TetraGssiDescription description,
        TetraGssiDescription.MODE mode,
        string name,
        BosMonSettings.ContactFilter filter)
    {
        if (filter == BosMonSettings.ContactFilter.None ||
            (filter == BosMonSettings.ContactFilter.New && !description.IsEmpty()))
            return;

        description.Mode = mode;
        if (!string.IsNullOrEmpty(name))
        {
            description.ShortDescription = name;
            description.LongDescription = name;
        }
    }

    /// <summary>
    /// Builds one file per serial number and mode. For example, serial "123" in DMO gives
    /// groups_dmo_123.csv inside dataDirectory. Every mode other than DMO maps to "tmo", and the
    /// method returns null when the directory or serial is missing.
    /// </summary>
    private string GetGroupListFilePath(OPERATION_MODE m)
    {
        var serial = SerialNumber?.SerialNumber;
        if (this.dataDirectory == null || string.IsNullOrEmpty(serial))
            return null;

        var modeName = m == OPERATION_MODE.DMO ? "dmo" : "tmo";
        return Path.Combine(this.dataDirectory, "groups_" + modeName + "_" + serial + ".csv");
    }

    /// <summary>
    /// Fills only slots that are still empty, so lists already received from the radio are not
    /// replaced by older file contents.
    /// </summary>
    private void LoadGroupLists()
    {
        if (GroupListDMO == null)
            SetGroupListDmo(LoadGroupList(OPERATION_MODE.DMO));

        if (GroupListTMO == null)
            SetGroupListTmo(LoadGroupList(OPERATION_MODE.TMO));
    }

    /// <summary>
    /// A missing file, a missing serial or a read error all yield null; errors are logged as
    /// warnings instead of aborting initialization.
    /// </summary>
    private IGroupList LoadGroupList(OPERATION_MODE m)
    {
        var filePath = GetGroupListFilePath(m);
        if (filePath == null || File.Exists(filePath) == false)
            return null;

        try
        {
            return GroupDirectory.ReadCsv(filePath);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Warning, "TetraInput",
                nameof(LoadGroupList), e);
            return null;
        }
    }

    /// <summary>
    /// Write failures are logged and swallowed, so the in-memory list stays updated even if the
    /// file cannot be written.
    /// </summary>
    private void SaveGroupList(IGroupList list, OPERATION_MODE m)
    {
        var filePath = GetGroupListFilePath(m);
        if (filePath == null)
            return;

        try
        {
            GroupDirectory.WriteCsv(filePath, list);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Warning, "TetraInput",
                nameof(SaveGroupList), e);
        }
    }

    /// <summary>
    /// The priority transfer is requested right here, when Launch is called; only the waiting for
    /// it and the handler run in the background. The transfer is disposed when the handler finishes
    /// or fails.
    /// </summary>
    private void Launch(string description,
        Func<PendingTransfer, Task> handle,
        CancellationToken cancellationToken)
    {
        var action = this.messageDispatcher.EnqueueAsync(true, cancellationToken);
        Misc.RunLoggedAsync(description, async () =>
        {
            using (var transfer = await action.ConfigureAwait(false))
            {
                await handle(transfer).ConfigureAwait(false);
            }
        });
    }

    /// <summary>
    /// Returns true for both home and foreign network registration.
    /// </summary>
    internal static bool IsRegisteredHome(REG_STAT a)
    {
        return a == REG_STAT.RegisteredInHomeNetwork || a ==
            REG_STAT.RegisteredInForeignNetwork;
    }

    /// <summary>
    /// For a TMO target, only TMO and TMO with dual watch of DMO match. Any other target is checked
    /// against the four DMO-family modes, and every other mode gives false.
    /// </summary>
    internal static bool IsModeCompatible(AI_MODE a, OPERATION_MODE b)
    {
        if (b == OPERATION_MODE.TMO)
            switch (a)
            {
                case AI_MODE.TMO:
                case AI_MODE.TMOWithDualWatchOfDMO:
                    return true;

                default:
                    return false;
            }

        switch (a)
        {
            case AI_MODE.DMO:
            case AI_MODE.DMOWithDualWatchOfTMO:
            case AI_MODE.DMOGateway:
            case AI_MODE.DMORepeater:
                return true;
        }

        return false;
    }

    internal bool IsRunning()
    {
        return this.running;
    }

    private void ThrowIfNotActivated()
    {
        if (this.running == false)
            throw new BosMonIOException("Device not activated.");
    }

    /// <summary>
    /// Gives callers a raw transfer for their own exchange; they must dispose it to release it.
    /// </summary>
    internal Task<PendingTransfer> RequestRadioAsync(bool priority,
        CancellationToken cancellationToken)
    {
        ThrowIfNotActivated();
        return this.messageDispatcher.EnqueueAsync(priority, cancellationToken);
    }

    /// <summary>
    /// Fire-and-forget: it returns before the command is sent, and the send uses no cancellation
    /// token, so Stop does not cancel it.
    /// </summary>
    public void SendCommand(IDeviceSession command)
    {
        ThrowIfNotActivated();
        Misc.RunLoggedAsync(nameof(SendCommandAsync), () => SendCommandAsync(command));
    }

    private async Task SendCommandAsync(IDeviceSession command)
    {
        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, CancellationToken.None)
                   .ConfigureAwait(false))
        {
            await transfer.SendOneAsync(command, CancellationToken.None).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Holds one transfer across the mode change, group selection and item-list poll, so these
    /// requests go out back to back.
    /// </summary>
    public async Task SwitchGroupAsync(OPERATION_MODE mode, string group, CancellationToken cancellationToken)
    {
        ThrowIfNotActivated();
        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, cancellationToken)
                   .ConfigureAwait(false))
        {
            await ApplyGroupListAsync(transfer, mode, group, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Switches the selected group: the mode first where the radio is in another one, then the group (its address as
    /// the device profile builds it), then the active groups are read again.
    /// </summary>
    private async Task ApplyGroupListAsync(PendingTransfer transfer, OPERATION_MODE mode, string group,
        CancellationToken cancellationToken)
    {
        // The mode request is skipped when the radio is already in the target family, and sent
        // when the current mode is unknown.
        var profile = GetDeviceProfile();
        if (OperationMode == null || !IsModeCompatible(OperationMode.Mode, mode))
            await transfer.SendOneAsync(profile.CreateModeRequest(mode), cancellationToken).ConfigureAwait(false);

        var select = new GroupList(new[] { new TetraGroup(TETRA_GROUP_TYPE.SELECT, profile.BuildCommand(DeviceItsi?.Issi, group)) });
        // A rejected selection aborts the switch with DeviceLoadException, so the item-list poll
        // below is not sent.
        if (!await transfer.SendOneAsync(select, cancellationToken).ConfigureAwait(false))
            throw new DeviceLoadException(select);

        await transfer.SendOneAsync(new ItemList(), cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Switches to DMO (as <see cref="SwitchToDmoAsync"/>), then sends the init command batch again.
    /// </summary>
    public async Task SwitchToDmoModeAndSetDefaultConfig(CancellationToken cancellationToken, BosMonSettings.ContactFilter filter,
        bool saveRecords, bool saveImmediately)
    {
        // The mode switch and the init batch use separate transfers, and the init batch is sent
        // only if the switch did not throw.
        await SwitchToDmoAsync(cancellationToken, filter, saveRecords, saveImmediately).ConfigureAwait(false);
        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, cancellationToken).ConfigureAwait(false))
        {
            await transfer.SendAllAsync(CreateInitCommands(), cancellationToken).ConfigureAwait(false);
        }
    }

    public Task SwitchToDmoAsync(CancellationToken cancellationToken, BosMonSettings.ContactFilter filter,
        bool saveRecords, bool saveImmediately)
    {
        return SwitchModeAsync(OPERATION_MODE.DMO, filter, saveRecords, saveImmediately, cancellationToken);
    }

    public Task SwitchToTmoAsync(CancellationToken cancellationToken, BosMonSettings.ContactFilter filter,
        bool saveRecords, bool saveImmediately)
    {
        return SwitchModeAsync(OPERATION_MODE.TMO, filter, saveRecords, saveImmediately, cancellationToken);
    }

    /// <summary>
    /// Rejects calls before Start, runs the switch and group application on one transfer, and then
    /// throws if the group list could not be applied for the requested mode.
    /// </summary>
    private async Task SwitchModeAsync(OPERATION_MODE mode, BosMonSettings.ContactFilter filter,
        bool saveRecords, bool saveImmediately, CancellationToken cancellationToken)
    {
        ThrowIfNotActivated();
        bool applied;
        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, cancellationToken)
                   .ConfigureAwait(false))
        {
            applied = await ApplyOperationModeAsync(transfer, filter, mode, saveRecords, saveImmediately,
                cancellationToken).ConfigureAwait(false);
        }

        // Checked after the using block, so the transfer is already released when the exception is
        // thrown.
        EnsureIsAlternative(applied, mode);
    }

    private static void EnsureIsAlternative(bool applied, OPERATION_MODE mode)
    {
        if (applied == false)
            throw new BosMonIOException(
                $"Failed to reset operation mode {mode} again, perhaps there is no similar group. Consider pausing and manual switching.");
    }

    /// <summary>
    /// Returns null in silent mode, which leaves a null entry in the command array built by
    /// CreateProfileCommands.
    /// </summary>
    private IDeviceSession CreateStatusProfileCommand()
    {
        if (this.source.GetSettings().GetSilent())
            return null;

        return new CallStatusText(ServiceProfile.Terminal, ServiceLayer.GroupManagement, 11);
    }

    /// <summary>
    /// Logs the connection on the watchdog, requests a priority transfer, optionally delays it, and
    /// runs the startup sequence in the background.
    /// </summary>
    private void StartCore(int delay)
    {
        GetWatchdog()?.LogConnected();
        var cancellationToken = this.backgroundCancellationTokenSource.Token;
        var transferTask = this.messageDispatcher.EnqueueAsync(true, cancellationToken);
        // The delay starts only after the transfer is granted, so the radio is reserved during the
        // wait.
        if (delay > 0)
            transferTask = DelayTransferAsync(transferTask, delay, cancellationToken);

        Misc.RunLoggedAsync(nameof(StartSequenceAsync), () => StartSequenceAsync(transferTask, cancellationToken));
    }

    /// <summary>
    /// If the delay is cancelled, the transfer already obtained is disposed before the exception is
    /// rethrown, so it is not left held.
    /// </summary>
    private static async Task<PendingTransfer> DelayTransferAsync(Task<PendingTransfer> transferTask, int delay,
        CancellationToken cancellationToken)
    {
        var transfer = await transferTask.ConfigureAwait(false);
        try
        {
            await Task.Delay(delay, cancellationToken).ConfigureAwait(false);
            return transfer;
        }
        catch
        {
            transfer.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Holds one transfer through identification and initialization. The follow-up mode and group
    /// work is started only after that transfer is disposed, and each piece gets its own priority
    /// transfer through Launch.
    /// </summary>
    private async Task StartSequenceAsync(Task<PendingTransfer> transferTask, CancellationToken cancellationToken)
    {
        using (var transfer = await transferTask.ConfigureAwait(false))
        {
            this.deviceState = DeviceState.Connecting;
            await transfer.SendOneAsync(new ModeTag(ModeTag.ModeKind.Enabled), cancellationToken).ConfigureAwait(false);
            // Pause after enabling the mode tag before the first identification request.
            await Task.Delay(this.delayMs, cancellationToken).ConfigureAwait(false);

            this.deviceState = DeviceState.Identifying;
            await transfer.SendOneAsync(new StringRequest("AT"), cancellationToken).ConfigureAwait(false);
            await transfer.InvokeAsync<IManufacturerInformation>(new ManufacturerInfoResponse(true),
                value => SetManufacturerInformation(value), cancellationToken).ConfigureAwait(false);
            await transfer.InvokeAsync<IModelInformation>(new ModelInfoResponse(true),
                value => SetModelInformation(value), cancellationToken).ConfigureAwait(false);
            await transfer.InvokeAsync<IDeviceVersion>(new DeviceVersionInfo(true),
                value => SetDeviceVersion(value), cancellationToken).ConfigureAwait(false);

            this.deviceState = DeviceState.Identified;
            // Must come after the manufacturer information is stored, since the brand may be
            // derived from it.
            if (GetManufacturerType() == BosMonSettings.RadioBrand.AUTOMATIC)
                NotifyDevice();

            await InitializeDeviceAsync(GetDeviceProfile(), transfer, cancellationToken).ConfigureAwait(false);
        }

        var settings = this.source.GetSettings();
        var filter = settings.GetContactFilter();

        // When the log-to-file setting is on, the DMO group list is applied in the background,
        // with records saved but not immediately.
        if (settings.GetLogToFile())
            Launch(nameof(ApplyOperationModeAsync),
                transfer => ApplyOperationModeAsync(transfer, filter, OPERATION_MODE.DMO, true, false,
                    cancellationToken), cancellationToken);

        // When the show-timestamps setting is on, the TMO group list is applied the same way.
        if (settings.GetShowTimestamps())
            Launch(nameof(ApplyOperationModeAsync),
                transfer => ApplyOperationModeAsync(transfer, filter, OPERATION_MODE.TMO, true, false,
                    cancellationToken), cancellationToken);

        // With auto start, the configured mode and the remarks text from settings are used as the
        // group to select.
        if (settings.GetAutoStart())
        {
            var mode = settings.GetOperationMode();
            var remarks = settings.GetRemarks();
            Launch(nameof(ApplyGroupListAsync),
                transfer => ApplyGroupListAsync(transfer, mode, remarks, cancellationToken), cancellationToken);
        }

        // When Stop cancelled the startup, initialized stays false, so later keep-alive refreshes
        // and rejection handling stay off.
        if (!cancellationToken.IsCancellationRequested)
            this.initialized = true;

        // Reached only when the sequence above did not throw, so a failed startup starts no
        // keep-alive loop and raises no started event.
        StartKeepAliveLoop(cancellationToken);
        this.started?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Always two entries: the status profile, which is null when the profile disallows it or
    /// settings are silent, and a mobility-management entry.
    /// </summary>
    private IDeviceSession[] CreateProfileCommands()
    {
        var commands = new IDeviceSession[2];
        commands[0] = GetDeviceProfile().IsAllowed() ? CreateStatusProfileCommand() : null;
        commands[1] = new CallStatusText(ServiceProfile.Both, ServiceLayer.MobilityManagement, 0);
        return commands;
    }

    /// <summary>
    /// Eight entries are fixed, and four more are added when receiving audio is enabled, giving 8
    /// or 12.
    /// </summary>
    private IDeviceSession[] CreateSdsCommands()
    {
        var commands = new List<IDeviceSession>
        {
            new CallStatusText(ServiceProfile.Both, ServiceLayer.CommunicationManagement, 20),
            new CallStatusText(ServiceProfile.Terminal, ServiceLayer.Sds, 130),
            new CallStatusText(ServiceProfile.Terminal, ServiceLayer.Sds, 137),
            new CallStatusText(ServiceProfile.Terminal, ServiceLayer.Sds, 138),
            new CallStatusText(ServiceProfile.Terminal, ServiceLayer.Sds, 2),
            new CallStatusText(ServiceProfile.Terminal, ServiceLayer.Sds, 3),
            new CallStatusText(ServiceProfile.Terminal, ServiceLayer.Sds, 131),
            new CallStatusText(ServiceProfile.Terminal, ServiceLayer.Sds, 10)
        };

        if (this.source.GetSettings().GetReceiveAudio())
        {
            commands.Add(new CallStatusText(ServiceProfile.Both, ServiceLayer.Sds, 130));
            commands.Add(new CallStatusText(ServiceProfile.Both, ServiceLayer.Sds, 137));
            commands.Add(new CallStatusText(ServiceProfile.Both, ServiceLayer.Sds, 138));
            commands.Add(new CallStatusText(ServiceProfile.Both, ServiceLayer.Sds, 2));
        }

        return commands.ToArray();
    }

    /// <summary>
    /// Order matters: profile commands, then the verbose report level, then the SDS commands, then
    /// an item-list poll. That gives 12 or 16 sessions.
    /// </summary>
    private IDeviceSession[] CreateInitCommands()
    {
        var commands = new List<IDeviceSession>(CreateProfileCommands())
        {
            new LevelTag(ReportLevel.Verbose)
        };
        commands.AddRange(CreateSdsCommands());
        commands.Add(new ItemList());
        return commands.ToArray();
    }

    /// <summary>
    /// Resends the profile and SDS commands without the report level and the item list; it does
    /// nothing until startup has finished.
    /// </summary>
    private async Task ApplyDescriptorsAsync(CancellationToken cancellationToken)
    {
        if (!this.initialized)
            return;

        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, cancellationToken)
                   .ConfigureAwait(false))
        {
            await transfer.SendAllAsync(CreateProfileCommands().Concat(CreateSdsCommands()), cancellationToken)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Reads serial number, ITSI, operation mode and OPTA information, then the subscription count,
    /// then the profile's optional next step, and finally sends the init batch and marks the device
    /// Ready.
    /// </summary>
    private async Task InitializeDeviceAsync(OperationModeBase profile, PendingTransfer transfer,
        CancellationToken cancellationToken)
    {
        this.deviceState = DeviceState.Initializing;

        await transfer.InvokeAsync<ISerialNumber>(profile.CreateStandbyState(),
            value => SetSerialNumber(value), cancellationToken).ConfigureAwait(false);
        // Placed right after the serial number is read, because the CSV path depends on it.
        LoadGroupLists();
        await transfer.InvokeAsync<IDeviceItsi>(profile.CreateActiveState(),
            value => SetDeviceItsi(value), cancellationToken).ConfigureAwait(false);
        await transfer.InvokeAsync<IOperationMode>(profile.CreatePttState(),
            value => SetOperationMode(value), cancellationToken).ConfigureAwait(false);
        await transfer.InvokeAsync<IOptaInformation>(profile.CreateDmoState(),
            value => SetOptaInformation(value), cancellationToken).ConfigureAwait(false);

        var countRecord = new TrailingCountRecord();
        var counted = await transfer.SendOneAsync(countRecord, cancellationToken).ConfigureAwait(false);
        // A failed count request clears a stale subscription id instead of keeping the previous
        // one.
        SetSubscriptionId(counted ? countRecord.GetParsedCount() : null);

        var nextState = profile.GetNextState();
        // A failed next step is only logged; initialization still continues with the init batch.
        if (nextState != null && !await transfer.SendOneAsync(nextState, cancellationToken).ConfigureAwait(false))
            BosMonLog.WriteLine(LogSeverity.Warning, "TetraInput", nameof(InitializeDeviceAsync),
                nextState.GetVersion() + " failed");

        await transfer.SendAllAsync(CreateInitCommands(), cancellationToken).ConfigureAwait(false);
        this.deviceState = DeviceState.Ready;
    }

    /// <summary>
    /// Cancels queued transfers and clears the command dispatcher first, then cancels the shared
    /// token and waits up to five seconds for the keep-alive task.
    /// </summary>
    private void StopBackgroundTasks()
    {
        this.messageDispatcher.CancelAll();
        this.commandDispatcher.Clear();
        GetWatchdog()?.LogDisconnected();

        try
        {
            this.backgroundCancellationTokenSource?.Cancel();
            // Wait can throw when the task ended faulted or cancelled; the catch below logs that
            // instead of letting Stop fail.
            if (this.plMsgBackgroundTask != null &&
                this.plMsgBackgroundTask.Wait(5000) == false)
                BosMonLog.WriteLine(LogSeverity.Warning,
                    "TetraInput",
                    nameof(BackgroundMsgWorker),
                    "Failed to stop background thread");
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error,
                "TetraInput",
                nameof(BackgroundMsgWorker), ex);
        }

        this.plMsgBackgroundTask = null;
    }

    /// <summary>
    /// Runs on each keep-alive tick; the token is taken from the current source so Stop cancels the
    /// work it starts.
    /// </summary>
    private async void OnKeepAlive(object sender, EventArgs e)
    {
        var cancellationToken = this.backgroundCancellationTokenSource.Token;
        await Misc.RunLoggedAsync(nameof(KeepAliveAsync), () => KeepAliveAsync(cancellationToken))
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Reads battery and signal on every tick. The 1800000000-tick threshold is 180 seconds, so
    /// with ticks about 30 seconds apart the descriptors are resent on roughly every sixth tick.
    /// The timestamp is updated before the resend, so a failed resend is not retried before the
    /// next interval.
    /// </summary>
    private async Task KeepAliveAsync(CancellationToken cancellationToken)
    {
        var nowTicks = DateTime.UtcNow.Ticks;
        var refresh = nowTicks - this.lastRefreshTicks >= 1800000000L;
        if (refresh)
            this.lastRefreshTicks = nowTicks;

        await Misc.RunLoggedAsync(nameof(KeepAliveAsync), () => ReadBatteryAsync(cancellationToken))
            .ConfigureAwait(false);

        if (refresh)
            await Misc.RunLoggedAsync(nameof(ApplyDescriptorsAsync), () => ApplyDescriptorsAsync(cancellationToken))
                .ConfigureAwait(false);
    }

    /// <summary>
    /// Battery, signal strength and an item-list poll share one transfer. A failed RSSI request
    /// stores null, so stale signal data is not kept.
    /// </summary>
    private async Task ReadBatteryAsync(CancellationToken cancellationToken)
    {
        using (var transfer = await this.messageDispatcher.EnqueueAsync(false, cancellationToken)
                   .ConfigureAwait(false))
        {
            await transfer.InvokeAsync<IBatteryStatus>(GetDeviceProfile().CreateOffState(),
                value => SetBatteryStatus(value), cancellationToken).ConfigureAwait(false);

            var rssi = new RssiInfo();
            var received = await transfer.SendOneAsync(rssi, cancellationToken).ConfigureAwait(false);
            SetSignalStrength(received ? rssi : null);

            await transfer.SendOneAsync(new ItemList(), cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Rejections during startup are ignored; after initialization any rejected command asks the
    /// source to stop, with the command in the reason.
    /// </summary>
    private void OnCommandRejected(object sender, IDeviceSession command)
    {
        if (this.initialized)
            this.source.RequestStop(string.Format("Command rejected: {0}", command));
    }

    /// <summary>
    /// A second Start while running does nothing. Otherwise it resets the startup flags and refresh
    /// time, creates a new cancellation source, subscribes the handlers, and starts the sequence
    /// after the given delay.
    /// </summary>
    public void Start(int delay)
    {
        lock (this.internalLock)
        {
            if (this.running)
                return;

            this.running = true;
            this.initialized = false;
            this.lastRefreshTicks = DateTime.UtcNow.Ticks;
            this.deviceState = DeviceState.Stopped;
            this.backgroundCancellationTokenSource = new CancellationTokenSource();
            this.commandDispatcher.AddExecuted(new DeviceSessionHandler(OnCommandExecuted));
            this.commandDispatcher.AddSessionClosed(new SessionEventHandler(OnSessionClosed));
            this.commandDispatcher.AddRejected(new DeviceSessionHandler(OnCommandRejected));
            AddKeepAliveHandler(new EventHandler(OnKeepAlive));
            StartCore(delay);
        }
    }

    /// <summary>
    /// Reverses Start under the same lock: it unsubscribes with new delegates for the same methods,
    /// which equal the ones added, stops background work, and resets the state to Stopped.
    /// </summary>
    public void Stop()
    {
        lock (this.internalLock)
        {
            if (!this.running)
                return;

            this.running = false;
            this.commandDispatcher.RemoveExecuted(new DeviceSessionHandler(OnCommandExecuted));
            this.commandDispatcher.RemoveSessionClosed(new SessionEventHandler(OnSessionClosed));
            this.commandDispatcher.RemoveRejected(new DeviceSessionHandler(OnCommandRejected));
            RemoveKeepAliveHandler(new EventHandler(OnKeepAlive));
            StopBackgroundTasks();
            this.deviceState = DeviceState.Stopped;
        }
    }
}
