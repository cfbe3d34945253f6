using System;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Prefs;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// Filter rule of one telegram type that matches on address, location and description patterns only
    /// (ZVEI, FMS, POCSAG); <see cref="FilterType"/> names the type in settings and serialized strings.
    /// </summary>
    public abstract class AddressFilterItem<T> : GenericTypeFilterItem<T> where T : class, ITelegram
    {
        protected AddressFilterItem()
            : base()
        {
        }

        protected AddressFilterItem(IBosMonConfigurationStorage storage)
            : base(storage)
        {
        }

        protected AddressFilterItem(bool show, string number, string location, string shortDescription, string description)
            : base(show, number, location, shortDescription, description)
        {
        }

        protected abstract string FilterType { get; }

        /// <summary>
        /// Reads the output of ToSerializedString: type, show, address, location, short and long description.
        /// </summary>
        protected void Parse(string from)
        {
            string[] fields = Split(from);
            if (fields.Length != 6) throw new BosMonFormatException();
            if (false == fields[0].Equals(FilterType, StringComparison.OrdinalIgnoreCase))
                throw new BosMonArgumentException();
            m_show = !(fields[1] == "0" || fields[1] == "False");
            m_address = fields[2];
            m_location = fields[3];
            m_shortDescription = fields[4];
            m_description = fields[5];
        }

        public override bool IsMatching(T telegram)
        {
            if (null == telegram) throw new BosMonArgumentNullException();
            return IsMatching(telegram.Address, GetDescription(telegram));
        }

        public override string ToSerializedString()
        {
            return FIELD_START_CHARACTER + FilterType + FIELD_SEPERATING_CHARACTER
                + (m_show ? "1" : "0") + FIELD_SEPERATING_CHARACTER
                + m_address + FIELD_SEPERATING_CHARACTER
                + m_location + FIELD_SEPERATING_CHARACTER
                + m_shortDescription + FIELD_SEPERATING_CHARACTER
                + m_description;
        }

        public override string ToString()
        {
            return FilterType + TelegramFilter.FILTER_SHOW_PREFIX + (m_show ? string.Empty : TelegramFilter.FILTER_HIDE_TEXT) + base.ToString();
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            Storage.Write(CFG_OBJTYPE, FilterType);
        }
    }
}
