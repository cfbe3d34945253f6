/*
 * Pairs a numeric address with a vehicle description in a holder whose readonly fields are set
 * once by the constructor.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Utils;
using BosMon.Exceptions;

sealed class VehicleRecord
{
    public readonly UInt32 Address;
    public readonly VehicleDescription Vehicle;

    public VehicleRecord(UInt32 _ricCap, VehicleDescription _desc)
    {
        Address = _ricCap;
        Vehicle = _desc;
    }
}
