using BosMon.Data.Serialization;

namespace TelegramNetIO.Models
{
	/// <summary>
	/// Registration of a device at the push service: its serial and its hash token.
	/// </summary>
	public class AssignPushDeviceRequest : IBosMonSerializable
	{
		public string Serial { get; set; }
		public string HashToken { get; set; }

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();
			writer.Write("serial", Serial);
			writer.Write("hashtoken", HashToken);
			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return "device";
		}
	}
}
