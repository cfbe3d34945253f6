using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// Filter item for one telegram type <typeparamref name="T"/>; telegrams of other types never match it.
    /// The item's type is kept under "FilterType", which FilterList reads to create the item again.
    /// </summary>
    public abstract class GenericTypeFilterItem<T> : FilterItem where T : class, ITelegram
    {
        protected const string CFG_OBJTYPE = "FilterType";
        protected const string DEFAULT_REGEX_STRING = "*";
        protected const string FIELD_START_CHARACTER = "";
        protected const string FIELD_SEPERATING_CHARACTER = ";";
        protected const string FILTERTYPE_PREFIX_SDS = Telegram.OBJECT_SDS;
        protected const string FILTERTYPE_PREFIX_STATUS = Telegram.OBJECT_STATUS;

        protected GenericTypeFilterItem()
            : base(false, null, null, null, null)
        {
        }

        protected GenericTypeFilterItem(IBosMonConfigurationStorage storage)
            : this()
        {
            LoadStorage(storage);
        }

        protected GenericTypeFilterItem(bool show, string number, string location, string shortDescription, string description)
            : base(show, number, location, shortDescription, description)
        {
        }

        public abstract bool IsMatching(T telegram);

        public override bool IsMatching(ITelegram telegram)
        {
            T typed = telegram as T;
            return typed != null && IsMatching(typed);
        }

        /// <summary>
        /// The description that the descriptions plug-in attached to the telegram, or null.
        /// </summary>
        protected static IDescription GetDescription(ITelegram telegram)
        {
            return telegram.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as IDescription;
        }
    }
}
