/*
 * Static registry of keyword search providers, kept in registration order and looked up by
 * ModuleId. Lookups return the first provider with a matching id.
 */
using System.Collections.Generic;

using BosMon;
using BosMon.Data.Location;
using BosMon.Prefs;
using BosMon.Log;
using System.Windows.Forms;

internal sealed class ItemRegistry
{
    /// <summary>
    /// Duplicate ids are not rejected. A later provider with the same id is never found by either
    /// lookup.
    /// </summary>
    private static List<IKeywordSearchProvider> providers = new List<IKeywordSearchProvider>();

    public static void Register(IKeywordSearchProvider client)
    {
        // client.ToString() is called before the add, so a null client throws here and never
        // enters the list.
        BosMonLog.WriteLine(LogSeverity.Debug, "AddClient", "BosMonEnums", "Add BosMonClient: " + client.ToString());
        providers.Add(client);
    }

    public static IKeywordSearchProvider FindById(int id)
    {
        foreach (IKeywordSearchProvider candidate in providers)
        {
            if (candidate.ModuleId == id)
                return candidate;
        }
        // Use TryFindById where a missing id is expected; it returns false with a null provider
        // instead of throwing.
        throw new BosMon.Exceptions.BosMonNotFoundException();
    }

    public static bool TryFindById(int id, out IKeywordSearchProvider provider)
    {
        foreach (IKeywordSearchProvider candidate in providers)
        {
            if (candidate.ModuleId == id)
            {
                provider = candidate;
                return true;
            }
        }
        provider = null;
        return false;
    }

    internal static IKeywordSearchProvider[] GetAll()
    {
        // Returns a new array, so callers can't add to or remove from the registry through it.
        return providers.ToArray();
    }
}
