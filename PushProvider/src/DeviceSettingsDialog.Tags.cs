using System.Linq;
using BosMon.UserManagement;

internal sealed partial class DeviceSettingsDialog
{
	/// <summary>
	/// Shows the action's tags.
	/// </summary>
	private void LoadTags()
	{
		tagsConnector.Tags = settings.GetTagAccounts();
	}

	private sealed partial class AccountFilter
	{
		/// <summary>
		/// An account matches when it has one of the tags (as the action's tag selection matches accounts).
		/// </summary>
		public bool IsMatch(IDeviceAccountSettings account)
		{
			return Tags.Select(t => t.Id).Intersect(account.TagIds).Any();
		}
	}
}
