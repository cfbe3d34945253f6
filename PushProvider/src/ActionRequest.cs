/*
 * Holds the data for one push notification as a mutable bag of values read and written through Get
 * and Set pairs. Its fields are the message title, body and note, the level, the recipient
 * accounts, the source configuration, the action settings, the variables and a push priority. The
 * alarm action provider fills a fresh instance for each alarm and passes it to the host's retry
 * timer.
 */
using BosMon;
using BosMon.Data.Variables;
using BosMon.UserManagement;

internal sealed class ActionRequest
{
  private string body;
  private string title;
  private string note;
  /// <summary>
  /// Holds the address index from the action settings when the alarm provider builds the request.
  /// </summary>
  private int level;
  /// <summary>
  /// Holds the device accounts returned by GetMatchingAccounts(true, true), with one entry per
  /// recipient device account.
  /// </summary>
  private IDeviceAccountSettings[] recipients;
  private ConfigurationTemplate source;
  private NotifyActionSettings action;
  /// <summary>
  /// Holds the alarm's variable collection, which has already been used to fill placeholders in the
  /// title and body.
  /// </summary>
  private IVariablesCollection variables;
  private PushPriority target;

  public string GetBody() => this.body;

  public void SetBody(string value) => this.body = value;

  public string GetTitle() => this.title;

  public void SetTitle(string value) => this.title = value;

  public string GetNote() => this.note;

  public void SetNote(string value) => this.note = value;

  public int GetLevel() => this.level;

  public void SetLevel(int value) => this.level = value;

  public IDeviceAccountSettings[] GetRecipients() => this.recipients;

  public void SetRecipients(IDeviceAccountSettings[] value) => this.recipients = value;

  public ConfigurationTemplate GetSource() => this.source;

  public void SetSource(ConfigurationTemplate value) => this.source = value;

  public NotifyActionSettings GetAction() => this.action;

  public void SetAction(NotifyActionSettings value) => this.action = value;

  public IVariablesCollection GetVariables() => this.variables;

  public void SetVariables(IVariablesCollection value) => this.variables = value;

  public PushPriority GetTarget() => this.target;

  public void SetTarget(PushPriority value) => this.target = value;

  public void Reset()
  {
  }
}
