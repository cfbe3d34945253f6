/*
 * Plugs an alarm action into the host's telegram-event plug-in. It creates and reads
 * ActionSettings, opens the ConnectionsForm editor with the router given at construction, and
 * sends notifications. ExecuteAction hands the work to the settings object, while RunActionAsync
 * posts one message for each group returned by the settings' commands. Each message is filled in
 * from the event's variables and from its location, if one is attached. Dispose only marks the
 * instance as disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon;
using static BosMon.BosMonClasses;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using TalteLio.Models;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;


internal sealed partial class ActionProvider : IActionProvider, IDisposable {
    /// <summary>
    /// Router handed to each ConnectionsForm the editor opens; the constructor rejects null with a
    /// BosMon exception.
    /// </summary>
    private readonly PluginEventRouter original;
    // Flag: Has Dispose already been called?
    bool disposed = false;
    public ActionProvider(PluginEventRouter original) {
        this.original = original ?? throw new BosMonArgumentNullException(nameof(original));
    }
    public string Name { get { return ActionProviderName; } }
    public string Description { get { return ActionProviderDescription; } }
    public string Category { get { return ActionProviderCategory; } }
    public Image Image { get { return ResourceImages.GetLogo(); } }
    /// <summary>
    /// Static, so the id can be obtained without an instance; it is the hash of the provider name,
    /// recomputed on every ActionId read.
    /// </summary>
    public static int ComputeActionId() {
        return ActionProviderName.GetHashCode();
    }
    int IActionProvider.ActionId => ComputeActionId();
    /// <summary>
    /// The alarm settings argument is not used; the new settings are bound only to this provider.
    /// </summary>
    public IActionSettings CreateAction(IAlarmSettings alarmSettings) {
        return new ActionSettings(this);
    }
    public IActionSettings CreateAction(IAlarmSettings alarmSettings, BosMon.Prefs.IBosMonConfigurationStorage settings) {
        return new ActionSettings(this, settings);
    }
    public DialogResult ShowActionDialog(ActionSettings myAction) {
        return new ConnectionsForm(original, myAction).ShowDialog();
    }
    /// <summary>
    /// The cast throws InvalidCastException if the action is not an ActionSettings.
    /// </summary>
    public DialogResult EditAction(IActionSettings action) {
        return ShowActionDialog((ActionSettings)action);
    }
    public void Init(BosMon.Prefs.IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin) { }
    // the alarm plug-in's contract: reading is CreateAction with a storage, execution sits in the settings
    public IActionSettings ReadAction(IAlarmSettings alarmSettings, BosMon.Prefs.IBosMonConfigurationStorage storage) => CreateAction(alarmSettings, storage);
    public void ExecuteAction(IActionSettings settings, AlarmEvent alarmEvent, string description, AlarmEventArgs args) => ((ActionSettings)settings).ExecuteAction(alarmEvent, description, args);
    /// <summary>
    /// Does nothing when the settings are disabled or GetCommands returns null. Posts run one after
    /// another with an await per group, so messages go out in list order.
    /// </summary>
    public async Task RunActionAsync(int eventId, string actionProviderName, ActionSettings settings, IVariablesCollection variables, ITelegram telegram, CancellationToken cancellationToken) {
        if (settings.Enabled) {
            var groupsettings = settings.GetCommands();
            if (groupsettings != null) {
                foreach (var abonent in groupsettings) {
                    // A new client is built for every group, always from the same API key.
                    var client = ConnectionFactory.CreateGroupsClient(settings.GetApiKey());
                    // Text and keyword templates are expanded with the event's variables again for
                    // each group.
                    PostMessageData body = new PostMessageData {
                        GroupIdentifier = abonent.GetIdentifier(),
                        Text = variables.ReplaceVariables(settings.GetNotificationFormatString()),
                        Keyword = variables.ReplaceVariables(settings.GetMessageKeyword()),
                        Information = settings.GetInformation(),
                        ResponseRequired = settings.GetResponseRequired()
                    };
                    var loc = telegram.Extensions.Get<BosMon.Data.Location.ILocation>(VariableNames.EventLocation);
                    if (loc != null) {
                        body.LocationLat = loc.Coordinates.Latitude;
                        body.LocationLng = loc.Coordinates.Longitude;
                        body.LocationCity = loc.LocalityName;
                        // Missing parts become empty strings, so a street "Main" with no house
                        // number gives "Main " with a trailing space.
                        body.LocationStreet = (loc.StreetName ?? string.Empty) + " " + (loc.HouseNumber ?? string.Empty);
                    }
                    Host.ProtocolMessage($"Дзвінок на {abonent.GetIdentifier()}.");
                    // Any exception, cancellation included, is logged with its message, and the
                    // loop then continues with the next group.
                    try {
                        await client.PostMessageAsync(body, cancellationToken).ConfigureAwait(false);
                        Host.ProtocolMessage($"Зробили дзвінок на {abonent.GetIdentifier()}.");
                    } catch (Exception ex) {
                        Host.ProtocolMessage($"Не вдалося здійснити дзвінок на {abonent.GetIdentifier()}. {ex.Message}");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets the flag at most once; the disposing argument is not read and nothing else is released.
    /// </summary>
    private void Dispose(bool disposing) {
        if (!this.disposed) {
            disposed = true;
        }
    }
    public void Dispose() {
        Dispose(true);
        // This object will be cleaned up by the Dispose method.
        // Therefore, you should call GC.SupressFinalize to
        // take this object off the finalization queue
        // and prevent finalization code for this object
        // from executing a second time.
        GC.SuppressFinalize(this);
    }
}
