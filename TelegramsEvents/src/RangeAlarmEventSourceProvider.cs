/*
 * Event source provider that turns range alarm state changes into queued alarms. Init subscribes
 * to the range alarm event processor obtained from the host. Settings objects created through
 * either CreateEventSource overload are kept in m_settings until DeleteEventSource removes them.
 * On each event the handler decides whether the range was left or re-entered and builds one
 * variables collection. It then enqueues an AlarmEventArgs for every enabled entry whose raise or
 * withdraw flag matches and whose channel filter, if set, contains the alarm's telegram source id.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Variables;
using BosMon.Prefs;
using BosMon.Utils;
using PelneNor.RangeAlarm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelegramsEvents;
using TelegramsEvents.EventSources;
using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;

internal sealed class RangeAlarmEventSourceProvider : IEventSourceProvider
{
    IRangeAlarmEventProcessor m_rangeAlarmEventProcessor;
    TelegramsPluginController m_controller;
    /// <summary>
    /// Holds every settings object this provider created so the event handler can match events
    /// against them; create and delete lock on the list.
    /// </summary>
    List<RangeAlarmEventSourceSettings> m_settings = new List<RangeAlarmEventSourceSettings>();

    public RangeAlarmEventSourceProvider()
    {
        m_controller = TelegramsPluginController.GetCurrent();
    }

    public string Name
    {
        get { return StringResolver.GetString(-1844665602); }
    }

    public string Description
    {
        get { return StringResolver.GetString(-1844665602); }
    }

    public Image Image
    {
        get { return ActionIcons.LoadBitmap15(); }
    }

    public int SourceId
    {
        // Derived from Name on each read, so it depends only on the resolved name string.
        get { return Misc.CreateUID(Name); }
    }

    public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
    {
        SubscribeRangeAlarm();
    }

    public DialogResult EditEventSource(IEventSourceSettings settings)
    {
        IEventSourceSettings l_settings = settings;
        // The cast throws if the settings are not a RangeAlarmEventSourceSettings.
        EditRangeAlarmEventDlg l_form = new EditRangeAlarmEventDlg((RangeAlarmEventSourceSettings)l_settings);

        return l_form.ShowDialog();
    }

    public IEventSourceSettings CreateEventSource(IAlarmSettings alarmSettings)
    {
        RangeAlarmEventSourceSettings settings = new RangeAlarmEventSourceSettings(this, alarmSettings);

        lock (m_settings)
        {
            m_settings.Add(settings);
        }

        return settings;
    }

    public IEventSourceSettings CreateEventSource(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
    {
        RangeAlarmEventSourceSettings settings = new RangeAlarmEventSourceSettings(this, alarmSettings, storage);

        lock (m_settings)
        {
            m_settings.Add(settings);
        }

        return settings;
    }

    public void DeleteEventSource(IEventSourceSettings j_settings)
    {
        lock (m_settings)
        {
            m_settings.Remove((RangeAlarmEventSourceSettings)j_settings);
        }
    }

    private void SubscribeRangeAlarm()
    {
        // Until Init calls this, m_rangeAlarmEventProcessor is null and no range alarm events are
        // received.
        m_rangeAlarmEventProcessor = BosMon.Instance.Host.GetEventProcessor<IRangeAlarmEventProcessor>(StringResolver.GetString(-1844665625));
        m_rangeAlarmEventProcessor.RangeAlarmEvent += new RangeAlarmEventHandler(m_rangeAlarmEventProcessor_RangeAlarmEvent);
    }

    private void UnsubscribeRangeAlarm()
    {
        // Does nothing if SubscribeRangeAlarm never ran.
        if (m_rangeAlarmEventProcessor != null)
            m_rangeAlarmEventProcessor.RangeAlarmEvent -= new RangeAlarmEventHandler(m_rangeAlarmEventProcessor_RangeAlarmEvent);
    }

    void m_rangeAlarmEventProcessor_RangeAlarmEvent(object sender, RangeAlarmEventArgs e)
    {
        RangeAlarmEventArgs l_eventArgs = (RangeAlarmEventArgs)e;
        IRangeAlarmHandler l_rangeAlarm = (IRangeAlarmHandler)sender;

        bool wentOut = false;
        bool wentIn = false;

        // Leaving needs the transition Ok to Failed; a current Ok counts as entering whatever the
        // last state was; every other combination returns without enqueuing.
        if (l_eventArgs.State == RANGE_ALARM_STATE.Failed && l_eventArgs.LastState == RANGE_ALARM_STATE.Ok)
        {
            wentOut = true;
        }
        else if (l_eventArgs.State == RANGE_ALARM_STATE.Ok)
        {
            wentIn = true;
        }
        else
        {
            return;
        }

        string l_description = string.Empty;

        if (wentIn)
        {
            l_description = StringResolver.GetString(-1844665720);
        }
        else if (wentOut)
        {
            l_description = StringResolver.GetString(-1844665688);
        }

        string l_telegramSourceName = String.Empty;

        ITelegramSource l_telegramSource;

        // If no telegram source is found, the source name stays empty.
        if (l_rangeAlarm.TryGetTelegramSource(out l_telegramSource))
        {
            l_telegramSourceName = l_telegramSource.SourceDescription;
        }

        IMonitoredSource l_monitoredSource;
        // The result is ignored; the out value is passed on with the alarm either way.
        l_rangeAlarm.TryGetMonitoredSource(out l_monitoredSource);
        // One collection is built per event and shared by every matching settings entry.
        IVariablesCollection l_als = new RootContainerVariablesCollection(new RangeAlarmEvent(l_description), DateTime.Now, l_description, l_telegramSourceName);

        foreach (RangeAlarmEventSourceSettings settings in m_settings)
        {
            if (settings.AlarmSettings.Enabled)
            {
                // Going out (the range alarm raised) needs ExecuteWhenRaised and going in (withdrawn)
                // needs ExecuteWhenWithDrawn. && binds tighter than ||.
                if (wentOut && settings.ExecuteWhenRaised || wentIn && settings.ExecuteWhenWithDrawn)
                {
                    // With LimitChannels set, a null channel list or one without the alarm's
                    // TelegramSourceId skips this entry; for example Channels {3, 7} with source
                    // id 5 skips.
                    if (settings.LimitChannels)
                    {
                        int[] telegramSourceIds = settings.Channels;

                        if (telegramSourceIds == null || Array.IndexOf(telegramSourceIds, l_rangeAlarm.TelegramSourceId) < 0)
                        {
                            continue;
                        }
                    }

                    // The additional data is passed in the order: variables, telegram source,
                    // monitored source.
                    m_controller.GetEventProcessor().EnqueueAlarm(this, new AlarmEventArgs(settings.AlarmSettings, new object[] { l_als, l_telegramSource, l_monitoredSource }));
                }
            }
        }
    }

}
