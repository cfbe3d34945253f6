using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// ZVEI description.
    /// </summary>
    public sealed class ZveiDescription : DescriptionWithLocation<ZveiDescription>
    {
        /// <summary>
        /// Telegram extension of this description. This property is used for collecting 
        /// telegram extensions with <see cref="CollectABtelegramExtensionsBehavior"/> in the
        /// <see cref="BosMon.Presenter.Telegram.TelegramPresenter"/>.
        /// </summary>
        public readonly ITelegramExtension ExtensionShortDescription;

        /// <summary>
        /// Specifies the length of the ZVEI address.
        /// </summary>
        public const int ADDRESS_LEN = 5;

        /// <summary>
        /// Initialize description with given ZVEI address.
        /// </summary>
        /// <param name="address">ZVEI address, eg 12345</param>
        public ZveiDescription(string address) : this(address, null, null, null) { }

        /// <summary>
        /// Initialize description with given values. 
        /// </summary>
        /// <param name="address">ZVEI address.</param>
        /// <param name="location">Location.</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public ZveiDescription(string address, string location, string shortDescr, string longDescr)
            : base(address, location, shortDescr, longDescr)
        {
            // Assigned after base construction, so the address has been validated before the
            // extension exists.
            ExtensionShortDescription = new ZveiDescription.ShortDescriptionExtension(this);
        }

        /// <summary>
        /// Gets the formatted ZVEI address.
        /// </summary>
        /// <param name="s">ZVEI address to format, eg 12345</param>
        /// <returns>Returns the formatted ZVEI address, eg 12-345</returns>
        public static string GetFormattedAddress(string s)
        {
            if (!IsAddressValid(s))
                throw new BosMonArgumentException();

            // Dash after the second digit, e.g. "12345" gives "12-345".
            return s.Insert(2, "-");
        }

        /// <summary>
        /// Tests whether the given text is a valid ZVEI address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            // Validation is shared with the telegram type so descriptions accept exactly the
            // addresses telegrams do.
            return ZveiTelegram.IsAddressValid(address);
        }

        /// <summary>
        /// Validates a given ZVEI address.
        /// </summary>
        /// <param name="address">ZVEI address.</param>
        /// <exception cref="BosMonArgumentNullException">address is null.</exception>
        /// <exception cref="BosMonFormatException">Address is invalid.</exception>
        protected override void ValidateAddress(string address)
        {
            if (address == null)
            {
                throw new BosMonArgumentNullException("address");
            }

            if (!IsAddressValid(address))
            {
                throw new BosMonFormatException("Ungültige ZVEI-Adresse „" + address +
                    "“: erwartet 5 Zeichen 0–9 oder A.");
            }
        }

        /// <summary>
        /// See Description.GetFormattedAddress.
        /// </summary>
        public override string GetFormattedAddress()
        {
            return Address.Insert(2, "-");
        }

        #region IBosMonSerializable Members

        /// <summary>
        /// Wraps the requirement of the telegram and description classes.
        /// </summary>
        private class ShortDescriptionExtension : ITelegramExtension, IBosMonSerializable
        {
            private ZveiDescription m_parent;

            /// <summary>
            /// Constructor of the class.
            /// </summary>
            /// <param name="parent"></param>
            public ShortDescriptionExtension(ZveiDescription parent)
            {
                m_parent = parent;
            }

            #region ITelegramExtension Members

            /// <summary>
            /// See ITelegramExtension.ExtensionName.
            /// </summary>
            public string ExtensionName
            {
                get { return "ShortDescription"; }
            }

            /// <summary>
            /// See ITelegramExtension.StoreInStorage.
            /// </summary>
            public bool StoreInStorage
            {
                get { return false; }
            }

            /// <summary>
            /// See ITelegramExtension.GetSerializedData.
            /// </summary>
            public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
            {
                // Serializes the whole parent description, not only its short text.
                m_parent.GetSerializedData(writer, additionalInfo);
            }

            #endregion

            #region IBosMonSerializable Members

            /// <summary>
            /// See IBosMonSerializable.GetSerializedObjectName.
            /// </summary>
            public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
            {
                // Uses the parent's element name so both paths write the same tag.
                return m_parent.GetSerializedObjectName(additionalInfo);
            }

            #endregion
        }
        #endregion
    }
}
