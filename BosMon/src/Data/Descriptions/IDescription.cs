/*
 * Defines an address-keyed description with editable short and long text, usable as a telegram
 * extension and serializable, and raising a change event.
 */
using System;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
namespace BosMon.Data.Descriptions
{
    public interface IDescription : ITelegramExtension, IBosMonSerializable
    {
        event EventHandler<DescriptionItemModifiedEventArgs> ItemModified;

        string Address { get; }

        string LongDescription { get; set; }

        string ShortDescription { get; set; }

        /// <summary>
        /// Read-only here; IDescriptionWithLocation redeclares it with a setter.
        /// </summary>
        string Location { get; }

        string GetFormattedAddress();

        void Clear();

        bool IsEmpty();
        /// <summary>
        /// The result reports whether the replacement took place.
        /// </summary>
        bool ReplaceBy(IDescription description);
    }
}
