/*
 * Listens for processed telegrams from a host event processor and turns them into queued alarms
 * for the matching alarm sections. Initialize must run before events arrive: it fetches both
 * processors and subscribes. Dispose unsubscribes once. For each event that passes the filters,
 * every enabled section whose id list contains the event's source id gets an alarm carrying a
 * shared variables collection and the telegram.
 */
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Variables;
using System;

internal sealed class AlarmEventBinder : IDisposable
{
    TelegramsPluginController        m_Provider;
    ITelegramProcessedEventProcessor m_Processor;
    ITelegramEventProcessor          m_Provider2;
    bool                             m_Disposed;

    public AlarmEventBinder(TelegramsPluginController provider)
    {
        m_Provider = provider;    
    }
    
    public void   Initialize()
    {
        m_Processor = BosMon.Instance.Host.GetEventProcessor<ITelegramProcessedEventProcessor>("Timers");
        m_Provider2 = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("EVENT_PROCESSED_SOURCES");

        // the telegrams window (010) provides this processor; without it this second source stays silent
        if (m_Processor != null)
        {
            m_Processor.TelegramProcessedEvent += OnProcessedEvent;
        }
    }
    
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    
    void Dispose(bool disposing)
    {
        if (!m_Disposed)
        {
            if (disposing)
            {
                // Unsubscribing drops the host processor's reference to this binder, and
                // m_Disposed makes a second Dispose do nothing.
                EventCleanup();
            }
            m_Disposed = true;
        }
    }
    
    void EventCleanup()
    {
        if (m_Processor != null)
        {
            m_Processor.TelegramProcessedEvent -= OnProcessedEvent;
        }
    }
    
    public ITelegramProcessedSource[] GetProcessedSources()
    {
        // Returns an empty array rather than null when no processor was found, so callers can
        // iterate without a check.
        return m_Processor != null ? m_Processor.Sources : new ITelegramProcessedSource[0];
    }
    
    private string GetSource(BosMon.Data.Telegrams.ITelegram t)
    {
        ITelegramSource source;
        if (m_Provider2.Sources.TryGetValue(t.SourceId, out source))
        {
            return source.SourceDescription;
        }
        // An unknown source id yields an empty string rather than an error.
        return string.Empty;
    }
    
    void OnProcessedEvent(object sender, TelegramProcessedEventArgs e)
    {   
        // Telegrams with flag 1 or flag 0x10000000 set, and ZVEI telegrams, raise no alarm.
        if ( e.Telegram.IsFlagSet(1u) 
            || e.Telegram.IsFlagSet(0x10000000u)
            || (e.Telegram is BosMon.Data.Telegrams.ZveiTelegram))
        {
            return;
        }

        // Built lazily and at most once per event, then shared by every matching section; it stays
        // null if no section matches.
        IVariablesCollection c = null;
        foreach (AlarmSettings setting in m_Provider.GetAlarmSettingsStore().GetSections())
        {
            if (!setting.Enabled)
            {
                continue;
            }

            int[] ids = setting.GetIgnoredIds();
            // A section matches only when its id list is non-null and contains the source id. For
            // example, with ids {3, 7}, SourceId 7 enqueues an alarm and SourceId 5 is skipped.
            if (ids != null && Array.IndexOf<int>(ids, e.SourceId) >= 0)
            {
                if (c == null)
                {
                    // Timestamp is passed to DateTime as ticks.
                    c = new RootContainerVariablesCollection(e.Telegram, new DateTime(e.Telegram.Timestamp), AlarmEventSubscriber.BuildDescription(e.Telegram), GetSource(e.Telegram));
                }
                
                m_Provider.GetEventProcessor().EnqueueAlarm(this, new TelegramsEvents.AlarmEventArgs(setting, new object[] { c, e.Telegram }));
            }
        }
    }
}
