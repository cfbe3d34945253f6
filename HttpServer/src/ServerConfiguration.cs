/*
 * Keeps the web server preferences in fields, backed by a configuration storage. The constructor
 * hands this object to the storage as a template of keys and defaults, then loads every value.
 * Loading also repairs ports that are unset: HTTP and HTTPS fall back to 80 and 443 and are
 * disabled, and the control and data ports get random values that are written back. Each setter
 * writes its key to the storage and updates the field. Getters only return the fields, so edits
 * made directly in the storage after construction are not seen. A preference's setter and its load
 * step use the same resolved key.
 */
using BosMon.Prefs;
using BosMon.Utils;
using System;
using System.Net;

/// <summary>
/// Web server preference values backed by the configuration storage
/// </summary>
internal sealed class ServerConfiguration : IBosMonConfigurationTemplate
{
    private IBosMonConfigurationStorage _config;
    private bool _HTTP_ENABLED;
    private bool _HTTPS_ENABLED;
    private bool _ENABLE_LOGGING;
    private bool _ALLOW_REMOTE;
    private bool _ENABLE_CACHE;
    private bool _DEBUG_MODE;
    private DatabaseMode _LOGLEVEL;
    private int _MAX_CONNECTIONS;
    private bool _SHOW_DETAILED_ERRORS;
    private ApplicationSettings _SECTION_STORE;
    /// <summary>
    /// The initial values of these fields are replaced by LoadAllPrefs during construction.
    /// </summary>
    private bool _SERVER_ENABLED = true;
    /// <summary>
    /// -1 marks a port as unset; LoadAllPrefs replaces any value of zero or less.
    /// </summary>
    private int _HTTP_PORT = -1;
    private int _HTTPS_PORT = -1;
    private int _CONTROL_PORT = -1;
    private int _DATA_PORT = -1;
    private string _HOST_NAME = string.Empty;
    private string _CERTIFICATE_NAME = string.Empty;
    private bool _ATTEMPT_HTTPS_ON_HTTP = true;

    private IPAddress _SERVER_IPADDR = IPAddress.Any;
    private string _API_KEY = string.Empty;
    private string _DOCUMENT_ROOT = string.Empty;
    private string _LOG_PATH = string.Empty;
    private string _BACKUP_PATH = string.Empty;

    public ServerConfiguration(IBosMonConfigurationStorage target)
    {
        // A null storage throws before the template is applied or any key is read.
        this._config = target ?? throw new BosMon.Exceptions.BosMonArgumentNullException();
        // The storage gets this object's key lists and defaults (BoolVariables, IntVariables,
        // StringVariables, Sections) before LoadAllPrefs reads any key.
        _config.ApplyTemplate(this);
        LoadAllPrefs();
    }

    /// <summary>
    /// Used as the logging level. The aliases share numbers, so Internal is stored as 1 like
    /// Default, and Persistent as 2 like Database.
    /// </summary>
    public enum DatabaseMode
    {
        None = 0,
        Default = 1,
        Internal = Default,
        Database = 2,
        Persistent = Database
    }

    /// <summary>
    /// The preferred logging level
    /// </summary>
    public DatabaseMode GetLogLevel()
    {
        return this._LOGLEVEL;
    }

    public void SetLogLevel(DatabaseMode value)
    {
        // Stored as its number, so Persistent is written as 2. The storage is written before the
        // field, so if Write throws, the cached level stays the same.
        this._config.Write(StringResolver.Resolve(-712197291), (int)value);
        this._LOGLEVEL = value;
    }

    public int GetMaxConnections()
    {
        return this._MAX_CONNECTIONS;
    }

    public void SetMaxConnections(int value)
    {
        // No range check. Zero is also the template default.
        this._MAX_CONNECTIONS = value;
        this._config.Write(StringResolver.Resolve(-712197302), value);
    }

    /// <summary>
    /// The IP address that the servers should be bound to
    /// </summary>
    public IPAddress GetListenAddress()
    {
        return this._SERVER_IPADDR;
    }

    public void SetListenAddress(IPAddress value)
    {
        this._config.Write(StringResolver.Resolve(-712197335), value.ToString());
        this._SERVER_IPADDR = value;
    }

    public bool GetDebugMode()
    {
        return this._DEBUG_MODE;
    }

    public void SetDebugMode(bool value)
    {
        // Here the field is set before the write, so a failing Write leaves the new value cached
        // but not stored; the other setters that do this behave the same way.
        this._DEBUG_MODE = value;
        this._config.Write(StringResolver.Resolve(-712197347), value);
    }

    public string GetApiKey()
    {
        return this._API_KEY;
    }

    public void SetApiKey(string value)
    {
        this._API_KEY = value;
        this._config.Write(StringResolver.Resolve(-712196873), value);
    }

    /// <summary>
    /// Whether the HTTP server should be used
    /// </summary>
    public bool GetHttpEnabled()
    {
        return this._HTTP_ENABLED;
    }

    public void SetHttpEnabled(bool value)
    {
        this._HTTP_ENABLED = value;
        this._config.Write(StringResolver.Resolve(-712196886), value);
    }

    /// <summary>
    /// Whether the HTTPS server should be used
    /// </summary>
    public bool GetHttpsEnabled()
    {
        return this._HTTPS_ENABLED;
    }

    public void SetHttpsEnabled(bool value)
    {
        this._HTTPS_ENABLED = value;
        this._config.Write(StringResolver.Resolve(-712196900), value);
    }

    public bool GetShowDetailedErrors()
    {
        return this._SHOW_DETAILED_ERRORS;
    }

    public void SetShowDetailedErrors(bool value)
    {
        this._SHOW_DETAILED_ERRORS = value;
        this._config.Write(StringResolver.Resolve(-712196943), value);
    }

    /// <summary>
    /// Returns the one wrapper around the "settings" section, which is built during load and is the
    /// same object on every call.
    /// </summary>
    public ApplicationSettings GetSectionStore()
    {
        return this._SECTION_STORE;
    }

    public bool GetEnableLogging()
    {
        return this._ENABLE_LOGGING;
    }

    public void SetEnableLogging(bool value)
    {
        this._ENABLE_LOGGING = value;
        this._config.Write(StringResolver.Resolve(-712196948), value);
    }

    public string GetCertificateName()
    {
        return this._CERTIFICATE_NAME;
    }

    public void SetCertificateName(string value)
    {
        this._CERTIFICATE_NAME = value;
        this._config.Write(StringResolver.Resolve(-712196961), value);
    }

    public bool GetEnableCache()
    {
        return this._ENABLE_CACHE;
    }

    public void SetEnableCache(bool value)
    {
        this._ENABLE_CACHE = value;
        this._config.Write(StringResolver.Resolve(-712197032), value);
    }

    /// <summary>
    /// The local port of the HTTP server
    /// </summary>
    public int GetHttpPort()
    {
        return this._HTTP_PORT;
    }

    public void SetHttpPort(int value)
    {
        // A value of zero or less is stored as given, but on the next load the port becomes 80 and
        // HTTP is disabled.
        this._config.Write(StringResolver.Resolve(-712197046), value);
        this._HTTP_PORT = value;
    }

    /// <summary>
    /// The local port of the HTTPS server
    /// </summary>
    public int GetHttpsPort()
    {
        return this._HTTPS_PORT;
    }

    public void SetHttpsPort(int value)
    {
        // On the next load, zero or less becomes 443 with HTTPS disabled.
        this._config.Write(StringResolver.Resolve(-712197061), value);
        this._HTTPS_PORT = value;
    }

    public bool GetAllowRemote()
    {
        return this._ALLOW_REMOTE;
    }

    public void SetAllowRemote(bool value)
    {
        this._ALLOW_REMOTE = value;
        this._config.Write(StringResolver.Resolve(-712197077), value);
    }

    public string GetDocumentRoot()
    {
        return this._DOCUMENT_ROOT;
    }

    public void SetDocumentRoot(string value)
    {
        this._DOCUMENT_ROOT = value;
        this._config.Write(StringResolver.Resolve(-712197119), value);
    }

    public string GetHostName()
    {
        return this._HOST_NAME;
    }

    public void SetHostName(string value)
    {
        this._HOST_NAME = value;
        this._config.Write(StringResolver.Resolve(-712196617), value);
    }

    public string GetLogPath()
    {
        return this._LOG_PATH;
    }

    public void SetLogPath(string value)
    {
        this._LOG_PATH = value;
        this._config.Write(StringResolver.Resolve(-712196655), value);
    }

    public string GetBackupPath()
    {
        return this._BACKUP_PATH;
    }

    public void SetBackupPath(string value)
    {
        this._BACKUP_PATH = value;
        this._config.Write(StringResolver.Resolve(-712196669), value);
    }

    public int GetControlPort()
    {
        return this._CONTROL_PORT;
    }

    public void SetControlPort(int value)
    {
        // A value of zero or less is stored but is replaced by a random port the next time the
        // configuration is loaded.
        this._CONTROL_PORT = value;
        this._config.Write(StringResolver.Resolve(-712196681), value);
    }

    public int GetDataPort()
    {
        return this._DATA_PORT;
    }

    public void SetDataPort(int value)
    {
        this._DATA_PORT = value;
        this._config.Write(StringResolver.Resolve(-712196695), value);
    }

    public bool GetServerEnabled()
    {
        return this._SERVER_ENABLED;
    }

    public void SetServerEnabled(bool value)
    {
        this._SERVER_ENABLED = value;
        this._config.Write(StringResolver.Resolve(-712196707), value);
    }

    private void LoadAllPrefs()
    {
        // Every read replaces the field initializers; missing keys yield whatever the template
        // default gave the storage.
        this._HTTP_PORT = this._config.ReadInteger(StringResolver.Resolve(-712197046));
        this._HTTPS_PORT = this._config.ReadInteger(StringResolver.Resolve(-712197061));
        this._CONTROL_PORT = this._config.ReadInteger(StringResolver.Resolve(-712196681));
        this._DATA_PORT = this._config.ReadInteger(StringResolver.Resolve(-712196695));
        this._HTTP_ENABLED = this._config.ReadBoolean(StringResolver.Resolve(-712196886));
        this._HTTPS_ENABLED = this._config.ReadBoolean(StringResolver.Resolve(-712196900));
        this._ENABLE_LOGGING = this._config.ReadBoolean(StringResolver.Resolve(-712196948));
        this._CERTIFICATE_NAME = this._config.ReadString(StringResolver.Resolve(-712196961));
        this._ATTEMPT_HTTPS_ON_HTTP = this._config.ReadBoolean(StringResolver.Resolve(-712196996));
        this._HOST_NAME = this._config.ReadString(StringResolver.Resolve(-712196617));
        this._ALLOW_REMOTE = this._config.ReadBoolean(StringResolver.Resolve(-712197077));
        this._DOCUMENT_ROOT = this._config.ReadString(StringResolver.Resolve(-712197119));
        this._LOG_PATH = this._config.ReadString(StringResolver.Resolve(-712196655));
        this._BACKUP_PATH = this._config.ReadString(StringResolver.Resolve(-712196669));
        this._ENABLE_CACHE = this._config.ReadBoolean(StringResolver.Resolve(-712197032));
        this._DEBUG_MODE = this._config.ReadBoolean(StringResolver.Resolve(-712197347));
        this._API_KEY = this._config.ReadString(StringResolver.Resolve(-712196873));
        this._SERVER_ENABLED = this._config.ReadBoolean(StringResolver.Resolve(-712196707));
        this._SHOW_DETAILED_ERRORS = this._config.ReadBoolean(StringResolver.Resolve(-712196943));
        // The section name matches the "settings" entry in Sections.
        this._SECTION_STORE = new ApplicationSettings(this._config.GetSection("settings"));


        // The port is repaired before the enabled flag is trusted. For example, a stored port of
        // -1 with HTTP enabled loads as port 80 with HTTP off. The repaired port is not written
        // back.
        if (this._HTTP_PORT <= 0)
        {
            this._HTTP_PORT = 80;
            this._HTTP_ENABLED = false;
        }

        // Same rule for HTTPS: a port of zero or less loads as 443 with HTTPS off.
        if (this._HTTPS_PORT <= 0)
        {
            this._HTTPS_PORT = 443;
            this._HTTPS_ENABLED = false;
        }

        // Created lazily and shared, so both port draws come from one sequence, and nothing is
        // allocated when both ports are already set.
        Random random = null;

        if (this._CONTROL_PORT <= 0)
        {
            if (random == null)
            {
                random = new Random();
            }

            // The upper bound is exclusive, giving 42001 to 42999. The port is written back so it
            // stays the same across restarts.
            this._CONTROL_PORT = random.Next(42001, 43000);
            this._config.Write(StringResolver.Resolve(-712196681), this._CONTROL_PORT);
        }

        if (this._DATA_PORT <= 0)
        {
            if (random == null)
            {
                random = new Random();
            }

            // Gives 41001 to 41999, a range that cannot overlap the control port's range.
            this._DATA_PORT = random.Next(41001, 42000);
            this._config.Write(StringResolver.Resolve(-712196695), this._DATA_PORT);
        }

        try
        {
            var strIP = this._config.ReadString(StringResolver.Resolve(-712197335));

            if (strIP.Equals("0.0.0.0", StringComparison.OrdinalIgnoreCase))
            {
                this._SERVER_IPADDR = IPAddress.Any;
            }
            else if (strIP != string.Empty && strIP != StringResolver.Resolve(-712210923))
            {
                var ip = IPAddress.Parse(strIP);
                this._SERVER_IPADDR = ip;
            }
            else
            {
                this._SERVER_IPADDR = IPAddress.IPv6Any;
            }
        }
        catch (FormatException)
        {
            this._SERVER_IPADDR = IPAddress.Any;
        }

        // Has no fallback; the template default is 0.
        this._MAX_CONNECTIONS = this._config.ReadInteger(StringResolver.Resolve(-712197302));

        // The level is parsed from its stored text. If parsing fails, the level becomes Default
        // (1).
        if (!EnumEx.TryParse(_config.ReadString(StringResolver.Resolve(-712197291)), out _LOGLEVEL))
        {
            this._LOGLEVEL = DatabaseMode.Default;
        }
    }

    /// <summary>
    /// Builds a new array on each read. Only the keys loaded into _ATTEMPT_HTTPS_ON_HTTP and
    /// _SERVER_ENABLED default to true.
    /// </summary>
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            var variables = new[]
            {
                new TKeyVal<bool>(StringResolver.Resolve(-712196886), false),
                new TKeyVal<bool>(StringResolver.Resolve(-712196900), false),
                new TKeyVal<bool>(StringResolver.Resolve(-712196948), false),
                new TKeyVal<bool>(StringResolver.Resolve(-712196996), true),
                new TKeyVal<bool>(StringResolver.Resolve(-712197077), false),
                new TKeyVal<bool>(StringResolver.Resolve(-712197032), false),
                new TKeyVal<bool>(StringResolver.Resolve(-712197347), false),
                new TKeyVal<bool>(StringResolver.Resolve(-712196707), true),
                new TKeyVal<bool>(StringResolver.Resolve(-712196943), false)
            };

            return variables;
        }
    }

    public TKeyVal<long>[] LongVariables
    {
        // There are no long preferences, so this returns null rather than an empty array.
        get { return null; }
    }

    /// <summary>
    /// Port defaults of -1 trigger the repairs in LoadAllPrefs. The log level default of 1 is
    /// DatabaseMode.Default.
    /// </summary>
    public TKeyVal<int>[] IntVariables
    {
        get
        {
            var variables = new[]
            {
                new TKeyVal<int>(StringResolver.Resolve(-712197046), -1),
                new TKeyVal<int>(StringResolver.Resolve(-712197061), -1),
                new TKeyVal<int>(StringResolver.Resolve(-712196681), -1),
                new TKeyVal<int>(StringResolver.Resolve(-712196695), -1),
                new TKeyVal<int>(StringResolver.Resolve(-712197302), 0),
                new TKeyVal<int>(StringResolver.Resolve(-712197291), 1)
            };
            return variables;
        }
    }
    public TKeyVal<string>[] StringVariables
    {
        get
        {
            // The listen address defaults to the same resolved string that LoadAllPrefs turns into
            // IPv6Any; the other strings default to empty.
            var variables = new[]
            {
                new TKeyVal<string>(StringResolver.Resolve(-712197335), StringResolver.Resolve(-712210923)),
                new TKeyVal<string>(StringResolver.Resolve(-712196617), string.Empty),
                new TKeyVal<string>(StringResolver.Resolve(-712197119), string.Empty),
                new TKeyVal<string>(StringResolver.Resolve(-712196655), string.Empty),
                new TKeyVal<string>(StringResolver.Resolve(-712196669), string.Empty),
                new TKeyVal<string>(StringResolver.Resolve(-712196961), string.Empty),
                new TKeyVal<string>(StringResolver.Resolve(-712196873), string.Empty)
            };
            return variables;
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            // "settings" is the section wrapped by the section store.
            var variables = new[]
            {
                new TKeyVal<bool>("main", true),
                new TKeyVal<bool>("settings", true)
            };
            return variables;
        }
    }
}
