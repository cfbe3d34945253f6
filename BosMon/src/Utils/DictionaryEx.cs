using System.Collections.Generic;

namespace BosMon.Utils
{
	public static class DictionaryEx
	{
		/// <summary>
		/// Sets every entry of <paramref name="items"/> in <paramref name="dictionary"/> (an existing key takes the new value); null adds nothing.
		/// </summary>
		public static void AddRangeEx<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items)
		{
			if (items == null)
				return;
			foreach (KeyValuePair<TKey, TValue> item in items)
				dictionary[item.Key] = item.Value;
		}
	}
}
