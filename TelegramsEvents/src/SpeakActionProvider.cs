/*
 * Implements an alarm action that queues one item per settings Id in a WaveDispatcher created by
 * Init, so Init must run before ExecuteAction. ExecuteAction adds a new item for an Id that is not
 * queued yet. If the item is already queued and GetAutoClose is true, it passes that item to
 * HaltItem instead. Both paths first make sure the plugin idle handler is registered. That handler
 * unregisters itself once GetLimit and GetCount both return 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

sealed class SpeakActionProvider : ActionProvider, IActionProvider
{
    WaveDispatcher speechQueue;
    bool eventRegistered;
    /// <summary>
    /// Guards eventRegistered so concurrent calls to RegisterIdleHandler and UnRegisterIdleHandler
    /// cannot add or remove the idle handler twice.
    /// </summary>
    readonly object eventMutex = new object();

    public int ActionId { get { return 5; } }
    public string Name { get { return "SpeakTeletextTelegrammActionName"; } }
    public string Description { get { return "SpeakTeletextTelegrammActionName"; } }
    public string Category { get { return "SpeakActionCategory"; } }
    public Image Image { get { return ActionIcons.SpeakTeletextIcon(); } }

    public override void Init(IBosMonConfigurationStorage s, TelegramsEventsPlugin p)
    {
        base.Init(s, p);

        speechQueue = new WaveDispatcher(this);
    }

    public DialogResult ShowEditDialog(MonitorSettings val)
    {
        var frm = new SettingsForm(this, val);
        return frm.ShowDialog();
    }

    public DialogResult EditAction(IActionSettings val)
    {
        // Only MonitorSettings instances can be edited; any other type, or null, raises
        // BosMonArgumentException.
        var a = val as MonitorSettings;
        if (a == null)
            throw new BosMonArgumentException();

        return ShowEditDialog(a);
    }

    public IActionSettings CreateAction(IAlarmSettings parent)
    {
        return new MonitorSettings(this);
    }

    public IActionSettings ReadAction(IAlarmSettings parent, IBosMonConfigurationStorage s)
    {
        return new MonitorSettings(this, s);
    }

    public void ExecuteAction(IActionSettings val, AlarmEvent evt, string eventName, AlarmEventArgs e)
    {
        // Only execute if really enabled...
        if (!val.Enabled)
            return;

        // Read additional data...
        var t = e.GetAdditionalData<ITelegram>();
        var v = e.GetAdditionalData<IVariablesCollection>();

        // Cast for easier access...
        var a = (MonitorSettings)val;

        // Get the queued message or create a new one...
        WaveRecorder item;
        // Items are keyed by a.Id, so running the same action again while its item is still queued
        // adds no duplicate.
        if (!speechQueue.TryGetById(a.Id, out item))
        {
            item = new WaveRecorder(a.Id, v, t, a);

            // Registering before Add puts the idle handler in place by the time the queue holds
            // the new item.
            RegisterIdleHandler();

            speechQueue.Add(item);
        }
        else if (a.GetAutoClose())
        {
            RegisterIdleHandler();

            speechQueue.HaltItem(item);
        }
    }

    void RegisterIdleHandler()
    {
        lock (eventMutex)
        {
            if (!eventRegistered)
            {
                TelegramsPluginController.GetCurrent().GetEventProcessor().AddIdleHandler(new EventHandler<EventArgs>(plugin_Idle));
                
                eventRegistered = true;
            }
        }
    }

    void UnRegisterIdleHandler()
    {
        lock (eventMutex)
        {
            if (eventRegistered)
            {
                // The handler stays registered while the queue still holds items, even when
                // GetLimit reached 0.
                if (speechQueue.GetCount() == 0)
                {
                    // A new delegate for the same instance and method compares equal to the one
                    // added earlier, so RemoveIdleHandler receives a matching handler.
                    TelegramsPluginController.GetCurrent().GetEventProcessor().RemoveIdleHandler(new EventHandler<EventArgs>(plugin_Idle));
                    eventRegistered = false;
                }
            }
        }
    }

    void plugin_Idle(object sender, System.EventArgs e)
    {
        if (speechQueue.GetLimit() == 0)
        {
            UnRegisterIdleHandler();
        }
    }
}
