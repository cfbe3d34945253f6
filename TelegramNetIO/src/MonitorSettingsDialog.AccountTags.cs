using System.Linq;
using BosMon.UserManagement;

/// <summary>
/// The rest of the alarm action's dialog: the action's tags are shown in the tags control when it
/// loads, and the tagged accounts are the ones carrying any of the selected tags.
/// </summary>
sealed partial class MonitorSettingsDialog
{
    private void LoadAccountTags()
    {
        tagsConnector.Tags = settings.GetAccountTags();
    }

    private sealed partial class AccountFilterState
    {
        public bool MatchesTags(IAccountSettings account)
        {
            return account.Tags != null && account.Tags.Any(tag => Tags.Any(wanted => wanted.Id == tag.Id));
        }
    }
}
