using System;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Prefs;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// Filter rule for ZVEI telegrams: address, location and description patterns.
    /// </summary>
    public class ZveiFilterItem : GenericTypeFilterItem<ZveiTelegram>
    {
        public const string FILTER_TYPE = "ZVEI";

        public ZveiFilterItem()
            : base()
        {
        }

        public ZveiFilterItem(IBosMonConfigurationStorage storage)
            : base(storage)
        {
        }

        public ZveiFilterItem(bool show, string number, string location, string shortDescription, string description)
            : base(show, number, location, shortDescription, description)
        {
        }

        /// <summary>
        /// Parses the output of ToSerializedString: type, show, address, location, short and long description.
        /// </summary>
        public ZveiFilterItem(string from)
            : base()
        {
            string[] fields = Split(from);
            if (fields.Length != 6) throw new BosMonFormatException();
            if (false == fields[0].Equals(FILTER_TYPE, StringComparison.OrdinalIgnoreCase))
                throw new BosMonArgumentException();
            m_show = !(fields[1] == "0" || fields[1] == "False");
            m_address = fields[2];
            m_location = fields[3];
            m_shortDescription = fields[4];
            m_description = fields[5];
        }

        public override object Clone()
        {
            return new ZveiFilterItem(m_show, Address, Location, ShortDescription, Description);
        }

        public override bool IsMatching(ZveiTelegram telegram)
        {
            if (null == telegram) throw new BosMonArgumentNullException();
            return IsMatching(telegram.Address, GetDescription(telegram));
        }

        public override string ToSerializedString()
        {
            return FIELD_START_CHARACTER + FILTER_TYPE + FIELD_SEPERATING_CHARACTER
                + (m_show ? "1" : "0") + FIELD_SEPERATING_CHARACTER
                + m_address + FIELD_SEPERATING_CHARACTER
                + m_location + FIELD_SEPERATING_CHARACTER
                + m_shortDescription + FIELD_SEPERATING_CHARACTER
                + m_description;
        }

        public override string ToString()
        {
            return FILTER_TYPE + TelegramFilter.FILTER_SHOW_PREFIX + (m_show ? string.Empty : TelegramFilter.FILTER_HIDE_TEXT) + base.ToString();
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            Storage.Write(CFG_OBJTYPE, FILTER_TYPE);
        }
    }
}
