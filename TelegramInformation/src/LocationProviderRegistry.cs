/*
 * Keeps a process-wide list of location search providers and finds them by module id.
 * RegisterProvider logs the provider and appends it to the list. FindProvider and TryFindProvider
 * walk the list in registration order and return the first provider whose ModuleId equals the
 * requested id. When none matches, FindProvider throws and TryFindProvider returns false.
 */
using System;
using System.Collections.Generic;
using BosMon.Exceptions;
using BosMon.Log;
using TelegramInformation.Location.SearchProvider;

internal sealed class LocationProviderRegistry
{
    /// <summary>
    /// Static, so every caller shares one list. Duplicate ids can be added, and lookups then return
    /// the one registered earliest.
    /// </summary>
    private static List<ILocationSearchProvider> _locationSearchProviderManager = new List<ILocationSearchProvider>();

    public static void RegisterProvider(ILocationSearchProvider locationSearchProvider)
    {
        BosMonLog.WriteLine(LogSeverity.Verbose, "TelegramInformation", "LocationSearchProviderManager", "SearchProvider " + locationSearchProvider.ToString());
        _locationSearchProviderManager.Add(locationSearchProvider);
    }

    public static ILocationSearchProvider FindProvider(Int32 locationSearchProviderId)
    {
        foreach (ILocationSearchProvider locationSearchProvider in _locationSearchProviderManager)
        {
            if (locationSearchProvider.ModuleId != locationSearchProviderId)
            {
                continue;
            }
            return locationSearchProvider;
        }
        throw new BosMonNotFoundException();
    }

    public static Boolean TryFindProvider(Int32 locationSearchProviderId, out ILocationSearchProvider locationSearchProvider)
    {
        foreach (ILocationSearchProvider locationSearchProviderFound in _locationSearchProviderManager)
        {
            if (locationSearchProviderFound.ModuleId != locationSearchProviderId)
            {
                continue;
            }
            locationSearchProvider = locationSearchProviderFound;
            return true;
        }
        locationSearchProvider = null;
        return false;
    }

    internal static ILocationSearchProvider[] GetAllProviders()
    {
        // ToArray returns a new array, so callers can't add or remove registry entries through it.
        return _locationSearchProviderManager.ToArray();
    }
}
