/*
 * Holds one module's settings (notification flag, queue limit, retry interval, timeout, poll
 * interval, startup flag and API token) in fields and mirrors them to an attached
 * IBosMonConfigurationStorage. The defaults in the field initializers match the defaults declared
 * in the variable arrays at the end of the class, which a storage receives through ApplyTemplate
 * before LoadState reads from it. Some setters write to storage at once, while others only change
 * the field until SaveState runs. LoadState clamps negative integers to zero and turns startup off
 * when no token is set. The token is kept as plain text in memory and stored encrypted through
 * TelegramCrypto.
 */
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using BosMon.Utils;
using System;

internal sealed class ConfigurationTemplate3 : ConfigurationSettings, IBosMonConfigurationTemplate
{
    private bool showNotifications = true;
    private int maxQueueSize = 7000;
    private int retryIntervalMs = 5000;
    private int timeoutMs = 600000;
    private int pollIntervalMs = 10000;
    private bool startupEnabled;
    private string apiToken = string.Empty;

    public bool GetShowNotifications()
    {
        return showNotifications;
    }

    public void SetShowNotifications(bool value)
    {
        showNotifications = value;
    }

    public int GetMaxQueueSize()
    {
        return maxQueueSize;
    }

    public void SetMaxQueueSize(int value)
    {
        // Only negative values are rejected, so zero is accepted; the retry setter uses the same
        // rule.
        if (value < 0)
        {
            throw new BosMonArgumentException();
        }
        maxQueueSize = value;
    }

    public int GetRetryIntervalMs()
    {
        return retryIntervalMs;
    }

    public void SetRetryIntervalMs(int value)
    {
        if (value < 0)
        {
            throw new BosMonArgumentException();
        }
        retryIntervalMs = value;
    }

    public bool GetStartupEnabled()
    {
        return startupEnabled;
    }

    public void SetStartupEnabled(bool value)
    {
        startupEnabled = value;
        // The setter writes to storage at once under the same key that SaveState and LoadState
        // use. With no storage attached, only the field changes.
        IBosMonConfigurationStorage storage = GetStorage();
        if (storage != null)
        {
            storage.Write(StringTable.wa(757338796), value);
        }
    }

    public string GetApiToken()
    {
        return apiToken;
    }

    public void SetApiToken(string value)
    {
        apiToken = value;
        IBosMonConfigurationStorage storage = GetStorage();
        if (storage != null)
        {
            // Storage always receives the encrypted form, while the field keeps the plain value
            // that GetApiToken returns.
            storage.Write(StringTable.wa(757338858), TelegramCrypto.Encrypt(value));
        }
    }

    public int GetTimeoutMs()
    {
        return timeoutMs;
    }

    public void SetTimeoutMs(int value)
    {
        timeoutMs = value;
        IBosMonConfigurationStorage storage = GetStorage();
        if (storage != null)
        {
            storage.Write(StringTable.wa(757338546), value);
        }
    }

    public int GetPollIntervalMs()
    {
        return pollIntervalMs;
    }

    public void SetPollIntervalMs(int value)
    {
        pollIntervalMs = value;
        IBosMonConfigurationStorage storage = GetStorage();
        if (storage != null)
        {
            storage.Write(StringTable.wa(757338530), value);
        }
    }

    public override IBosMonConfigurationStorage GetStorage()
    {
        return base.GetStorage();
    }

    public override void SetStorage(IBosMonConfigurationStorage storage)
    {
        // ApplyTemplate runs before base.SetStorage, so the storage already knows this template's
        // declared variables and defaults when it becomes the active storage.
        if (storage != null)
        {
            storage.ApplyTemplate(this);
        }
        base.SetStorage(storage);
    }

    public void CopyFrom(ConfigurationTemplate3 other)
    {
        // Fields are assigned directly rather than through the setters, so the negative-value
        // checks and the per-setter writes are skipped; SaveState then writes every value in one
        // pass.
        base.CopyFrom(other);
        pollIntervalMs = other.GetPollIntervalMs();
        timeoutMs = other.GetTimeoutMs();
        apiToken = other.GetApiToken();
        showNotifications = other.GetShowNotifications();
        maxQueueSize = other.GetMaxQueueSize();
        startupEnabled = other.GetStartupEnabled();
        retryIntervalMs = other.GetRetryIntervalMs();
        SaveState();
    }

    protected override void LoadState()
    {
        base.LoadState();
        GetKind();
        IBosMonConfigurationStorage storage = GetStorage();
        if (storage != null)
        {
            // Keys are read in a different order than SaveState writes them; each value is read
            // under its own key, so the order does not change the result.
            retryIntervalMs = storage.ReadInteger(StringTable.wa(757338517));
            maxQueueSize = storage.ReadInteger(StringTable.wa(757338511));
            startupEnabled = storage.ReadBoolean(StringTable.wa(757338796));
            // If decryption throws, an error box is shown, apiToken keeps its previous value and
            // the remaining reads still run.
            try
            {
                apiToken = TelegramCrypto.Decrypt(storage.ReadString(StringTable.wa(757338858)));
            }
            catch (Exception)
            {
                BosMonErrorBox.Show(StringTable.wa(757337708));
            }
            timeoutMs = storage.ReadInteger(StringTable.wa(757338546));
            pollIntervalMs = storage.ReadInteger(StringTable.wa(757338530));
            showNotifications = storage.ReadBoolean(StringTable.wa(757337663));
            // Stored values below zero become zero, so for example -5 loads as 0; positive values
            // are left as they are.
            if (retryIntervalMs < 0)
            {
                retryIntervalMs = 0;
            }
            if (maxQueueSize < 0)
            {
                maxQueueSize = 0;
            }
            if (timeoutMs < 0)
            {
                timeoutMs = 0;
            }
            if (pollIntervalMs < 0)
            {
                pollIntervalMs = 0;
            }
            // Startup is forced off when the token is null or empty, and going through
            // SetStartupEnabled also writes false back to storage.
            if (startupEnabled && string.IsNullOrEmpty(apiToken))
            {
                SetStartupEnabled(false);
            }
        }
    }

    protected override void SaveState()
    {
        base.SaveState();
        IBosMonConfigurationStorage storage = GetStorage();
        if (storage != null)
        {
            storage.Write(StringTable.wa(757338511), maxQueueSize);
            storage.Write(StringTable.wa(757338517), retryIntervalMs);
            storage.Write(StringTable.wa(757338796), startupEnabled);
            storage.Write(StringTable.wa(757338858), TelegramCrypto.Encrypt(apiToken));
            storage.Write(StringTable.wa(757338546), timeoutMs);
            storage.Write(StringTable.wa(757338530), pollIntervalMs);
            storage.Write(StringTable.wa(757337663), showNotifications);
        }
    }

    /// <summary>
    /// Without storage, the object holds only the field defaults until SetStorage is called.
    /// </summary>
    public ConfigurationTemplate3()
        : base(ConfigItem.ItemKind.Module)
    {
    }

    public ConfigurationTemplate3(IBosMonConfigurationStorage storage)
        : base(storage, ConfigItem.ItemKind.Module)
    {
        // The template is applied to the storage before LoadState, so keys that are missing from
        // storage fall back to the declared defaults.
        GetStorage().ApplyTemplate(this);
        LoadState();
    }

    /// <summary>
    /// This class's entries are merged with the base class's entries. The startup key defaults to
    /// false and the notification key to true, matching the field initializers.
    /// </summary>
    public override TKeyVal<bool>[] BoolVariables => BosMon.Utils.ArrayEx.Merge(new TKeyVal<bool>[2]
    {
        new TKeyVal<bool>(StringTable.wa(757338796), false),
        new TKeyVal<bool>(StringTable.wa(757337663), true)
    }, base.BoolVariables);

    /// <summary>
    /// The four defaults (7000, 5000, 600000 and 10000) equal the initial values of maxQueueSize,
    /// retryIntervalMs, timeoutMs and pollIntervalMs.
    /// </summary>
    public override TKeyVal<int>[] IntVariables => BosMon.Utils.ArrayEx.Merge(new TKeyVal<int>[4]
    {
        new TKeyVal<int>(StringTable.wa(757338511), 7000),
        new TKeyVal<int>(StringTable.wa(757338517), 5000),
        new TKeyVal<int>(StringTable.wa(757338546), 600000),
        new TKeyVal<int>(StringTable.wa(757338530), 10000)
    }, base.IntVariables);

    public override TKeyVal<long>[] LongVariables => base.LongVariables;

    public override TKeyVal<string>[] StringVariables => BosMon.Utils.ArrayEx.Merge(new TKeyVal<string>[1]
    {
        new TKeyVal<string>(StringTable.wa(757338858), string.Empty)
    }, base.StringVariables);

    public override TKeyVal<bool>[] Sections => base.Sections;
}
