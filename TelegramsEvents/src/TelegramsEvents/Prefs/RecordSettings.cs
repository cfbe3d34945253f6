/*
 * Holds the settings of the audio-recording action: delay, duration, file name, channel id and
 * retrigger flag, plus an optional command before and after recording, each with its own enable,
 * background and wait flags. An instance is either attached to a configuration storage or
 * detached. The attached constructor applies the key defaults from the template properties and
 * then reads every value. Each setter updates its field and writes through only while a storage is
 * attached, and assigning Storage writes all values at once. Clone produces a detached copy, which
 * can be edited and later attached to another storage.
 */
using System;
using BosMon.Prefs;
using BosMon.Exceptions;
using BosMon;
using TelegramsEvents.Actions;
using BosMon.Log;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Settings of the audio-recording action, with optional commands run before and after
    /// recording and their background and wait flags.
    /// </summary>
    class RecordSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings, ICloneable
    {
        /// <summary>
        /// Passed to the base constructor together with null; no other member of this class reads
        /// it.
        /// </summary>
        private const string NAME = "Audio aufnehmen";

        /// <summary>
        /// Key for the action id. WriteConfiguration writes it and IntVariables gives it a default,
        /// but ReadConfiguration never reads it back.
        /// </summary>
        private static readonly string CFG_ACTION_ID = StringResolver.GetString(-1844668745);
        /// <summary>
        /// These keys link the setters, ReadConfiguration, WriteConfiguration and the template
        /// arrays. Renaming one in a single place would leave stored values under the old key
        /// unread.
        /// </summary>
        private const string CFG_ENABLED = "enabled";
        private const string CFG_RECORD_DELAY = "recordDelay";
        private const string CFG_RECORD_DURATION = "recordDuration";
        private const string CFG_RECORD_FILENAME = "recordFilename";
        private const string CFG_RECORD_CHANID = "recordChanId";
        private const string CFG_RECORD_RETRIGGER = "recordRetrigger";

        private const string CFG_PRETRIGGER_ENABLED = "preTriggerEnabled";
        private const string CFG_PRETRIGGER_CMD = "preTriggerCmd";
        private const string CFG_PRETRIGGER_INBACKGROUND = "preTriggerInBackground";

        private const string CFG_POSTTRIGGER_ENABLED = "postTriggerEnabled";
        private const string CFG_POSTTRIGGER_CMD = "postTriggerCmd";
        private const string CFG_POSTTRIGGER_INBACKGROUND = "postTriggerInBackground";
        private const string CFG_PRETRIGGER_WAIT = "preTriggerWait";
        private const string CFG_POSTTRIGGER_WAIT = "postTriggerWait";

        /// <summary>
        /// Null while detached, after Clone, or after Storage is set to null. Setters pass it to
        /// WriteIfNotNull, so they never dereference it themselves.
        /// </summary>
        private IBosMonConfigurationStorage m_configBackend;
        /// <summary>
        /// Non-null in both constructors, and shared by reference with every clone.
        /// </summary>
        private RecordActionProvider m_provider;

        /// <summary>
        /// The initial field values equal the template defaults below, so a detached instance
        /// starts with the same values a freshly templated, empty section would give.
        /// </summary>
        private bool m_recordRetrigger = false;

        private int m_recordDelay = 0;
        private int m_recordDuration = 0;
        private string m_recordFilename = "";
        private int m_recordChanId = 0;
        private bool m_enabled = true;


        private bool m_preTriggerEnabled = false;
        private bool m_postTriggerEnabled = false;
        private string m_preTriggerCmd = "";
        private string m_postTriggerCmd = "";
        private bool m_preTriggerInBackground = false;
        private bool m_postTriggerInBackground = false;
        private bool m_preTriggerWait = true;
        private bool m_postTriggerWait = false;

        /// <summary>
        /// Creates detached settings with no storage; setters then only change fields until a
        /// storage is assigned through Storage.
        /// </summary>
        public RecordSettings(RecordActionProvider provider) : base(NAME, null)
        {
            // Rejecting null here means ActionProvider never returns null for an instance built by
            // a constructor.
            if (provider == null)
                throw new BosMonArgumentNullException();

            m_provider = provider;
            m_configBackend = null;
        }


        /// <summary>
        /// Either null argument throws before any field is assigned. The stored action id is not
        /// checked, so a section holding another id is read as if it were this action's.
        /// </summary>
        public RecordSettings(RecordActionProvider provider, IBosMonConfigurationStorage configBackend) :  base(NAME, null)
        {
            if (configBackend == null || provider == null)
                throw new BosMonArgumentNullException();

            m_provider = provider;
            m_configBackend = configBackend;
            // Applying the template first gives every missing key its default, so the reads that
            // follow never see an absent value.
            m_configBackend.ApplyTemplate(this);
            ReadConfiguration();
        }

        public IActionProvider ActionProvider
        {
            get
            {
                return m_provider;
            }
        }

        public int ActionId
        {
            get
            {
                // The action id is fixed; WriteConfiguration stores the same number under
                // actionId, and the template default of -1 marks a section that was never written
                // by this action.
                return 5;
            }
        }

        public IBosMonConfigurationStorage Storage
        {
            get
            {
                return m_configBackend;
            }
            // Assigning a storage writes all current values into it at once, so settings edited
            // while detached are not lost when they are attached.
            set
            {
                // The field must be set before WriteConfiguration runs, because that method writes
                // through m_configBackend.
                m_configBackend = value;
                // Setting null only detaches; values already in the old storage stay there.
                if (value != null)
                    WriteConfiguration();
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
                // Setters write only when a storage is attached; while detached the change lives
                // in the field alone.
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_ENABLED, value);
            }
        }

        public int RecordDelay
        {
            get
            {
                return m_recordDelay;
            }
            set
            {
                m_recordDelay = value;
                // The delay is stored without a range check, unlike RecordDuration.
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_RECORD_DELAY, value);
            }
        }

        public int RecordDuration
        {
            get
            {
                return m_recordDuration;
            }
            set
            {
                // A negative duration is refused here, and a negative stored value is clamped to 0
                // on read, so the field is never below zero.
                if (value < 0)
                    throw new BosMonArgumentException();

                // The field changes only after the check passes, so a refused value leaves both
                // the field and the storage as they were.
                m_recordDuration = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_RECORD_DURATION, value);
            }
        }

        public bool RecordRetrigger
        {
            get
            {
                return m_recordRetrigger;
            }
            set
            {
                m_recordRetrigger = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_RECORD_RETRIGGER, value);
            }
        }

        public string RecordFilename
        {
            get
            {
                return m_recordFilename;
            }
            set
            {
                // The file name is kept as given, with no validation.
                m_recordFilename = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_RECORD_FILENAME, value);
            }
        }

        public int RecordChanId
        {
            get
            {
                return m_recordChanId;
            }
            set
            {
                // Any integer is accepted as the channel id.
                m_recordChanId = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_RECORD_CHANID, value);
            }
        }

        public bool PreTriggerEnabled
        {
            get
            {
                return m_preTriggerEnabled;
            }
            set
            {
                m_preTriggerEnabled = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_PRETRIGGER_ENABLED, value);
            }
        }

        public string PreTriggerCmd
        {
            get
            {
                return m_preTriggerCmd;
            }
            set
            {
                // The command text is stored verbatim; nothing here parses or checks it.
                m_preTriggerCmd = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_PRETRIGGER_CMD, value);
            }
        }

        public bool PostTriggerEnabled
        {
            get
            {
                return m_postTriggerEnabled;
            }
            set
            {
                m_postTriggerEnabled = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_POSTTRIGGER_ENABLED, value);
            }
        }

        public string PostTriggerCmd
        {
            get
            {
                return m_postTriggerCmd;
            }
            set
            {
                m_postTriggerCmd = value;
                // The post-recording command follows the same write-through pattern as the
                // pre-recording one.
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_POSTTRIGGER_CMD, value);
            }
        }

        public bool PreTriggerInBackgound
        {
            get
            {
                return m_preTriggerInBackground;
            }
            set
            {
                m_preTriggerInBackground = value;
                // The background flags are independent of the enable flags; setting one does not
                // change the other.
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_PRETRIGGER_INBACKGROUND, value);
            }
        }

        public bool PostTriggerInBackgound
        {
            get
            {
                return m_postTriggerInBackground;
            }
            set
            {
                m_postTriggerInBackground = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_POSTTRIGGER_INBACKGROUND, value);
            }
        }

        public bool PreTriggerWait
        {
            get
            {
                return m_preTriggerWait;
            }
            set
            {
                m_preTriggerWait = value;
                // Like the other flags, the wait flags are stored as given, with no check against
                // the background flags.
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_PRETRIGGER_WAIT, value);
            }
        }

        public bool PostTriggerWait
        {
            get
            {
                return m_postTriggerWait;
            }
            set
            {
                m_postTriggerWait = value;
                BosMonConfigurationTools.WriteIfNotNull(m_configBackend, CFG_POSTTRIGGER_WAIT, value);
            }
        }

        /// <summary>
        /// Requires a storage; it is only called from the constructor that checks for null.
        /// </summary>
        private void ReadConfiguration()
        {
            // All reads go through the storage, which the constructor has already populated from
            // the template, so each key returns either its stored value or its template default.
            m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
            m_recordRetrigger = m_configBackend.ReadBoolean(CFG_RECORD_RETRIGGER);
            m_recordFilename = m_configBackend.ReadString(CFG_RECORD_FILENAME);
            m_recordDelay = m_configBackend.ReadInteger(CFG_RECORD_DELAY);
            m_recordDuration = m_configBackend.ReadInteger(CFG_RECORD_DURATION);
            m_recordChanId = m_configBackend.ReadInteger(CFG_RECORD_CHANID);

            // Worked example: a stored duration of -5 becomes 0 in the field. The storage still
            // holds -5 until the duration is next written, either by the setter or by
            // WriteConfiguration.
            if (m_recordDuration < 0)
                m_recordDuration = 0;

            // The command strings and their flags do not depend on one another, so their read
            // order does not matter.
            m_preTriggerCmd = m_configBackend.ReadString(CFG_PRETRIGGER_CMD);
            m_preTriggerEnabled = m_configBackend.ReadBoolean(CFG_PRETRIGGER_ENABLED);
            m_postTriggerCmd = m_configBackend.ReadString(CFG_POSTTRIGGER_CMD);
            m_postTriggerEnabled = m_configBackend.ReadBoolean(CFG_POSTTRIGGER_ENABLED);

            m_preTriggerInBackground = m_configBackend.ReadBoolean(CFG_PRETRIGGER_INBACKGROUND);
            m_postTriggerInBackground = m_configBackend.ReadBoolean(CFG_POSTTRIGGER_INBACKGROUND);

            // The wait flags default to true before and false after recording, matching the field
            // initialisers and the template.
            m_preTriggerWait = m_configBackend.ReadBoolean(CFG_PRETRIGGER_WAIT);
            m_postTriggerWait = m_configBackend.ReadBoolean(CFG_POSTTRIGGER_WAIT);
        }

        /// <summary>
        /// Writes every setting including the action id; relies on m_configBackend being non-null,
        /// which the Storage setter checks before calling.
        /// </summary>
        private void WriteConfiguration()
        {
            // The literal 5 matches the ActionId getter; the two must change together or the
            // stored id and the reported id will differ.
            m_configBackend.Write(CFG_ACTION_ID, 5);
            m_configBackend.Write(CFG_ENABLED, m_enabled);
            m_configBackend.Write(CFG_RECORD_RETRIGGER, m_recordRetrigger);
            m_configBackend.Write(CFG_RECORD_FILENAME, m_recordFilename);
            m_configBackend.Write(CFG_RECORD_DELAY, m_recordDelay);
            m_configBackend.Write(CFG_RECORD_DURATION, m_recordDuration);
            m_configBackend.Write(CFG_RECORD_CHANID, m_recordChanId);
            m_configBackend.Write(CFG_PRETRIGGER_CMD, m_preTriggerCmd);
            m_configBackend.Write(CFG_POSTTRIGGER_CMD, m_postTriggerCmd);
            m_configBackend.Write(CFG_PRETRIGGER_ENABLED, m_preTriggerEnabled);
            m_configBackend.Write(CFG_POSTTRIGGER_ENABLED, m_postTriggerEnabled);

            m_configBackend.Write(CFG_PRETRIGGER_INBACKGROUND, m_preTriggerInBackground);
            m_configBackend.Write(CFG_POSTTRIGGER_INBACKGROUND, m_postTriggerInBackground);

            m_configBackend.Write(CFG_PRETRIGGER_WAIT, m_preTriggerWait);
            m_configBackend.Write(CFG_POSTTRIGGER_WAIT, m_postTriggerWait);

        }


        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // A new array is built on every get, so a caller that changes the returned array
                // does not affect later calls.
                return new TKeyVal<bool>[]
                {
                    new TKeyVal<bool>(CFG_ENABLED, true),
                    new TKeyVal<bool>(CFG_RECORD_RETRIGGER, false),
                    new TKeyVal<bool>(CFG_PRETRIGGER_ENABLED, false),
                    new TKeyVal<bool>(CFG_POSTTRIGGER_ENABLED, false),
                    new TKeyVal<bool>(CFG_PRETRIGGER_INBACKGROUND, false),
                    new TKeyVal<bool>(CFG_POSTTRIGGER_INBACKGROUND, false),
                    new TKeyVal<bool>(CFG_PRETRIGGER_WAIT, true),
                    new TKeyVal<bool>(CFG_POSTTRIGGER_WAIT, false)
                };
            }
        }

        public TKeyVal<int>[] IntVariables
        {
            get
            {
                // The action id defaults to -1, a value that differs from the 5 WriteConfiguration
                // stores.
                return new TKeyVal<int>[]
                {
                    new TKeyVal<int>(CFG_ACTION_ID, -1),
                    new TKeyVal<int>(CFG_RECORD_CHANID, 0),
                    new TKeyVal<int>(CFG_RECORD_DELAY,0),
                    new TKeyVal<int>(CFG_RECORD_DURATION, 0)
                };
            }
        }

        public TKeyVal<long>[] LongVariables
        {
            get
            {
                // No settings of type long exist, so this property returns null rather than an
                // array.
                return null;
            }
        }

        public TKeyVal<string>[] StringVariables
        {
            get
            {
                // The empty-string defaults match the field initialisers of the file name and the
                // two commands.
                return new TKeyVal<string>[]
                {
                    new TKeyVal<string>(CFG_RECORD_FILENAME, ""),
                    new TKeyVal<string>(CFG_PRETRIGGER_CMD, ""),
                    new TKeyVal<string>(CFG_POSTTRIGGER_CMD, "")
                };
            }
        }

        public TKeyVal<bool>[] Sections
        {
            get
            {
                // No sections are declared, so this property also returns null.
                return null;
            }
        }


        /// <summary>
        /// The copy shares all values but is detached from storage, so editing it never writes into
        /// the original's section until a new storage is assigned.
        /// </summary>
        public Object Clone()
        {
            // MemberwiseClone copies the fields shallowly, so the provider reference is shared.
            // Strings are immutable, so a setter on the copy replaces its own reference and leaves
            // the original untouched.
            RecordSettings newS = (RecordSettings)MemberwiseClone();
            // The field is cleared directly rather than through the Storage setter, so no
            // WriteConfiguration runs. Copied values reach a storage only when one is later
            // assigned through Storage.
            newS.m_configBackend = null;
            return newS;
        }
    }
}
