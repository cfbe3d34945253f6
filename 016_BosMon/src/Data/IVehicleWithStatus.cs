using BosMon.Collections;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
namespace BosMon.Data
{
    /// <summary>
    /// Vehicle keyed by Address, keeping its three most recent status telegrams.
    /// </summary>
    public interface IVehicleWithStatus : IBosMonSerializable
    {
        string Address { get; }

        VehicleDescription Description { get; set; }

        VehicleStatusTelegram Status1 { get; }

        VehicleStatusTelegram Status2 { get; }

        VehicleStatusTelegram Status3 { get; }

        event VehicleStatusEventHandler OnModified;
    }
}
