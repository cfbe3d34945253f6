using BosMon.Exceptions;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// FMS/POCSAG BOS description.
    /// </summary>
    public sealed class FmsBosDescription : Description<FmsBosDescription>
    {
        /// <summary>
        /// Specifies the length of the FMS BOS address.
        /// </summary>
        public const int ADDRESS_LEN = 1;

        /// <summary>
        /// Initialize description with given FMS address.
        /// </summary>
        /// <param name="address">FMS address, eg A</param>
        public FmsBosDescription(string address) : this(address, null, null) { }

        /// <summary>
        /// Initialize description with given values. 
        /// Address and (if supplied,) long and short descriptions are required. 
        /// Proper formatting and unit tests are in the responsibility of the calling source!
        /// </summary>
        /// <param name="address">FMS address (1 hex digit).</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public FmsBosDescription(string address, string shortDescr, string longDescr)
            : base(address, shortDescr, longDescr)
        {
        }


        /// <summary>
        /// Gets the formatted FMS BOS address.
        /// </summary>
        /// <param name="address">FMS BOS address to format, eg A</param>
        /// <returns>Returns the formatted FMS address.</returns>
        public static string GetFormattedAddress(string address)
        {
            if (IsAddressValid(address))
                return address;

            throw new BosMonArgumentException();
        }

        /// <summary>
        /// Tests whether the given text is a valid FMS BOS address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null)
                return false;

            if (address.Length != ADDRESS_LEN)
                return false;

            // Only upper-case hex is accepted here; "a" is rejected while "A" passes.
            return IsUpperHex(address[0]);
        }

        private static bool IsUpperHex(char c)
        {
            // Accepts 0-9 and A-F, e.g. 'C' is valid, 'c' is not.
            return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F');
        }


        /// <summary>
        /// Validates a given FMS BOS address.
        /// </summary>
        /// <param name="address">FMS BOS address.</param>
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
                throw new BosMonFormatException("Ungültige BOS-Kennung „" + address +
                    "“: erwartet ein Zeichen 0–9 oder A–F.");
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
            return "bos";
        }

        #endregion

    }
}
