/*
 * Wraps a user storage container for serialization, passing both the data and the object name
 * straight to the container's own implementation.
 */
using BosMon.Data.Serialization;
using BosMon.UserManagement;

namespace TelegramNetIO.Models
{
    public class StorageContainerSettings : IBosMonSerializable
    {
        private IUserStorageContainer container;

        public IUserStorageContainer Container
        {
            get { return container; }
            set { container = value; }
        }

        /// <summary>
        /// Container must be set and must also implement IBosMonSerializable, or this cast throws:
        /// null gives NullReferenceException and other types give InvalidCastException.
        /// </summary>
        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            ((IBosMonSerializable)Container).GetSerializedData(writer, additionalInfo);
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return ((IBosMonSerializable)Container).GetSerializedObjectName(additionalInfo);
        }
    }
}
