using System;
using System.Collections.Generic;
using BosMon.Data.Location;
using BosMon.Exceptions;
using BosMon.Utils;

/// <summary>
/// eine simple in-memory location Table
/// </summary>
internal sealed class LocationCache
:
    LocationStoreBase
{
    /// <summary>
    /// unsere eigene Hashtabelle
    /// </summary>
    private Dictionary<int, Location> locations=new Dictionary<int, Location>();

    /// <summary>
    /// Konstruiert ein neues Objekt, mit der übergebene Objekt-Id
    /// </summary>
    /// <param name="objectId">die Id des durch diese Tabelle überwachten Objektes</param>
    public LocationCache(int objectId)
    {
    }

    /// <summary>
    /// versucht einen Datensatz von einer bestimmten Quelle abzurufen.
    /// </summary>
    /// <param name="systemid">der Quellidentifier des Satzes</param>
    /// <param name="result">der gefundene Datensatz (wenn vorhanden)</param>
    /// <returns>true wenn der Datensatz gefunden wurde, false sonst</returns>
    public override bool TryGetLocation(string systemid, out Location result)
    {
        lock(this.locations)
        {
            // Records are keyed by the stable 32-bit hash of the id alone, so ids with equal
            // hashes share one entry.
            int backtranslate=Hashcode.GetStableHashCode32(systemid);
            return this.locations.TryGetValue(backtranslate, out result);
        }
    }

    /// <summary>
    /// speichert einen Datensatz
    /// </summary>
    /// <param name="systemid">der Quellidentifier des abzuspeichernden Satzes</param>
    /// <param name="record">der Datensatz</param>
    public override void SetLocation(string systemid, Location record)
    {
         if (systemid==null) throw new BosMonArgumentNullException("systemid");
         if (record==null) throw new BosMonArgumentNullException("record");

         lock(this.locations)
         {
             int backtranslate=Hashcode.GetStableHashCode32(systemid);
             // The indexer replaces any record already stored under the same hash instead of
             // throwing on a duplicate key.
             this.locations[backtranslate]=record;
         }
    }
    /// <summary>
    /// löscht alle Datensätze
    /// </summary>
    public override void Save()
    {
        lock(this.locations)
        {
            // Save keeps nothing and empties the cache, so every lookup afterwards fails until
            // records are stored again.
            this.locations.Clear();
        }
    }

    /// <summary>
    /// ruft alle Datensätze ab
    /// </summary>
    /// <returns>alle Datensätze</returns>
    public override Location[] GetAll()
    {
        lock(this.locations)
        {
            // Copying while the lock is held gives a snapshot whose length matches the count; the
            // order of the records is unspecified.
            Location[] result=new Location[this.locations.Count];
            this.locations.Values.CopyTo(result, 0);

            return result;
        }
    }

    /// <summary>
    /// ruft die Anzahl der Datensätze ab
    /// </summary>
    public override int Count()
    {
            lock(this.locations)
            {
                return locations.Count;
            }
    }
}
