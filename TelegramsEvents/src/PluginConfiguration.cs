/*
 * Stores the id of a linked account in a configuration section and looks it up in the global
 * account collection. The id lives in a field, is loaded by ReadConfiguration, saved by
 * WriteConfiguration, and registered with a default of -1 through IntVariables together with the
 * base class integers. Clone gives a copy with the same id.
 */
using System;
using BosMon.Prefs;
using BosMon.UserManagement;

/// <summary>
/// Configuration holding the linked account.
/// </summary>
internal sealed class PluginConfiguration : BosMonConfiguration, ICloneable
{
    private string accountKey = StringResolver.GetString(-1844669687);
    /// <summary>
    /// Starts at -1, the same default that IntVariables registers for accountKey.
    /// </summary>
    private int accountId = -1;

    public PluginConfiguration()
    {
    }

    public PluginConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    protected PluginConfiguration(PluginConfiguration other)
    {
        // Only the id is copied; accountKey is set by its field initializer in the new instance.
        accountId = other.accountId;
    }

    public int GetAccountId()
    {
        return accountId;
    }

    public void SetAccountId(int id)
    {
        accountId = id;
        WriteIfNotNull(accountKey, id);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        accountId = ReadInteger(accountKey);
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Write(accountKey, accountId);
    }

    /// <summary>
    /// Gets the linked account or null when it does not exist.
    /// </summary>
    /// <returns></returns>
    public IAccountSettings GetAccount()
    {
        IAccountCollection accounts = AccessManager.GetInstance().Accounts;
        // Any id the collection does not hold yields null, so callers must check the result.
        if (accounts.TryGetValue<IAccountSettings>(accountId, out IAccountSettings account))
        {
            return account;
        }
        return null;
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            var own = new TKeyVal<int>[] { new TKeyVal<int>(accountKey, -1) };
            return Merge(base.IntVariables, own);
        }
    }

    public object Clone()
    {
        return new PluginConfiguration(this);
    }
}
