/*
 * Alarm action provider that, when an enabled action fires, queues a ScheduledTelegram into an
 * ExpiringCache and makes sure a cycle handler is hooked onto the plugin's event processor. Action
 * settings are StoredSettings, created new, read from configuration storage, or edited in
 * RecordingSettingsForm, and each of these entry points first calls
 * ThrowExceptionIfNotInitialized. The hook is added once under a lock. It is removed on a cycle
 * only when the cache reports a limit of zero and then a count of zero, so hooking follows cache
 * use.
 */
using System;
using System.Windows.Forms;
using TelegramsEvents.Actions;

internal sealed class TelegramActionProvider : ActionProvider, IActionProvider, IDisposable
{
    private ExpiringCache _manager = null;
    private bool _hooked = false;
    private readonly object _hookLocker = new object();

    /// <summary>
    /// The license flag is read once, when the provider is constructed; later registration changes
    /// are not seen.
    /// </summary>
    readonly bool _appLicensed = BosMon.Instance.Host.GetRegistrationData().HasUserLicense;

    public TelegramActionProvider() : base()
    {
        _manager = new ExpiringCache(this);
    }

    public string Name { get { return StringResolver.GetString(-1844663608); } }
    public string Description { get { return StringResolver.GetString(-1844663608); } }
    public string Category { get { return StringResolver.GetString(-1844663185); } }
    public System.Drawing.Image Image { get { return ActionIcons.GetLogo(); } }

    public DialogResult ShowActionDialog(StoredSettings a)
    {
        ThrowExceptionIfNotInitialized();
        RecordingSettingsForm dlg = new RecordingSettingsForm(this, a);
        return dlg.ShowDialog();
    }

    public DialogResult EditAction(TelegramsEvents.Prefs.IActionSettings a)
    {
        ThrowExceptionIfNotInitialized();
        // The as-cast turns settings of any other type into a BosMonArgumentException rather than
        // an InvalidCastException.
        StoredSettings da = a as StoredSettings;
        if (null == da) { throw new BosMon.Exceptions.BosMonArgumentException(); }
        return ShowActionDialog(da);
    }

    public TelegramsEvents.Prefs.IActionSettings CreateAction(TelegramsEvents.Prefs.IAlarmSettings a)
    {
        ThrowExceptionIfNotInitialized();
        return new StoredSettings(this);
    }

    public TelegramsEvents.Prefs.IActionSettings ReadAction(TelegramsEvents.Prefs.IAlarmSettings a, BosMon.Prefs.IBosMonConfigurationStorage r)
    {
        ThrowExceptionIfNotInitialized();
        return new StoredSettings(this, r);
    }

    public int ActionId { get { return 1; } }

    public void ExecuteAction(TelegramsEvents.Prefs.IActionSettings a, TelegramsEvents.AlarmEvent e, string s, TelegramsEvents.AlarmEventArgs args)
    {
        // Without a user license, actions are ignored silently.
        if (false == _appLicensed) { return; }
        if (a.Enabled)
        {
            // The telegram and variables travel inside the event args as additional data and are
            // copied into the scheduled entry.
            BosMon.Data.Telegrams.ITelegram telegram = args.GetAdditionalData<BosMon.Data.Telegrams.ITelegram>();
            BosMon.Data.Variables.IVariablesCollection variables = args.GetAdditionalData<BosMon.Data.Variables.IVariablesCollection>();
            StoredSettings da = (StoredSettings)a;
            var data = new ScheduledTelegram(da.Id, telegram, variables, da);
            // The hook is ensured before the entry is added, so the cycle handler is in place once
            // the cache holds items.
            HookEnsured();
            _manager.Add(data);
        }
    }

    private void HookEnsured()
    {
        lock (_hookLocker)
        {
            if (_hooked == false)
            {
                TelegramsPluginController.GetCurrent()
                    .GetEventProcessor()
                    .AddCycleHandler(new EventHandler<EventArgs>(OnWSCountZero));

                _hooked = true;
            }
        }
    }

    private void UnhookEnsured()
    {
        lock (_hookLocker)
        {
            if (_hooked == true)
            {
                if (0 == _manager.GetCount())
                {
                    // A new delegate still removes the earlier one, because delegate equality
                    // compares target and method.
                    TelegramsPluginController.GetCurrent()
                        .GetEventProcessor()
                        .RemoveCycleHandler(new EventHandler<EventArgs>(OnWSCountZero));

                    _hooked = false;
                }
            }
        }
    }

    private void OnWSCountZero(object a, EventArgs aa)
    {
        // A cycle unhooks only when the limit is zero, and UnhookEnsured additionally requires an
        // empty cache.
        if (0 == _manager.GetLimit())
        {
            UnhookEnsured();
        }
    }
}
