using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// SDS carrying a text message.
    /// </summary>
    public sealed class SdsMessageTelegram : SdsTelegram
    {
        public const int TYPE_SDS_MESSAGE = 6;

        private readonly string m_message;

        public SdsMessageTelegram(long timestamp, string from, string to, uint flags, int sourceId, string message, object tag)
            : base(timestamp, from, to, flags, sourceId, tag)
        {
            m_message = message ?? "";
        }

        public override int Type
        {
            get { return TYPE_SDS_MESSAGE; }
        }

        public string Message
        {
            get { return m_message; }
        }

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("message", m_message);
            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
