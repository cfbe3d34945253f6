/*
 * Holds the settings of one alarm action (enabled flag, interval, notification switches, window
 * states, repeat counts and messaging options) and mirrors each value into an optional
 * configuration storage. Each setter updates its field, then passes the key and new value to
 * WriteIfNotNull. With a storage, the constructor loads every value through Configure, and
 * assigning Storage pushes them all out through Write. The class also serves as its own
 * configuration template by listing keys with defaults. Keys come from StringResolver ids shared
 * by the setters, Configure, Write and the template, so a key must use the same id in each place.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Utils;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class BosMonActionSettings : ActionSettings, BosMon.Prefs.IBosMonConfigurationTemplate, IActionSettings, ICloneable
{
    /// <summary>
    /// Starts true, matching the template default for the same key; only the storage constructor
    /// overwrites it from storage.
    /// </summary>
    private bool _enabled = true;
    private int _interval;
    private BosMon.Prefs.IBosMonConfigurationStorage _storage;
    private AlarmActionProvider _actionProvider;

    // Notification
    private bool _sound;
    private bool _popup;
    private bool _flash;
    private bool _vibrate;

    // Window states
    private ExtendedWindowState _mainWindowState = ExtendedWindowState.Maximize;
    private ExtendedWindowState _alarmWindowState = ExtendedWindowState.Restore;

    // Repetition
    private int _snoozeCount = -1;
    private int _repeatCount = -1;

    // Messaging
    private bool _emailEnabled;
    private bool _smsEnabled;
    private bool _callEnabled;
    private int _escalationSeconds;
    private bool _reminderEnabled;

    /// <summary>
    /// With no storage, Configure and Write never run, so fields keep their initialisers until set.
    /// Setters still update fields but pass a null _storage to WriteIfNotNull.
    /// </summary>
    public BosMonActionSettings(AlarmActionProvider actionProvider, IAlarmSettings alarmSettings)
        : base(StringResolver.GetString(-1844665017), alarmSettings)
    {
        // The check throws before any field is assigned, so a failed construction leaves nothing
        // half set.
        if (actionProvider == null)
            throw new BosMonArgumentNullException();
        _actionProvider = actionProvider;
        _storage = null;
    }

    public BosMonActionSettings(AlarmActionProvider actionProvider, IAlarmSettings alarmSettings, BosMon.Prefs.IBosMonConfigurationStorage storage)
        : base(StringResolver.GetString(-1844665017), alarmSettings)
    {
        // Both arguments are required here because the constructor reads from the storage at once.
        if (storage == null || actionProvider == null)
            throw new BosMonArgumentNullException();
        _actionProvider = actionProvider;
        _storage = storage;
        // The storage receives this object as its template before Configure reads anything.
        // BoolVariables and IntVariables supply key and default pairs for that call.
        _storage.ApplyTemplate(this);
        Configure();
    }

    #region Properties

    public BosMon.Prefs.IBosMonConfigurationStorage Storage
    {
        get => _storage;
        // Assigning a non-null storage writes every current field to it at once. Assigning null
        // only detaches it, so later setters change just the fields.
        set
        {
            _storage = value;
            if (_storage != null)
                Write();
        }
    }

    public bool Enabled
    {
        get => _enabled;
        set
        {
            _enabled = value;
            // The same write-through pattern repeats in every setter below: field first, then the
            // value under its resolver key.
            BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844668988), value);
        }
    }

    public int GetInterval() => _interval;

    public void SetInterval(int value)
    {
        _interval = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646255), value);
    }

    public bool GetSound() => _sound;

    public void SetSound(bool value)
    {
        _sound = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646272), value);
    }

    public ExtendedWindowState GetMainWindowState() => _mainWindowState;

    public void SetMainWindowState(ExtendedWindowState value)
    {
        _mainWindowState = value;
        // Window states are persisted as their int value and read back through
        // ToExtandedWindowState, which guards the range.
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646237), (int)value);
    }

    public bool GetPopup() => _popup;

    public void SetPopup(bool value)
    {
        _popup = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646580), value);
    }

    public ExtendedWindowState GetAlarmWindowState() => _alarmWindowState;

    public void SetAlarmWindowState(ExtendedWindowState value)
    {
        _alarmWindowState = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646544), (int)value);
    }

    public bool GetFlash() => _flash;

    public void SetFlash(bool value)
    {
        _flash = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646630), value);
    }

    public bool GetVibrate() => _vibrate;

    public void SetVibrate(bool value)
    {
        _vibrate = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646595), value);
    }

    public int GetSnoozeCount() => _snoozeCount;

    public void SetSnoozeCount(int value)
    {
        _snoozeCount = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646623), value);
    }

    public int GetRepeatCount() => _repeatCount;

    public void SetRepeatCount(int value)
    {
        _repeatCount = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646456), value);
    }

    public bool GetEmailEnabled() => _emailEnabled;

    public void SetEmailEnabled(bool value)
    {
        _emailEnabled = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646416), value);
    }

    public bool GetSmsEnabled() => _smsEnabled;

    public void SetSmsEnabled(bool value)
    {
        _smsEnabled = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646509), value);
    }

    public bool GetCallEnabled() => _callEnabled;

    public void SetCallEnabled(bool value)
    {
        _callEnabled = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646473), value);
    }

    public int GetEscalationSeconds() => _escalationSeconds;

    public void SetEscalationSeconds(int value)
    {
        _escalationSeconds = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646823), value);
    }

    public bool GetReminderEnabled() => _reminderEnabled;

    public void SetReminderEnabled(bool value)
    {
        _reminderEnabled = value;
        BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_storage, StringResolver.GetString(-1844646788), value);
    }

    /// <summary>
    /// Gets the friendly name of the action.
    /// </summary>
    public override string Name => Description;

    /// <summary>
    /// Gets the description of the action.
    /// </summary>
    public override string Description
    {
        // Builds a label from four option groups in a fixed order: email or SMS, call or reminder,
        // sound or popup, flash or vibrate. Each active group adds its label, preceded by the
        // separator string when text already exists. Example: email and flash on gives the first
        // label, then the separator and the fourth label.
        get
        {
            string a = string.Empty;

            if (_emailEnabled || _smsEnabled)
            {
                // The text is still empty at this point, so this first separator check never adds
                // anything. It keeps the block's form the same as the three below.
                if (a.Length > 0)
                    a += StringResolver.GetString(-1844646816);
                a += StringResolver.GetString(-1844646889);
            }

            if (_callEnabled || _reminderEnabled)
            {
                if (a.Length > 0)
                    a += StringResolver.GetString(-1844646816);
                a += StringResolver.GetString(-1844646851);
            }

            if (_sound || _popup)
            {
                if (a.Length > 0)
                    a += StringResolver.GetString(-1844646816);
                a += StringResolver.GetString(-1844646692);
            }

            if (_flash || _vibrate)
            {
                if (a.Length > 0)
                    a += StringResolver.GetString(-1844646816);
                a += StringResolver.GetString(-1844646719);
            }

            // When no group is active, the result falls back to the same resolver string the base
            // constructor receives as its name.
            if (a.Length == 0)
                return StringResolver.GetString(-1844665017);

            // Trim strips any leading or trailing whitespace the separator or labels may carry.
            return a.Trim();
        }
    }

    /// <summary>
    /// Accepts only ints 0 through 4 as window states. For example, 2 maps to
    /// (ExtendedWindowState)2, while 7 or -1 returns defaultValue.
    /// </summary>
    private ExtendedWindowState ToExtandedWindowState(int ws, ExtendedWindowState defaultValue)
    {
        if ((ws >= 0) && (ws <= 4))
            return (ExtendedWindowState)ws;

        return defaultValue;
    }

    /// <summary>
    /// Loads every field from storage except the constant that Write stores first. Requires a
    /// non-null _storage and is only called from the storage constructor.
    /// </summary>
    private void Configure()
    {
        _enabled = _storage.ReadBoolean(StringResolver.GetString(-1844668988));
        _interval = _storage.ReadInteger(StringResolver.GetString(-1844646255));

        // An out-of-range stored int for either window falls back to Restore. For example, a
        // stored 9 becomes Restore.
        _mainWindowState = ToExtandedWindowState(_storage.ReadInteger(StringResolver.GetString(-1844646237)), ExtendedWindowState.Restore);
        _alarmWindowState = ToExtandedWindowState(_storage.ReadInteger(StringResolver.GetString(-1844646544)), ExtendedWindowState.Restore);
        _sound = _storage.ReadBoolean(StringResolver.GetString(-1844646272));
        _popup = _storage.ReadBoolean(StringResolver.GetString(-1844646580));

        _snoozeCount = _storage.ReadInteger(StringResolver.GetString(-1844646623));
        _repeatCount = _storage.ReadInteger(StringResolver.GetString(-1844646456));

        _emailEnabled = _storage.ReadBoolean(StringResolver.GetString(-1844646416));
        _smsEnabled = _storage.ReadBoolean(StringResolver.GetString(-1844646509));
        _callEnabled = _storage.ReadBoolean(StringResolver.GetString(-1844646473));
        _escalationSeconds = _storage.ReadInteger(StringResolver.GetString(-1844646823));
        _reminderEnabled = _storage.ReadBoolean(StringResolver.GetString(-1844646788));

        _flash = _storage.ReadBoolean(StringResolver.GetString(-1844646630));
        _vibrate = _storage.ReadBoolean(StringResolver.GetString(-1844646595));
    }

    /// <summary>
    /// Writes all fields unconditionally, so it needs a non-null _storage, which the Storage setter
    /// checks first.
    /// </summary>
    private void Write()
    {
        // Stores the fixed value 10 under a key whose template default is -1. No field holds this
        // key, and Configure does not read it.
        _storage.Write(StringResolver.GetString(-1844668745), 10);
        _storage.Write(StringResolver.GetString(-1844668988), _enabled);
        _storage.Write(StringResolver.GetString(-1844646255), _interval);
        _storage.Write(StringResolver.GetString(-1844646272), _sound);
        _storage.Write(StringResolver.GetString(-1844646580), _popup);
        _storage.Write(StringResolver.GetString(-1844646237), (int)_mainWindowState);
        _storage.Write(StringResolver.GetString(-1844646544), (int)_alarmWindowState);
        _storage.Write(StringResolver.GetString(-1844646623), _snoozeCount);
        _storage.Write(StringResolver.GetString(-1844646456), _repeatCount);
        _storage.Write(StringResolver.GetString(-1844646416), _emailEnabled);
        _storage.Write(StringResolver.GetString(-1844646509), _smsEnabled);
        _storage.Write(StringResolver.GetString(-1844646473), _callEnabled);
        _storage.Write(StringResolver.GetString(-1844646823), _escalationSeconds);
        _storage.Write(StringResolver.GetString(-1844646788), _reminderEnabled);
        _storage.Write(StringResolver.GetString(-1844646630), _flash);
        _storage.Write(StringResolver.GetString(-1844646595), _vibrate);
    }

    /// <summary>
    /// Gets the action provider that owns these settings.
    /// </summary>
    public IActionProvider ActionProvider => _actionProvider;

    /// <summary>
    /// MemberwiseClone is shallow, so the copy shares _storage and _actionProvider. A setter on the
    /// copy writes to the same storage as the original.
    /// </summary>
    public object Clone() => MemberwiseClone();

    #endregion Properties

    #region Implementation of IBosMonConfigurationTemplate

    /// <summary>
    /// Each access builds a new array of nine entries. The enabled key defaults to true and the
    /// other eight switches default to false.
    /// </summary>
    public BosMon.Prefs.TKeyVal<bool>[] BoolVariables => new BosMon.Prefs.TKeyVal<bool>[]
    {
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844668988), true),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646272), false),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646580), false),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646416), false),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646509), false),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646473), false),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646788), false),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646630), false),
        new BosMon.Prefs.TKeyVal<bool>(StringResolver.GetString(-1844646595), false)
    };

    /// <summary>
    /// Each access builds a new array of seven entries. Interval and escalation default to 1800,
    /// both counts to -1, the main window to Maximize and the alarm window to Restore.
    /// </summary>
    public BosMon.Prefs.TKeyVal<int>[] IntVariables => new BosMon.Prefs.TKeyVal<int>[]
    {
        new BosMon.Prefs.TKeyVal<int>(StringResolver.GetString(-1844668745), -1),
        new BosMon.Prefs.TKeyVal<int>(StringResolver.GetString(-1844646255), 1800),
        new BosMon.Prefs.TKeyVal<int>(StringResolver.GetString(-1844646237), (int)ExtendedWindowState.Maximize),
        new BosMon.Prefs.TKeyVal<int>(StringResolver.GetString(-1844646544), (int)ExtendedWindowState.Restore),
        new BosMon.Prefs.TKeyVal<int>(StringResolver.GetString(-1844646623), -1),
        new BosMon.Prefs.TKeyVal<int>(StringResolver.GetString(-1844646456), -1),
        new BosMon.Prefs.TKeyVal<int>(StringResolver.GetString(-1844646823), 1800)
    };

    /// <summary>
    /// This template has no long, string or section entries, so these three lists are null rather
    /// than empty.
    /// </summary>
    public BosMon.Prefs.TKeyVal<long>[] LongVariables => null;

    public BosMon.Prefs.TKeyVal<string>[] StringVariables => null;

    public BosMon.Prefs.TKeyVal<bool>[] Sections => null;

    #endregion Implementation of IBosMonConfigurationTemplate
}
