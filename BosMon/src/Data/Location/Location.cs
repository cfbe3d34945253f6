using System.Linq;
using BosMon.Data.Serialization;

namespace BosMon.Data.Location
{
    /// <summary>
    /// An address with its coordinates, attached to telegrams as the extension "Location".
    /// </summary>
    public class Location : ILocation
    {
        public Location()
        {
            Coordinates = GeoCoordinates.Empty;
        }

        public Location(string country, string postalCode, string localityName, string subLocalityName, string streetName,
            string houseNumber, string premiseName, string premiseId, GeoCoordinates coordinates)
        {
            Country = country;
            PostalCode = postalCode;
            LocalityName = localityName;
            SubLocalityName = subLocalityName;
            StreetName = streetName;
            HouseNumber = houseNumber;
            PremiseName = premiseName;
            PremiseId = premiseId;
            Coordinates = coordinates;
        }

        public LOCATION_FLAGS Flags { get; set; }
        public string HouseNumber { get; set; }
        public string StreetName { get; set; }
        public string PostalCode { get; set; }
        public string LocalityName { get; set; }
        public string SubLocalityName { get; set; }
        public string PremiseName { get; set; }
        public string PremiseId { get; set; }
        public GeoCoordinates Coordinates { get; set; }
        public string Country { get; set; }

        public string ExtensionName { get { return "Location"; } }

        public bool StoreInStorage { get { return true; } }

        public bool HasFlag(LOCATION_FLAGS flag) { return (Flags & flag) == flag; }

        public void SetFlag(LOCATION_FLAGS flag) { Flags |= flag; }

        public void ClearFlag(LOCATION_FLAGS flag) { Flags &= ~flag; }

        /// <summary>
        /// The filled parts from premise to country, joined by the separator.
        /// </summary>
        public string ToString(string separator)
        {
            var street = string.Join(" ", new[] { StreetName, HouseNumber }.Where(s => !string.IsNullOrEmpty(s)));
            var locality = string.Join(" ", new[] { PostalCode, LocalityName }.Where(s => !string.IsNullOrEmpty(s)));
            return string.Join(separator, new[] { PremiseName, street, SubLocalityName, locality, Country }.Where(s => !string.IsNullOrEmpty(s)));
        }

        public override string ToString()
        {
            return ToString(", ");
        }

        /// <summary>
        /// A location given as one text (an address typed by a user): kept whole as the premise name, so
        /// that <see cref="ToString()"/> gives the text back.
        /// </summary>
        public static Location FromString(string text)
        {
            return new Location { PremiseName = text };
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "location";
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();
            writer.Write("flags", ((uint)Flags).ToString());
            writer.Write("premiseName", PremiseName ?? "");
            writer.Write("premiseId", PremiseId ?? "");
            writer.Write("streetName", StreetName ?? "");
            writer.Write("houseNumber", HouseNumber ?? "");
            writer.Write("postalCode", PostalCode ?? "");
            writer.Write("localityName", LocalityName ?? "");
            writer.Write("subLocalityName", SubLocalityName ?? "");
            writer.Write("country", Country ?? "");
            if (!Coordinates.IsEmpty())
            {
                writer.Write("latitude", Coordinates.Latitude);
                writer.Write("longitude", Coordinates.Longitude);
            }
            writer.End();
        }
    }
}
