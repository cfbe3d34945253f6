/*
 * ProcessLegacyDictionary has an empty body. CheckLegacyKeys reads one key's value only when
 * another key is absent, and it never modifies the dictionary.
 */
using System.Collections.Generic;

internal static class LegacyConfigKeys
{
    public static void ProcessLegacyDictionary(IDictionary<string, object> values)
    {
    }

    public static void CheckLegacyKeys(IDictionary<string, object> values)
    {
        // The indexer is reached only when the key is present, so it cannot throw
        // KeyNotFoundException.
        if (!values.ContainsKey(StringTable.wa(757341699)) && values.ContainsKey(StringTable.wa(757350128)))
        {
            _ = values[StringTable.wa(757350128)];
        }
    }
}
