/*
 * Wraps a non-null string so that it serializes as a Telegram object, with the string as data,
 * timestamp 0 and the fixed telegramtype SerializedTelegramApi.
 */
using BosMon.Data.Serialization;
using BosMon.Exceptions;

public sealed class SerializableString : IBosMonSerializable
{
	private readonly string data;

	public SerializableString(string data)
	{
		this.data = data ?? throw new BosMonArgumentNullException(nameof(data));
	}
	public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
	{
		writer.Begin();
		writer.Write("data", data);
		writer.Write("timestamp", 0);
		writer.Write("telegramtype", "SerializedTelegramApi");
		writer.End();
	}

	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
	{
		return "Telegram";
	}
}
