/*
 * Keeps the telegram grouping settings (enabled flag, start and stop RIC lists, timeout in
 * milliseconds and append mode) in memory and maps them to flat storage keys. Property setters
 * update a field and push the new value to storage through WriteIfNotNull, while ReadConfiguration
 * and WriteConfiguration move all five values at once. RIC arrays are stored as one comma-joined
 * string, and the append mode is stored as a translated integer code. Import copies values from
 * another instance and saves them, and Clone makes a detached copy built without storage.
 */
using System;
using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace PelneNor.TelegramGrouping
{
    public class TelegramGroupingConfiguration : BosMonConfiguration, ICloneable
    {
        #region Enums

        public enum APPEND_MODE
        {
            /// <summary>
            /// Enum values differ from the stored codes; TranslateAppendMode maps 0/1/2 to 3/1/0
            /// for storage.
            /// </summary>
            START_ALARM_STOP    = 0,
            ALARM_STOP          = 1,
            STOP_ALARM          = 2
        };
        
        #endregion

        #region Consts

        /// <summary>
        /// Serves as the timeout of a fresh instance, as the registered storage default, and as the
        /// fallback when ReadConfiguration finds a timeout that is not positive.
        /// </summary>
        public const int DEFAULT_TIMEOUT_MS = 6000;

        #endregion

        #region Fields

        private bool m_enabled;
        /// <summary>
        /// Either array may be null. A null array is stored as an empty string, so after a read it
        /// comes back as an empty array.
        /// </summary>
        private string[] m_startRics;
        private string[] m_stopRics;
        private int m_timeout;
        private APPEND_MODE m_mode;

        #endregion

        #region Ctors

        public TelegramGroupingConfiguration()
        {
            m_enabled = false;
            m_timeout = DEFAULT_TIMEOUT_MS;
            // Fresh instances use STOP_ALARM, while the storage default for the key is a different
            // mode.
            m_mode = APPEND_MODE.STOP_ALARM;
        }

        public TelegramGroupingConfiguration(IBosMonConfigurationStorage storage)
            : base(storage)
        {
        }

        #endregion

        #region Properties

        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                m_enabled = value;
                // Every setter follows this pattern: the field changes first, then only the
                // affected key is written, so the other keys keep their stored values.
                WriteIfNotNull("TelGrouping_Enabled", value);
            }
        }

        public APPEND_MODE AppendMode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
                WriteIfNotNull("TelGrouping_AppendMode", TranslateAppendMode(value));
            }
        }

        public int Timeout
        {
            get
            {
                return m_timeout;
            }
            set
            {
                m_timeout = value;
                WriteIfNotNull("TelGrouping_Timeout", value);
            }
        }

        public string[] StartRics
        {
            get
            {
                return m_startRics;
            }
            set
            {
                m_startRics = value;
                // String.Join would give the same empty result only for an empty array, so null is
                // handled separately before joining.
                if (value == null)
                    WriteIfNotNull("TelGrouping_StartRics", String.Empty);
                else
                    WriteIfNotNull("TelGrouping_StartRics", String.Join(",", value));
            }
        }

        public string[] StopRics
        {
            get
            {
                return m_stopRics;
            }
            set
            {
                m_stopRics = value;
                if (value == null)
                    WriteIfNotNull("TelGrouping_StopRics", String.Empty);
                else
                    WriteIfNotNull("TelGrouping_StopRics", String.Join(",", value));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stored codes: START_ALARM_STOP is 3, ALARM_STOP is 1, anything else (STOP_ALARM) is 0.
        /// </summary>
        protected int TranslateAppendMode(APPEND_MODE mode)
        {
            if (mode == APPEND_MODE.START_ALARM_STOP)
                return 3;

            if (mode == APPEND_MODE.ALARM_STOP)
                return 1;

            return 0;
        }

        /// <summary>
        /// Any unknown stored code, including 2, falls back to STOP_ALARM.
        /// </summary>
        protected APPEND_MODE TranslateAppendMode(int mode)
        {
            if (mode == 1)
                return APPEND_MODE.ALARM_STOP;

            if (mode == 3)
                return APPEND_MODE.START_ALARM_STOP;

            return APPEND_MODE.STOP_ALARM;
        }

        /// <summary>
        /// Copies values from the older key names into the current ones, overwriting the current
        /// keys whenever the old keys are present.
        /// </summary>
        protected override void PrepareConfiguration()
        {
            // Each legacy key is checked on its own, so a configuration with only one of them
            // migrates just that list.
            if (Storage.ContainsKey("TelGrouping_OldRics"))
            {
                Storage.Write("TelGrouping_StartRics", Storage.ReadString("TelGrouping_OldRics"));
            }
            
            if (Storage.ContainsKey("TelGrouping_NoRics"))
            {
                Storage.Write("TelGrouping_StopRics", Storage.ReadString("TelGrouping_NoRics"));
            }
        }

        public override void ReadConfiguration()
        {
            base.ReadConfiguration();
            m_enabled = Storage.ReadBoolean("TelGrouping_Enabled");
            // Entries are split on commas, and empty pieces are dropped: a stored "1234,,5678,"
            // becomes the two entries "1234" and "5678". Whitespace is not trimmed.
            m_startRics = Storage.ReadString("TelGrouping_StartRics").
                Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            m_stopRics = Storage.ReadString("TelGrouping_StopRics").
                Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            m_timeout = Storage.ReadInteger("TelGrouping_Timeout");
            // Zero or negative stored timeouts revert to 6000 ms, so the handler never sees a
            // non-positive value from storage.
            if (m_timeout <= 0)
                m_timeout = DEFAULT_TIMEOUT_MS;

            // The stored code is translated back to the enum, so a stored 3 reads as
            // START_ALARM_STOP.
            m_mode = TranslateAppendMode(Storage.ReadInteger("TelGrouping_AppendMode"));
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();

            Storage.Write("TelGrouping_Enabled", m_enabled);
            // Arrays are joined without spaces, for example {"1234","5678"} becomes "1234,5678",
            // which is the form the read splits again.
            Storage.Write("TelGrouping_StartRics", m_startRics == null ? String.Empty : String.Join(",", m_startRics));
            Storage.Write("TelGrouping_StopRics", m_stopRics == null ? String.Empty : String.Join(",", m_stopRics));
            Storage.Write("TelGrouping_Timeout", m_timeout);
            Storage.Write("TelGrouping_AppendMode", TranslateAppendMode(m_mode));
        }

        public void Import(TelegramGroupingConfiguration configuration)
        {
            m_enabled = configuration.m_enabled;
            // The arrays are assigned by reference, so both instances share the same array objects
            // afterwards.
            m_startRics = configuration.m_startRics;
            m_stopRics = configuration.m_stopRics;
            m_timeout = configuration.m_timeout;
            m_mode = configuration.m_mode;

            // Import fills the fields directly instead of going through the setters, then saves
            // everything in one WriteConfiguration call, but only when storage is attached.
            if (Storage != null)
                WriteConfiguration();
        }

        public object Clone()
        {
            // The parameterless constructor attaches no storage. The copy shares the RIC array
            // references with this instance.
            var result = new TelegramGroupingConfiguration();
            result.m_enabled = m_enabled;
            result.m_startRics = m_startRics;
            result.m_stopRics = m_stopRics;
            result.m_timeout = m_timeout;
            result.m_mode = m_mode;

            return result;
        }

        #endregion

        #region Overrides

        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                // The append mode default is the raw enum number 0, not a translated code; read
                // back through TranslateAppendMode(int), 0 yields STOP_ALARM.
                return Merge(base.IntVariables, new[] {
                    new TKeyVal<int>("TelGrouping_Timeout", DEFAULT_TIMEOUT_MS),
                    new TKeyVal<int>("TelGrouping_AppendMode", (int)APPEND_MODE.START_ALARM_STOP)
            });
            }
        }

        public override TKeyVal<bool>[] BoolVariables
        {
            get
            {
                return Merge(base.BoolVariables, new[] {
                    new TKeyVal<bool>("TelGrouping_Enabled", false),
                });
            }
        }

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // Empty string defaults mean a missing key reads as an empty RIC array.
                return Merge(base.StringVariables, new[] {
                    new TKeyVal<string>("TelGrouping_StartRics", String.Empty),
                    new TKeyVal<string>("TelGrouping_StopRics", String.Empty)
                });
            }
        }
        #endregion
    }
}
