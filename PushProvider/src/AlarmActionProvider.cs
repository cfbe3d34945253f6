/*
 * Offers push notifications as an alarm action for the telegram events plugin. It creates, loads
 * and edits NotifyActionSettings, and the editing happens in a modal dialog. When an alarm fires,
 * it fills an ActionRequest from those settings and the alarm's variables, then queues the request
 * on the host's retry timer instead of sending it directly.
 */
using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Prefs;
using BosMon.UserManagement;
using System;
using System.Drawing;
using System.Windows.Forms;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class AlarmActionProvider : IActionProvider, IDisposable
{
  private readonly PushProviderHost host;
  /// <summary>
  /// The license check is read once, when the provider is constructed. Without a user license,
  /// ExecuteAction never queues anything.
  /// </summary>
  private readonly bool hasUserLicense = BosMon.Instance.Host.GetRegistrationData().HasUserLicense;
  private bool disposed;

  public AlarmActionProvider(PushProviderHost host) => this.host = host;

  public PushProviderHost GetContext() => this.host;

  public string Name => "Push Notifications";

  public string Description => "Action zum Versenden von Smartphone Push Notifications (iOS und Android).";

  public string Category => "Notifications";

  public Image Image => ImageResources.GetIcon().ToBitmap();

  public int ActionId => "46e9dce4-42f2-4cdb-aa03-38e062da348c".GetHashCode();

  public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
  {
  }

  /// <summary>
  /// Opens the device settings dialog modally for the given settings and returns the user's choice
  /// to the caller.
  /// </summary>
  public DialogResult ShowEditor(NotifyActionSettings settings) => new DeviceSettingsDialog(this.host, settings).ShowDialog();

  /// <summary>
  /// The cast expects settings created by CreateAction or ReadAction of this provider.
  /// </summary>
  public DialogResult EditAction(IActionSettings settings) => this.ShowEditor((NotifyActionSettings) settings);

  public IActionSettings CreateAction(IAlarmSettings alarm) => (IActionSettings) new NotifyActionSettings(this);

  public IActionSettings ReadAction(IAlarmSettings alarm, IBosMonConfigurationStorage storage) => (IActionSettings) new NotifyActionSettings(this, storage);

  public void ExecuteAction(IActionSettings settings, AlarmEvent alarmEvent, string text, AlarmEventArgs args)
  {
    // An unlicensed host or disabled settings end the call silently, so no request is built.
    if (!this.hasUserLicense || !settings.Enabled)
      return;
    ITelegram additionalData = args.GetAdditionalData<ITelegram>();
    // The event args must carry a variable collection, because it resolves placeholders in both
    // the label and the comment.
    IVariablesCollection dataSource = args.GetAdditionalData<IVariablesCollection>();
    NotifyActionSettings actionSettings = (NotifyActionSettings) settings;
    // The settings label becomes the notification title, and the comment becomes the body.
    string header = dataSource.ReplaceVariables(actionSettings.GetLabel());
    string message = dataSource.ReplaceVariables(actionSettings.GetComment());
    ActionRequest request = new ActionRequest();
    request.SetVariables(dataSource);
    request.SetTitle(header);
    request.SetSource(actionSettings.FindTargetItem());
    request.SetAction(actionSettings);
    request.SetLevel(actionSettings.GetAddressIndex());
    request.SetBody(message);
    request.SetRecipients(actionSettings.GetMatchingAccounts(true, true));
    // Delivery is left to the retry timer, so ExecuteAction returns without waiting for the send
    // to finish.
    this.host.GetRetryTimer().Dispatch(request);
  }

  public void ExecuteAction2(int id, string text, IActionSettings settings, IVariablesCollection variables, ITelegram telegram) => this.ExecuteAction2(id, text, (NotifyActionSettings) settings, variables, telegram);

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }

  private void Dispose(bool disposing)
  {
    // The flag makes a second Dispose call do nothing.
    if (this.disposed)
      return;
    this.disposed = true;
  }
}
