/*
 * Serializes a single timestamp as one value, named 60 when the additional info asks for numeric
 * tags and systemtimestamp otherwise. The stored timestamp is written unchanged, and no object
 * name is returned.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;

namespace TelegramNetIO.Models
{
	public class LiveTelegram : IBosMonSerializable
	{
		long _timestamp;

		public LiveTelegram(long timestamp)
		{
			_timestamp = timestamp;
		}

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			// Info that is null, or that is not telegram-specific, falls back to named tags.
			var addInfo = additionalInfo as ITelegramSerializationAdditionalInfo;
			bool numeric = (addInfo != null) ? addInfo.Numeric : false;

			writer.Begin();

			writer.Write(numeric ? "60" : "systemtimestamp", _timestamp);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return null;
		}
	}
}
