/*
 * Caches resolved Location values in the LocationCache SQL table through the BosMonSqlStorage
 * base, keyed by any string. SetLocation stores a row whose Id is a 32-bit hash of the key.
 * TryGetLocation recomputes that hash and selects only rows written within the last week. It
 * accepts a row only if the stored key matches exactly. GetItem and UpdateFromItem convert between
 * table rows and Entry objects, with coordinates kept as text.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BosMon.Data.Location;
using BosMon.DBManagement;
using BosMon.Exceptions;

internal sealed class LocationStorage : BosMonSqlStorage<LocationStorage.Entry>, ILocationStore
{
    // Cached locations older than one week are ignored.
    private const long CacheLifetimeSeconds = 604800L;

    /// <summary>
    /// Column order here matches the values array built in UpdateFromItem, from index 0 Id to index
    /// 12 Longitude. Latitude and Longitude are TEXT columns, so coordinates are stored as
    /// invariant-culture strings.
    /// </summary>
    private static BosMonSqlQuery query = new BosMonSqlQueryBuilder()
        .SetTable("LocationCache")
        .AddColumn("Id", DbType.Int32, "@Id", "INTEGER PRIMARY KEY")
        .AddColumn("Key", DbType.String, "@Key", "TEXT NOT NULL")
        .AddColumn("Timestamp", DbType.Int32, "@Timestamp", "INTEGER NOT NULL")
        .AddColumn("Country", DbType.String, "@Country", "TEXT")
        .AddColumn("LocalityName", DbType.String, "@LocalityName", "TEXT")
        .AddColumn("SubLocalityName", DbType.String, "@SubLocalityName", "TEXT")
        .AddColumn("StreetName", DbType.String, "@StreetName", "TEXT")
        .AddColumn("HouseNumber", DbType.String, "@HouseNumber", "TEXT")
        .AddColumn("PostalCode", DbType.String, "@PostalCode", "TEXT")
        .AddColumn("PremiseName", DbType.String, "@PremiseName", "TEXT")
        .AddColumn("PremiseId", DbType.String, "@PremiseId", "TEXT")
        .AddColumn("Latitude", DbType.String, "@Latitude", "TEXT")
        .AddColumn("Longitude", DbType.String, "@Longitude", "TEXT")
        .SetWhere("Id")
        .Build();

    public LocationStorage(IBosMonDBConfiguration dbConfiguration) : base(dbConfiguration, query)
    {
    }

    protected override Entry GetItem(MappedDataReader reader)
    {
        int id = reader.GetInt32("Id");
        string key = reader.GetValueAsString("Key");
        string country = reader.GetValueAsString("Country");
        string localityName = reader.GetValueAsString("LocalityName");
        string subLocalityName = reader.GetValueAsString("SubLocalityName");
        string streetName = reader.GetValueAsString("StreetName");
        string houseNumber = reader.GetValueAsString("HouseNumber");
        string postalCode = reader.GetValueAsString("PostalCode");
        string premiseName = reader.GetValueAsString("PremiseName");
        string premiseId = reader.GetValueAsString("PremiseId");
        string latitude = reader.GetValueAsString("Latitude");
        string longitude = reader.GetValueAsString("Longitude");
        // Rebuilds the coordinates from the two stored strings, reversing the invariant-culture
        // formatting done in UpdateFromItem.
        GeoCoordinates coordinates = GeoCoordinates.FromString(latitude, longitude);
        return new Entry(id, key, new Location(country, postalCode, localityName, subLocalityName, streetName,
                                               houseNumber, premiseName, premiseId, coordinates));
    }

    /// <summary>
    /// Takes the first four bytes of the SHA-256 digest of the UTF-8 key as an Int32 in the
    /// machine's byte order. Distinct keys can give the same value, so the hash alone does not
    /// identify an entry.
    /// </summary>
    private int ComputeKeyHash(string key)
    {
        SHA256 sha256 = SHA256.Create();
        return BitConverter.ToInt32(sha256.ComputeHash(Encoding.UTF8.GetBytes(key)), 0);
    }

    protected override void UpdateFromItem(Entry item, IDbCommand command)
    {
        // The row is stamped with the current time on every write, so storing a key again restarts
        // its one-week lifetime.
        long timestamp = BosMon.Utils.Misc.ConvertToUnixTimestamp(DateTime.UtcNow.Ticks, true);
        object[] values = new object[13];
        values[0] = item.Id;
        values[1] = item.Key;
        values[2] = timestamp;
        values[3] = item.Location.Country;
        values[4] = item.Location.LocalityName;
        values[5] = item.Location.SubLocalityName;
        values[6] = item.Location.StreetName;
        values[7] = item.Location.HouseNumber;
        values[8] = item.Location.PostalCode;
        values[9] = item.Location.PremiseName;
        values[10] = item.Location.PremiseId;
        // Invariant formatting keeps '.' as the decimal separator whatever the system culture, so
        // 52.5 is never written as 52,5.
        values[11] = item.Location.Coordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo);
        values[12] = item.Location.Coordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo);
        DbCommandExtensions.UpdateParameters(command, values);
    }

    public bool TryGetLocation(string key, out Location location)
    {
        int hash = ComputeKeyHash(key);
        // CacheLifetimeSeconds is 604800, seven days of 86400 seconds. If now is 1000000 the
        // cutoff is 395200, and rows stamped earlier are not returned.
        long minTimestamp = BosMon.Utils.Misc.ConvertToUnixTimestamp(DateTime.UtcNow.Ticks, true) - CacheLifetimeSeconds;
        Entry entry = GetItems(query.SelectAllWhere("Id = @Id AND Timestamp >= @MinTimestamp"),
                               new (string, object)[] { ("@Id", hash), ("@MinTimestamp", minTimestamp) }).FirstOrDefault();
        // Different keys with the same hash share an Id, so the stored key is compared ordinally
        // and a mismatch counts as a miss.
        if (entry != null && string.Equals(entry.Key, key, StringComparison.Ordinal))
        {
            location = entry.Location;
            return true;
        }

        location = null;
        return false;
    }

    public void SetLocation(string key, Location location)
    {
        if (key == null)
        {
            throw new BosMonArgumentNullException(nameof(key));
        }
        if (location == null)
        {
            throw new BosMonArgumentNullException(nameof(location));
        }

        // The Id is derived only from the key, so the same key always maps to the same row Id.
        Entry entry = new Entry(ComputeKeyHash(key), key, location);
        InsertOrUpdate(new Entry[] { entry });
    }

    public void Save()
    {
    }

    public Location[] GetAll()
    {
        return null;
    }

    public int Count()
    {
        return 0;
    }

    public sealed class Entry
    {
        public readonly int Id;

        public readonly string Key;

        public readonly Location Location;

        public Entry(int id, string key, Location location)
        {
            Id = id;
            Key = key;
            Location = location;
        }
    }
}
