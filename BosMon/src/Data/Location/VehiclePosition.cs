/*
 * A Position subtype for vehicles. Its constructor passes all four arguments to the Position base
 * unchanged, and its Type override always returns 1.
 */
using System;
using BosMon.Data.Serialization;
using BosMon.Utils;

namespace BosMon.Data.Location
{
    public class VehiclePosition : Position
    {
        public VehiclePosition(string address, long utcTimestamp, uint flags, GeoCoordinates coordinates)
            : base(address, utcTimestamp, flags, coordinates)
        {
        }

        public override int Type
        {
            get { return 1; }
        }
    }
}
