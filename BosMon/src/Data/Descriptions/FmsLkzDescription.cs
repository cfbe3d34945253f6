using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// FMS/POCSAG LKZ description.
    /// </summary>
    public sealed class FmsLkzDescription : Description<FmsLkzDescription>
    {
        /// <summary>
        /// Specifies the length of the FMS LKZ address.
        /// </summary>
        public const int ADDRESS_LEN = 1;

        /// <summary>
        /// Initialize description with given FMS address. 
        /// </summary>
        /// <param name="address">FMS address, eg A</param>
        public FmsLkzDescription(string address)
            : this(address, null, null)
        {
            // Runs after the base constructor has validated the address, so a null address has
            // already thrown there.
            if (address.Length != 1)
                throw new BosMonArgumentException();
        }

        /// <summary>
        /// Initialize description with given values. 
        /// Address and (if supplied,) long and short descriptions are required. 
        /// Proper formatting and unit tests are in the responsibility of the calling source!
        /// </summary>
        /// <param name="address">FMS address (1 hex digit).</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public FmsLkzDescription(string address, string shortDescr, string longDescr)
            : base(address, shortDescr, longDescr)
        {
            if (address.Length != 1)
                throw new BosMonArgumentException();
        }

        /// <summary>
        /// Gets the formatted FMS address.
        /// </summary>
        /// <param name="address">FMS LKZ address to format, eg 1</param>
        /// <returns>Returns the formatted FMS address, eg 1</returns>
        public static string GetFormattedAddress(string address)
        {
            if (!IsAddressValid(address))
                throw new BosMonArgumentException();

            return address;
        }

        /// <summary>
        /// Tests whether the given text is a valid FMS LKZ address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null)
                return false;

            if (address.Length != ADDRESS_LEN)
                return false;

            // Checks the single character only; the length test above guarantees index 0 exists.
            return Converter.IsHex(address[0]);
        }

        /// <summary>
        /// Validates a given FMS LKZ address.
        /// </summary>
        /// <param name="address">FMS LKZ address.</param>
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
                throw new BosMonFormatException("Ungültige Landeskennung „" + address +
                    "“: erwartet ein Hexadezimalzeichen.");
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
            return "lkz";
        }

        #endregion
    }
}
