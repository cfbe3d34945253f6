/*
 * Helpers for merging variable dictionaries and URL decoding.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Web;

namespace HttpPages {
    public static class Utils {
		/// <summary>
		/// Always returns a new dictionary and leaves both inputs unchanged; on shared keys d2
		/// wins, so d1 {a:1,b:2} and d2 {b:3} give {a:1,b:3}. Null comes back only when both are
		/// null.
		/// </summary>
		public static IDictionary<string, object> MergeDictionaries(IDictionary<string, object> d1, IDictionary<string, object> d2) {
			if(d1 == null && d2 == null) return null;
			if(d1 == null) return new Dictionary<string, object>(d2);
			if(d2 == null) return new Dictionary<string, object>(d1);

			IDictionary<string, object> dR = new Dictionary<string, object>(d1);
			foreach(KeyValuePair<string, object> kvp in d2) {
				if(dR.ContainsKey(kvp.Key)) {
					dR[kvp.Key] = kvp.Value;
				} else {
					dR.Add(kvp.Key, kvp.Value);
				}
			}

			return dR;
		}

		public static String UrlDecode(String input) {
			return System.Web.HttpUtility.UrlDecode(input);
		}
	}
}
