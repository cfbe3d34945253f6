/*
 * Reports a device settings update as an object named updatedevicesettingsresult. It has a single
 * integer field, version, taken from the Version property.
 */
using System;
using BosMon.Data.Serialization;

namespace TelegramNetIO.Models
{
	public class UpdateDeviceSettingsResult : IBosMonSerializable
	{
		int _version;

		public int Version { get => _version; set => _version = value; }

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();

			writer.Write("version", Version);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return "updatedevicesettingsresult";
		}
	}
}
