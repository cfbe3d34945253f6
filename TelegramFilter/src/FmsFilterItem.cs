using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// Filter rule for FMS telegrams: address, location and description patterns.
    /// </summary>
    public class FmsFilterItem : AddressFilterItem<FmsTelegram>
    {
        public const string FILTER_TYPE = "FMS";

        public FmsFilterItem()
            : base()
        {
        }

        public FmsFilterItem(IBosMonConfigurationStorage storage)
            : base(storage)
        {
        }

        public FmsFilterItem(bool show, string number, string location, string shortDescription, string description)
            : base(show, number, location, shortDescription, description)
        {
        }

        public FmsFilterItem(string from)
            : base()
        {
            Parse(from);
        }

        protected override string FilterType => FILTER_TYPE;

        public override object Clone()
        {
            return new FmsFilterItem(m_show, Address, Location, ShortDescription, Description);
        }
    }
}
