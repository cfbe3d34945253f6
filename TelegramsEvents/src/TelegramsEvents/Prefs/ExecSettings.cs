/*
 * Holds the settings of the action that runs a program: whether it is enabled, the file name,
 * whether concurrent launches are allowed, whether it runs hidden, and a delay. With a
 * configuration store attached, each setter writes its own key straight through, and assigning
 * Storage writes the whole state. The storage constructor passes this object to the store as a
 * template, whose Variables properties give every key and default, and then reads the fields back.
 * Clone yields a copy without a store.
 */
using System.Linq;
using BosMon.Prefs;
using BosMon.Exceptions;
using TelegramsEvents.Actions;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Configuration class for an exec action.
    /// Provide configuration of the file name, arguments and other properties
    /// for exec action.
    /// </summary>
    class ExecSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings
    {
        private const string NAME = "Programm ausführen";

        /// <summary>
        /// Same resolved key as in CreateTelegramSettings; this action stores ActionId 1 under it.
        /// </summary>
        private static readonly string CFG_ACTION_ID = StringResolver.GetString(-1844668745);
        private const string CFG_ENABLED = "enabled";
        private const string CFG_EXEC_CONCURRENT = "execConcurrent";
        private const string CFG_EXEC_DELAY = "execDelay";
        private const string CFG_EXEC_FILENAME = "execFilename";
        private const string CFG_EXEC_HIDDEN = "execHidden";

        /// <summary>
        /// Null until a storage constructor or the Storage setter supplies one; while it is null,
        /// the setters change only the fields.
        /// </summary>
        private IBosMonConfigurationStorage m_configBackend = null;
        private ExecActionProvider m_provider;

        private bool m_execHidden = false;
        private bool m_enabled = true;
        private bool m_execConcurrent = false;
        private int m_execDelay = 0;
        /// <summary>
        /// Starts empty, matching the template default for the file name key.
        /// </summary>
        private string m_execFilename = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="provider">The exec action provider class instance.</param>
        public ExecSettings(ExecActionProvider provider) : base(NAME, null)
        {
            // Both constructors pass null alarm settings to the base; only the provider is
            // required here.
            if (provider == null)
                throw new BosMonArgumentNullException();
            m_provider = provider;
            m_configBackend = null;
        }

        /// <summary>
        /// A settings constructor that reads the configuration from a IBosMonConfigurationStorage device.
        /// </summary>
        /// <param name="provider">The action provider.</param>
        /// <param name="configBackend">The configuration storage.</param>
        public ExecSettings(ExecActionProvider provider, IBosMonConfigurationStorage configBackend) : 
            base(NAME, null)
        {
            if (configBackend == null ||
                provider == null)
                throw new BosMonArgumentNullException();
            m_provider = provider;
            m_configBackend = configBackend;
            // ApplyTemplate is called with this object, whose properties list all keys and
            // defaults, before ReadConfiguration reads those keys.
            m_configBackend.ApplyTemplate(this);
            this.ReadConfiguration();
        }

        public IActionProvider ActionProvider
        {
            get { return m_provider; }
        }

        public int ActionId
        {
            // Constant id of the exec action, written under the action id key by
            // WriteConfiguration.
            get { return 1; }
        }

        /// <summary>
        /// Configuration store.
        /// </summary>
        public IBosMonConfigurationStorage Storage
        {
            get
            {
                return m_configBackend;
            }
            set
            {
                m_configBackend = value;
                // A non-null store receives the full state at once; assigning null just detaches
                // without writing.
                if (value != null)
                    WriteConfiguration();
            }
        }

        /// <summary>
        /// True is execution requested, otherwise no execution.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                m_enabled = value;
                // The field is read once into a local, so the null check and the write use one
                // reference.
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                    cfg.Write(CFG_ENABLED, value);
            }
        }

        /// <summary>
        /// True if concurrent program launches are OK, false if the program
        /// must check whether it is already executing.
        /// </summary>
        public bool ExecConcurrent
        {
            get
            {
                return m_execConcurrent;
            }
            set
            {
                m_execConcurrent = value;
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                    cfg.Write(CFG_EXEC_CONCURRENT, value);
            }
        }

        /// <summary>
        /// True if the program execution should be launched hidden.
        /// </summary>
        public bool ExecHidden
        {
            get
            {
                return m_execHidden;
            }
            set
            {
                m_execHidden = value;
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                    cfg.Write(CFG_EXEC_HIDDEN, value);
            }
        }

        /// <summary>
        /// Filename of the exe to execute when this action is triggered.
        /// </summary>
        public string ExecFilename
        {
            get
            {
                return m_execFilename;
            }
            set
            {
                m_execFilename = value;
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                    cfg.Write(CFG_EXEC_FILENAME, value);
            }
        }

        public int ExecDelay
        {
            get
            {
                return m_execDelay;
            }
            set
            {
                // A negative delay throws before any field or key changes; zero is allowed.
                if (value < 0)
                    throw new BosMonArgumentException();
                m_execDelay = value;
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                    cfg.Write(CFG_EXEC_DELAY, value);
            }
        }

        /// <summary>
        /// Reads the local settings from the configuration store.
        /// </summary>
        private void ReadConfiguration()
        {
            m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
            m_execFilename = m_configBackend.ReadString(CFG_EXEC_FILENAME);
            m_execConcurrent = m_configBackend.ReadBoolean(CFG_EXEC_CONCURRENT);
            m_execHidden = m_configBackend.ReadBoolean(CFG_EXEC_HIDDEN);
            // Unlike the setter, this does not throw on a negative stored delay but clamps it; for
            // example, -5 becomes 0.
            m_execDelay = m_configBackend.ReadInteger(CFG_EXEC_DELAY);
            if (m_execDelay < 0)
                m_execDelay = 0;
        }

        /// <summary>
        /// Writes the current settings to the configuration store.
        /// </summary>
        private void WriteConfiguration()
        {
            // Called only from the Storage setter after a non-null store was assigned. It writes
            // every key in one pass, including the constant ActionId.
            m_configBackend.Write(CFG_ACTION_ID, ActionId);
            m_configBackend.Write(CFG_ENABLED, m_enabled);
            m_configBackend.Write(CFG_EXEC_FILENAME, m_execFilename);
            m_configBackend.Write(CFG_EXEC_CONCURRENT, m_execConcurrent);
            m_configBackend.Write(CFG_EXEC_HIDDEN, m_execHidden);
            m_configBackend.Write(CFG_EXEC_DELAY, m_execDelay);
        }

        #region IBosMonConfigurationTemplate Members

        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // Defaults are enabled, not concurrent and not hidden.
                TKeyVal<bool>[] keys = new TKeyVal<bool>[] { 
                    new TKeyVal<bool>(CFG_ENABLED, true),
                    new TKeyVal<bool>(CFG_EXEC_CONCURRENT, false),
                    new TKeyVal<bool>(CFG_EXEC_HIDDEN, false),
                };
                return keys;
            }
        }

        public TKeyVal<int>[] IntVariables
        {
            get
            {
                // The action id defaults to -1 and the delay to 0.
                TKeyVal<int>[] keys = new TKeyVal<int>[] {
                    new TKeyVal<int>(CFG_ACTION_ID, -1),
                    new TKeyVal<int>(CFG_EXEC_DELAY, 0),
                };
                return keys;
            }
        }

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
                // The file name defaults to empty.
                TKeyVal<string>[] keys = new TKeyVal<string>[] {
                    new TKeyVal<string>(CFG_EXEC_FILENAME, ""),
                };
                return keys;
            }
        }

        public TKeyVal<bool>[] Sections
        {
            get
            {
                return null;
            }
        }

        #endregion

        public object Clone()
        {
            // Shallow copy; the provider reference is shared with the original.
            ExecSettings copy = (ExecSettings)this.MemberwiseClone();
            // The copy is detached so its setters do not write into the original's store.
            copy.m_configBackend = null;
            return copy;
        }
    }
}
