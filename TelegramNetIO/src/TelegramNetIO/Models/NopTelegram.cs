/*
 * Serializes an empty value under the name 20 with numeric tags, or nop otherwise. It uses the
 * same tag choice as the timestamp telegram and returns no object name.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;

namespace TelegramNetIO.Models
{
	public class NopTelegram : IBosMonSerializable
	{
		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			var addInfo = additionalInfo as ITelegramSerializationAdditionalInfo;
			bool numeric = (addInfo != null) ? addInfo.Numeric : false;

			writer.Begin();

			writer.Write(numeric ? "20" : "nop", string.Empty);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return null;
		}
	}
}
