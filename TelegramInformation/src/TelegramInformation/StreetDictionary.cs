/*
 * Keeps street entries sorted by locality, then sub-locality, and finds an address by prefix
 * matching. Subclasses fill the list through InsertItem, which keeps that order, so SearchAddress
 * returns the alphabetically earliest match.
 */
using System;
using System.Collections.Generic;
using BosMon.Data.Location;

namespace TelegramInformation
{
	internal abstract class StreetDictionary
	{
		private List<StreetDictionaryItem> items = new List<StreetDictionaryItem>();

		protected StreetDictionary()
		{
		}

		protected List<StreetDictionaryItem> Items
		{
			get { return items; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Returns null if the street name or locality is null or blank after trimming, or if
		/// nothing matches. Otherwise it returns a new Location copied from the first matching
		/// item, with country and number only trimmed.
		/// </summary>
		public ILocation SearchAddress(string country, string locality, string subLocality, string streetName, string streetNumber)
		{
			if (streetName == null || locality == null) {
				return null;
			}
			streetName = streetName.Trim();
			locality = locality.Trim();
			if (streetName.Length > 0 && locality.Length > 0) {
				foreach (StreetDictionaryItem item in items) {
					// Street names match by case-insensitive prefix, but localities match by
					// case-sensitive, culture-based prefix.
					if (item.StreetName.StartsWith(streetName, StringComparison.OrdinalIgnoreCase) && item.Locality.StartsWith(locality)) {
						if (subLocality != null) {
							subLocality = subLocality.Trim();
						}
						if (subLocality == null || subLocality.Length == 0 || item.SubLocality.StartsWith(subLocality, StringComparison.OrdinalIgnoreCase)) {
							return new Location() {
								LocalityName = item.Locality,
								SubLocalityName = item.SubLocality,
								Country = country == null ? null : country.Trim(),
								StreetName = item.StreetName,
								StreetNumber = streetNumber == null ? null : streetNumber.Trim()
							};
						}
					}
				}
			}
			return null;
		}

		public virtual void Clear()
		{
			items.Clear();
		}

		/// <summary>
		/// Inserts before the first entry with a greater locality, or with an equal locality and a
		/// greater sub-locality, so entries with equal keys keep their insertion order. For
		/// example, inserting A/z into [A/x, B/y] gives [A/x, A/z, B/y].
		/// </summary>
		protected void InsertItem(StreetDictionaryItem item)
		{
			for (int i = 0; i < Items.Count; i++) {
				if (item.Locality != null && Items[i].Locality != null && string.Compare(Items[i].Locality, item.Locality) > 0) {
					Items.Insert(i, item);
					item = null;
					break;
				}
				if (string.Compare(Items[i].Locality, item.Locality) == 0 && string.Compare(Items[i].SubLocality, item.SubLocality) > 0) {
					Items.Insert(i, item);
					item = null;
					break;
				}
			}
			if (item != null) {
				Items.Add(item);
			}
		}
	}
}
