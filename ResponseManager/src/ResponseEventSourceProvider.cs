using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

using ResponseManager;
using TelegramsEvents;
using TelegramsEvents.EventSources;
using TelegramsEvents.Prefs;

/// <summary>
/// The response event source of the alarms: a response of an account raises each enabled alarm whose source names one
/// of the account's tags (or none) and the response's status (or none); the alarm gets the response's variables.
/// The source has no dialog of its own: its settings are edited in the settings file.
/// </summary>
internal sealed class ResponseEventSourceProvider : IEventSourceProvider
{
	public static readonly int ProviderUid = Misc.CreateUID("ResponseEventSource");

	private readonly PluginContext context;
	private readonly List<TelegramsEventSourceConfiguration> settings = new List<TelegramsEventSourceConfiguration>();

	public ResponseEventSourceProvider(PluginContext context)
	{
		this.context = context;
	}

	public string Name => "Response";

	public string Description => Name;

	/// <summary>The icon's resource is not in the source: a blank bitmap.</summary>
	public Image Image { get; } = new Bitmap(16, 16);

	public int SourceId => ProviderUid;

	public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
	{
		context.GetAccountManager().ResponseReceived -= OnResponse;
		context.GetAccountManager().ResponseReceived += OnResponse;
	}

	public DialogResult EditEventSource(IEventSourceSettings item) => DialogResult.OK;

	public IEventSourceSettings CreateEventSource(IAlarmSettings alarmSettings) => Track(new TelegramsEventSourceConfiguration(this, alarmSettings));

	public IEventSourceSettings CreateEventSource(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage) =>
		Track(new TelegramsEventSourceConfiguration(this, alarmSettings, storage));

	public void DeleteEventSource(IEventSourceSettings item)
	{
		lock (settings)
			settings.Remove((TelegramsEventSourceConfiguration)item);
	}

	private TelegramsEventSourceConfiguration Track(TelegramsEventSourceConfiguration item)
	{
		lock (settings)
			settings.Add(item);
		return item;
	}

	private void OnResponse(object sender, ResponseEventArgs e)
	{
		TelegramsEventSourceConfiguration[] sources;
		lock (settings)
			sources = settings.ToArray();
		foreach (TelegramsEventSourceConfiguration source in sources)
		{
			int[] statusIds = source.GetEventSourceIds();
			AccountTag[] tags = source.GetAccountTags();
			if (!source.AlarmSettings.Enabled
				|| tags != null && tags.Length > 0 && !e.Account.UserAccount.ContainsAnyTagOf(tags)
				|| statusIds != null && statusIds.Length > 0 && !statusIds.Contains(e.Response.Status.Value))
				continue;
			TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(source.AlarmSettings, new object[] { new ResponseVariables(e.Account) }));
		}
	}
}
