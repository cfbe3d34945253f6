using BosMon.Exceptions;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// FMS direction description.
    /// </summary>
    public sealed class FmsDirectionDescription : Description<FmsDirectionDescription>
    {
        /// <summary>
        /// Specifies the length of the FMS direction address.
        /// </summary>
        public const int ADDRESS_LEN = 1;

        /// <summary>
        /// Initialize description with given FMS address.
        /// </summary>
        /// <param name="address">FMS address, eg 0</param>
        public FmsDirectionDescription(string address) : this(address, null, null) { }

        /// <summary>
        /// Initialize description with given values. 
        /// Address and (if supplied,) long and short descriptions are required. 
        /// Proper formatting and unit tests are in the responsibility of the calling source!
        /// </summary>
        /// <param name="address">FMS address (1 hex digit).</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public FmsDirectionDescription(string address, string shortDescr, string longDescr)
            : base(address, shortDescr, longDescr)
        {
        }

        #region IBosMonSerializable Members

        /// <summary>
        /// Gets the name of the object for the XML stream.
        /// </summary>
        /// <param name="additionalInfo">SerializationAdditionalInfo</param>
        /// <returns>Returns the name of the object for the XML stream.</returns>
        public override string GetSerializedObjectName(BosMon.Data.Serialization.IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "direction";
        }

        #endregion

        /// <summary>
        /// Gets the formatted FMS address.
        /// </summary>
        /// <param name="address">FMS direction address to format, eg 0</param>
        /// <returns>Returns the formatted FMS address, eg 0.</returns>
        public static string GetFormattedAddress(string address)
        {
            if (!IsAddressValid(address))
                throw new BosMonArgumentException();

            return address;
        }

        /// <summary>
        /// Tests whether the given text is a valid FMS direction address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null)
                return false;

            if (address.Length != ADDRESS_LEN)
                return false;

            // Only the two characters "0" and "1" are valid.
            return (address[0] == '0' || address[0] == '1');
        }

        /// <summary>
        /// Validates a given FMS direction address.
        /// </summary>
        /// <param name="address">FMS direction address.</param>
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
                throw new BosMonFormatException("Ungültige Richtung „" + address +
                    "“: erwartet 0 oder 1.");
            }
        }
    }
}
