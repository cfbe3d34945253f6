using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// FMS/POCSAG status description.
    /// </summary>
    public sealed class FmsStatusDescription : Description<FmsStatusDescription>
    {
        private DIRECTION m_direction;

        /// <summary>
        /// Specifies the length of the FMS status address.
        /// </summary>
        public const int ADDRESS_LEN = 2;

        /// <summary>
        /// Initialize description with given FMS address.
        /// </summary>
        /// <param name="address">FMS address, eg A1</param>
        /// <param name="direction">Message direction.</param>
        public FmsStatusDescription(string address, DIRECTION direction)
            : this(address, direction, null, null) 
        { 
        }

        /// <summary>
        /// Initialize description with given values. 
        /// Address and (if supplied,) long and short descriptions are required. 
        /// Proper formatting and unit tests are in the responsibility of the calling source!
        /// </summary>
        /// <param name="address">FMS address (2 hex digits)</param>
        /// <param name="direction">Message direction</param>
        /// <param name="shortDescr">Short description, null results in an empty string.</param>
        /// <param name="longDescr">Long description, null results in an empty string.</param>
        public FmsStatusDescription(string address, DIRECTION direction, string shortDescr, string longDescr)
            : base(address, shortDescr, longDescr)
        {
            // Direction is not part of the address, so two descriptions with the same status can
            // differ only by direction.
            m_direction = direction;
        }

        /// <summary>
        /// Direction of the telegram.
        /// </summary>
        public DIRECTION Direction
        {
            set
            {
                if (m_direction != value)
                {
                    // Only a real change raises ItemModified.
                    m_direction = value; 
                    OnItemModified();
                }
            }
            get
            {
                return m_direction;
            }
        }

        /// <summary>
        /// Direction of the FMS message.
        /// </summary>
        public enum DIRECTION
        { 
            /// <summary>
            /// Explicit values 0 and 1 keep the numeric form stable for anything that stores the
            /// enum as a number.
            /// </summary>
            FROM_VEHICLE = 0,
            TO_VEHICLE = 1,
            FMS_TO_RIC = TO_VEHICLE, RIC_TO_FMS = FROM_VEHICLE, OUTGOING = FROM_VEHICLE
        }

        /// <summary>
        /// Gets the formatted FMS address.
        /// </summary>
        /// <param name="s">FMS status address to format, eg A1</param>
        /// <returns>Returns the formatted FMS address, eg A-1</returns>
        public static string GetFormattedAddress(string s)
        {
            if (!IsAddressValid(s))
                throw new BosMonArgumentException();

            // A leading '0' is shown as '*', e.g. "03" gives "*-3"; otherwise a dash is inserted,
            // e.g. "A1" gives "A-1".
            if (s[0] == '0')
                return "*-" + s[1];
            else
                return s.Insert(1, "-"); // old style for FF F1..FF FE
        }

        /// <summary>
        /// Tests wheteher the given text is a valid FMS status address.
        /// </summary>
        /// <param name="address">Text to test.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public static bool IsAddressValid(string address)
        {
            if (address == null) return false;
            if (address.Length != ADDRESS_LEN) return false;

            // The first character may be '*' or a hex digit; the second must be hex.
            if (address[0] != '*' && !Converter.IsHex(address[0])) return false;
            return Converter.IsHex(address[1]);
        }

        /// <summary>
        /// Validates a given FMS status address.
        /// </summary>
        /// <param name="address">FMS status address.</param>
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
                throw new BosMonFormatException("Ungültiger FMS-Status „" + address +
                    "“: erwartet 2 Hexadezimalzeichen, das erste darf „*“ sein.");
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
            return "status";
        }

        #endregion

        /// <summary>
        /// See Description.GetFormattedAddress.
        /// </summary>
        public override string GetFormattedAddress()
        {
            // Mirrors the static GetFormattedAddress so both paths give the same text.
            if (Address[0] == '0')
                return "*-" + Address[1];
            else
                return Address.Insert(1, "-"); // old style for FF F1..FF FE                                                      
        }

        /// <summary>
        /// See Description.InternalReplaceBy.
        /// </summary>
        protected override bool InternalReplaceBy(FmsStatusDescription description)
        {
            const bool CHANGED = true;
            // The base call checks null and the address first, so description is non-null when
            // Direction is read.
            bool isModified = base.InternalReplaceBy(description);

            if (m_direction != description.Direction)
            {
                m_direction = description.Direction;
                isModified |= CHANGED;
            }

            return isModified;
        }
        
    }
}
