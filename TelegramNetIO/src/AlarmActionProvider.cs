/*
 * Provides an alarm action that, when an alarm fires, builds one station notification plus one
 * activity per matching account and hands them to the telegram bridge. The editor, create and read
 * methods all work on TagActionSettings, and the generic entry points cast to that type before
 * delegating to the typed Dispatch overloads. Each Dispatch returns early for disabled settings,
 * takes the timestamp from the telegram or the current time, and picks a location by the settings'
 * send mode. The constructor registers the instance as the one GetCurrent returns, so the most
 * recently constructed provider wins.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BosMon;
using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

sealed class AlarmActionProvider : ActionProvider, IActionProvider, IDisposable
{
    const string Text = "Popup";

    /// <summary>
    /// Overwritten by every constructor call; GetCurrent returns null until one instance has been
    /// built.
    /// </summary>
    static AlarmActionProvider _defaultProvider;
    readonly TelegramBridge _telegramBridge;
    /// <summary>
    /// Looked up once at construction; a negative index makes the FromEvent mode skip reading a
    /// location from the telegram.
    /// </summary>
    readonly Int32 _extIndex;

    public AlarmActionProvider(TelegramBridge telegramBridge)
    {
        _defaultProvider = this;

        _telegramBridge = telegramBridge;
        _extIndex = TelegramExtensionManager.GetExtIndex("DownlevelRadio");
    }

    public static AlarmActionProvider GetCurrent() => _defaultProvider;

    public int ActionId => 8;

    public String Name => Text;

    public String Description => Text;

    public String Category => "";

    public Image Image => BitmapResources.GetPrimaryBitmap();

    public DialogResult ShowEditor(TagActionSettings settings)
    {
        MonitorSettingsDialog editActionPopup = new MonitorSettingsDialog(this, settings);
        return editActionPopup.ShowDialog();
    }

    public DialogResult EditAction(IActionSettings settings)
    {
        // Any other settings type is rejected with BosMonArgumentException rather than opening the
        // editor.
        TagActionSettings actionSettingsTest = settings as TagActionSettings;

        if (actionSettingsTest == null)
            throw new BosMonArgumentException();

        return ShowEditor(actionSettingsTest);
    }

    public IActionSettings CreateAction(IAlarmSettings alarm)
    {
        return new TagActionSettings(this, alarm);
    }

    public IActionSettings ReadAction(IAlarmSettings alarm, IBosMonConfigurationStorage storage)
    {
        return new TagActionSettings(this, alarm, storage);
    }

    public void Dispatch(AlarmEvent alarm, string popupText, IActionSettings settings, IVariablesCollection variables, IBosMonSerializable serializable)
    {
        TagActionSettings actionPopupSettings = settings as TagActionSettings;
        if (actionPopupSettings == null)
            throw new BosMonArgumentException();

        // The argument's static type is TagActionSettings, so this resolves to the typed overload
        // below instead of recursing into this method.
        Dispatch(alarm, popupText, actionPopupSettings, variables, serializable);
    }

    public void ExecuteAction(IActionSettings settings, AlarmEvent alarm, string description, AlarmEventArgs args)
        => Dispatch(alarm, description, settings, args.GetAdditionalData<IVariablesCollection>(), args.GetAdditionalData<IBosMonSerializable>());

    // ReSharper disable once UnusedParameter.Global
    public void Dispatch(AlarmEvent alarm, String popupText, TagActionSettings settings, IVariablesCollection variables, IBosMonSerializable serializable)
    {
        if (!settings.Enabled)
            return;

        ITelegram telegram = serializable as ITelegram;

        StationAlarmNotification notification = new StationAlarmNotification(Misc.CreateUID(), settings, variables, serializable);
        // ToArray runs the lazy Select once, so each activity is created and added to alarm.Items
        // a single time even though the array is passed to two consumers below.
        AccountAlarmActivity[] activities = CreateActivities(notification.Id, alarm, settings).ToArray();

        // Without a telegram the time falls back to DateTime.Now.Ticks, local time in
        // 100-nanosecond ticks.
        Int64 timestamp = telegram?.Timestamp ?? DateTime.Now.Ticks;

        // FromEvent needs both a telegram and a non-negative extension index; if either is
        // missing, or the mode is neither value, the location stays unset.
        if (settings.GetActionMode() == TagActionSettings.SendMode.FromEvent 
            && telegram != null && _extIndex >= 0)
        {
            notification.SetLocation(telegram.Extensions[_extIndex] as ILocation);
        }
        else if (settings.GetActionMode() == TagActionSettings.SendMode.FromSettings)
        {
            notification.SetLocation(settings.GetLocation());
        }

        // The same id, timestamp, activity array and notification go first to the page group and
        // then to the batch sender.
        _telegramBridge.GetPageGroup().Publish(alarm.Id, timestamp, activities, notification);
        _telegramBridge.GetBatchSender().SendBatch(alarm.Id, timestamp, activities, notification);
    }

    /// <summary>
    /// Each activity id is baseId plus a UID derived from the account's login name, and the
    /// activity is appended to alarm.Items when an alarm is given; the body runs only when the
    /// sequence is enumerated.
    /// </summary>
    IEnumerable<AccountAlarmActivity> CreateActivities(int baseId, AlarmEvent alarm, TagActionSettings settings)
    {
        return settings.EnumerateMatchingAccounts(true, true).Select(account =>
        {
            AccountAlarmActivity activity = new AccountAlarmActivity(baseId + Misc.CreateUID(account.LoginName), alarm, account);
            alarm?.Items.Add(activity);
            return activity;
        });
    }

    /// <summary>
    /// Variant keyed by a bare alarm id: a null serializable yields nothing, no AlarmEvent receives
    /// items, and the result goes to the page group only, not the batch sender.
    /// </summary>
    public void Dispatch(int alarm, string popupText, TagActionSettings settings, IVariablesCollection variables, IBosMonSerializable serializable)
    {
        if (serializable == null)
            return;

        if (!settings.Enabled)
            return;

        StationAlarmNotification notification = new StationAlarmNotification(Misc.CreateUID(), settings, variables, serializable);
        // Kept lazy, so every enumeration by the page group creates fresh AccountAlarmActivity
        // objects.
        IEnumerable<AccountAlarmActivity> activities = CreateActivities(notification.Id, null, settings);

        ITelegram telegram = serializable as ITelegram;
        long timestamp;

        if (telegram != null)
        {
            if (settings.GetActionMode() == TagActionSettings.SendMode.FromEvent && _extIndex >= 0)
            {
                notification.SetLocation(telegram.Extensions[_extIndex] as ILocation);
            }
            else if (settings.GetActionMode() == TagActionSettings.SendMode.FromSettings)
            {
                notification.SetLocation(settings.GetLocation());
            }

            timestamp = telegram.Timestamp;
        }
        else
        {
            timestamp = DateTime.Now.Ticks;
        }

        _telegramBridge.GetPageGroup().Publish(alarm, timestamp, activities, notification);
    }
}
