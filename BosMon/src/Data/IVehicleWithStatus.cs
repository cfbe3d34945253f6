/*
 * A serializable vehicle addressed by a string, with a settable description, three status
 * telegrams and an OnModified event of type VehicleStatusEvenHandler.
 */
using BosMon.Collections;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
namespace BosMon.Data
{
    public interface IVehicleWithStatus : IBosMonSerializable
    {
        string Address { get; }

        VehicleDescription Description { get; set; }

        StatusTelegram Status1 { get; }

        StatusTelegram Status2 { get; }

        StatusTelegram Status3 { get; }

        event VehicleStatusEvenHandler OnModified;
    }
}
