using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// Filter rule for ZVEI telegrams: address, location and description patterns.
    /// </summary>
    public class ZveiFilterItem : AddressFilterItem<ZveiTelegram>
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

        public ZveiFilterItem(string from)
            : base()
        {
            Parse(from);
        }

        protected override string FilterType => FILTER_TYPE;

        public override object Clone()
        {
            return new ZveiFilterItem(m_show, Address, Location, ShortDescription, Description);
        }
    }
}
