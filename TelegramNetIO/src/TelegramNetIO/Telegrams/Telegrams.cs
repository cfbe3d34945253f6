/*
 * Defines two small serializable payloads: one carries a single timestamp and the other an empty
 * end marker. Each writes exactly one field between writer.Begin and writer.End. Each uses a
 * one-letter key only when the additional info is telegram-specific and sets Numeric, and the long
 * key name otherwise.
 */
using System.Windows.Forms;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Telegrams.PelneNorTelegrams;
using BosMon.Logging;
using BosMon.Logging.ProcessingMessages;
using BosMon.Logging.TaskStatus;
using BosMon.Logging.TelegramConsoleMessages;
using BosMon.Shared.BaseClasses;
using BosMon.Shared.Cache;
using BosMon.Shared.Json;
using BosMon.Utils;

namespace TelegramNetIO.Telegrams
{
	public class LiveTelegram : IBosMonSerializable
	{
		private long timestamp;

		public LiveTelegram(long timestamp)
		{
			this.timestamp = timestamp;
		}

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			ITelegramSerializationAdditionalInfo telegramsAdditionalInfo
				= additionalInfo as ITelegramSerializationAdditionalInfo;

			// Null additional info, or any other info type, falls back to the long key names.
			var numericMode = telegramsAdditionalInfo != null
				&& telegramsAdditionalInfo.Numeric;

			writer.Begin();

			writer.Write(numericMode ? "t" : "Timestamp", timestamp);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			// No object name is supplied, whatever the additional info.
			return null;
		}
	}

	public class NopTelegram : IBosMonSerializable
	{
		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			ITelegramSerializationAdditionalInfo telegramsAdditionalInfo
				= additionalInfo as ITelegramSerializationAdditionalInfo;

			var numericMode = telegramsAdditionalInfo != null
				&& telegramsAdditionalInfo.Numeric;

			writer.Begin();

			// The value is always empty, so the key alone carries this payload's meaning.
			writer.Write(numericMode ? "c" : "TelegramEnd", string.Empty);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return null;
		}
	}
}
