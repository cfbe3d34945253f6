/*
 * Keeps an in-memory list of address entries and turns loose address parts into a Location by
 * prefix matching against it. Subclasses fill the list through GetEntries and InsertSorted, which
 * keeps it ordered by town, then district. FindLocation scans that order and returns the first
 * fitting entry.
 */
using System;
using System.Collections.Generic;
using BosMon.Data.Location;

internal abstract class AddressIndex
{
    /// <summary>
    /// Subclasses get this same list from GetEntries, so anything they add or remove shows up in
    /// FindLocation and GetCount.
    /// </summary>
    private List<AddressEntry> entries = new List<AddressEntry>();

    protected AddressIndex()
    {
    }

    protected List<AddressEntry> GetEntries()
    {
        return entries;
    }

    public int GetCount()
    {
        return entries.Count;
    }

    /// <summary>
    /// Returns null when street or locality is null, blank after trimming, or unmatched. Street
    /// prefixes ignore case, but the town prefix test uses the default culture-sensitive
    /// comparison.
    /// </summary>
    public Location FindLocation(string country, string locality, string subLocality, string street, string houseNumber)
    {
        if (street == null || locality == null)
            return null;

        street = street.Trim();
        locality = locality.Trim();

        if (street.Length > 0 && locality.Length > 0)
            foreach (AddressEntry entry in entries)
                if (entry.Street.StartsWith(street, StringComparison.OrdinalIgnoreCase) && entry.Locality.StartsWith(locality))
                {
                    if (subLocality != null)
                        subLocality = subLocality.Trim();
                    // A null or blank district accepts any entry. For example, "  " trims to ""
                    // and the first entry matching street and town is returned.
                    if (subLocality == null || subLocality.Length == 0 || entry.SubLocality.StartsWith(subLocality, StringComparison.OrdinalIgnoreCase))
                        return new Location()
                        {
                            LocalityName = entry.Locality,
                            SubLocalityName = entry.SubLocality,
                            Country = country == null ? null : country.Trim(),
                            StreetName = entry.Street,
                            HouseNumber = houseNumber == null ? null : houseNumber.Trim()
                        };
                }
        return null;
    }

    public virtual void Clear()
    {
        entries.Clear();
    }

    /// <summary>
    /// Inserts before the first entry whose town sorts after the new one, or whose town is equal and
    /// whose district sorts after it; if none, appends. A null town skips the town test.
    /// </summary>
    protected void InsertSorted(AddressEntry entry)
    {
        for (int index = 0; index < GetEntries().Count; ++index)
        {
            if (entry.Locality != null && GetEntries()[index].Locality != null && string.Compare(GetEntries()[index].Locality, entry.Locality) > 0)
            {
                GetEntries().Insert(index, entry);
                // Clearing the local marks the entry as placed, so the append at the end is
                // skipped.
                entry = null;
                break;
            }
            // Example: for [A/x, B/y], inserting A/w stops at index 0 because the towns are equal
            // and x sorts after w.
            if ((entry.Locality == null || GetEntries()[index].Locality == null || string.Compare(GetEntries()[index].Locality, entry.Locality) == 0) && string.Compare(GetEntries()[index].SubLocality, entry.SubLocality) > 0)
            {
                GetEntries().Insert(index, entry);
                entry = null;
                break;
            }
        }
        if (entry == null)
            return;
        GetEntries().Add(entry);
    }
}
