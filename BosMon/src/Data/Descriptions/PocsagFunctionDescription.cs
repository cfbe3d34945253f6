using System.Diagnostics.CodeAnalysis;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// POCSAG function description.
    /// </summary>
    public sealed class PocsagFunctionDescription : Description<PocsagFunctionDescription>
    {
        /// <summary>
        /// Specifies the length of the POCSAG function address.
        /// </summary>
        public const int ADDRESS_LEN = 1;

        /// <summary>
        /// Initialize description with given POCSAG address.
        /// </summary>
        /// <param name="address">POCSAG function address, eg a</param>
        public PocsagFunctionDescription(string address) : this(address, null, null) { }

        /// <summary>
        /// Initialize description with given values. 
        /// Address and (if supplied,) long and short descriptions are required. 
        /// Proper formatting and unit tests are in the responsibility of the calling source!
        /// </summary>
        /// <param name="address">POCSAG function (1 digit).</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public PocsagFunctionDescription(string address, string shortDescr, string longDescr)
            : base(address, shortDescr, longDescr)
        {
        }

        /// <summary>
        /// Gets the formatted POCSAG function address.
        /// </summary>
        /// <param name="s">POCSAG function address to format, eg a</param>
        /// <returns>Returns the formatted POCSAG address, eg a</returns>
        public static string GetFormattedAddress(string s)
        {
            if (!IsAddressValid(s))
                throw new BosMonArgumentException();

            return s;
        }

        /// <summary>
        /// Tests whether the given text is a valid POCSAG function address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null)
                return false;

            if (address.Length != ADDRESS_LEN)
                return false;

            return (address[0] >= 'a' && address[0] <= 'd');
        }

        /// <summary>
        /// Validates a given POCSAG function address.
        /// </summary>
        /// <param name="address">POCSAG function address.</param>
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
                throw new BosMonFormatException("Ungültige POCSAG-Funktion „" + address +
                    "“: erwartet a, b, c oder d.");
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
            return "function";
        }

        #endregion

    }
}
