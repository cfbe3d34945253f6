/*
 * Marks whether a status message goes from a vehicle (0) or to a vehicle (1).
 */
using FmsStatusStorage.Events;
using BosMon.Data.Processors;
using BosMon.Log;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

namespace FmsStatusStorage.Core
{
    public enum Direction : int { FromVehicle = 0, ToVehicle }
}
