/*
 * Runs alarm filter actions on a dedicated worker thread: callers push alarm arguments with
 * EnqueueAlarm, and the worker drains that queue, checks time-based filters once per new minute,
 * then raises Tick for its subscribers. Each executed action gets a new AlarmEvent stored in an
 * observable dictionary, which UI code can watch through the subscribe methods and query by id.
 * Nothing is processed until Start runs. Stop and UpdateActiveRules steer the worker through
 * shared flags and an AutoResetEvent that wakes it from its wait.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using BosMon;
using BosMon.Collections;
using BosMon.Data.Processors;
using BosMon.Data.Variables;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Utils;

internal sealed class AlarmEventProcessor : TelegramsEvents.IAlarmEventProcessor, BosMon.Data.Processors.IEventProcessor, IDisposable
{
    private TelegramsPluginController m_TelegramsEvents;

    private Thread m_Thread;

    /// <summary>
    /// Wakes the worker from its wait; EnqueueAlarm, SubscribeProcessing, Stop and
    /// UpdateActiveRules set it.
    /// </summary>
    private AutoResetEvent m_AutoResetEvent;

    /// <summary>
    /// Checked at the top of each worker pass; Stop sets it and Start clears it.
    /// </summary>
    private bool m_StopThread;

    /// <summary>
    /// Thread-safe hand-off from callers to the worker; entries are processed in arrival order.
    /// </summary>
    private ConcurrentQueue<TelegramsEvents.AlarmEventArgs> m_AlarmQueue;

    /// <summary>
    /// Backs the Tick event. It starts as a no-op delegate and stays non-null, so the worker
    /// invokes it without a check and detects real subscribers as an invocation list longer than
    /// one.
    /// </summary>
    private EventHandler<EventArgs> m_AlarmQueueChanged;

    /// <summary>
    /// True when at least one enabled filter has an excluded time filter; it moves the worker from
    /// an unbounded wait to 10-second polling.
    /// </summary>
    private bool m_HasTimeFilters;

    /// <summary>
    /// Maps a filter instance id to the DateTime ticks of its last run, for the retrigger delay;
    /// only the worker thread reaches the code that uses it.
    /// </summary>
    private Dictionary<int, long> m_LastAlarms;

    private LockedObservableDictionary<int, TelegramsEvents.AlarmEvent> m_AlarmEvents;

    /// <summary>
    /// Minute number of the last time-filter check: ticks / 600,000,000, since 60 s is 600,000,000
    /// ticks of 100 ns. It starts at 0, so the first check after filters appear always runs.
    /// </summary>
    private long m_TimerTickTime;

    public AlarmEventProcessor(TelegramsPluginController telegramsEvents)
    {
        this.m_AutoResetEvent = new AutoResetEvent(false);
        this.m_AlarmQueue = new ConcurrentQueue<TelegramsEvents.AlarmEventArgs>();
        this.m_AlarmQueueChanged = delegate(object sender, EventArgs e)
        {
        };
        this.m_LastAlarms = new Dictionary<int, long>();
        this.m_AlarmEvents = new LockedObservableDictionary<int, TelegramsEvents.AlarmEvent>();
        this.m_TelegramsEvents = telegramsEvents;
        this.m_AlarmEvents.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
        {
        };
        this.m_AlarmEvents.CollectionChanged += delegate(object sender, BosMon.Collections.NotifyCollectionChangedEventArgs<KeyValuePair<int, TelegramsEvents.AlarmEvent>> e)
        {
        };
    }

    /// <summary>
    /// Lock-free add: combines the handler with the current snapshot and publishes the result only
    /// if no other thread replaced the field in between. Otherwise it retries with the newer value,
    /// so concurrent subscriptions are not lost.
    /// </summary>
    private void AddAlarmQueueChangedHandler(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> eventHandler = this.m_AlarmQueueChanged;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
            eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.m_AlarmQueueChanged, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Same compare-and-swap retry loop as AddAlarmQueueChangedHandler; removing a handler that is
    /// not in the list leaves the list unchanged.
    /// </summary>
    private void RemoveAlarmQueueChangedHandler(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> eventHandler = this.m_AlarmQueueChanged;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
            eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.m_AlarmQueueChanged, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public void SubscribeCollectionChanged(BosMon.Collections.NotifyCollectionChangedEventHandler<KeyValuePair<int, TelegramsEvents.AlarmEvent>> value)
    {
        this.m_AlarmEvents.CollectionChanged += value;
    }

    public void UnsubscribeCollectionChanged(BosMon.Collections.NotifyCollectionChangedEventHandler<KeyValuePair<int, TelegramsEvents.AlarmEvent>> value)
    {
        this.m_AlarmEvents.CollectionChanged -= value;
    }

    public void SubscribePropertyChanged(PropertyChangedEventHandler value)
    {
        this.m_AlarmEvents.PropertyChanged += value;
    }

    public void UnsubscribePropertyChanged(PropertyChangedEventHandler value)
    {
        this.m_AlarmEvents.PropertyChanged -= value;
    }

    public string Name
    {
        get
        {
            return "Alarms";
        }
    }

    public ICollection<TelegramsEvents.AlarmEvent> AlarmEvents
    {
        get
        {
            return this.m_AlarmEvents.Values;
        }
    }

    /// <summary>
    /// Signals the worker so that a thread blocked in WaitOne notices the new subscriber at once
    /// and switches to its 500 ms cycle.
    /// </summary>
    public void SubscribeProcessing(EventHandler<EventArgs> observer)
    {
        this.AddAlarmQueueChangedHandler(observer);
        this.m_AutoResetEvent.Set();
    }

    public void UnsubscribeProcessing(EventHandler<EventArgs> observer)
    {
        this.RemoveAlarmQueueChangedHandler(observer);
    }

    /// <summary>
    /// Raised on the worker after each pass (about every 500 ms while subscribed): the action queues run on it.
    /// </summary>
    public event EventHandler<EventArgs> Tick
    {
        add { this.SubscribeProcessing(value); }
        remove { this.UnsubscribeProcessing(value); }
    }

    public TelegramsEvents.AlarmEvent GetAlarm(int id)
    {
        return this.m_AlarmEvents[id];
    }

    public bool TryGetAlarm(int id, out TelegramsEvents.AlarmEvent alarmEvent)
    {
        return this.m_AlarmEvents.TryGetValue(id, out alarmEvent);
    }

    /// <summary>
    /// Linear search through every alarm's Items; returns the first activity whose Id matches.
    /// </summary>
    public bool TryGetAlarmActivity(int id, out TelegramsEvents.AlarmEventActivity alarmEventActivity)
    {
        foreach (TelegramsEvents.AlarmEvent alarmEvent in this.m_AlarmEvents.Values)
        {
            foreach (TelegramsEvents.AlarmEventActivity alarmEventActivity2 in alarmEvent.Items)
            {
                if (alarmEventActivity2.Id == id)
                {
                    alarmEventActivity = alarmEventActivity2;
                    return true;
                }
            }
        }
        alarmEventActivity = null;
        return false;
    }

    /// <summary>
    /// Stops at the first activity with a matching Id; if that activity is not a T, the result is
    /// false even when a later one would match.
    /// </summary>
    public bool TryGetAlarmActivity<T>(int id, out T alarmActivity) where T : TelegramsEvents.AlarmEventActivity
    {
        foreach (TelegramsEvents.AlarmEvent alarmEvent in this.m_AlarmEvents.Values)
        {
            foreach (TelegramsEvents.AlarmEventActivity alarmEventActivity in alarmEvent.Items)
            {
                if (alarmEventActivity.Id == id)
                {
                    alarmActivity = (alarmEventActivity as T);
                    return alarmActivity != null;
                }
            }
        }
        alarmActivity = default(T);
        return false;
    }

    /// <summary>
    /// Does nothing while a worker is registered, so repeated calls start only one thread.
    /// </summary>
    public void Start()
    {
        if (this.m_Thread == null)
        {
            this.m_StopThread = false;
            this.m_Thread = new Thread(new ThreadStart(this.ProcessAlarms));
            this.m_Thread.Start();
        }
    }

    /// <summary>
    /// Does not wait for the thread to end. Clearing m_Thread makes the old worker leave its loop
    /// on its next check, even if Start has already reset m_StopThread for a new thread; setting
    /// the event wakes it if it is waiting.
    /// </summary>
    public void Stop()
    {
        if (this.m_Thread != null)
        {
            this.m_StopThread = true;
            this.m_AutoResetEvent.Set();
            this.m_Thread = null;
        }
    }

    /// <summary>
    /// Recomputes m_HasTimeFilters from the enabled settings. Only the change from false to true
    /// signals the worker, because a worker with no filters may be waiting without a timeout and
    /// would otherwise never start the minute checks; a change back to false needs no wake-up.
    /// </summary>
    public void UpdateActiveRules()
    {
        bool flag = false;
        foreach (AlarmSettings alarmSettings in this.m_TelegramsEvents.GetAlarmSettingsStore().GetSections())
        {
            if (alarmSettings.Enabled && alarmSettings.GetExcludedTimeFilter().Count > 0)
            {
                flag = true;
                break;
            }
        }
        if (flag && !this.m_HasTimeFilters)
        {
            this.m_HasTimeFilters = flag;
            this.m_AutoResetEvent.Set();
            return;
        }
        this.m_HasTimeFilters = flag;
    }

    /// <summary>
    /// The signature fits an event handler, so it can be attached directly to an alarm event
    /// source; the worker runs the actions, not the caller.
    /// </summary>
    public void EnqueueAlarm(object sender, TelegramsEvents.AlarmEventArgs e)
    {
        this.m_AlarmQueue.Enqueue(e);
        this.m_AutoResetEvent.Set();
    }

    /// <summary>
    /// Records the current minute first, so each minute boundary fires at most once. For every
    /// enabled filter whose excluded time filter reports IsExactMatching for currentTime, actions
    /// run with a fresh variables container stamped with currentTime; a failure is logged and the
    /// remaining filters still run.
    /// </summary>
    private void TriggerTimeFilters(DateTime currentTime)
    {
        this.m_TimerTickTime = currentTime.Ticks / 600000000L;
        foreach (AlarmSettings alarmSettings in this.m_TelegramsEvents.GetAlarmSettingsStore().GetSections())
        {
            if (alarmSettings.Enabled && alarmSettings.GetExcludedTimeFilter().Count > 0 && alarmSettings.GetExcludedTimeFilter().IsExactMatching(currentTime))
            {
                BosMon.Instance.Host.ProtocolMessage("Alarm filter '" + alarmSettings.Description + "' has triggered.");
                IVariablesCollection variables = new RootContainerVariablesCollection(null, currentTime, string.Empty, string.Empty);
                try
                {
                    this.ExecuteAlarmFilterActions(new TelegramsEvents.AlarmEventArgs(alarmSettings, new object[]
                    {
                        variables
                    }));
                }
                catch (Exception exception)
                {
                    BosMonLog.WriteException(LogSeverity.Error, "Alarm Events", "TickTimerFired", exception);
                }
            }
        }
    }

    /// <summary>
    /// Example: at 12:00:30, after a check at 12:00:05, both times map to the same minute number,
    /// so the result is false; at 12:01:02 the number is one higher, so it is true.
    /// </summary>
    private bool IsNewMinute(DateTime currentTime)
    {
        long num = currentTime.Ticks / 600000000L;
        return this.m_TimerTickTime < num;
    }

    /// <summary>
    /// One pass per wake-up: time filters, then the whole queue, then Tick, then a wait chosen by
    /// state. Exceptions from single alarms or Tick handlers are logged and the loop continues;
    /// anything else that escapes ends the thread after showing an error box.
    /// </summary>
    private void ProcessAlarms()
    {
        DateTime now = default(DateTime);
        try
        {
            // The identity check lets a worker that Stop followed by Start has replaced exit
            // instead of running beside the new one.
            while (!this.m_StopThread && this.m_Thread == Thread.CurrentThread)
            {
                if (this.m_HasTimeFilters)
                {
                    now = DateTime.Now;
                    if (this.IsNewMinute(now))
                    {
                        this.TriggerTimeFilters(now);
                    }
                }
                TelegramsEvents.AlarmEventArgs alarmEventArgs;
                // Drains everything queued so far, including items added while earlier ones run.
                while (this.m_AlarmQueue.TryDequeue(out alarmEventArgs))
                {
                    try
                    {
                        this.ExecuteAlarmFilterActions(alarmEventArgs);
                    }
                    catch (Exception exception)
                    {
                        BosMonLog.WriteException(LogSeverity.Error, "Alarm Events", "TriggerActions", exception);
                    }
                }
                try
                {
                    this.m_AlarmQueueChanged(this.m_TelegramsEvents.GetPlugin(), EventArgs.Empty);
                }
                catch (Exception exception2)
                {
                    BosMonLog.WriteException(LogSeverity.Error, "Alarm Events", "TriggerActions", exception2);
                }
                // A length above one means a real Tick subscriber besides the no-op delegate, so
                // the worker sleeps 500 ms and ignores the event, which means new alarms can wait
                // up to that long. With time filters only, it wakes at least every 10 s so minute
                // boundaries are noticed within 10 s; otherwise it sleeps until signalled.
                if (this.m_AlarmQueueChanged.GetInvocationList().Length > 1)
                {
                    Thread.Sleep(500);
                }
                else if (this.m_HasTimeFilters)
                {
                    this.m_AutoResetEvent.WaitOne(10000, false);
                }
                else
                {
                    this.m_AutoResetEvent.WaitOne();
                }
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Applies the retrigger delay, then runs each action of the filter. The delay is
    /// GetRetryCount() in milliseconds, at 10,000 ticks each: with 5000 and a last run at T, calls
    /// before T + 5 s are rejected with a protocol message. The time is stored before the actions
    /// run, so the delay counts from the start of this run.
    /// </summary>
    private void ExecuteAlarmFilterActions(TelegramsEvents.AlarmEventArgs e)
    {
        AlarmSettings filter = (AlarmSettings)e.AlarmSettings;
        long ticks = DateTime.Now.Ticks;
        long num = 0L;
        this.m_LastAlarms.TryGetValue(filter.GetInstanceId(), out num);
        if (num + filter.GetRetryCount() * 10000L > ticks)
        {
            BosMon.Instance.Host.ProtocolMessage("Alarm filter '" + filter.Description + "' is currently in retrigger delay.");
            return;
        }
        this.m_LastAlarms[filter.GetInstanceId()] = ticks;
        // ToArray iterates a snapshot of the action list. Each action gets its own AlarmEvent with
        // a new id, added to the dictionary before the action runs, so a failing action still
        // leaves its entry; the failure is logged and the next action still runs.
        foreach (TelegramsEvents.Prefs.IActionSettings actionSettings in filter.GetActions().ToArray())
        {
            try
            {
                TelegramsEvents.AlarmEvent alarmMessage = new TelegramsEvents.AlarmEvent(Misc.CreateUID(), filter.Description);
                this.m_AlarmEvents.Add(alarmMessage.Id, alarmMessage);
                actionSettings.ActionProvider.ExecuteAction(actionSettings, alarmMessage, filter.Description, e);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, "Alarm Events", "ExecuteAlarmFilterActions", "Exception occured in ExecuteAction: " + ex.ToString() + StringResolver.GetString(-1844663362) + ex.StackTrace);
                BosMon.Instance.Host.ProtocolMessage("Alarm filter '" + filter.Description + "' action '" + actionSettings.Name + StringResolver.GetString(-1844663362) + ex.Message);
            }
        }
    }

    public void Dispose()
    {
    }
}
