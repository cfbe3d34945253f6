/*
 * Looks up a key and succeeds only if the value is of the requested type; otherwise it returns
 * false with a default value.
 */
using System.Collections.Generic;

namespace BosMon.Extensions
{
	public static class DictionaryExtension
	{
		public static bool TryGetValueAs<Key, Value, ValueAs> ( this IDictionary<Key, Value> dictionary, Key key, out ValueAs valueAs )
			where ValueAs: Value
		{
			if ((dictionary.TryGetValue(key, out var value)) && (value is ValueAs))
			{
				valueAs = (ValueAs)value;
				return true;
			}
			else
			{
				valueAs = default;
				return false;
			}
		}
	}
}
