/*
 * Action provider whose ExecuteAction turns each triggering alarm into an MciAudioPlayer item and
 * queues it in a TimeoutItemList dispatcher. Init must run before any execution. It builds the
 * dispatcher and hooks its expired and disposed callbacks to restore or save the settings
 * presenter. It also caches the main form and subscribes to server start. Queuing registers a
 * connection-failed handler once. A failure after a server start clears the dispatcher, and the
 * handler is removed when the dispatcher has no limit and no pending items.
 */
using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using System;
using System.Drawing;
using System.Windows.Forms;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class MessageActionProvider : ActionProvider {
  private TimeoutItemList m_dispatcher;
  private NullConfigurationTemplate m_configurationTemplate;
  static Form m_mainForm;
  /// <summary>
  /// Guards m_isActivatedHttp so the connection-failed handler is registered at most once across
  /// threads.
  /// </summary>
  object loclock = new object();
  bool m_isActivatedHttp;
  /// <summary>
  /// Set on server start and cleared by the first connection failure that follows it.
  /// </summary>
  bool m_wasReceivedInit;

  public MessageActionProvider() {
  }

  public int ActionId => 3;

  public string Name => StringResolver.GetString(-1844664374);

  public string Description => StringResolver.GetString(-1844664374);

  public string Category => StringResolver.GetString(-1844664332);

  public Image Image => ActionIcons.LoadBitmap02();

  public static Form GetMainForm() {
    return m_mainForm;
  }

  public override void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin) {
    base.Init(storage, plugin);

    m_configurationTemplate = new NullConfigurationTemplate(storage);
    m_dispatcher = new TimeoutItemList(this);

    // Exceptions are caught and logged here, so a failing restore does not propagate out of the
    // callback.
    m_dispatcher.AddItemExpired(new ContextEventHandler(delegate (object sender, StatusEventArgs args) {
      try {
        BosMon.Instance.Host.AddMessage(BosMon.Utils.MessageType.Information, StringResolver.GetString(-1844664424) + args.Text + StringResolver.GetString(-1844664446));
        TelegramsPluginController.GetCurrent().GetSettingsPresenter().RestoreSettings();
      }
      catch (Exception ex) {
        BosMonLog.WriteException(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844664400), ex);
      }
    }));
    m_dispatcher.AddItemDisposed(new ContextNotifyHandler(delegate (object sender, StatusEventArgs args) {
      try {
        TelegramsPluginController.GetCurrent().GetSettingsPresenter().SaveSettings();
      }
      catch (Exception ex) {
        BosMonLog.WriteException(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844664344), ex);
      }
    }));

    // Static, so GetMainForm returns the form from the most recent Init of any instance.
    m_mainForm = EventsPlugin.PluginHost.GetMainFrm();

    TelegramsPluginController.GetCurrent().GetSettingsPresenter().AddServerStartedHandler(new EventHandler<EventArgs>(OnServerStarted));
  }

  void OnServerStarted(object sender, EventArgs args) {
    m_wasReceivedInit = true;
  }

  public DialogResult ShowActionSettingsDialog(ActionSettingsModel settings) {
    ActionSettingsForm l_form = new ActionSettingsForm(this, settings);

    return l_form.ShowDialog();
  }

  public DialogResult EditAction(IActionSettings action) {
    ActionSettingsModel l_settings = action as ActionSettingsModel;

    // Only ActionSettingsModel can be edited; any other type, or null, throws.
    if (l_settings == null) {
      throw new BosMonArgumentException();
    }

    return ShowActionSettingsDialog(l_settings);
  }

  public IActionSettings CreateAction(IAlarmSettings alarm) {
    return new ActionSettingsModel(this);
  }

  public IActionSettings ReadAction(IAlarmSettings alarm, IBosMonConfigurationStorage storage) {
    return new ActionSettingsModel(this, storage);
  }

  public void ExecuteAction(IActionSettings action, AlarmEvent alarmEvent, string sourceName, AlarmEventArgs args) {
    ActionSettingsModel l_actionSettings = (ActionSettingsModel)action;

    if (l_actionSettings.Enabled) {
      // The global deactivate flag suppresses queuing even for enabled actions.
      if (!TelegramsPluginController.GetCurrent().GetAlarmSettingsStore().GetDeactivateAll()) {
        ITelegram l_telegram = args.GetAdditionalData<ITelegram>();
        IVariablesCollection l_vars = args.GetAdditionalData<IVariablesCollection>();
        MciAudioPlayer l_message = new MciAudioPlayer(l_actionSettings.Id, l_telegram, l_vars, l_actionSettings);

        // Registration runs before Add, so the handler is already in place once the item is
        // pending.
        ActivateHttpMessage();
        m_dispatcher.Add(l_message);
      }
    }
  }

  void ActivateHttpMessage() {
    lock (loclock) {
      if (!m_isActivatedHttp) {
        TelegramsPluginController.GetCurrent().GetEventProcessor().AddConnectionFailedHandler(new EventHandler<EventArgs>(HttpStatusChanged));
        m_isActivatedHttp = true;
      }
    }
  }

  void DeactivateHttpMessage() {
    lock (loclock) {
      if (m_isActivatedHttp) {
        // While items are still pending, the handler stays registered.
        if (m_dispatcher.GetPendingCount() == 0) {
          // A new delegate for the same instance method compares equal, so this removes the one
          // added in ActivateHttpMessage.
          TelegramsPluginController.GetCurrent().GetEventProcessor().RemoveConnectionFailedHandler(new EventHandler<EventArgs>(HttpStatusChanged));
          m_isActivatedHttp = false;
        }
      }
    }
  }

  void HttpStatusChanged(object sender, EventArgs args) {
    // Only the first failure after a server start clears the queue; later failures leave it alone.
    if (m_wasReceivedInit) {
      m_dispatcher.Clear();
      m_wasReceivedInit = false;
    }

    if (m_dispatcher.GetLimit() == 0) {
      DeactivateHttpMessage();
    }
  }
}
