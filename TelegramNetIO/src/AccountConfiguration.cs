/*
 * Stores the account a channel is bound to as an integer id. The id comes either from a cached
 * login name, resolved through the host's access manager, or from the integer stored under the
 * CriteriaIndex key. PrepareConfiguration caches the name, ReadConfiguration prefers it over the
 * stored id, and WriteConfiguration saves only the id.
 */
using BosMon;
using static BosMon.BosMonClasses;
using BosMon.Prefs;
using BosMon.UserManagement;

internal sealed class AccountConfiguration : BosMonConfiguration, System.ICloneable
{
    private readonly string accountNameKey = "strAuthorizedAccountName";

    /// <summary>
    /// Holds the same key that ReadConfiguration and WriteConfiguration use, so SetAccountId writes
    /// to the place the id is later read from.
    /// </summary>
    private string accountIdKey = Constants.ConfigStrings.CriteriaIndex;

    /// <summary>
    /// Starts at -1, matching the IntVariables default; GetAccount returns null when no account
    /// carries this id.
    /// </summary>
    private int accountId = -1;

    public int GetAccountId()
        => accountId;

    public void SetAccountId(int id)
    {
        this.accountId = id;

        base.WriteIfNotNull(this.accountIdKey, id);
    }

    public override TKeyVal<int>[] IntVariables
        => base.Merge(base.IntVariables, new[]
        {
            new TKeyVal<int>(accountIdKey, -1)
        });

    protected string loginName = string.Empty;

    public AccountConfiguration() { }
    public AccountConfiguration(IBosMonConfigurationStorage storage) : base(storage) {}

    protected AccountConfiguration(AccountConfiguration other)
    {
      accountId = other.accountId;
    }

    protected override void PrepareConfiguration()
    {
        base.PrepareConfiguration();

        // cache the account name to be resolved further
        loginName = base.ReadString(accountNameKey, string.Empty);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        // A name that resolves wins over the stored id; an empty name or an unknown login falls
        // back to the integer under CriteriaIndex.
        if (!string.IsNullOrEmpty(loginName))
        {
            IAccountSettings account;
            if (Host.GetAccessManager().Accounts.TryGetByLoginName(loginName, out account))
            {
                accountId = account.Id;
                return;
            }
        }
        accountId = base.ReadInteger(Constants.ConfigStrings.CriteriaIndex);
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        // do not touch 'strAuthorizedAccountName'

        base.Write(Constants.ConfigStrings.CriteriaIndex, accountId);
    }

    public IAccountSettings GetAccount()
    {
        IAccountCollection accounts = Host.GetAccessManager().Accounts;

      if (accounts.TryGetValue(accountId, out IAccountSettings account))
      {
        return account;
      }

      return null;
    }

    public object Clone()
    {
        return new AccountConfiguration(this);
    }
}
