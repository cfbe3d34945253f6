/*
 * Serializable wrapper that hands both serialization calls straight to its user storage container,
 * so the output name and contents are whatever the container produces. Container must be set
 * first, because a null container makes either call throw.
 */
using BosMon.Data.Serialization;
using BosMon.UserManagement;

namespace TelegramNetIO.Models
{
	public class DeviceSettings : IBosMonSerializable
	{
		IUserStorageContainer _container;

		public IUserStorageContainer Container
		{
			get => _container;
			set => _container = value;
		}

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			Container.GetSerializedData(writer, additionalInfo);
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return Container.GetSerializedObjectName(additionalInfo);
		}
	}
}
