using System;
using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// POCSAG address description.
    /// </summary>
    public sealed class PocsagAddressDescription : DescriptionWithLocation<PocsagAddressDescription>
    {
        /// <summary>
        /// Specifies the length of the POCSAG address.
        /// </summary>
        public const int ADDRESS_LEN = 8;

        /// <summary>
        /// Initialize description with given POCSAG address.
        /// </summary>
        /// <param name="address">POCSAG address, eg 1234168a</param>
        public PocsagAddressDescription(string address) : this(address, null, null, null) { }

        /// <summary>
        /// Initialize description with given values. 
        /// </summary>
        /// <param name="address">POCSAG address.</param>
        /// <param name="location">Location.</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public PocsagAddressDescription(string address, string location, string shortDescr, string longDescr)
            : base(address, location, shortDescr, longDescr)
        {
        }


        /// <summary>
        /// Gets the formatted POCSAG address.
        /// </summary>
        /// <param name="s">POCSAG address to format, eg 1234168a</param>
        /// <returns>Returns the formatted POCSAG address, eg 1234168a</returns>
        public static string GetFormattedAddress(string s)
        {
            if (!IsAddressValid(s))
                throw new BosMonArgumentException();

            return s;
        }

        /// <summary>
        /// Tests whether the given text is a valid POCSAG address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null)
                return false;

            if (address.Length != ADDRESS_LEN)
                return false;

            // The eighth character is the function: 'a' to 'd' or '*', lower case only.
            if (address[7] != '*' && (address[7] < 'a' || address[7] > 'd'))
                return false;

            // The first seven characters must be a number, e.g. "1234168a" passes.
            return Converter.IsNumber(address.Substring(0, 7));
        }

        /// <summary>
        /// Validates a given POCSAG address.
        /// </summary>
        /// <param name="address">POCSAG address.</param>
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
                throw new BosMonFormatException("Ungültige POCSAG-Adresse „" + address +
                    "“: erwartet 7 Ziffern und eine Funktion a–d oder „*“.");
            }
        }

        #region IBosMonSerializable Members

        /// <summary>
        /// Gets the name of the object for the XML stream.
        /// </summary>
        /// <param name="additionalInfo">SerializationAdditionalInfo.</param>
        /// <returns>Returns the name of the object for the XML stream.</returns>
        public override string GetSerializedObjectName(BosMon.Data.Serialization.IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "address";
        }

        #endregion

    }
}
