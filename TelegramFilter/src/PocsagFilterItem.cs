using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// Filter rule for POCSAG telegrams: address, location and description patterns.
    /// </summary>
    public class PocsagFilterItem : AddressFilterItem<PocsagTelegram>
    {
        public const string FILTER_TYPE = "POCSAG";

        public PocsagFilterItem()
            : base()
        {
        }

        public PocsagFilterItem(IBosMonConfigurationStorage storage)
            : base(storage)
        {
        }

        public PocsagFilterItem(bool show, string number, string location, string shortDescription, string description)
            : base(show, number, location, shortDescription, description)
        {
        }

        public PocsagFilterItem(string from)
            : base()
        {
            Parse(from);
        }

        protected override string FilterType => FILTER_TYPE;

        public override object Clone()
        {
            return new PocsagFilterItem(m_show, Address, Location, ShortDescription, Description);
        }
    }
}
