using System.Drawing;
using System.Windows.Forms;

using BosMon.UserManagement;
using BosMon.Utils;

using ResponseManager;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// The alarm action of the response manager: when the alarm fires, every top-level account carrying one of the
/// action's account tags gets the action's response status (while the action is enabled, as the alarm plug-in's own
/// providers check).
/// </summary>
internal sealed class ResponseActionProvider : ActionProvider, IActionProvider
{
	private readonly PluginContext context;

	public ResponseActionProvider(PluginContext context)
	{
		this.context = context;
	}

	public static int GetConfigurationVersion() => 1;

	public string Name => "Response status";

	public string Description => Name;

	public string Category => "ResponseManager";

	/// <summary>The icon's resource is not in the source: a blank bitmap.</summary>
	public Image Image { get; } = new Bitmap(16, 16);

	public int ActionId => Misc.CreateUID(Name);

	public DialogResult EditAction(IActionSettings item)
	{
		using (AccountStatusDialog dialog = new AccountStatusDialog((ActionSettings)item))
			return dialog.ShowDialog();
	}

	public IActionSettings CreateAction(IAlarmSettings alarmSettings) => new ActionSettings(this);

	public IActionSettings ReadAction(IAlarmSettings alarmSettings, BosMon.Prefs.IBosMonConfigurationStorage storage) => new ActionSettings(this, storage);

	public void ExecuteAction(IActionSettings alarmSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
	{
		ActionSettings settings = (ActionSettings)alarmSettings;
		IResponseStatus status;
		AccountTag[] tags = settings.GetAccountTags();
		if (tags == null || !settings.Enabled || !ResponseManagementPlugin.GetInstance().Statuses.TryGetValue(settings.GetStatusCode(), out status))
			return;
		foreach (IAccountSettings account in AccessManager.GetInstance().Accounts)
		{
			if (account.Parent == null && account.ContainsAnyTagOf(tags))
				context.GetAccountManager().GetResponseAccount(account).Update(new Response(status));
		}
	}
}
