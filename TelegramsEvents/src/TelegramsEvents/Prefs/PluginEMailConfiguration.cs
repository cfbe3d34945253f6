/*
 * Holds the mail server settings in one configuration section: sender, server name, port, whether
 * to authenticate, user name, password and encryption mode. Each property keeps a field and passes
 * every new value to WriteIfNotNull when set. ReadConfiguration reloads all fields from Storage,
 * and WriteConfiguration writes them all back. The encryption mode is stored as a lowercase word
 * and converted by the two GetEncryptionType overloads. The variable properties declare each key
 * with its default and merge them with the base class's lists.
 */
using BosMon.Prefs;
using BosMon.Exceptions;

namespace TelegramsEvents.Prefs
{
    class PluginEMailConfiguration : BosMonConfiguration
    {
        /// <summary>
        /// Keys in the section storage; the Bool, String and Int variable lists below declare a
        /// default for each key.
        /// </summary>
        public const string CFG_MAILSERVER_FROM = "mailServerFrom";
        public const string CFG_MAILSERVER_NAME = "mailServerName";
        public const string CFG_MAILSERVER_PORT = "mailServerPort";
        public const string CFG_MAILSERVER_AUTH = "mailServerAuthenticate";
        public const string CFG_MAILSERVER_USERNAME = "mailServerUserName";
        public const string CFG_MAILSERVER_PASSWORD = "mailServerPassword";
        public const string CFG_MAILSERVER_ENCRYPTION_TYPE = "mailServerEncryption";

        /// <summary>
        /// The numbers are not what gets stored; the section keeps the lowercase words that
        /// GetEncryptionType maps to and from.
        /// </summary>
        public enum MAILSERVER_ENCRYPTION_TYPE
        {
            NONE = 0,
            STARTTLS = 1,
            SSL = 2,
            AUTO = 3
        }

        /// <summary>
        /// These initial values hold until ReadConfiguration loads the stored ones.
        /// </summary>
        private string m_mailServerFrom = "";
        private string m_mailServerName = "";
        private int m_mailServerPort = 25;
        private bool m_mailServerAuthenticate = false;
        private string m_mailServerUserName = "";
        private string m_mailServerUserPassword = "";
        private MAILSERVER_ENCRYPTION_TYPE m_mailServerEncryptionType = MAILSERVER_ENCRYPTION_TYPE.AUTO;

        public PluginEMailConfiguration(IBosMonConfigurationStorage storage) : base(storage)
        {
        }

        public string MailServerFrom
        {
            get
            {
                return m_mailServerFrom;
            }
            set
            {
                m_mailServerFrom = value;
                WriteIfNotNull(CFG_MAILSERVER_FROM, value);
            }
        }

        public string MailServerName
        {
            get
            {
                return m_mailServerName;
            }
            set
            {
                m_mailServerName = value;
                WriteIfNotNull(CFG_MAILSERVER_NAME, value);
            }
        }

        public int MailServerPort
        {
            get
            {
                return m_mailServerPort;
            }
            set
            {
                m_mailServerPort = value;
                WriteIfNotNull(CFG_MAILSERVER_PORT, value);
            }
        }

        public bool MailServerAuthenticate
        {
            get
            {
                return m_mailServerAuthenticate;
            }
            set
            {
                m_mailServerAuthenticate = value;
                WriteIfNotNull(CFG_MAILSERVER_AUTH, value);
            }
        }

        public string MailServerUserName
        {
            get
            {
                return m_mailServerUserName;
            }
            set
            {
                m_mailServerUserName = value;
                WriteIfNotNull(CFG_MAILSERVER_USERNAME, value);
            }
        }

        public string MailServerPassword
        {
            get
            {
                return m_mailServerUserPassword;
            }
            set
            {
                m_mailServerUserPassword = value;
                WriteIfNotNull(CFG_MAILSERVER_PASSWORD, value);
            }
        }

        public MAILSERVER_ENCRYPTION_TYPE MailServerEncryptionType
        {
            get
            {
                return m_mailServerEncryptionType;
            }
            set
            {
                m_mailServerEncryptionType = value;
                // The enum is written as its word, for example SSL as "ssl", so the stored text
                // matches what ReadConfiguration parses.
                WriteIfNotNull(CFG_MAILSERVER_ENCRYPTION_TYPE, GetEncryptionType(value));
            }
        }

        /// <summary>
        /// The base read runs first, then every field is replaced from Storage. The encryption text
        /// is parsed, so an unknown or empty word ends up as NONE.
        /// </summary>
        public override void ReadConfiguration()
        {
            base.ReadConfiguration();
            m_mailServerFrom = Storage.ReadString(CFG_MAILSERVER_FROM);
            m_mailServerName = Storage.ReadString(CFG_MAILSERVER_NAME);
            m_mailServerPort = Storage.ReadInteger(CFG_MAILSERVER_PORT);
            m_mailServerAuthenticate = Storage.ReadBoolean(CFG_MAILSERVER_AUTH);
            m_mailServerEncryptionType = GetEncryptionType(Storage.ReadString(CFG_MAILSERVER_ENCRYPTION_TYPE));
            m_mailServerUserName = Storage.ReadString(CFG_MAILSERVER_USERNAME);
            m_mailServerUserPassword = Storage.ReadString(CFG_MAILSERVER_PASSWORD);
        }

        public override void WriteConfiguration()
        {
            // The base write runs first, then every field is written as held in memory. Encryption
            // goes through the string overload, so an enum value outside the four defined members
            // throws here.
            base.WriteConfiguration();
            Storage.Write(CFG_MAILSERVER_FROM, m_mailServerFrom);
            Storage.Write(CFG_MAILSERVER_NAME, m_mailServerName);
            Storage.Write(CFG_MAILSERVER_PORT, m_mailServerPort);
            Storage.Write(CFG_MAILSERVER_AUTH, m_mailServerAuthenticate);
            Storage.Write(CFG_MAILSERVER_ENCRYPTION_TYPE, GetEncryptionType(m_mailServerEncryptionType));
            Storage.Write(CFG_MAILSERVER_USERNAME, m_mailServerUserName);
            Storage.Write(CFG_MAILSERVER_PASSWORD, m_mailServerUserPassword);
        }

        private MAILSERVER_ENCRYPTION_TYPE GetEncryptionType(string value)
        {
            // Matching ignores case: "SSL", "Ssl" and "ssl" all give SSL. Any other text,
            // including "none", null or a misspelling, gives NONE, so reading never fails on a bad
            // value.
            if (string.Compare(value, "starttls", true) == 0)
                return MAILSERVER_ENCRYPTION_TYPE.STARTTLS;
            else if (string.Compare(value, "ssl", true) == 0)
                return MAILSERVER_ENCRYPTION_TYPE.SSL;
            else if (string.Compare(value, "auto", true) == 0)
                return MAILSERVER_ENCRYPTION_TYPE.AUTO;
            else
                return MAILSERVER_ENCRYPTION_TYPE.NONE;
        }

        /// <summary>
        /// Inverse of the parser for the four defined members. A value outside them, such as one
        /// cast from the integer 7, throws BosMonInternalException instead of producing a word.
        /// </summary>
        private string GetEncryptionType(MAILSERVER_ENCRYPTION_TYPE value)
        {
            switch (value)
            {
                case MAILSERVER_ENCRYPTION_TYPE.NONE:
                    return "none";
                case MAILSERVER_ENCRYPTION_TYPE.SSL:
                    return "ssl";
                case MAILSERVER_ENCRYPTION_TYPE.STARTTLS:
                    return "starttls";
                case MAILSERVER_ENCRYPTION_TYPE.AUTO:
                    return "auto";
                default:
                    throw new BosMonInternalException("Unknown encryption type");
            }
        }

        public override TKeyVal<bool>[] BoolVariables
        {
            get
            {
                TKeyVal<bool>[] vars = new TKeyVal<bool>[]
                {
                    new TKeyVal<bool>(CFG_MAILSERVER_AUTH, false)
                };
                // Each variable list combines this section's keys and defaults with the base
                // class's list through Merge.
                return Merge(vars, base.BoolVariables);
            }
        }

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // A new section starts with empty strings for sender, server, user and password,
                // and "none" for encryption, which the parser turns into NONE.
                TKeyVal<string>[] vars = new TKeyVal<string>[]
                {
                    new TKeyVal<string>(CFG_MAILSERVER_FROM, ""),
                    new TKeyVal<string>(CFG_MAILSERVER_NAME, ""),
                    new TKeyVal<string>(CFG_MAILSERVER_USERNAME, ""),
                    new TKeyVal<string>(CFG_MAILSERVER_PASSWORD, ""),
                    new TKeyVal<string>(CFG_MAILSERVER_ENCRYPTION_TYPE, "none")
                };
                return Merge(vars, base.StringVariables);
            }
        }

        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                // The port key defaults to 25, the same value as the field initializer.
                TKeyVal<int>[] vars = new TKeyVal<int>[]
                {
                    new TKeyVal<int>(CFG_MAILSERVER_PORT, 25)
                };
                return Merge(vars, base.IntVariables);
            }
        }
    }
}
