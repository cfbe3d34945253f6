/*
 * Keeps the connection settings in memory and mirrors each change into the configuration storage
 * passed to the constructor. Construction runs CheckSettings, which hands this object's default
 * tables to the storage and then loads every cached field once. After that, each setter updates
 * its field and writes the same key straight back. The public IP URL and SSDP address getters are
 * not cached and read storage on every call. List settings are stored as one joined string and
 * split back into arrays when loaded.
 */
#region Using Directives

using System;
using System.Net.Sockets;
using BosMon.Prefs;
using BosMon.Utils;
using BosMon.Log;

#endregion

internal sealed class AppSettings :
    IBosMonConfigurationTemplate
{
    private IBosMonConfigurationStorage storage;

    /// <summary>
    /// Loaded by splitting the stored string on commas, and never empty after loading, because an
    /// empty result falls back to the split SETTING_NOT_SPECIFIED value.
    /// </summary>
    private string[] externalServers;
    private bool useExternalServers;

    /// <summary>
    /// Unlike the servers list this has no fallback, so its empty-string default loads as an empty
    /// array.
    /// </summary>
    private string[] dnsProviders;

    private bool useNat;

    /// <summary>
    /// Both delays are in milliseconds, with defaults of 3000 and 300000 from IntVariables.
    /// </summary>
    private int firstRetryDelayMs;
    private int maxRetryDelayMs;

    public AppSettings(IBosMonConfigurationStorage storage)
    {
        this.storage = storage;
        CheckSettings();
    }

    public string[] GetServers()
    {
        return externalServers;
    }

    /// <summary>
    /// Keeps the given array reference and persists it joined with Constants.CS, while loading
    /// always splits on ','.
    /// </summary>
    public void SetServers(string[] servers)
    {
        externalServers = servers;

        string serversStr = string.Join(Constants.CS, servers);

        storage.Write(Constants.OPT_EXTERNAL_SERVERS_LIST,
                      serversStr);
    }

    /// <summary>
    /// Reads the cached use-external-servers flag, which SetVerbose writes under
    /// OPT_USE_EXTERNAL_SERVERS.
    /// </summary>
    public bool GetVerbose()
    {
        return useExternalServers;
    }

    public void SetVerbose(bool value)
    {
        useExternalServers = value;

        storage.Write(Constants.OPT_USE_EXTERNAL_SERVERS, value);
    }

    /// <summary>
    /// Returns the DNS provider list cached at load or by SetAliases.
    /// </summary>
    public string[] GetAliases()
    {
        return dnsProviders;
    }

    public void SetAliases(string[] providers)
    {
        dnsProviders = providers;

        storage.Write(Constants.OPT_DNS_PROVIDERS_LIST,
                      string.Join(Constants.CS, providers));
    }

    /// <summary>
    /// Reads the cached flag backed by OPT_USE_NAT.
    /// </summary>
    public bool GetEnabled()
    {
        return useNat;
    }

    public void SetEnabled(bool value)
    {
        useNat = value;

        storage.Write(Constants.OPT_USE_NAT, value);
    }

    /// <summary>
    /// Returns the first retry delay in milliseconds, 3000 unless changed.
    /// </summary>
    public int GetTimeoutMs()
    {
        return firstRetryDelayMs;
    }

    public void SetTimeoutMs(int value)
    {
        firstRetryDelayMs = value;

        storage.Write(Constants.OPT_RETRY_DELAY, value);
    }

    /// <summary>
    /// Returns the large retry delay in milliseconds, 300000 (five minutes) unless changed.
    /// </summary>
    public int GetRefreshIntervalMs()
    {
        return maxRetryDelayMs;
    }

    public void SetRefreshIntervalMs(int value)
    {
        maxRetryDelayMs = value;
        storage.Write(Constants.OPT_RETRY_DELAY_LARGE, value);
    }

    /// <summary>
    /// Page that answers with this machine's public addresses.
    /// </summary>
    public string GetPublicIpUrl()
    {
        return storage.ReadString(Constants.OPT_PUBLIC_IP_URL);
    }

    /// <summary>
    /// Address the SSDP searches for the router go to.
    /// </summary>
    public string GetSsdpAddress()
    {
        return storage.ReadString(Constants.OPT_SSDP_ADDRESS);
    }

    private void CheckSettings()
    {
        // When the storage still holds the OPT_LIST_OF_SERVERS key, the external servers list is
        // reset to SETTING_NOT_SPECIFIED before defaults are applied, and the reset is logged.
        if (storage.ContainsKey(Constants.OPT_LIST_OF_SERVERS))
        {
            BosMonLog.WriteLine(LogSeverity.Important,
                                Constants.LOG_DOMAIN_BMCONNECT,
                                "BmConnectPrefs",
                                StringConstant.CONNECT_INIT_DEFAULT);

            storage.Write(Constants.OPT_EXTERNAL_SERVERS_LIST, Constants.SETTING_NOT_SPECIFIED);
        }

        // Hands this object's default tables to the storage before any value is read from it.
        storage.ApplyTemplate(this);

        useNat =
            storage.ReadBoolean(Constants.OPT_USE_NAT);

        // RemoveEmptyEntries drops blanks, so "a,,b" gives two entries and an empty stored string
        // gives an empty array.
        externalServers =
            storage.ReadString(Constants.OPT_EXTERNAL_SERVERS_LIST).Split(new[] { ','  }, StringSplitOptions.RemoveEmptyEntries);

        if (externalServers == null || externalServers.Length == 0)
        {
            externalServers = Constants.SETTING_NOT_SPECIFIED.Split(',');
        }

        maxRetryDelayMs =
            storage.ReadInteger(Constants.OPT_RETRY_DELAY_LARGE);

        firstRetryDelayMs =
            storage.ReadInteger(Constants.OPT_RETRY_DELAY);

        useExternalServers =
            storage.ReadBoolean(Constants.OPT_USE_EXTERNAL_SERVERS);

        dnsProviders =
            storage.ReadString(Constants.OPT_DNS_PROVIDERS_LIST).Split( new[] { ','  }, StringSplitOptions.RemoveEmptyEntries );
    }

    /// <summary>
    /// The default tables used by ApplyTemplate; each pair is a storage key and its default value.
    /// </summary>
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[]
            {
                new TKeyVal<bool>(Constants.OPT_USE_NAT, false),
                new TKeyVal<bool>(Constants.OPT_USE_EXTERNAL_SERVERS, false)
            };
        }
    }

    public TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[]
            {
                new TKeyVal<int>(Constants.OPT_RETRY_DELAY, 3000),
                new TKeyVal<int>(Constants.OPT_RETRY_DELAY_LARGE, 300000)
            };
        }
    }

    /// <summary>
    /// No long settings or sections are defined, so these return null rather than empty arrays.
    /// </summary>
    public TKeyVal<long>[] LongVariables
    {
        get
        {
            return null;
        }
    }

    public TKeyVal<string>[] StringVariables
    {
        get
        {
            return new TKeyVal<string>[]
            {
                new TKeyVal<string>(
                    Constants.OPT_EXTERNAL_SERVERS_LIST,
                    Constants.SETTING_NOT_SPECIFIED),
                new TKeyVal<string>(
                    Constants.OPT_DNS_PROVIDERS_LIST,
                    string.Empty),
                new TKeyVal<string>(Constants.OPT_PUBLIC_IP_URL, "http://checkip.dyndns.org/"),
                new TKeyVal<string>(Constants.OPT_SSDP_ADDRESS, "239.255.255.250"),
            };
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            return null;
        }
    }
}
