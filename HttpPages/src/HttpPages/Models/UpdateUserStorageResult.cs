/*
 * Serializes a single version number as an object named UpdateUserStorageResult, writing it under
 * the key version between the writer's Begin and End calls.
 */
using BosMon.Data.Serialization;

namespace HttpPages.Models
{
    public class UpdateUserStorageResult : IBosMonSerializable
    {
        public int Version { get; set; }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();
            writer.Write("version", Version);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "UpdateUserStorageResult";
        }
    }
}
