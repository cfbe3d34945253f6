/*
 * Serializes an object holding one zero value. It is keyed KOD when additionalInfo is telegram
 * info with Numeric set, and TRX otherwise, including null or other info types. The object name is
 * null.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;

namespace HttpPages.Serializable
{
    public class NopTelegram : IBosMonSerializable
    {
        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            var telegramInfo = additionalInfo as ITelegramSerializationAdditionalInfo;
            var numeric = telegramInfo != null && telegramInfo.Numeric;
            writer.Begin();
            writer.Write(numeric ? "KOD" : "TRX", 0);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return null;
        }
    }
}
