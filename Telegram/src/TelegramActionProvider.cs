/*
 * Connects alarm-event actions to the Telegram bot so that an alarm sends a message to configured
 * recipients. ExecuteAction takes the telegram and variable data from the event arguments and runs
 * SendTelegramAsync on the thread pool, logging any exception. SendTelegramAsync checks that the
 * action is enabled, licensed and that a monitor exists, then substitutes variables into the
 * message text. For each resolvable recipient it can first submit a location command, then submits
 * either an interactive callback job or a plain message job. Request_OnAnswer reports each job's
 * outcome to the host and detaches itself. The remaining members create, load and edit the
 * action's settings.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class TelegramActionProvider : IActionProvider, IDisposable
{
    private readonly TelegramBotIntegration _plugin;
    public string Name => "Telegram Nachricht senden";
    public string Description => "Diese Aktion sendet eine Nachricht als einem Telegram-Benutzer oder die Gruppe eine Nachricht";
    public string Category => "Kommunikation";
    public Image Image => Resources2.GetBitmap5();

    private bool _mDisposed = false;

    public TelegramActionProvider(TelegramBotIntegration plugin)
    {
        // A null plugin fails at construction, so the other members use _plugin without checking
        // it.
        _plugin = plugin ?? throw new BosMonArgumentNullException();
    }

    public static int ComputeActionId()
    {
        // The id is hashed from a constant string, so every call returns the same value.
        return Hashcode.GetStableHashCode32("ActionProvider");
    }

    int IActionProvider.ActionId => ComputeActionId();

    public void ExecuteAction(IActionSettings action, AlarmEvent evt, string id, AlarmEventArgs args)
    {
        var additionalData = args.GetAdditionalData<ITelegram>();
        var variables = args.GetAdditionalData<IVariablesCollection>();
        // Fire-and-forget: ExecuteAction returns before sending finishes, and
        // CancellationToken.None means the work cannot be cancelled.
        Task.Run(async () =>
        {
            try
            {
                // The cast throws for any other settings type; that exception is caught and logged
                // below like any send failure.
                await SendTelegramAsync(evt.Id, id, (TelegramActionSettings)action, variables, additionalData, CancellationToken.None).ConfigureAwait(false);
            }
            //Alle Fehler abfangen, damit Plugin nicht stehen bleibt bei Fehler
            catch (Exception exx)
            {
                BosMonLog.WriteException(LogSeverity.Error, "Plugin", "Fehler bei Ausführung der Telegram-Aktion", exx);
            }
        });
    }

    public async Task SendTelegramAsync(int eventId, string id, TelegramActionSettings actionSettings, IVariablesCollection variables, ITelegram telegram, CancellationToken cancellationToken)
    {
        // Disabled or unlicensed actions return silently, while a missing monitor is reported as a
        // warning.
        if (!actionSettings.Enabled)
            return;

        if (!_plugin.HasLicense)
            return;

        if (_plugin.GetMonitor() == null)
        {
            BosMon.Instance.Host.AddMessage(MessageType.Warning, "Telegram: Action -> Bot-Client ist nicht einsatzbereit");
            return;
        }

        // The text is checked after variable substitution, so a template that resolves to nothing
        // is reported and nothing is sent.
        var eventMessage = variables.ReplaceVariables(actionSettings.GetMessageText());

        if (string.IsNullOrEmpty(eventMessage))
        {
            BosMon.Instance.Host.AddMessage(MessageType.Warning, "Telegram: Action -> Nachricht ist leer");
            return;
        }

        //Prüfen ob im Telegram eines Locations vorhanden ist und falls ja an die Überträgerposition schicken
        ILocation location = actionSettings.GetNotifyOwner() && telegram != null
            ? telegram.Extensions.Get<ILocation>(ResourceStrings2.GetString(694533887))
            : null;

        // Recipients are handled one after another, and each submission is awaited before the next
        // recipient starts.
        foreach (var r in actionSettings.EnumerateRecipients())
        {
            // A recipient without a chat id is skipped; only user and group recipient types
            // produce a warning, any other type is skipped silently.
            if (!r.TryGetChatId(out var userId))
            {
                switch (r.GetRecipientType())
                {
                    case TelegramBot.Prefs.RECIPIENT_TYPE.UserId:
                        BosMon.Instance.Host.AddMessage(MessageType.Warning, ResourceStrings2.GetString(694533640) + r.GetAccountSettings().UserName + ResourceStrings2.GetString(694533694));
                        break;
                    case TelegramBot.Prefs.RECIPIENT_TYPE.GroupId:
                        BosMon.Instance.Host.AddMessage(MessageType.Warning, "Telegram: Action -> Gruppe nicht unterstützt!");
                        break;
                }
                continue;
            }

            if (location != null)
            {
                // The location goes out before the message for the same recipient, with
                // DateTime.MaxValue as the deadline.
                var locationCommand = new LocationCommand(_plugin.GetMonitor(), userId, DateTime.MaxValue) { Coordinates = location.Coordinates };
                await _plugin.GetMonitor().SubmitRequestAsync(locationCommand, cancellationToken).ConfigureAwait(false);
            }

            //Wenn eine Nachricht abgesetzt werden soll, dann auch gleich Option anbieten
            if (actionSettings.GetNotifyAdmins())
            {
                // The interactive callback job receives only the text, so the configured parse
                // mode applies only to the plain message branch.
                var a = new CallbackQueryHandler(_plugin.GetMonitor(), userId, DateTime.MaxValue) { MessageText = eventMessage };
                // The handler is attached before submitting, so state changes after submission
                // reach Request_OnAnswer.
                a.AddStateChangedHandler(Request_OnAnswer);
                await _plugin.GetMonitor().SubmitRequestAsync(a, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var a = new MessageResponse(_plugin.GetMonitor(), userId, DateTime.MaxValue) { Text = eventMessage, Format = actionSettings.GetParseMode() };
                a.AddStateChangedHandler(Request_OnAnswer);
                await _plugin.GetMonitor().SubmitRequestAsync(a, cancellationToken).ConfigureAwait(false);
            }
        }
    }

    private void Request_OnAnswer(object sender, ResponseEventArgs e)
    {
        // Only final outcomes detach the handler; any other result returns early and leaves it
        // attached so a later state is still reported.
        switch (e.Response)
        {
            case CommandResult.TimedOut:
                {
                    var job = (BackgroundJob)sender;
                    var username = GetSenderName();
                    // The format string gets the sender name as argument 0 and the session as
                    // argument 1.
                    BosMon.Instance.Host.AddMessage(MessageType.Warning, string.Format(ResourceStrings2.GetString(694534112), username, e.Session));
                    job.RemoveStateChangedHandler(Request_OnAnswer);
                    return;
                }
            case CommandResult.Completed:
            case CommandResult.Answered:
                {
                    var job = (BackgroundJob)sender;
                    var username = GetSenderName();
                    BosMon.Instance.Host.AddMessage(MessageType.Information, ResourceStrings2.GetString(694533948) + username + ResourceStrings2.GetString(694533983));
                    job.RemoveStateChangedHandler(Request_OnAnswer);
                    return;
                }
            default:
                return;
        }

        // Non-negative chat ids are looked up as user accounts and negative ids as group chat
        // sessions, following Telegram's use of negative ids for groups.
        string GetSenderName()
        {
            if (e.Session.GetChatId() >= 0L)
            {
                if (_plugin.GetMonitor().TryFindAccountByChatId(e.Session.GetChatId(), out IDeviceAccountSettings account))
                    return ResourceStrings2.GetString(694530189) + account.Description;
                return ResourceStrings2.GetString(694530205);
            }

            var chats = _plugin.GetMonitor().GetChatSessions();
            if (chats.TryGetValue(e.Session.GetChatId(), out var chat))
                return ResourceStrings2.GetString(694533996) + chat.GetChatTitle();
            return ResourceStrings2.GetString(694534014);
        }
    }

    public IActionSettings CreateAction(IAlarmSettings settings)
    {
        return new TelegramActionSettings(this);
    }

    public IActionSettings ReadAction(IAlarmSettings settings, IBosMonConfigurationStorage configuration)
    {
        return new TelegramActionSettings(this, configuration);
    }

    public DialogResult ShowActionDialog(TelegramActionSettings action)
    {
        var edit = new SettingsForm(action);
        // Opens the settings form modally and returns its dialog result to the caller.
        return edit.ShowDialog();
    }

    public DialogResult EditAction(IActionSettings action)
    {
        // The cast throws if another settings type is passed.
        return ShowActionDialog((TelegramActionSettings)action);
    }

    public void Init(IBosMonConfigurationStorage conf, TelegramsEventsPlugin aldEventsPlugin)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!_mDisposed)
        {
            _mDisposed = true;
        }
    }
}
