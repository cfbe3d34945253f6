using System.Collections.Generic;

namespace BosMon.UserManagement
{
    /// <summary>
    /// Holds accounts of type <typeparamref name="T"/> by id; they are refreshed from <see cref="AccessManager.Accounts"/> when it changes.
    /// </summary>
    public class LazyAccountsArray<T> : LazyIdsArray<T> where T : IAccountSettings
    {
        /// <inheritdoc/>
        protected override int GetRevision()
        {
            return AccessManager.GetInstance().Accounts.Revision;
        }

        /// <inheritdoc/>
        protected override IEnumerable<T> GetAvailableValues()
        {
            return AccessManager.GetInstance().Accounts.Get<T>();
        }
    }
}
