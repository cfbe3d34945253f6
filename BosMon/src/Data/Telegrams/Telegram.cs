using System;
using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// Base of all telegram kinds: timestamp (DateTime ticks), address, flags, source and the
    /// extensions attached to it.
    /// </summary>
    public abstract class Telegram : ITelegram
    {
        /// <summary>
        /// Object type names, as the filters write them in front of their fields.
        /// </summary>
        public const string OBJECT_SDS = "SDS";
        public const string OBJECT_STATUS = "VEHICLESTATUS";

        /// <summary>
        /// Type codes returned by Type.
        /// </summary>
        public static class TelegramType
        {
            public const int ZVEI = ZveiTelegram.TYPE_ZVEI;
            public const int FMS = FmsTelegram.TYPE_FMS;
            public const int POCSAG = PocsagTelegram.TYPE_POCSAG;
            public const int DTMF = DtmfTelegram.TYPE_DTMF;
            public const int ZVEI_DTMF = ZveiDtmfTelegram.TYPE_ZVEIDTMF;
        }

        /// <summary>
        /// Which description is added when a telegram is written as XML.
        /// </summary>
        public enum XML_DESCRIPTION
        {
            NO = 0,
            SHORT = 1,
            ALL = 2
        }

        private readonly long m_timestamp;
        private readonly string m_address;
        private uint m_flags;
        private readonly int m_sourceId;
        private ITelegramExtensionsCollection m_extensions;

        protected Telegram(long timestamp, string address, uint flags, int sourceId, object tag)
        {
            m_timestamp = timestamp;
            m_address = address;
            m_flags = flags;
            m_sourceId = sourceId;
            Tag = tag;
        }

        public abstract int Type { get; }

        public long Timestamp
        {
            get { return m_timestamp; }
        }

        public string Address
        {
            get { return m_address; }
        }

        public uint Flags
        {
            get { return m_flags; }
            set { m_flags = value; }
        }

        public int SourceId
        {
            get { return m_sourceId; }
        }

        public object Tag { get; set; }

        /// <summary>
        /// Created on first use, so telegrams can be built before the extension manager is set.
        /// </summary>
        public ITelegramExtensionsCollection Extensions
        {
            get
            {
                if (m_extensions == null)
                {
                    m_extensions = new TelegramExtensionsCollection();
                }
                return m_extensions;
            }
        }

        public virtual string GetFormattedValue()
        {
            return Address;
        }

        public bool IsFlagSet(uint value)
        {
            return (m_flags & value) == value;
        }

        public void ClearFlag(uint value)
        {
            m_flags &= ~value;
        }

        public void SetFlag(uint value)
        {
            m_flags |= value;
        }

        /// <summary>Clears the bits of <paramref name="clear"/>, then sets those of <paramref name="set"/>.</summary>
        public void ModifyFlags(uint set, uint clear)
        {
            m_flags = (m_flags & ~clear) | set;
        }

        /// <summary>
        /// The copy gets its own extension slots; the extension objects are shared.
        /// </summary>
        public virtual object Clone()
        {
            Telegram copy = (Telegram)MemberwiseClone();
            if (m_extensions is TelegramExtensionsCollection extensions)
            {
                copy.m_extensions = new TelegramExtensionsCollection(extensions);
            }
            return copy;
        }

        public override string ToString()
        {
            return GetFormattedValue();
        }

        #region IBosMonSerializable members

        public virtual string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return additionalInfo != null && additionalInfo.Numeric ? "10" : "telegram";
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();
            InternalSerializeData(writer, additionalInfo as ITelegramSerializationAdditionalInfo);
            writer.End();
        }

        /// <summary>
        /// Writes the common fields in the form XmlTelegramFactory reads them (timestamp as Unix
        /// milliseconds), then every extension whose index the additional info lists.
        /// </summary>
        protected virtual void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("address", m_address);
            writer.Write("type", Type);
            writer.Write("flags", (long)m_flags);
            writer.Write("timestamp", (long)(new DateTime(m_timestamp) - new DateTime(1970, 1, 1)).TotalMilliseconds);

            if (additionalInfo != null && additionalInfo.ExtensionIds != null && m_extensions != null)
            {
                foreach (int idx in additionalInfo.ExtensionIds)
                {
                    ITelegramExtension extension = idx >= 0 && idx < m_extensions.Count ? m_extensions[idx] : null;
                    if (extension != null)
                    {
                        writer.Write(extension.GetSerializedObjectName(additionalInfo), extension, additionalInfo);
                    }
                }
            }
        }

        #endregion
    }
}
