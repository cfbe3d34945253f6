/*
 * Carries one network event and turns it into the text that NetworkEventList sends. GetData
 * creates a writer from the injected factory, prefixes the XML declaration for XML writers and
 * serializes this item under the object name "event". GetSerializedData, the IBosMonSerializable
 * callback, then picks the simple legacy layout or the full layout based on Format.
 * NetworkActionProvider sets the properties right after construction, and they must be filled
 * before GetData runs.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography.X509Certificates;

using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Log;

using TelegramsEvents.Utils;
using AddTelegramDescriptions;
using BosMon.Data.Descriptions;

namespace TelegramsEvents.Actions
{
    class NetworkEventItem : AlarmEventItem, IBosMonSerializable
    {
        public IVariablesCollection Variables { get; set; }
        public ITelegram Telegram { get; set; }
        public int Port { get; set; }
        public string HostName { get; set; }
        public String Name { get; set; }
        public bool UseSSL { get; set; }
        public string[] Users { get; set; }
        /// <summary>URL used only if event is JSON (full) type.</summary>
        public string Url { get; set; }
        public NETWORK_EVENT_FORMAT Format { get; set; }

        private IBosMonSerializationWriterFactory m_serializationFactory;

        public NetworkEventItem(int id, IBosMonSerializationWriterFactory serializationFactory)
        {
            m_id = id;
            // A null factory throws at construction, since GetData could not create a writer
            // without it.
            m_serializationFactory = serializationFactory ?? throw new BosMonArgumentNullException();
        }

        private const string XML_HELLO = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>";
        private static int[] GetExtensionIdxsWithout(int idx)
        {
            // Returns every extension index except idx; ExtCount 4 and idx 1 give [0, 2, 3]. i is
            // the output slot and j the source index, and on the skipped index --i cancels the
            // loop's ++i. idx must lie in 0..ExtCount-1, otherwise the last write runs past the
            // shorter array.
            int[] list = new int[TelegramExtensionManager.ExtCount - 1];
            for (int i = 0, j = 0; j < TelegramExtensionManager.ExtCount; ++i, ++j)
            {
                if (j == idx)
                    --i;
                else
                    list[i] = j;
            }

            return list;
        }

        public string GetData()
        {
            StringBuilder sb = new StringBuilder();

            IBosMonSerializationWriter writer = m_serializationFactory.CreateInstance();
            // The additional info lists all telegram extensions except the short-description one.
            // Only the full layout passes it on to the telegram's own serialization.
            TelegramSerializationAdditionalInfo additionalInfo = new TelegramSerializationAdditionalInfo(GetExtensionIdxsWithout(AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex));

            // The declaration is written as its own line before the serializer output; JSON output
            // gets no prefix.
            if (writer is BosMonXmlSerializationWriter)
                sb.AppendLine(XML_HELLO);

            ((IBosMonSerializer)writer).Serialize(this, GetSerializedObjectName(null), sb, additionalInfo);
            return sb.ToString();
        }

        private void GetSerializedDataFull(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // XML output marks the full layout with a format property of 2 on the root element;
            // other writers begin without properties.
            if (writer is BosMonXmlSerializationWriter)
                ((BosMonXmlSerializationWriter)writer).Begin(new BosMonXmlProperty("format", "2"));
            else
                writer.Begin();

            writer.Write("name", Name);

            // User entries may contain variables, which are expanded at serialization time, so
            // Variables must be non-null whenever Users is set.
            if (Users != null)
            {
                foreach (String user in Users)
                    writer.Write("user", Variables.ReplaceVariables(user));
            }

            // The telegram serializes itself under its own object name, using the additional info
            // to choose its extensions.
            writer.Write(Telegram.GetSerializedObjectName(additionalInfo), Telegram, additionalInfo);
            writer.End();
        }

        /// <summary>
        /// Flat layout: name, address, type, a Unix timestamp in milliseconds and a constant flags
        /// value of 0. Type-specific and description fields follow, and users come last.
        /// additionalInfo is not used, so the short description still appears here.
        /// </summary>
        private void GetSerializedDataSimple(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();
            writer.Write("name", Name);
            writer.Write("address", Telegram.Address);
            writer.Write("type", Telegram.Type);
            writer.Write("timestamp", BosMon.Utils.Misc.ConvertToUnixTimestampMilli(Telegram.Timestamp));
            writer.Write("flags", 0);

            FmsTelegram fmsTelegram = Telegram as FmsTelegram;
            if (fmsTelegram != null)
            {
                writer.Write("status", fmsTelegram.Status.ToString());
                // Direction is encoded as "0" for mobile to base and "1" for every other
                // direction.
                writer.Write("direction", fmsTelegram.GetDirection() == FmsTelegram.Direction.MobileToBase ? "0" : "1");

                // The message is written only when bit value 2 is set. Flags 3 gives 3 & 2 = 2 and
                // includes it; Flags 1 does not.
                if ((fmsTelegram.Flags & 2u) == 2u)
                    writer.Write("message", fmsTelegram.Message);
            }
            else
            {
                PocsagTelegram pocsagTelegram = Telegram as PocsagTelegram;
                if (pocsagTelegram != null)
                {
                    writer.Write("function", pocsagTelegram.Func);
                    writer.Write("message", pocsagTelegram.Message);
                }
            }

            // A missing or non-IDescription extension skips location and both description fields.
            IDescription description = Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as IDescription;
            if (description != null)
            {
                IDescriptionWithLocation locDescription = description as IDescriptionWithLocation;
                if (locDescription != null)
                {
                    if (!string.IsNullOrEmpty(locDescription.Location))
                        writer.Write("location", locDescription.Location);
                }

                if (!string.IsNullOrEmpty(description.ShortDescription))
                    writer.Write("shortdescription", description.ShortDescription);
                if (!string.IsNullOrEmpty(description.LongDescription))
                    writer.Write("longdescription", description.LongDescription);
            }

            if (Users != null)
            {
                foreach (String user in Users)
                    writer.Write("user", Variables.ReplaceVariables(user));
            }

            writer.End();
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // Only LEGACY_SIMPLE uses the flat layout; every other format uses the full one.
            if (Format == NETWORK_EVENT_FORMAT.LEGACY_SIMPLE)
            {
                GetSerializedDataSimple(writer, additionalInfo);
            }
            else
            {
                GetSerializedDataFull(writer, additionalInfo);
            }
        }

        /// <summary>
        /// Both layouts use the same root name. GetData passes null because the name does not
        /// depend on the additional info.
        /// </summary>
        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "event";
        }
    };
}
