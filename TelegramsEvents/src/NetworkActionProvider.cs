using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Alarm action provider. Describes network event actions
/// </summary>
internal sealed class NetworkActionProvider : ActionProvider, IActionProvider, IDisposable
{
    private static readonly string TELEGRAMS_EVENTS_NETWORK_EVENT = StringResolver.GetString(-1844663569);
    private static readonly string ACTION_CATEGORY = StringResolver.GetString(-1844663800);

    /// <summary>
    /// Network event forwarder instance
    /// </summary>
    private EventForwarder networkSender;

    /// <summary>
    /// Network class initialized flag
    /// </summary>
    private bool networkInitialized;

    /// <summary>
    /// Object used for the critical section
    /// </summary>
    private object syncObject = new object();

    /// <summary>
    /// Whether the host holds a user license
    /// </summary>
    private readonly bool hasUserLicense = BosMon.Instance.Host.GetRegistrationData().HasUserLicense;

    /// <summary>
    /// Create an instance of the NetworkActionProvider class
    /// </summary>
    public NetworkActionProvider()
    {
        this.networkSender = new EventForwarder(this);
    }

    /// <summary>
    /// Gets the network provider ID
    /// </summary>
    public int ActionId => 2;

    /// <summary>
    /// Gets the network provider name
    /// </summary>
    public string Name => TELEGRAMS_EVENTS_NETWORK_EVENT;

    /// <summary>
    /// Gets the network provider description
    /// </summary>
    public string Description => TELEGRAMS_EVENTS_NETWORK_EVENT;

    /// <summary>
    /// Gets the network provider category
    /// </summary>
    public string Category => ACTION_CATEGORY;

    /// <summary>
    /// Gets the network image
    /// </summary>
    public Image Image => ActionIcons.GetNetworkEventImage();

    /// <summary>
    /// Starts the network action edit dialog
    /// </summary>
    /// <param name="action">Action settings instance</param>
    /// <returns>Dialog result instance</returns>
    public DialogResult ShowActionDialog(NetworkEventSettings action)
    {
        ThrowExceptionIfNotInitialized();
        ActionSettingsDialog dlg = new ActionSettingsDialog(this, action);
        return dlg.ShowDialog();
    }

    /// <summary>
    /// Starts the network action edit dialog
    /// </summary>
    /// <param name="a">Action settings instance</param>
    /// <returns>Dialog result instance</returns>
    public DialogResult EditAction(IActionSettings a)
    {
        ThrowExceptionIfNotInitialized();
        var action = a as NetworkEventSettings;
        if (action == null)
        {
            throw new BosMonArgumentException();
        }
        return ShowActionDialog(action);
    }

    /// <summary>
    /// Creates a new network action
    /// </summary>
    /// <param name="a">Alarm settings instance</param>
    /// <returns>Action settings instance</returns>
    public IActionSettings CreateAction(IAlarmSettings a)
    {
        ThrowExceptionIfNotInitialized();
        return new NetworkEventSettings(this);
    }

    /// <summary>
    /// Reads the provider action from the configuration storage
    /// </summary>
    /// <param name="a">Alarm settings instance</param>
    /// <param name="s">Storage instance</param>
    /// <returns>Action settings instance</returns>
    public IActionSettings ReadAction(IAlarmSettings a, IBosMonConfigurationStorage s)
    {
        return new NetworkEventSettings(this, s);
    }

    /// <summary>
    /// Executes the network action. Sends the event information to the destination node
    /// </summary>
    /// <param name="a">Settings instance</param>
    /// <param name="sender">Alarm event source</param>
    /// <param name="alarmSourceType">Alarm source type</param>
    /// <param name="devent">Event arguments</param>
    public void ExecuteAction(IActionSettings a, AlarmEvent sender, string alarmSourceType, AlarmEventArgs devent)
    {
        // Without a user license the action does nothing and queues nothing.
        if (!hasUserLicense)
        {
            return;
        }

        // A direct cast is used, so settings from another provider throw InvalidCastException
        // instead of being ignored.
        NetworkEventSettings settings = (NetworkEventSettings)a;
        var tlg = devent.GetAdditionalData<ITelegram>();
        var varsSender = devent.GetAdditionalData<IVariablesCollection>();

        // No telegram attached to the event
        if (tlg == null)
        {
            return;
        }

        // Check if action is enabled
        if (!settings.Enabled)
        {
            return;
        }

        // Split the sender list
        var filterStrings = string.IsNullOrEmpty(settings.GetSender()) ? null : settings.GetSender().Split(',');
        
        // Select the serialization format
        IBosMonSerializationWriterFactory serializationWriterFactory;

        // Only the full JSON format uses JSON; every other format falls back to XML, which leaves
        // out empty elements.
        if (settings.GetFormat() == NETWORK_EVENT_FORMAT.WEB_FULL_JSON)
        {
            serializationWriterFactory = new BosMonJsonSerializationWriterFactory(false, true, 0);
        }
        else
        {
            serializationWriterFactory = new BosMonXmlSerializationWriterFactory(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.EMPTY_ELEMENT_OPTIONS_SKIP);
        }

        var network = new TelegramSerializable(settings.Id, serializationWriterFactory);
        
        network.SetFormat(settings.GetFormat());
        network.SetCategory(settings.GetEndpoint());
        network.SetNodeName(settings.GetToken());
        network.SetSequence(settings.GetPort());
        network.SetIncludeDetails(settings.GetCompact());
        network.SetFilters(filterStrings);
        network.SetVariables(varsSender);
        network.SetTelegram(tlg);
        network.SetEventName(alarmSourceType);

        // The event processor subscription is set up before queueing, so the handler that can stop
        // it is registered while an event is pending.
        NetworkInitialize();
        this.networkSender.Add(network);
    }

    /// <summary>
    /// Initializes the network provider. Subscribes for the event processor notifications
    /// </summary>
    private void NetworkInitialize()
    {
        // The lock keeps concurrent actions from subscribing the same handler twice.
        lock (syncObject)
        {
            if (!networkInitialized)
            {
                TelegramsPluginController.GetCurrent().GetEventProcessor().Subscribe(EventProcessor_OnEvent);
                networkInitialized = true;
            }
        }
    }

    /// <summary>
    /// Unsubscribes from the event processor once no events are pending
    /// </summary>
    private void NetworkStop()
    {
        lock (syncObject)
        {
            if (networkInitialized)
            {
                // The subscription is only dropped once the forwarder has nothing queued;
                // otherwise it stays so a later notification can try again.
                if (networkSender.GetCount() == 0)
                {
                    TelegramsPluginController.GetCurrent().GetEventProcessor().Unsubscribe(EventProcessor_OnEvent);
                    networkInitialized = false;
                }
            }
        }
    }

    /// <summary>
    /// Event processor notification
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void EventProcessor_OnEvent(object sender, EventArgs e)
    {
        // Stopping is only attempted when the forwarder reports a limit of zero; NetworkStop still
        // checks for an empty queue.
        if (networkSender.GetLimit() == 0)
        {
            NetworkStop();
        }
    }
}
