using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// FMS/POCSAG OKZ description.
    /// </summary>
    public sealed class FmsOkzDescription : Description<FmsOkzDescription>
    {
        /// <summary>
        /// Specifies the length of the FMS OKZ address.
        /// </summary>
        public const int ADDRESS_LEN = 4;

        /// <summary>
        /// Initialize description with given FMS address. 
        /// </summary>
        /// <param name="address">FMS address</param>
        public FmsOkzDescription(string address) : this(address, null, null) { }

        /// <summary>
        /// Initialize description with given values. 
        /// Address and (if supplied,) long and short descriptions are required. 
        /// Proper formatting and unit tests are in the responsibility of the calling source!
        /// </summary>
        /// <param name="address">FMS address (4 hex digits).</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public FmsOkzDescription(string address, string shortDescr, string longDescr)
            : base(address, shortDescr, longDescr)
        {
        }

        /// <summary>
        /// Gets the formatted FMS address.
        /// </summary>
        /// <param name="s">FMS OKZ address to format, eg ABF3</param>
        /// <returns>Returns the formatted FMS address, eg A-B-F3</returns>
        public static string GetFormattedAddress(string s)
        {
            if (!IsAddressValid(s))
                throw new BosMonArgumentException();

            // Groups 4 characters as 1-1-2, e.g. "ABF3" gives "A-B-F3".
            return new string(new char[] { s[0], '-', s[1], '-', s[2], s[3] });
        }

        /// <summary>
        /// Tests wheteher the given text is a valid FMS OKZ address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null) return false;
            if (address.Length != ADDRESS_LEN) return false;

            return Converter.IsHex(address);
        }

        /// <summary>
        /// Validates a given FMS OKZ address.
        /// </summary>
        /// <param name="address">FMS OKZ address.</param>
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
                throw new BosMonFormatException("Ungültige Ortskennung „" + address +
                    "“: erwartet 4 Hexadezimalzeichen.");
            }
        }

        #region IBosMonSerializable Members

        /// <summary>
        /// Gets the name of the object for the XML stream.
        /// </summary>
        /// <param name="additionalInfo">SerializationAdditionalInfo</param>
        /// <returns>Returns the name of the object for the XML stream.</returns>
        public override string GetSerializedObjectName(BosMon.Data.Serialization.IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "okz";
        }

        #endregion

        /// <summary>
        /// See Description.GetFormattedAddress.
        /// </summary>
        public override string GetFormattedAddress()
        {
            // Same grouping as the static overload; the address was validated to 4 characters at
            // construction.
            return new string(new char[] { Address[0], '-', Address[1], '-', Address[2], Address[3] });
        }
    }
}
