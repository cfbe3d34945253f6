/*
 * Adds a Fireboard posting action to the telegram events alarm system. ActionProvider2 supplies
 * the action's name, description, category, image and id. It creates or reads AlarmActionSettings2
 * objects and edits them in a modal SettingsForm. When an alarm fires, it passes the alarm id,
 * name, settings, variables and telegram to a new StatusReporter. ActionSettingsData and
 * CounterData write their fields through BosMon serialization writers, under the object names
 * "Telegram" and "Launch".
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;

using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Provides the fireboard connector telegrams events action.
/// </summary>
internal sealed class ActionProvider2 : IActionProvider, IDisposable {
  private readonly PluginHost _host;

  public ActionProvider2(PluginHost host) {
    // A null host throws BosMonArgumentNullException, so later members can use _host without a
    // null check.
    _host = host ?? throw new BosMonArgumentNullException();
  }

  public string Name { get { return StringResources.Lookup(-1378349341); } }

  public string Description { get { return StringResources.Lookup(-1378349559); } }

  public string Category { get { return StringResources.Lookup(-1378349530); } }

  public Image Image { get { return Resources2.GetBitmap(); } }

  /// <summary>
  /// The id is the hash code of the same resource string that Name returns, so the id follows that
  /// string.
  /// </summary>
  public static int GetActionIdHash() {
    return StringResources.Lookup(-1378349341).GetHashCode();
  }

  /// <summary>
  /// The unique id of an action (from an action provider).
  /// </summary>
  int IActionProvider.ActionId { get { return GetActionIdHash(); } }

  /// <summary>
  /// alarmSettings is not used; the new settings object only gets this provider.
  /// </summary>
  public IActionSettings CreateAction(IAlarmSettings alarmSettings) {
    return new AlarmActionSettings2(this);
  }

  /// <summary>
  /// The storage is passed on so the settings object is built from stored preferences rather than
  /// fresh.
  /// </summary>
  public IActionSettings CreateAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage prefs) {
    return new AlarmActionSettings2(this, prefs);
  }

  public DialogResult ShowSettingsDialog(AlarmActionSettings2 settings) {
    var form = new SettingsForm(_host, settings);
    return form.ShowDialog();
  }

  /// <summary>
  /// The cast throws InvalidCastException for any settings object that is not AlarmActionSettings2.
  /// </summary>
  public DialogResult EditAction(IActionSettings settings) {
    return ShowSettingsDialog((AlarmActionSettings2)settings);
  }

  /// <summary>
  /// Nothing is done here; the storage and plugin are not kept.
  /// </summary>
  public void Init(IBosMonConfigurationStorage prefs, TelegramsEventsPlugin plugin) {
  }

  // the alarm plug-in's contract: reading is CreateAction with a storage; execution posts the alarm's telegram
  public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage prefs) => CreateAction(alarmSettings, prefs);

  /// <summary>
  /// The task is discarded, so this returns before the post finishes and the caller never sees its
  /// exceptions; CancellationToken.None means the post cannot be cancelled from here.
  /// </summary>
  public void ExecuteAction(IActionSettings settings, AlarmEvent alarmEvent, string description, AlarmEventArgs args) =>
    _ = ExecuteAsync(alarmEvent.Id, description, (AlarmActionSettings2)settings, args.GetAdditionalData<IVariablesCollection>(), args.GetAdditionalData<ITelegram>(), CancellationToken.None);

  /// <summary>
  /// Executes an action to post a telegram to Fireboard.
  /// </summary>
  /// <param name="alarmId">Alarm identifier.</param>
  /// <param name="alarmName">Alarm name.</param>
  /// <param name="settings">Action settings.</param>
  /// <param name="variables">Variables collection.</param>
  /// <param name="telegram">Telegram.</param>
  /// <param name="cancellationToken">Cancellation token to skip execution of a current action in a case when
  /// calling application is shutting down to improve the shutdown time.</param>
  public async Task ExecuteAsync(
    int alarmId, string alarmName, AlarmActionSettings2 settings,
    IVariablesCollection variables, ITelegram telegram,
    CancellationToken cancellationToken) {
    // The license check comes first, so without a license nothing is sent even when the action is
    // enabled; in both skip cases the task completes at once.
    if (_host.HasUserLicense == true) {
      if (settings.Enabled == false) {
        return;
      }

      // Each execution builds its own reporter, so no state is shared between concurrent alarms.
      var reporter = new StatusReporter(alarmId, alarmName, settings, variables, telegram);
      await reporter.SendAsync(cancellationToken);
    }
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  private bool _isDisposed;
  /// <summary>
  /// Only the flag is set; no resources are released.
  /// </summary>
  private void Dispose(bool b) {
    if (_isDisposed == false) {
      _isDisposed = true;
    }
  }
}

/// <summary>
/// Holds a flag, three strings and a ConnectorDataRecord, which are serialized as a "Telegram"
/// object.
/// </summary>
internal sealed class ActionSettingsData : IBosMonSerializable {
  private bool _enabled;
  private string _title;
  private string _description;
  private string _category;
  private ConnectorDataRecord _settings;

  public bool GetEnabled() { return _enabled; }
  public void SetEnabled(bool value) { _enabled = value; }

  public string GetTitle() { return _title; }
  public void SetTitle(string value) { _title = value; }

  public string GetDescription() { return _description; }
  public void SetDescription(string value) { _description = value; }

  public string GetCategory() { return _category; }
  public void SetCategory(string value) { _category = value; }

  public ConnectorDataRecord GetSettings() { return _settings; }
  public void SetSettings(ConnectorDataRecord value) { _settings = value; }

  public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo) {
    // XML writers open the element with a Type attribute, and add Escaped="true" only when
    // enabled; other writers open it with no attributes.
    if (writer is BosMonXmlSerializationWriter) {
      if (GetEnabled()) {
        ((BosMonXmlSerializationWriter)writer).Begin(new BosMonXmlProperty[] {
          new BosMonXmlProperty("Type", "Telegram"),
          new BosMonXmlProperty("Escaped", "true") });
      } else {
        ((BosMonXmlSerializationWriter)writer).Begin(new BosMonXmlProperty[] {
          new BosMonXmlProperty("Type", "Telegram") });
      }
    } else {
      writer.Begin();
    }
    // Title is written as Address, description as Alias, category as Text, and the record as
    // TelegramType, with additionalInfo passed on to it.
    writer.Write("Address", GetTitle());
    writer.Write("Alias", GetDescription());
    writer.Write("Text", GetCategory());
    writer.Write("TelegramType", GetSettings(), additionalInfo);
    // End closes the element that one of the two Begin branches opened.
    writer.End();
  }

  public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo) {
    return "Telegram";
  }
}

/// <summary>
/// Writes its count as the Id field of a "Launch" object.
/// </summary>
internal sealed class CounterData : IBosMonSerializable {
  private long _count;

  public long GetCount() { return _count; }
  public void SetCount(long value) { _count = value; }

  public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo) {
    writer.Begin();
    writer.Write("Id", GetCount());
    writer.End();
  }

  public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo) {
    return "Launch";
  }
}
