using System.Collections.Generic;

namespace BosMon.UserManagement
{
    /// <summary>
    /// Holds account tags by id; the tags are refreshed from <see cref="AccessManager.AccountTags"/> when it changes.
    /// </summary>
    public class LazyAccountTagsArray : LazyIdsArray<AccountTag>
    {
        /// <inheritdoc/>
        protected override int GetRevision()
        {
            return AccessManager.GetInstance().AccountTags.Revision;
        }

        /// <inheritdoc/>
        protected override IEnumerable<AccountTag> GetAvailableValues()
        {
            return AccessManager.GetInstance().AccountTags;
        }
    }
}
