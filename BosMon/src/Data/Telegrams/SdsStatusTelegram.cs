using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// SDS carrying a 16-bit status value.
    /// </summary>
    public sealed class SdsStatusTelegram : SdsTelegram
    {
        public const int TYPE_SDS_STATUS = 7;

        private readonly ushort m_status;

        public SdsStatusTelegram(long timestamp, string from, string to, uint flags, int sourceId, ushort status, object tag)
            : base(timestamp, from, to, flags, sourceId, tag)
        {
            m_status = status;
        }

        public override int Type
        {
            get { return TYPE_SDS_STATUS; }
        }

        public ushort Status
        {
            get { return m_status; }
        }

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("status", (int)m_status);
            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
