using BosMon.Data.Descriptions;
using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// POCSAG pager telegram: 7-digit RIC, function letter a..d and an optional text.
    /// </summary>
    public sealed class PocsagTelegram : Telegram
    {
        public const int TYPE_POCSAG = 3;

        private string m_message;
        private readonly string m_function;

        public PocsagTelegram(long timestamp, string address, string message, string function, uint flags, int sourceId, object tag)
            : base(timestamp, address, flags, sourceId, tag)
        {
            m_message = message ?? "";
            m_function = function ?? "";
        }

        public override int Type
        {
            get { return TYPE_POCSAG; }
        }

        public string Message
        {
            get { return m_message; }
            set { m_message = value ?? ""; }
        }

        public string Msg => Message;

        public string Func
        {
            get { return m_function; }
        }

        /// <summary>
        /// Seven digits, checked by the address description with its wildcard function.
        /// </summary>
        public static bool IsAddressValid(string address)
        {
            return address != null && PocsagAddressDescription.IsAddressValid(address + "*");
        }

        public static bool IsAddressValid(string address, string function)
        {
            return address != null && function != null && function.Length == 1 && function != "*"
                && PocsagAddressDescription.IsAddressValid(address + function);
        }

        /// <summary>
        /// RIC and function letter, e.g. "1234567a".
        /// </summary>
        public override string GetFormattedValue()
        {
            return Address + m_function;
        }

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("function", m_function);
            if (m_message.Length > 0)
            {
                writer.Write("message", m_message);
            }
            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
