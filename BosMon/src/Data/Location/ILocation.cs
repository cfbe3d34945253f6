/*
 * A serializable telegram extension describing an address: street, house number, postal code,
 * locality and sub-locality, premise, country and geo coordinates. LOCATION_FLAGS can be tested,
 * set and cleared one flag at a time.
 */
using BosMon.Data.Serialization;
using System;
using BosMon.Data.Telegrams;

namespace BosMon.Data.Location
{
    public interface ILocation : ITelegramExtension, IBosMonSerializable
    {
        LOCATION_FLAGS Flags { get; set; }
        string HouseNumber { get; set; }
        string StreetName { get; set; }
        string PostalCode { get; set; }
        string LocalityName { get; set; }
        string SubLocalityName { get; set; }  //	like city district
        string PremiseName { get; set; }
        string PremiseId { get; set; }
        GeoCoordinates Coordinates { get; set; }
        string Country { get; set; }
        bool HasFlag(LOCATION_FLAGS flag);
        void SetFlag(LOCATION_FLAGS flag);
        void ClearFlag(LOCATION_FLAGS flag);
        /// <summary>
        /// Formats the location with the given separator between parts; the parameterless object
        /// ToString stays separate.
        /// </summary>
        string ToString(string separator);

    }
}
