/*
 * Holds four range alarm settings: the enabled flag, a timeout, a telegram count and an address
 * list. Each property setter stores the field and then passes the value to WriteIfNotNull under a
 * fixed key. ReadConfiguration and WriteConfiguration load or save all four under the same keys.
 * The address list is stored as one comma-joined string, so individual addresses must not contain
 * commas or they will split apart on reading. The overridden variable arrays add this class's
 * defaults to the base class's defaults.
 */
using System;
using BosMon.Prefs;

namespace PelneNor.RangeAlarm
{
    public class RangeAlarmConfiguration : BosMonConfiguration, ICloneable
    {
        #region Fields

        private bool m_enabled;
        private string[] m_addresses;
        /// <summary>
        /// 10*60*1000 = 600000, the same default that IntVariables declares, so an instance built
        /// without storage starts with the same value as one read from fresh storage.
        /// </summary>
        private int m_timeout = 10 * 60 * 1000;
        /// <summary>
        /// Matches the NumTelegrams default of 1 in IntVariables.
        /// </summary>
        private int m_numTelegrams = 1;

        #endregion

        #region Ctors

        public RangeAlarmConfiguration()
        {}

        public RangeAlarmConfiguration(IBosMonConfigurationStorage storage)
            : base(storage)
        {}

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
                WriteIfNotNull("Range_Alarm_Enabled", value);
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
                WriteIfNotNull("Range_Alarm_Timeout", value);
            }
        }

        public int NumTelegrams
        {
            get
            {
                return m_numTelegrams;
            }
            set
            {
                m_numTelegrams = value;
                WriteIfNotNull("Range_Alarm_NumTelegrams", value);
            }
        }

        public string[] Addresses
        {
            get
            {
                return m_addresses;
            }
            set
            {
                m_addresses = value;
                // Null and empty arrays are both written as an empty string. Otherwise the entries
                // are joined, e.g. {"123","456"} becomes "123,456".
                if (value == null || value.Length == 0)
                {
                    WriteIfNotNull("Range_Alarm_Addresses", String.Empty);
                } else {
                    WriteIfNotNull("Range_Alarm_Addresses", String.Join(",", value));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies all four fields from the other instance. The address array is shared by
        /// reference, not copied. Unlike the setters, it persists every key in one
        /// WriteConfiguration call, and only when this instance has storage.
        /// </summary>
        public void Import(RangeAlarmConfiguration configuration)
        {
            m_enabled = configuration.m_enabled;
            m_addresses = configuration.m_addresses;
            m_numTelegrams = configuration.m_numTelegrams;
            m_timeout = configuration.m_timeout;

            if (Storage != null)
                WriteConfiguration();
        }

        /// <summary>
        /// The copy is built with the parameterless constructor, so it has no storage attached. The
        /// address array is shared, so changing its elements affects both instances.
        /// </summary>
        public object Clone()
        {
            var result = new RangeAlarmConfiguration();
            result.m_enabled = m_enabled;
            result.m_addresses = m_addresses;
            result.m_numTelegrams = m_numTelegrams;
            result.m_timeout = m_timeout;

            return result;
        }

        /// <summary>
        /// Dereferences Storage directly, so storage must be attached. RemoveEmptyEntries turns an
        /// empty stored string into an empty array, not null, and turns "1,,2" into {"1","2"}.
        /// </summary>
        public override void ReadConfiguration()
        {
            base.ReadConfiguration();
            m_enabled = Storage.ReadBoolean("Range_Alarm_Enabled");
            m_timeout = Storage.ReadInteger("Range_Alarm_Timeout");
            m_numTelegrams = Storage.ReadInteger("Range_Alarm_NumTelegrams");
            m_addresses = Storage.ReadString("Range_Alarm_Addresses").
                Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();

            Storage.Write("Range_Alarm_Enabled", m_enabled);
            Storage.Write("Range_Alarm_Timeout", m_timeout);
            Storage.Write("Range_Alarm_NumTelegrams", m_numTelegrams);

            // Only null needs a special case, because String.Join over an empty array already
            // yields an empty string.
            if (m_addresses == null)
            {
                Storage.Write("Range_Alarm_Addresses", String.Empty);
            }
            else
            {
                Storage.Write("Range_Alarm_Addresses", String.Join(",", m_addresses));
            }
        }

        #endregion

        #region BosMonCondiguration

        /// <summary>
        /// The defaults here are 1 for the telegram count and 600000 for the timeout, merged with
        /// whatever the base class declares.
        /// </summary>
        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                return Merge(base.IntVariables, new[] {
                    new TKeyVal<int>("Range_Alarm_NumTelegrams", 1),
                    new TKeyVal<int>("Range_Alarm_Timeout", 10 * 60 * 1000)
                });
            }
        }

        public override TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // The enabled flag defaults to false.
                return Merge(base.BoolVariables, new[] {
                    new TKeyVal<bool>("Range_Alarm_Enabled", false),
                });
            }
        }

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // The address list defaults to an empty string, which reads back as an empty
                // array.
                return Merge(base.StringVariables, new[] {
                    new TKeyVal<string>("Range_Alarm_Addresses", String.Empty)
                });
            }
        }

        #endregion
    }
}
