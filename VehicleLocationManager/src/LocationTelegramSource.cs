/*
 * Turns SDS location telegrams into vehicle location telegrams for one configured source. The
 * constructor registers the instance in the telegram event processor's Sources. It also creates a
 * MonitoredSource whose start and stop requests lead back to Start and Stop. While started, the
 * handler drops any telegram that is not an SdsLocationTelegram, fails the source-id or filter
 * checks, or lacks a vehicle description with a parent. Telegrams that pass are re-published as
 * LocationTelegram events on the same processor. Dispose undoes this in reverse: it stops, leaves
 * Sources and removes the MonitoredSource.
 */
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using System;
using System.Linq;
using TelegramFilter.Filter;
using VehicleLocationManager.Models;

/// <summary>
/// This class turns incoming SDS location telegrams into vehicle location telegrams for a single configured source.
/// </summary>
internal sealed class LocationTelegramSource : ILocationTelegramSource, ITelegramSource, IDisposable
{
    #region Private Fields

    /// <summary>
    /// Source configuration.
    /// </summary>
    public readonly SourceConfiguration configuration;

    /// <summary>
    /// Owning controller.
    /// </summary>
    public readonly VehicleLocationController host;

    /// <summary>
    /// Telegram processor.
    /// </summary>
    public readonly ITelegramEventProcessor eventProcessor;

    /// <summary>
    /// Reference to monitoredSource (for GUI or logging).
    /// </summary>
    private MonitoredSource monitoredSource;

    /// <summary>
    /// TelegramExtensionIndex
    /// </summary>
    private readonly int TelegramProcessorIndex = BosMon.Instance.Host
        .Get<BosMon.Data.Telegrams.ITelegramExtensionManager>("TelegramExtensionManager")
        .GetIndex("SdsLocation");

    // Flags for instance state.
    private bool started;

    #endregion Private Fields

    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="vehicleLocationPlugin"></param>
    /// <param name="bosmonSource"></param>
    public LocationTelegramSource(VehicleLocationController vehicleLocationPlugin, SourceConfiguration bosmonSource)
    {
        // The configuration is assigned before InitializeMonitoredSource runs, because that method
        // reads Id and the source name from it.
        configuration = bosmonSource ?? throw new BosMonArgumentNullException(nameof(bosmonSource));
        host = vehicleLocationPlugin ?? throw new BosMonArgumentNullException(nameof(vehicleLocationPlugin));
        // The processor must be set before SubscribeToTelegramProcessor, which adds this instance
        // to its Sources.
        eventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(PluginInfo.EventProcessorIdentifier);

        InitializeMonitoredSource();
        SubscribeToTelegramProcessor();
    }

    #endregion Constructor

    #region Implementation of ILocationTelegramSource

    /// <summary>
    /// Returns null once UnInitializeMonitoredSource has run, as Dispose does.
    /// </summary>
    public MonitoredSource GetMonitoredSource() => monitoredSource;

    #endregion Implementation of ILocationTelegramSource

    #region Public Properties.

    /// <summary>
    /// Returns TelegramSource Id.
    /// </summary>
    public int Id => configuration.GetSourceId();

    /// <summary>
    /// Returns TelegramSource description.
    /// </summary>
    public string SourceDescription => configuration.GetSourceName() + " (configured)";

    /// <summary>
    /// Returns the InputProvider that owns this source, which connected to this end of the BosMon system.
    /// </summary>
    public ITelegramInputProvider Provider => host.GetInputProvider();
    /// <summary>
    /// Read from the configuration, not from the MonitoredSource's own IsSourceEnabled.
    /// </summary>
    public bool IsSourceEnabled => configuration.GetEnabled();
    public SourceState SourceState => GetMonitoredSource().SourceState;

    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

    #endregion Public Properties.

    #region Public Methods.

    /// <summary>
    /// Start the source.
    /// </summary>
    public void Start()
    {
        // The started check keeps the handler from being attached twice. A disabled configuration
        // makes Start do nothing and leaves the state at Stopped.
        if (started || !configuration.GetEnabled())
        {
            return;
        }

        started = true;
        GetMonitoredSource().SourceState = SourceState.Started;

        // Only after this line do telegrams reach the handler, so a created but never started
        // source publishes nothing.
        eventProcessor.TelegramEvent += TelegramProcessor_TelegramEvent;

        BosMon.Instance.Host.ProtocolMessage($"Starting to monitor {SourceDescription} for vehicle location updates...");
    }

    public void Stop()
    {
        // Calling Stop on a source that is not started does nothing, so Stop can run more than
        // once, as Dispose does.
        if (started)
        {
            eventProcessor.TelegramEvent -= TelegramProcessor_TelegramEvent;
            GetMonitoredSource().SourceState = SourceState.Stopped;

            started = false;

            BosMon.Instance.Host.ProtocolMessage($"Stopped to monitor {SourceDescription} for vehicle location updates...");
        }
    }

    /// <summary>
    /// Handle new incoming telegrams.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">e.Telegram is the received telegram</param>
    /// <seealso cref="ITelegramEventProcessor"/>
    /// <seealso cref="TelegramEventArgs"/>
    private void TelegramProcessor_TelegramEvent(object sender, TelegramEventArgs e)
    {
        // The SdsLocationTelegram is kept as sds for its timestamp and coordinates; other telegram
        // types end the handler here.
        if (!(e.Telegram is SdsLocationTelegram sds))
        {
            return;
        }

        if (configuration.GetUseSourceFilter())
        {
            int[] sourceIds = configuration.GetSourceIds();
            // With source filtering on, a null id list drops every telegram. For ids {3, 7}, a
            // telegram from SourceId 5 is dropped and one from SourceId 7 goes on.
            if (sourceIds == null || !sourceIds.Contains(e.Telegram.SourceId))
            {
                return;
            }
        }

        // Apply the filtering.
        FilterList.MATCH matchStatus = configuration.GetFilterList().Matching(e.Telegram);

        // Only INCLUDED or NONE lets a telegram through, so a filter list where no rule matches
        // still passes it; every other result drops it.
        if (matchStatus != FilterList.MATCH.INCLUDED && matchStatus != FilterList.MATCH.NONE)
        {
            return;
        }

        // The vehicle comes from the extension keyed "VehicleExtensionDescription". The telegram
        // is used only when that extension is a TetraIssiDescription with a Parent, whose Address
        // becomes the vehicle address.
        if (!(e.Telegram.Extensions["VehicleExtensionDescription"] is TetraIssiDescription vehicleDescription) || vehicleDescription.Parent == null)
        {
            return;
        }

        // The new telegram carries the SDS timestamp and coordinates, the parent's address, and
        // this source's Id as its source.
        BosMon.Data.Telegrams.LocationTelegram locationTelegram
            = new BosMon.Data.Telegrams.LocationTelegram(sds.Timestamp, vehicleDescription.Parent.Address, 0, Id, sds.Coordinates);

        // TelegramProcessorIndex is the "SdsLocation" extension index; that extension is copied
        // onto the new telegram only when the incoming one has it.
        if (e.Telegram.Extensions[TelegramProcessorIndex] != null)
        {
            locationTelegram.Extensions[TelegramProcessorIndex] = e.Telegram.Extensions[TelegramProcessorIndex];
        }
        // The result goes back into the same processor with this instance as sender and the
        // NoLogging flag set.
        eventProcessor.NewEvent(this, new TelegramEventArgs(locationTelegram, TelegramEventArgs.TelegramFlags.NoLogging));
    }

    #endregion Public Methods.

    #region Private methods.

    /// <summary>
    /// Register this source with the telegram event processor.
    /// </summary>
    private void SubscribeToTelegramProcessor()
    {
        // Membership in Sources is what lists this instance among the processor's telegram
        // sources.
        eventProcessor.Sources.Add(this);
    }

    private void UnSubscribeToTelegramProcessor()
    {
        _ = eventProcessor.Sources.Remove(this);
    }

    /// <summary>
    /// The null check makes the call idempotent. The MonitoredSource always starts as Stopped, even
    /// when the configuration is enabled.
    /// </summary>
    private void InitializeMonitoredSource()
    {
        if (monitoredSource == null)
        {
            monitoredSource = new MonitoredSource(Id, configuration.GetSourceName(), PluginInfo.ApplicationIdentifier, SourceState.Stopped);
            monitoredSource.IsSourceEnabled = configuration.GetEnabled();
            BosMon.Instance.Host.GetMonitoredSources().Sources.Add(monitoredSource);

            monitoredSource.OnStartRequested += MonitoredSource_StartRequested;
            monitoredSource.OnStopRequested += MonitoredSource_StopRequested;

            // Lets the monitored-source side ask for the enabled state; Enabled answers from the
            // configuration.
            monitoredSource.OnSourceEnabledRequest += Enabled;
        }
    }

    private void UnInitializeMonitoredSource()
    {
        if (monitoredSource != null)
        {
            monitoredSource.OnStartRequested -= MonitoredSource_StartRequested;
            monitoredSource.OnStopRequested -= MonitoredSource_StopRequested;

            monitoredSource.OnSourceEnabledRequest -= Enabled;

            BosMon.Instance.Host.GetMonitoredSources().Sources.Remove(monitoredSource);
            // After this line GetMonitoredSource returns null and SourceState would fail.
            monitoredSource = null;
        }
    }

    #endregion Private methods.

    #region Private methods.

    /// <summary>
    /// Answers the enabled query by writing the configuration's value into the event args.
    /// </summary>
    private void Enabled(object sender, MonitoredSource.SourceEnabledEventArgs e) => e.IsSourceEnabled = configuration.GetEnabled();

    /// <summary>
    /// A failure in Stop is shown in an error box rather than passed back to whoever raised the
    /// stop request.
    /// </summary>
    private void MonitoredSource_StopRequested(object sender, EventArgs e)
    {
        try
        {
            Stop();
        }
        catch (Exception exception)
        {
            BosMon.Gui.BosMonErrorBox.Show(exception);
        }
    }

    /// <summary>
    /// A failure in Start is shown in an error box rather than passed back to whoever raised the
    /// start request.
    /// </summary>
    private void MonitoredSource_StartRequested(object sender, EventArgs e)
    {
        try
        {
            Start();
        }
        catch (Exception exception)
        {
            BosMon.Gui.BosMonErrorBox.Show(exception);
        }
    }

    #endregion Private methods.

    #region Implementation of ISourceManager

    public void SourceStart() => Start();

    public void SourceStop() => Stop();

    #endregion Implementation of ISourceManager

    #region Implementation of IDisposable

    /// <summary>
    /// Stop has to run before UnInitializeMonitoredSource: Stop sets SourceState through
    /// GetMonitoredSource, which is null after the MonitoredSource is removed.
    /// </summary>
    public void Dispose()
    {
        Stop();
        UnSubscribeToTelegramProcessor();
        UnInitializeMonitoredSource();
    }

    #endregion Implementation of IDisposable
}
