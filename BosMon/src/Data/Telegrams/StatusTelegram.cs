/*
 * Models a status telegram, which carries a 16-bit status code and a direction on top of the
 * address, timestamp, flags, source id and tag held by the base telegram. Static helpers convert
 * between the code and its one- or two-character text form. The formatted value is the address,
 * passed through an optional shared formatter. Serialization writes status and direction ahead of
 * the base data.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Serialization;
using BosMon.Exceptions;

namespace BosMon.Data.Telegrams
{
    public class StatusTelegram : Telegram
    {
        // directions
        public enum DIRECTION : int
        {
            FromVehicle = 0,
            ToVehicle = 1,
            // names callers use for the same two directions
            FROM_VEHICLE = FromVehicle, IN = FromVehicle, In = FromVehicle, INCOMING = FromVehicle, RECEIVED = FromVehicle, FromTrain = FromVehicle, GoingFrom = FromVehicle,
            TO_VEHICLE = ToVehicle, Switch = ToVehicle, OUT = ToVehicle, SENT = ToVehicle, ToTrain = ToVehicle, GoingTo = ToVehicle
        }

        // flags
        public const int TYPE_STATUS = 9;
        /// <summary>
        /// These are bits for the flags value handed to the base constructor, and they don't
        /// overlap the FLAGS bits below.
        /// </summary>
        public const uint FLAG_IS_AUTO_GENERATED = 2;
        public const uint FLAG_IS_MANUAL_GENERATED = 4;
        public const uint FLAG_IS_INITIAL_VALUE = 8;
        /// <summary>
        /// Flags of statuses made up by the program, not received (high bits, apart from the ones above).
        /// </summary>
        [System.Flags]
        public enum FLAGS : uint
        {
            SYNTETIC_INTERPOLATED_ENTRY = 0x10000000,
            SYNTETIC_CLOCK_SYNC_POINT = 0x20000000
        }

        // variables
        private ushort m_status;
        private DIRECTION m_direction;

        // interface
        public static ITelegramAddressFormatter TelegramAddressFormatter
        {
            get;
            set;
        }

        // constructors
        public StatusTelegram(long timestamp, string address, DIRECTION direction, uint flags, int sourceId, ushort status, object tag)
            : base(timestamp, address, flags, sourceId, tag)
        {
            m_status = status;
            m_direction = direction;
        }

        // properties
        public override int Type
        {
            get
            {
                return TYPE_STATUS;
            }
        }

        public ushort Status
        {
            get
            {
                return m_status;
            }

            set
            {
                m_status = value;
            }
        }

        public DIRECTION Direction
        {
            get
            {
                return m_direction;
            }

            set
            {
                m_direction = value;
            }
        }

        // methods
        public static ushort StatusFromString(string s)
        {
            // One character gives its own code. Two characters put the first in the high byte and
            // the second in the low byte, e.g. "12" gives (0x31 << 8) + 0x32 = 0x3132. Any other
            // length throws.
            switch (s.Length)
            {
                case 1:
                    return (ushort)s[0];

                case 2:
                    return (ushort)((s[0] << 8) + s[1]);

                default:
                    throw new BosMonArgumentException("s");
            }

        }

        public static bool TryConvertStatusFromString(string s, out ushort value)
        {
            // Uses the same packing as StatusFromString, but a wrong length yields false and 0
            // instead of an exception.
            switch (s.Length)
            {
                case 1:
                    value = (ushort)s[0];
                    return true;

                case 2:
                    value = (ushort)((s[0] << 8) + s[1]);
                    return true;

                default:
                    value = 0;
                    return false;
            }

        }

        public static string StatusToString(ushort status)
        {
            // Values above 0xff are split back into two characters, so 0x3132 gives "12". Smaller
            // values get a leading '0', so 0x35 gives "05".
            if (status > 0xff)
                return "" + (char)((status >> 8) & 0xff) + (char)(status & 0xff);
            else
                return "0" + (char)(status & 0xff);
        }

        public override string GetFormattedValue()
        {
            if (TelegramAddressFormatter != null)
                return TelegramAddressFormatter.Format(Address);
            else
                return Address;
        }

        // abstracts
        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            // Written before the base fields, so the status-specific data comes ahead of the
            // common telegram data.
            writer.Write("status", (int)m_status);
            writer.Write("direction", (int)m_direction);

            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
