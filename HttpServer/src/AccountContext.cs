/*
 * Pairs an authentication event kind with the account settings it concerns; both are set once in
 * the constructor and exposed as read-only fields.
 */
using BosMon.UserManagement;

internal sealed class AccountContext
{
    public readonly IAccountSettings AccountSettings;
    public readonly AuthEventKind Source;

    public AccountContext(AuthEventKind source, IAccountSettings accountSettings)
    {
        AccountSettings = accountSettings;
        Source = source;
    }

    public enum AuthEventKind
    {
        Login,
        Logout,
        /// <summary>
        /// Aliases share values, so Success and Authorized equal Login, and Failure equals Logout.
        /// </summary>
        Success = Login,
        Authorized = Login,
        Failure = Logout
    }
}
