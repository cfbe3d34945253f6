using BosMon.Data.Descriptions;
using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// TETRA short data telegram: Address is the sending ISSI, To the receiving one.
    /// </summary>
    public abstract class SdsTelegram : Telegram
    {
        private readonly string m_to;

        protected SdsTelegram(long timestamp, string from, string to, uint flags, int sourceId, object tag)
            : base(timestamp, from, flags, sourceId, tag)
        {
            m_to = to ?? "";
        }

        public string To
        {
            get { return m_to; }
        }

        public static bool IsAddressValid(string address)
        {
            return TetraIssiDescription.IsAddressValid(address);
        }

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("to", m_to);
            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
