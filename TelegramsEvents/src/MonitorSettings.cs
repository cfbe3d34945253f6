/*
 * Holds an event action's options in fields: an enable flag, timing values, message and mail
 * texts, and speech and beep flags. Each field is mirrored under its own key in a configuration
 * storage. When built with a storage, the object hands over its template of keys and defaults and
 * then loads every value. Each setter afterwards updates its field and writes that one key through
 * WriteIfNotNull. Assigning a storage later writes all values at once, and Clone yields a copy
 * with no storage attached.
 */
using System;
using BosMon.Exceptions;
using TelegramsEvents.Actions;
using BosMon.Prefs;
using TelegramsEvents.Prefs;

internal sealed class MonitorSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings, ICloneable
{
    /// <summary>
    /// Each field below pairs with one storage key. m_enabled and m_beepEnabled start true to match
    /// their template defaults; the rest start at type defaults or empty strings.
    /// </summary>
    private bool m_addTimeStampToMailMessages;
    private int m_timeOption;
    private int m_timeOptionMinuteOffset;
    private int m_sequenceInterval;
    private bool m_mailEnabled;
    private bool m_addTimeStampToMailSubject;
    private bool m_speechEnabled;
    private bool m_speechAddTimeStamp;
    private bool m_speechAddLocation;
    /// <summary>
    /// Null for instances from the first constructor and for clones. The Storage setter can attach
    /// one later.
    /// </summary>
    private IBosMonConfigurationStorage m_storage;
    private SpeakActionProvider m_actionProvider;
    private string m_messageBody = string.Empty;
    private bool m_enabled = true;
    private string m_mailDestination = string.Empty;
    private string m_mailSubject = string.Empty;
    private bool m_beepEnabled = true;

    /// <summary>
    /// Creates an instance with no storage: fields keep their initial values, nothing is read, and
    /// Storage stays null until assigned.
    /// </summary>
    public MonitorSettings(SpeakActionProvider a_Action)
        : base(typeof(MonitorSettings).FullName, null)
    {
        if (a_Action == null)
        {
            throw new BosMonArgumentNullException();
        }
        m_actionProvider = a_Action;
        m_storage = null;
    }

    /// <summary>
    /// Both arguments are required. ApplyTemplate receives this object, whose variable arrays list
    /// every key with its default, and it runs before LoadSettings reads those keys back into the
    /// fields.
    /// </summary>
    public MonitorSettings(SpeakActionProvider a_Action, IBosMonConfigurationStorage aStorage)
        : base(typeof(MonitorSettings).FullName, null)
    {
        if (aStorage == null || a_Action == null)
        {
            throw new BosMonArgumentNullException();
        }
        m_actionProvider = a_Action;
        m_storage = aStorage;
        m_storage.ApplyTemplate(this);
        LoadSettings();
    }

    public IActionProvider ActionProvider
    {
        get
        {
            return m_actionProvider;
        }
    }

    /// <summary>
    /// Fixed at 5 for every instance; no setting changes it.
    /// </summary>
    public int GetDefaultPriority()
    {
        return 5;
    }

    public IBosMonConfigurationStorage Storage
    {
        get
        {
            return m_storage;
        }
        // Attaching a non-null storage immediately writes the config version and every current
        // field, so the storage matches this object. Assigning null only detaches it.
        set
        {
            m_storage = value;
            if (value != null)
            {
                SaveSettings();
            }
        }
    }

    public bool Enabled
    {
        get
        {
            return m_enabled;
        }
        set
        {
            m_enabled = value;
            // The field is set first, so the in-memory value changes even when no storage is
            // attached.
            BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.Enabled", value);
        }
    }

    /// <summary>
    /// GetInterval and SetInterval work on the TimeOption key.
    /// </summary>
    public int GetInterval()
    {
        return m_timeOption;
    }
    public void SetInterval(int a)
    {
        m_timeOption = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.TimeOption", a);
    }

    /// <summary>
    /// The retry limit pair is backed by the TimeOptionMinuteOffset key. Negative input throws
    /// before the field changes, and LoadSettings clamps a stored negative to 0, so the field never
    /// holds a value below zero.
    /// </summary>
    public int GetRetryLimit()
    {
        return m_timeOptionMinuteOffset;
    }
    public void SetRetryLimit(int a)
    {
        if (a < 0)
        {
            throw new BosMonArgumentException();
        }
        m_timeOptionMinuteOffset = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.TimeOptionMinuteOffset", a);
    }

    /// <summary>
    /// The AutoClose pair reads and writes the AddTimeStampToMailMessages key.
    /// </summary>
    public bool GetAutoClose()
    {
        return m_addTimeStampToMailMessages;
    }
    public void SetAutoClose(bool a)
    {
        m_addTimeStampToMailMessages = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.AddTimeStampToMailMessages", a);
    }


    /// <summary>
    /// Title is stored under the MessageBody key.
    /// </summary>
    public string GetTitle()
    {
        return m_messageBody;
    }
    public void SetTitle(string a)
    {
        m_messageBody = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.MessageBody", a);
    }

    /// <summary>
    /// Timeout is stored under the SequenceInterval key; any int is accepted, including a negative
    /// one.
    /// </summary>
    public int GetTimeout()
    {
        return m_sequenceInterval;
    }
    public void SetTimeout(int a)
    {
        m_sequenceInterval = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.SequenceInterval", a);
    }

    /// <summary>
    /// Muted reads and writes the MailSettingsMailEnabled key.
    /// </summary>
    public bool GetMuted()
    {
        return m_mailEnabled;
    }

    public void SetMuted(bool a)
    {
        m_mailEnabled = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.MailSettingsMailEnabled", a);
    }

    /// <summary>
    /// SoundFile is backed by the MailSettingsMailDestinationEMail key.
    /// </summary>
    public string GetSoundFile()
    {
        return m_mailDestination;
    }

    public void SetSoundFile(string a)
    {
        m_mailDestination = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.MailSettingsMailDestinationEMail", a);
    }

    /// <summary>
    /// Repeat is backed by the MailSettingsAddTimeStampToMailSubject key.
    /// </summary>
    public bool GetRepeat()
    {
        return m_addTimeStampToMailSubject;
    }

    public void SetRepeat(bool a)
    {
        m_addTimeStampToMailSubject = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.MailSettingsAddTimeStampToMailSubject", a);
    }

    /// <summary>
    /// Message is backed by the MailSettingsMailSubject key.
    /// </summary>
    public string GetMessage()
    {
        return m_mailSubject;
    }
    public void SetMessage(string a)
    {
        m_mailSubject = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.MailSettingsMailSubject", a);
    }

    /// <summary>
    /// Visible is backed by the SpeechEnabled key.
    /// </summary>
    public bool GetVisible()
    {
        return m_speechEnabled;
    }
    public void SetVisible(bool a)
    {
        m_speechEnabled = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.SpeechEnabled", a);
    }

    /// <summary>
    /// Logging is backed by the SpeechAddTimeStamp key.
    /// </summary>
    public bool GetLogging()
    {
        return m_speechAddTimeStamp;
    }
    public void SetLogging(bool a)
    {
        m_speechAddTimeStamp = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.SpeechAddTimeStamp", a);
    }
    /// <summary>
    /// Notify is backed by the BeepEnabled key, whose template default is true.
    /// </summary>
    public bool GetNotify()
    {
        return m_beepEnabled;
    }

    public void SetNotify(bool a)
    {
        m_beepEnabled = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.BeepEnabled", a);
    }

    /// <summary>
    /// Silent is backed by the SpeechAddLocation key.
    /// </summary>
    public bool GetSilent()
    {
        return m_speechAddLocation;
    }


    public void SetSilent(bool a)
    {
        m_speechAddLocation = a;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, "DPLD10Events.SpeechAddLocation", a);
    }

    /// <summary>
    /// Reads every key from storage into its field. This requires m_storage to be non-null, which
    /// the second constructor checks before its call. ConfigVersion is not read back.
    /// </summary>
    private void LoadSettings()
    {
        m_enabled = m_storage.ReadBoolean("DPLD10Events.Enabled");
        m_addTimeStampToMailMessages = m_storage.ReadBoolean("DPLD10Events.AddTimeStampToMailMessages");
        m_messageBody = m_storage.ReadString("DPLD10Events.MessageBody");
        m_timeOption = m_storage.ReadInteger("DPLD10Events.TimeOption");
        m_timeOptionMinuteOffset = m_storage.ReadInteger("DPLD10Events.TimeOptionMinuteOffset");
        m_sequenceInterval = m_storage.ReadInteger("DPLD10Events.SequenceInterval");
        // Extends SetRetryLimit's non-negative rule to stored data: a stored -3 loads as 0. The
        // clamped value is not written back to storage.
        if (m_timeOptionMinuteOffset < 0)
        {
            m_timeOptionMinuteOffset = 0;
        }
        m_mailDestination = m_storage.ReadString("DPLD10Events.MailSettingsMailDestinationEMail");
        m_mailEnabled = m_storage.ReadBoolean("DPLD10Events.MailSettingsMailEnabled");
        m_mailSubject = m_storage.ReadString("DPLD10Events.MailSettingsMailSubject");
        m_addTimeStampToMailSubject = m_storage.ReadBoolean("DPLD10Events.MailSettingsAddTimeStampToMailSubject");
        m_speechEnabled = m_storage.ReadBoolean("DPLD10Events.SpeechEnabled");
        m_speechAddTimeStamp = m_storage.ReadBoolean("DPLD10Events.SpeechAddTimeStamp");
        m_beepEnabled = m_storage.ReadBoolean("DPLD10Events.BeepEnabled");
        m_speechAddLocation = m_storage.ReadBoolean("DPLD10Events.SpeechAddLocation");
    }


    /// <summary>
    /// Writes the config version as 5 followed by every field. It is called from the Storage setter
    /// only when the new storage is non-null.
    /// </summary>
    private void SaveSettings()
    {
        m_storage.Write("ConfigVersion", 5);
        m_storage.Write("DPLD10Events.Enabled", m_enabled);
        m_storage.Write("DPLD10Events.AddTimeStampToMailMessages", m_addTimeStampToMailMessages);
        m_storage.Write("DPLD10Events.MessageBody", m_messageBody);
        m_storage.Write("DPLD10Events.TimeOption", m_timeOption);
        m_storage.Write("DPLD10Events.TimeOptionMinuteOffset", m_timeOptionMinuteOffset);
        m_storage.Write("DPLD10Events.SequenceInterval", m_sequenceInterval);
        m_storage.Write("DPLD10Events.MailSettingsMailDestinationEMail", m_mailDestination);
        m_storage.Write("DPLD10Events.MailSettingsMailSubject", m_mailSubject);
        m_storage.Write("DPLD10Events.MailSettingsMailEnabled", m_mailEnabled);
        m_storage.Write("DPLD10Events.MailSettingsAddTimeStampToMailSubject", m_addTimeStampToMailSubject);
        m_storage.Write("DPLD10Events.SpeechEnabled", m_speechEnabled);
        m_storage.Write("DPLD10Events.SpeechAddTimeStamp", m_speechAddTimeStamp);
        m_storage.Write("DPLD10Events.BeepEnabled", m_beepEnabled);
        m_storage.Write("DPLD10Events.SpeechAddLocation", m_speechAddLocation);

    }

    /// <summary>
    /// Template of boolean keys with their defaults, rebuilt as a fresh array on each access. When
    /// a key is added, it must also be added to LoadSettings and SaveSettings.
    /// </summary>
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[]
            {
                new TKeyVal<bool>("DPLD10Events.Enabled", true),
                new TKeyVal<bool>("DPLD10Events.AddTimeStampToMailMessages", false),
                new TKeyVal<bool>("DPLD10Events.MailSettingsMailEnabled", false),
                new TKeyVal<bool>("DPLD10Events.MailSettingsAddTimeStampToMailSubject", false),
                new TKeyVal<bool>("DPLD10Events.SpeechEnabled", false),
                new TKeyVal<bool>("DPLD10Events.SpeechAddTimeStamp", false),
                new TKeyVal<bool>("DPLD10Events.BeepEnabled", true),
                new TKeyVal<bool>("DPLD10Events.SpeechAddLocation", false)
            };
        }
    }

    /// <summary>
    /// ConfigVersion has default -1 here, while SaveSettings always writes 5.
    /// </summary>
    public TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[]
            {
                new TKeyVal<int>("ConfigVersion", -1),
                new TKeyVal<int>("DPLD10Events.SequenceInterval", 0),
                new TKeyVal<int>("DPLD10Events.TimeOption", 0),
                new TKeyVal<int>("DPLD10Events.TimeOptionMinuteOffset",0 )
            };
        }
    }

    /// <summary>
    /// There are no long entries; this and Sections return null rather than an empty array.
    /// </summary>
    public TKeyVal<long>[] LongVariables
    {
        get
        {
            return null;
        }
    }

    public TKeyVal<string>[] StringVariables
    {
        get
        {
            return new TKeyVal<string>[]
            {
                new TKeyVal<string>("DPLD10Events.MessageBody", string.Empty),
                new TKeyVal<string>("DPLD10Events.MailSettingsMailDestinationEMail", string.Empty),
                new TKeyVal<string>("DPLD10Events.MailSettingsMailSubject", string.Empty)
            };
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// MemberwiseClone copies every field, including the action provider reference. Clearing
    /// m_storage detaches the copy, so its setters have no storage to write to; assigning Storage
    /// later saves the copy's values.
    /// </summary>
    public object Clone()
    {
        MonitorSettings eq = (MonitorSettings)MemberwiseClone();

        eq.m_storage = null;

        return eq;
    }
}
