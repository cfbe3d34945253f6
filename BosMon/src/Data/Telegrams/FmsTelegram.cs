using BosMon.Data.Descriptions;
using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// FMS vehicle status telegram: 8-digit hex vehicle address, status 0..15, tactical info 0..3
    /// and an optional free text.
    /// </summary>
    public sealed class FmsTelegram : Telegram
    {
        public const int TYPE_FMS = 2;

        /// <summary>
        /// Bit 2 of the info byte marks a telegram sent from the station to the vehicle.
        /// </summary>
        private const byte INFO_TO_VEHICLE = 2;

        public enum Direction : int
        {
            FromVehicle = 0,
            ToVehicle = 1,
            From = FromVehicle, In = FromVehicle, Input = FromVehicle, MobileToBase = FromVehicle, RECEIVED = FromVehicle
        }

        private readonly byte m_status;
        private readonly byte m_info;
        private string m_message;

        public FmsTelegram(long timestamp, string address, byte status, byte info, uint flags, int sourceId, string message, object tag = null)
            : base(timestamp, address, flags, sourceId, tag)
        {
            m_status = status;
            m_info = info;
            m_message = message ?? "";
        }

        public override int Type
        {
            get { return TYPE_FMS; }
        }

        public byte Status
        {
            get { return m_status; }
        }

        public byte Info
        {
            get { return m_info; }
        }

        public string Message
        {
            get { return m_message; }
            set { m_message = value ?? ""; }
        }

        public string Msg => Message;

        public Direction GetDirection()
        {
            return (m_info & INFO_TO_VEHICLE) != 0 ? Direction.ToVehicle : Direction.FromVehicle;
        }

        public static bool IsAddressValid(string address)
        {
            return FmsFzgDescription.IsAddressValid(address);
        }

        public static bool IsAddressValid(string address, byte status, byte info)
        {
            return IsAddressValid(address) && status <= 15 && info <= 3;
        }

        /// <summary>
        /// "12345678" becomes "1-2-34-5678"; an invalid address is shown as it is.
        /// </summary>
        public override string GetFormattedValue()
        {
            if (!IsAddressValid(Address))
            {
                return Address;
            }
            return Address.Substring(0, 1) + "-" + Address.Substring(1, 1) + "-" + Address.Substring(2, 2) + "-" + Address.Substring(4);
        }

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("status", (int)m_status);
            writer.Write("info", (int)m_info);
            if (m_message.Length > 0)
            {
                writer.Write("message", m_message);
            }
            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
