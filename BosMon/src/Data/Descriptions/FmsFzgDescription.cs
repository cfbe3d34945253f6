using System;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.UserManagement;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// FMS/POCSAG vehicle description.
    /// </summary>
    public class FmsFzgDescription : DescriptionWithLocationProxy<VehicleDescription>
    {
        private string m_address;

        /// <summary>
        /// Specifies the length of the FMS vehicle address.
        /// </summary>
        public const int ADDRESS_LEN = 8;

        /// <summary>
        /// Initialize description with given values. 
        /// </summary>
        /// <param name="address">FMS address</param>
        /// <exception cref="BosMonArgumentNullException">address is null.</exception>
        public FmsFzgDescription(string address)
            : base(address)
        {
            // The base constructor has already received the address before this check runs.
            ValidateAddress(address);
            m_address = address;
        }

        /// <summary>
        /// Creates a new FMS vehicle description. 
        /// </summary>
        /// <param name="address">FMS address.</param>
        /// <param name="vehicleDescription">Vehicles's description.</param>
        /// <exception cref="BosMonArgumentNullException">address is null.</exception>
        public FmsFzgDescription(string address, VehicleDescription vehicleDescription)
            : base(address)
        {
            ValidateAddress(address);
            m_address = address;
            Parent = vehicleDescription;
        }

        /// <summary>
        /// Creates a new FMS vehicle description with its own vehicle description of the same address.
        /// </summary>
        public FmsFzgDescription(string address, string location, string shortDescription, string longDescription)
            : this(address, new VehicleDescription(address, location, null, null, shortDescription, longDescription, null, null, default(VehicleDescription.OCCUPANCY), (AccountTag[])null, null))
        {
        }

        /// <summary>
        /// Gets the formatted FMS address.
        /// </summary>
        /// <param name="s">FMS vehicle address to format, eg 12345678.</param>
        /// <returns>Returns the formatted FMS address, eg 1-2-34-5678.</returns>
        public static string GetFormattedAddress(string s)
        {
            if (!IsAddressValid(s))
                throw new BosMonArgumentException();

            // Groups the 8 characters as 1-1-2-4, e.g. "12345678" gives "1-2-34-5678".
            return new string(new char[] { s[0], '-', s[1], '-', s[2], s[3], 
                '-', s[4], s[5], s[6], s[7] });
        }

        /// <summary>
        /// Assures that a given FMS address is valid.
        /// </summary>
        /// <param name="address">FMS address to validate.</param>
        /// <exception cref="BosMonArgumentNullException">Argument address is null.</exception>
        /// <exception cref="BosMonFormatException">Address is not valid.</exception>
        private void ValidateAddress(string address)
        {
            if (address == null)
            {
                throw new BosMonArgumentNullException("address");
            }

            if (!IsAddressValid(address))
            {
                throw new BosMonFormatException("Ungültige FMS-Kennung „" + address +
                    "“: erwartet 8 Hexadezimalzeichen.");
            }
        }

        /// <summary>
        /// Tests wheteher the given text is a valid FMS address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null) return false;
            if (address.Length != ADDRESS_LEN) return false;

            // The whole string must be hex; length is fixed at 8 by the line above.
            return Converter.IsHex(address);
        }

        /// <summary>
        /// Gets a formatted FMS address.
        /// </summary>
        /// <returns>Returns the formatted FMS vehicle address, eg 1-2-34-5678.</returns>
        public override string GetFormattedAddress()
        {
            // Assumes Address holds 8 characters, which the constructors enforce through
            // ValidateAddress.
            return new string(new char[] { Address[0], '-', Address[1], '-', 
                Address[2], Address[3], '-', Address[4], Address[5], Address[6],
                Address[7] });
        }
    }
}
