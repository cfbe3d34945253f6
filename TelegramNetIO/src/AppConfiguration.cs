using System;

using BosMon.Exceptions;
using BosMon.Prefs;

/// <summary>
/// Application configuration
/// </summary>
internal sealed class AppConfiguration
    : BosMonConfiguration
{
    /// <summary>
    /// Configuration mode
    /// </summary>
    public enum ConfigMode
    {
        /// <summary>
        /// Request endpoint is HTTP
        /// </summary>
        Http,
        /// <summary>
        /// Request endpoint is WebSockets
        /// </summary>
        WebSockets,
        /// <summary>
        /// Request endpoint is custom location
        /// </summary>
        Custom
    }

    /// <summary>
    /// String fields start empty rather than null, so getters return an empty string before any
    /// value is set.
    /// </summary>
    private string host = String.Empty;
    private int httpPort;
    private bool autoReconnect;
    private ConfigMode requestEndpoint;
    private string listenAddress = String.Empty;
    private bool verbose;
    private bool autoStart;
    private string language = String.Empty;
    private string password = String.Empty;
    private bool enabled;
    private int sendTimeout;
    private int receiveTimeout;

    /// <summary>
    /// Constructor
    /// </summary>
    public AppConfiguration()
    {
    }

    /// <summary>
    /// Gets the host
    /// </summary>
    public string GetServerAddress()
    {
        return host;
    }

    /// <summary>
    /// Sets the host
    /// </summary>
    public void SetServerAddress(string value)
    {
        host = value;
        WriteIfNotNull(Strings.Resources.CfgEvHttpServerIoHost, value);
    }

    /// <summary>
    /// Gets the retry count
    /// </summary>
    public int GetRetryCount()
    {
        // The value is held in a field named for the HTTP port and saved under that key, though it
        // is exposed as the retry count.
        return httpPort;
    }

    /// <summary>
    /// Sets the retry count
    /// </summary>
    public void SetRetryCount(int value)
    {
        // Zero and negative values are rejected; the field is left unchanged when this throws.
        if (value <= 0)
            throw new BosMonArgumentException();
        httpPort = value;
        WriteIfNotNull(Strings.Resources.CfgEvHttpServerIoHttpPort, value);
    }

    /// <summary>
    /// Gets whether to log to a file
    /// </summary>
    public bool GetLogToFile()
    {
        return autoReconnect;
    }

    /// <summary>
    /// Sets whether to log to a file
    /// </summary>
    public void SetLogToFile(bool v)
    {
        // Stored and saved as the auto-reconnect setting even though the accessors speak of
        // logging to a file.
        autoReconnect = v;
        WriteIfNotNull(Strings.Resources.CfgEvHttpServerIoAutoReconnect, v);
    }

    /// <summary>
    /// Gets the listen address
    /// </summary>
    public string GetListenAddress()
    {
        return listenAddress;
    }

    /// <summary>
    /// Sets the listen address
    /// </summary>
    public void SetListenAddress(string v)
    {
        listenAddress = v;
        WriteIfNotNull(StringTable.wa(757338826), v);
    }

    /// <summary>
    /// Gets whether verbose output is enabled
    /// </summary>
    public bool GetVerbose()
    {
        return verbose;
    }

    /// <summary>
    /// Sets whether verbose output is enabled
    /// </summary>
    public void SetVerbose(bool v)
    {
        verbose = v;
        WriteIfNotNull(StringTable.wa(757338865), v);
    }

    /// <summary>
    /// Gets whether to start automatically
    /// </summary>
    public bool GetAutoStart()
    {
        return autoStart;
    }

    /// <summary>
    /// Sets whether to start automatically
    /// </summary>
    public void SetAutoStart(bool v)
    {
        autoStart = v;
        WriteIfNotNull(StringTable.wa(757338796), v);
    }

    /// <summary>
    /// Gets the language
    /// </summary>
    public string GetLanguage()
    {
        return language;
    }

    /// <summary>
    /// Sets the language
    /// </summary>
    public void SetLanguage(string v)
    {
        language = v;
        WriteIfNotNull(StringTable.wa(757338756), v);
    }

    /// <summary>
    /// Gets the password
    /// </summary>
    public string GetPassword()
    {
        return password;
    }

    /// <summary>
    /// Sets the password; it is saved encrypted
    /// </summary>
    public void SetPassword(string v)
    {
        // The field keeps the plain value for GetPassword; only the persisted copy is encrypted.
        password = v;
        WriteIfNotNull(StringTable.wa(757338858), TelegramCrypto.Encrypt(v));
    }

    /// <summary>
    /// Gets whether this is enabled
    /// </summary>
    public bool GetEnabled()
    {
        return enabled;
    }

    /// <summary>
    /// Sets whether this is enabled
    /// </summary>
    public void SetEnabled(bool v)
    {
        enabled = v;
        WriteIfNotNull(StringTable.wa(757338995), v);
    }

    /// <summary>
    /// Gets the mode
    /// </summary>
    public ConfigMode GetMode()
    {
        return requestEndpoint;
    }

    /// <summary>
    /// Sets the mode
    /// </summary>
    public void SetMode(ConfigMode v)
    {
        requestEndpoint = v;
        // Saved as the enum's integer, so reordering the ConfigMode members changes how stored
        // values are read back.
        WriteIfNotNull(Strings.Resources.CfgEvHttpServerIoRequestEndpoint, (int) v);
    }

    /// <summary>
    /// Gets the send timeout
    /// </summary>
    public int GetSendTimeout()
    {
        return sendTimeout;
    }

    /// <summary>
    /// Sets the send timeout
    /// </summary>
    public void SetSendTimeout(int value)
    {
        // Zero is allowed; only negative values are rejected, and the stored value is unchanged on
        // failure.
        if (value < 0)
            throw new BosMonArgumentException();
        sendTimeout = value;
        WriteIfNotNull(StringTable.wa(757338964), value);
    }

    /// <summary>
    /// Gets the receive timeout
    /// </summary>
    public int GetReceiveTimeout()
    {
        return receiveTimeout;
    }

    /// <summary>
    /// Sets the receive timeout
    /// </summary>
    public void SetReceiveTimeout(int value)
    {
        // Same range as the send timeout: zero or more, negative values throw before anything is
        // stored.
        if (value < 0)
            throw new BosMonArgumentException();
        receiveTimeout = value;
        WriteIfNotNull(StringTable.wa(757338948), value);
    }
}
