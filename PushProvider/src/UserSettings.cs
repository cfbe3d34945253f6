/*
 * Keeps one account id alongside the inherited BosMon configuration and resolves it to that
 * account's settings through the host's access manager. The id moves through Storage under the key
 * "accountId", after the base class has handled its own values.
 */
using System;
using BosMon;
using BosMon.UserManagement;
using BosMon.Prefs;

sealed class UserSettings : BosMon.Prefs.BosMonConfiguration, ICloneable
{
    /// <summary>
    /// -1 is the default when no account is chosen, matching the default declared in IntVariables.
    /// </summary>
    int accountId = -1;

    public UserSettings() : base() { }
    public UserSettings(IBosMonConfigurationStorage storage)
        : base(storage)
    { }

    /// <summary>
    /// Copies only accountId; the base parameterless constructor runs implicitly, so inherited
    /// state comes from there.
    /// </summary>
    protected UserSettings(UserSettings other)
    {
        accountId = other.accountId;
    }

    public IAccountSettings GetAccountSettings()
    {
        IAccountCollection accounts = BosMon.Instance.Host.GetAccessManager().Accounts;

        IAccountSettings settings;
        // An id with no matching account, such as the default -1, yields null.
        if (accounts.TryGetValue(accountId, out settings))
            return settings;
        else
            return null;
    }

    public int GetAccountId()
    {
        return accountId;
    }

    public void SetAccountId(int id)
    {
        accountId = id;
        base.WriteIfNotNull("accountId", id);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();

        accountId = Storage.ReadInteger("accountId");
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        this.Storage.Write("accountId", accountId);
    }

    public override BosMon.Prefs.TKeyVal<int>[] IntVariables 
    {
        get 
        {
            TKeyVal<int>[] intConfig = new TKeyVal<int>[]
            {
                new TKeyVal<int>("accountId", -1)
            };

            // Adds the accountId entry with default -1 to the base class's integer variables.
            return Merge(base.IntVariables, intConfig);
        }
    }

    public object Clone()
    {
        return new UserSettings(this);
    }
}
