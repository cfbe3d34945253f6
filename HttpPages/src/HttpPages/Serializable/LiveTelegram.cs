/*
 * Serializes a single Timestamp entry, the given DateTime as Unix time in milliseconds, computed
 * once in the constructor.
 */
using System;
using BosMon.Data.Serialization;
using BosMon.Utils;

namespace HttpPages.Serializable
{
    public class LiveTelegram : IBosMonSerializable
    {
        private readonly long _timeStamp;

        public LiveTelegram(DateTime dateTime)
        {
            _timeStamp = BosMon.Utils.Misc.ConvertToUnixTimestampMilli(dateTime, false);
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // Begin and End bracket the one entry this object writes.
            writer.Begin();
            writer.Write("Timestamp", _timeStamp);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return null;
        }
    }
}
