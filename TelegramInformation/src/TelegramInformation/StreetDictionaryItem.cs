/*
 * Holds one street entry. All three fields are trimmed on construction, so a null argument fails
 * there, and ToString joins them as "locality;subLocality;street".
 */
using System;

namespace TelegramInformation
{
	internal class StreetDictionaryItem
	{
		public string SubLocality;
		public string Locality;
		public string StreetName;

		public StreetDictionaryItem(string locality, string subLocality, string streetName)
		{
			this.Locality = locality.Trim();
			this.SubLocality = subLocality.Trim();
			this.StreetName = streetName.Trim();
		}

		public override string ToString()
		{
			return Locality + ";" + SubLocality + ";" + StreetName;
		}
	}
}
