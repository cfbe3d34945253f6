/*
 * Holds the settings of the action that generates a telegram: whether it is enabled, a channel id,
 * and one FMS, POCSAG or ZVEI/DTMF telegram. The state lives in private fields and is mirrored
 * into an optional configuration store. While a store is attached, the Enabled and ChanId setters
 * write their single key at once, and assigning Storage or Telegram rewrites every key. The
 * storage constructor hands this object to the store as a template, then rebuilds the fields and
 * the telegram from the stored keys. Clone gives a detached copy that writes nowhere until a store
 * is assigned.
 */
using System;
using System.Linq;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using TelegramsEvents.Actions;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Serves as its own configuration template through the Variables and Sections properties
    /// below, which list each key with its default; LongVariables and Sections return null.
    /// </summary>
    class CreateTelegramSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings
    {
        /// <summary>The ZVEI alarm tones, in the order of the dialog's combo box.</summary>
        public enum DTMF { Keine, Feuer, Probe, Zivilwarnung, Zivilalarm, Entwarnung }

        private const string NAME = "Telegramm generieren";
        /// <summary>
        /// Resolved at runtime from a numeric id; ExecSettings resolves the same id, so both action
        /// kinds store their ActionId under one key.
        /// </summary>
        private static readonly string CFG_ACTION_ID = StringResolver.GetString(-1844668745);
        private const string CFG_ENABLED = "enabled";
        private const string CFG_CHANNEL_ID = "chanId";
        private const string CFG_TELEGRAM_TYPE = "telegramType";
        private const string CFG_TELEGRAM_ADDRESS = "telegramAddress";
        private const string CFG_TELEGRAM_MESSAGE = "telegramMessage";
        private const string CFG_TELEGRAM_STATUS = "telegramStatus";
        private const string CFG_TELEGRAM_INFO = "telegramInfo";
        private const string CFG_TELEGRAM_FUNCTION = "telegramFunction";
        private const string CFG_TELEGRAM_FLAGS = "telegramFlags";
        private const string CFG_TELEGRAM_DTMF = "telegramDtmf";

        /// <summary>
        /// Null means no telegram is configured. WriteConfiguration then stores type 0, and
        /// ReadConfiguration turns type 0 or any unknown type back into null.
        /// </summary>
        private ITelegram m_telegram = null;
        /// <summary>
        /// While this is null, the setters only change fields; once it is set, they also write to
        /// this store.
        /// </summary>
        private IBosMonConfigurationStorage m_configBackend = null;
        private CreateTelegramActionProvider m_provider;
        private bool m_enabled = true;
        /// <summary>
        /// -1 matches the template default for the channel key.
        /// </summary>
        private int m_chanId = -1;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="provider"></param>
        public CreateTelegramSettings(CreateTelegramActionProvider provider, IAlarmSettings alarmSettings):
            base(NAME, alarmSettings)
        {
            // Only the provider is checked here; alarmSettings is passed to the base constructor
            // as given.
            if (provider == null)
                throw new BosMonArgumentNullException();
            m_provider = provider;
            // Without a store, the object starts from the field initialisers: enabled, channel -1,
            // no telegram.
            m_configBackend = null;
        }

        /// <summary>
        /// A settings constructor that reads the configuration from a IBosMonConfigurationStorage device.
        /// </summary>
        /// <param name="provider">The action provider.</param>
        /// <param name="configBackend">The configuration storage.</param>
        public CreateTelegramSettings(CreateTelegramActionProvider provider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage configBackend):
            base(NAME, alarmSettings)
        {
            if (configBackend == null ||
                provider == null)
                throw new BosMonArgumentNullException();
            m_provider = provider;
            m_configBackend = configBackend;
            // ApplyTemplate is given this object, whose Variables properties list every key with
            // its default, before ReadConfiguration reads any of those keys.
            m_configBackend.ApplyTemplate(this);
            this.ReadConfiguration();
        }

        public IActionProvider ActionProvider
        {
            get { return m_provider; }
        }

        public int ActionId
        {
            // Fixed id of this action kind. WriteConfiguration stores it under the action id key,
            // whose template default is -1.
            get { return 7; }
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
                // A non-null store gets the complete current state written at once, so a clone or
                // a store-less object can be attached later without losing its settings. Assigning
                // null only detaches the store.
                m_configBackend = value;
                if (value != null)
                    WriteConfiguration();
            }
        }

        /// <summary>
        /// True is send telegram requested, otherwise no telegram will be sent.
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
                // The field is read once into a local, so the null check and the write use the
                // same reference.
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                    cfg.Write(CFG_ENABLED, value);
            }
        }

        /// <summary>
        /// To send telegram on radio channel.
        /// </summary>
        public int ChanId
        {
            get
            {
                return m_chanId;
            }
            set
            {
                m_chanId = value;
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                    cfg.Write(CFG_CHANNEL_ID, value);
            }
        }

        /// <summary>
        /// The telegram to send.
        /// </summary>
        public ITelegram Telegram
        {
            get
            {
                return m_telegram;
            }
            set
            {
                // Unlike the single-key setters, a changed telegram rewrites every key, since
                // type, address, flags and the type-specific keys all depend on it.
                m_telegram = value;
                IBosMonConfigurationStorage cfg = m_configBackend;
                if (cfg != null)
                {
                    this.WriteConfiguration();
                }
            }
        }

        /// <summary>
        /// Reads the local settings from the configuration store.
        /// </summary>
        private void ReadConfiguration()
        {
            m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
            m_chanId = m_configBackend.ReadInteger(CFG_CHANNEL_ID);
            int type = m_configBackend.ReadInteger(CFG_TELEGRAM_TYPE);
            // Cleared first so that an unknown type, or an exception while reading or
            // constructing, leaves no telegram. Enabled and channel have already been assigned by
            // this point.
            m_telegram = null;
            try
            {
                switch (type)
                {
                    case 2:
                        {
                            string addr = m_configBackend.ReadString(CFG_TELEGRAM_ADDRESS);
                            // The cast keeps only the low 8 bits in an unchecked context, so a
                            // stored 300 becomes 44.
                            byte status = (byte)m_configBackend.ReadInteger(CFG_TELEGRAM_STATUS);
                            byte info = (byte)m_configBackend.ReadInteger(CFG_TELEGRAM_INFO);
                            string message = m_configBackend.ReadString(CFG_TELEGRAM_MESSAGE);
                            // A negative stored int maps to a large uint in an unchecked context;
                            // for example, -1 becomes 4294967295.
                            uint flags = (uint)m_configBackend.ReadInteger(CFG_TELEGRAM_FLAGS);
                            m_telegram = new FmsTelegram(0, addr, status, info, flags, 0, message, null);
                            break;
                        }
                    case 3:
                        {
                            string addr = m_configBackend.ReadString(CFG_TELEGRAM_ADDRESS);
                            string message = m_configBackend.ReadString(CFG_TELEGRAM_MESSAGE);
                            uint flags = (uint)m_configBackend.ReadInteger(CFG_TELEGRAM_FLAGS);
                            string func = m_configBackend.ReadString(CFG_TELEGRAM_FUNCTION);
                            m_telegram = new PocsagTelegram(0, addr, message, func, flags, 0, null);
                            break;
                        }
                    // Types 1 and 5 both rebuild a ZveiDtmfTelegram from the address key and the
                    // DTMF key.
                    case 1:
                    case 5:
                        {
                            string addr = m_configBackend.ReadString(CFG_TELEGRAM_ADDRESS);
                            string dtmfAddr = m_configBackend.ReadString(CFG_TELEGRAM_DTMF);
                            uint flags = (uint)m_configBackend.ReadInteger(CFG_TELEGRAM_FLAGS);
                            // A non-empty DTMF key forces flag value 2 on. For example, stored
                            // flags 0 with a DTMF entry give flags 2, while an empty entry leaves
                            // them at 0.
                            if (!string.IsNullOrEmpty(dtmfAddr))
                                flags |= 2u;
                            m_telegram = new ZveiDtmfTelegram(0, addr, dtmfAddr, flags, 0, null);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (Exception x)
            {
                // The exception is logged and not rethrown, so the constructor still completes,
                // with m_telegram left null.
                BosMonLog.WriteLine(LogSeverity.ERROR, "TelegramsEvents", "ReadConfiguration", "Could load telegram: " + x.Message);
            }
        }

        /// <summary>
        /// Writes the current settings to the configuration store.
        /// </summary>
        private void WriteConfiguration()
        {
            // These three keys are written first, whether or not a telegram is set.
            m_configBackend.Write(CFG_ACTION_ID, ActionId);
            m_configBackend.Write(CFG_ENABLED, m_enabled);
            m_configBackend.Write(CFG_CHANNEL_ID, m_chanId);
            if (m_telegram != null)
            {
                switch (m_telegram.Type)
                {
                    case 2:
                        {
                            FmsTelegram osc = m_telegram as FmsTelegram;
                            // If the object is not of the class expected for its type, this return
                            // also skips the type, address and flags writes below.
                            if (osc == null)
                                return;
                            m_configBackend.Write(CFG_TELEGRAM_INFO, osc.Info);
                            m_configBackend.Write(CFG_TELEGRAM_STATUS, osc.Status);
                            m_configBackend.Write(CFG_TELEGRAM_MESSAGE, osc.Message);
                            // Empties the POCSAG function key, so a value left by an earlier
                            // POCSAG telegram does not remain.
                            m_configBackend.Write(CFG_TELEGRAM_FUNCTION, "");
                            break;
                        }
                    case 3:
                        {
                            PocsagTelegram osc = m_telegram as PocsagTelegram;
                            if (osc == null)
                                return;
                            m_configBackend.Write(CFG_TELEGRAM_FUNCTION, osc.Func); ;
                            m_configBackend.Write(CFG_TELEGRAM_MESSAGE, osc.Message);
                            // Status and info are stored as 0 for POCSAG telegrams.
                            m_configBackend.Write(CFG_TELEGRAM_STATUS, 0);
                            m_configBackend.Write(CFG_TELEGRAM_INFO, 0);
                            break;
                        }
                    case 5:
                        {
                            ZveiDtmfTelegram osc = m_telegram as ZveiDtmfTelegram;
                            if (osc == null)
                                return;
                            // Blanks the function, message, status and info keys, and stores the
                            // DTMF tone under the key that ReadConfiguration reads back for types
                            // 1 and 5.
                            m_configBackend.Write(CFG_TELEGRAM_FUNCTION, "");
                            m_configBackend.Write(CFG_TELEGRAM_MESSAGE, "");
                            m_configBackend.Write(CFG_TELEGRAM_STATUS, 0);
                            m_configBackend.Write(CFG_TELEGRAM_INFO, 0);
                            m_configBackend.Write(CFG_TELEGRAM_DTMF, osc.DtmfTone);
                            break;
                        }
                    // Any other type writes only the common type, address and flags keys below.
                    default:
                        {
                            break;
                        }
                }
                // Type, address and flags are written after the type-specific keys and apply to
                // every telegram kind; flags are widened to long.
                m_configBackend.Write(CFG_TELEGRAM_TYPE, m_telegram.Type);
                m_configBackend.Write(CFG_TELEGRAM_ADDRESS, m_telegram.Address);
                m_configBackend.Write(CFG_TELEGRAM_FLAGS, (long)m_telegram.Flags);
            }
            else
                m_configBackend.Write(CFG_TELEGRAM_TYPE, 0);
        }

        #region IBosMonConfigurationTemplate Members

        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                TKeyVal<bool>[] keys = new TKeyVal<bool>[] { 
                    new TKeyVal<bool>(CFG_ENABLED, true),
                };
                return keys;
            }
        }

        public TKeyVal<int>[] IntVariables
        {
            get
            {
                // Defaults are -1 for the channel and action id, and 0 for flags, info, status and
                // type, so a fresh store reads back as no telegram.
                TKeyVal<int>[] keys = new TKeyVal<int>[] { 
                    new TKeyVal<int>(CFG_CHANNEL_ID, -1),
                    new TKeyVal<int>(CFG_ACTION_ID, -1),
                    new TKeyVal<int>(CFG_TELEGRAM_FLAGS, 0),
                    new TKeyVal<int>(CFG_TELEGRAM_INFO, 0),
                    new TKeyVal<int>(CFG_TELEGRAM_STATUS, 0),
                    new TKeyVal<int>(CFG_TELEGRAM_TYPE, 0)
                }                ;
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
                // The DTMF key defaults to empty, which on read leaves flag value 2 unset.
                TKeyVal<string>[] keys = new TKeyVal<string>[] {
                    new TKeyVal<string>(CFG_TELEGRAM_ADDRESS, ""),
                    new TKeyVal<string>(CFG_TELEGRAM_MESSAGE, ""),
                    new TKeyVal<string>(CFG_TELEGRAM_FUNCTION, ""),
                    new TKeyVal<string>(CFG_TELEGRAM_DTMF, ""),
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
            // MemberwiseClone is shallow, so the copy shares the same telegram object and provider
            // with the original.
            CreateTelegramSettings copy = (CreateTelegramSettings)this.MemberwiseClone();
            // Detaching the store keeps the copy's setters from writing into the original's
            // configuration; assign Storage to persist the copy.
            copy.m_configBackend = null;
            return copy;
        }
    }
}
