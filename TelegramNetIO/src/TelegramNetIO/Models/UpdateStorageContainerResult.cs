/*
 * Holds one integer version and serializes it through the BosMon writer as a single field named
 * "Version", framed by Begin and End, under a fixed object name.
 */
using System;
using BosMon.Data.Serialization;

namespace TelegramNetIO.Models
{
    public class UpdateStorageContainerResult : IBosMonSerializable
    {
        public int Version { get; set; }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();
            writer.Write("Version", this.Version);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // Constant name; additionalInfo is ignored.
            return "UpdateStorageContainerResult";
        }

    }
}
