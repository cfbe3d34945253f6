/*
 * Watches one telegram source and reports whether enough matching telegrams arrive within a
 * sliding time window. Producer threads call AddTelegram, which filters by address, stamps each
 * telegram with the time getter, puts it on a concurrent queue and signals the trigger event. A
 * background-worker callback, DoWork, moves them into a private queue, drops expired entries, and
 * moves the state between None, Unknown, Ok and Failed, raising RangeAlarmEvent on each change.
 * Start registers the monitor and arms the first callback; Stop unregisters it and waits for the
 * callback chain to end.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using PelneNor.RangeAlarm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

sealed class RangeAlarmMonitor : IRangeAlarmHandler
{
    readonly WaveDemodController m_controller = WaveDemodController.GetInstance();
    /// <summary>
    /// Filled from any caller thread by AddTelegram and drained only by EvaluateAlarmState.
    /// </summary>
    readonly ConcurrentQueue<TimedTelegram> m_telegrams = new ConcurrentQueue<TimedTelegram>();
    readonly AutoResetEvent m_triggerEvent = new AutoResetEvent(false);
    readonly AutoResetEvent m_stopEvent = new AutoResetEvent(false);
    readonly int m_telegramSourceId;
    readonly int m_monitoredSourceId;
    readonly BackgroundWorker m_worker;

    bool m_started;
    bool m_stopped;

    RANGE_ALARM_STATE m_alarmState = RANGE_ALARM_STATE.None;
    /// <summary>
    /// Touched only by the worker callback and by Start, so it needs no locking.
    /// </summary>
    Queue<TimedTelegram> m_telegramQueue = new Queue<TimedTelegram>();

    string[] m_addresses;
    readonly Func<long> m_timeGetter = Clock.ElapsedTicks;

    int m_alarmTimeout;
    int m_numNeedTelegrams;
    /// <summary>
    /// Time of the last Start, used to give the Unknown state one full timeout of grace before it
    /// can become Failed.
    /// </summary>
    long m_startTime;

    /// <summary>
    /// Starts as an empty delegate, and the event accessors only combine or remove around it, so it
    /// can be invoked without a null check.
    /// </summary>
    RangeAlarmEventHandler m_alarmEvent = delegate { };

    public RangeAlarmMonitor(int telegramSourceId, int monitoredSourceId, RangeAlarmConfiguration conf)
    {
        string error;
        if (!RangeAlarmManager.CheckConfiguration(conf, out error))
            throw new BosMonFormatException(error);

        m_telegramSourceId = telegramSourceId;
        m_monitoredSourceId = monitoredSourceId;
        SetAlarmTimeout(conf.Timeout);
        SetNumTelegramsForSuccess(conf.NumTelegrams);
        SetAddresses(conf.Addresses);
    }

    public RangeAlarmMonitor(
        int telegramSourceId, 
        int monitoredSourceId, 
        int timeout, 
        int numNeed, 
        string[] addresses)
    {
        string error;
        if (!RangeAlarmManager.CheckConfiguration(telegramSourceId, timeout, numNeed, addresses, out error))
            throw new BosMonFormatException(error);

        m_telegramSourceId = telegramSourceId;
        m_monitoredSourceId = monitoredSourceId;
        SetAlarmTimeout(timeout);
        SetNumTelegramsForSuccess(numNeed);
        SetAddresses(addresses);
    }

    /// <summary>
    /// Lets callers supply their own clock and worker. It first runs the validating constructor,
    /// then replaces the readonly defaults.
    /// </summary>
    internal RangeAlarmMonitor(
        int telegramSourceId, 
        int monitoredSourceId, 
        int timeout, 
        int numNeed, 
        string[] addresses, 
        Func<long> timeGetter,
        BackgroundWorker worker = null
        )
        : this(telegramSourceId, monitoredSourceId, timeout, numNeed, addresses)
    {
        m_timeGetter = timeGetter;
        m_worker = worker;
    }

    /// <summary>
    /// An injected worker takes priority; otherwise the controller's shared worker is used.
    /// </summary>
    BackgroundWorker CurrentBackgroundWorker => m_worker ?? m_controller.GetWorker();

    /// <summary>
    /// Each run re-arms itself in the finally block, so the chain continues after an exception. The
    /// chain ends only when Stop has set m_stopped; the callback then signals m_stopEvent and does
    /// not re-arm.
    /// </summary>
    void DoWork(bool timedOut, object ctx)
    {
        if (m_stopped)
        {
            m_stopEvent.Set();
            return;
        }

        try
        {
            this.EvaluateAlarmState(timedOut);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteLine(LogSeverity.ERROR, "RangeAlarm", "RangeAlarm exception was thrown!", "[RangeAlarm]. Ex: " + ex.Message + ". StackTrace: " + ex.StackTrace);
        }
        finally
        {
            // In the Failed state it waits with no timeout, since only a new telegram can lead to
            // Ok. In other states it also wakes every 60000 so that Ok can decay to Failed without
            // any new input.
            CurrentBackgroundWorker.Wait(m_triggerEvent, m_alarmState == RANGE_ALARM_STATE.Failed ? -1 : 60000, DoWork, this);
        }
    }

    internal void EvaluateAlarmState(bool timedOut)
    {
        TimedTelegram telegram;
        // Надо забрать все новые телеграммы
        while (m_telegrams.TryDequeue(out telegram))
        {
            m_telegramQueue.Enqueue(telegram);
        }
        // The timeout is multiplied by 10000 to get the units returned by the time getter. With a
        // timeout of 60000, anything older than now minus 600,000,000 is dropped.
        long curTime = this.m_timeGetter() - this.m_alarmTimeout * 10000L;
        // Дропаем все сообщения, которые не вписались в диапазон AlarmTimeout
        while (m_telegramQueue.Count > 0 && m_telegramQueue.Peek().Timestamp < curTime)
        {
            m_telegramQueue.Dequeue();
        }
        var prevState = m_alarmState;

        // The first evaluation after Start only reports None to Unknown and does not look at the
        // telegram count.
        if (m_alarmState == RANGE_ALARM_STATE.None)
        {
            m_alarmState = RANGE_ALARM_STATE.Unknown;
            m_alarmEvent(this, new RangeAlarmEventArgs(prevState, m_alarmState));
            return;
        }
        // Example with NumTelegrams 3: Ok with two telegrams in the window becomes Failed. Unknown
        // with two stays Unknown until the grace period since Start has passed.
        if (m_alarmState == RANGE_ALARM_STATE.Ok || m_alarmState == RANGE_ALARM_STATE.Unknown)
        {
            if (m_telegramQueue.Count < m_numNeedTelegrams)
            {
                if (m_alarmState == RANGE_ALARM_STATE.Unknown && (m_timeGetter() - this.m_startTime) < this.m_alarmTimeout * 10000L)
                {
                    return;
                }
                m_alarmState = RANGE_ALARM_STATE.Failed;
                m_alarmEvent(this, new RangeAlarmEventArgs(prevState, m_alarmState));
                return;
            }
        }
        // Unknown with enough telegrams skips the block above and reaches this one, so it goes
        // straight to Ok. Failed needs a full window count again before it returns to Ok.
        if (m_alarmState == RANGE_ALARM_STATE.Failed || m_alarmState == RANGE_ALARM_STATE.Unknown)
        {
            if (m_telegramQueue.Count >= m_numNeedTelegrams)
            {
                m_alarmState = RANGE_ALARM_STATE.Ok;
                m_alarmEvent(this, new RangeAlarmEventArgs(prevState, m_alarmState));
            }
        }
    }

    public event RangeAlarmEventHandler RangeAlarmEvent
    {
        // A lock-free compare-and-swap loop. If another thread changed the delegate in the
        // meantime, it retries against the newer value, so a concurrent subscription is not lost.
        add
        {
            var oldAlarmEvent = m_alarmEvent;
            RangeAlarmEventHandler comparand;

            do
            {
                comparand = oldAlarmEvent;
                var combined = (RangeAlarmEventHandler)Delegate.Combine(comparand, value);
                oldAlarmEvent = System.Threading.Interlocked.CompareExchange(ref m_alarmEvent, combined, comparand);
            } while (!ReferenceEquals(oldAlarmEvent, comparand));
        }

        remove
        {
            var oldAlarmEvent = m_alarmEvent;
            RangeAlarmEventHandler comparand;

            do
            {
                comparand = oldAlarmEvent;
                var combined = (RangeAlarmEventHandler)Delegate.Remove(comparand, value);
                oldAlarmEvent = System.Threading.Interlocked.CompareExchange(ref m_alarmEvent, combined, comparand);
            } while (!ReferenceEquals(oldAlarmEvent, comparand));

        }
    }

    public string[] Addresses
    {
        get { return m_addresses; }
    }

    public void SetAddresses(string[] addresses)
    {
        m_addresses = addresses;
    }

    public RANGE_ALARM_STATE AlarmState
    {
        get { return m_alarmState; }
    }

    /// <summary>
    /// m_started guards against a second registration; a repeated Start call does nothing.
    /// </summary>
    public void Start()
    {
        if (!this.m_started)
        {
            m_stopped = false;

            m_controller.GetRangeAlarm().Handlers.Add(this);

            this.m_stopEvent.Reset();
            // The state resets to None, so the first callback raises a None to Unknown event.
            m_alarmState = RANGE_ALARM_STATE.None;
            this.m_startTime = this.m_timeGetter();
            this.m_telegramQueue.Clear();

            try
            {
                // A wait of 1 makes the first DoWork run almost at once. If arming fails, the
                // registration is rolled back and m_started stays false.
                CurrentBackgroundWorker.Wait(this.m_triggerEvent, 1, this.DoWork, this);
            }
            catch
            {
                m_controller.GetRangeAlarm().Handlers.Remove(this);
                throw;
            }

            m_started = true;
        }
    }

    public void Stop()
    {
        if (m_started)
        {
            m_stopped = true;

            m_controller.GetRangeAlarm().Handlers.Remove(this);

            // Waking the worker makes DoWork see m_stopped. The method then waits up to 10000 for
            // the callback to confirm. On timeout it only logs a warning and still marks the
            // monitor as stopped.
            m_triggerEvent.Set();
            if (!m_stopEvent.WaitOne(10000))
            {
                BosMonLog.WriteLine(LogSeverity.WARNING, "RangeAlarm",
                    "RangeAlarmHandler stop timeout",
                    "[RangeAlarmHandler]. TelegramSourceId: " + m_telegramSourceId + ", Timeout: " + 10000 + ResourceStrings.GetString(1302180365));
            }

            m_started = false;
        }
    }

    public void AddTelegram(ITelegram telegram)
    {
        bool add = false;
        // The array is read once into a local, so a concurrent SetAddresses cannot change the list
        // during the loop.
        var addresses = this.m_addresses;
        if (addresses != null)
        {
            if (addresses.Length != 0)
            {
                foreach (string item in addresses)
                {
                    PocsagTelegram pocsag = telegram as PocsagTelegram;
                    if (pocsag != null)
                    {
                        // POCSAG matching accepts three forms: a 7-character exact address, a
                        // 7-character address followed by '*' that matches any function, or the
                        // address joined with the function value. For example, "1234567*" matches
                        // address "1234567" with any function. All comparisons ignore case.
                        if (item.Length == 7 && pocsag.Address.Equals(item, StringComparison.InvariantCultureIgnoreCase))
                            add = true;
                        else if (item.Length == 8 && item[7] == '*' && pocsag.Address.Equals(item.Substring(0, 7), StringComparison.InvariantCultureIgnoreCase))
                            add = true;
                        else if (item.Equals(pocsag.Address + pocsag.Func, StringComparison.InvariantCultureIgnoreCase))
                            add = true;
                    }
                    else
                    {
                        if (telegram.Address.Equals(item, StringComparison.InvariantCultureIgnoreCase))
                            add = true;
                    }
                }
            }
            else
            {
                // A null or empty address list accepts every telegram.
                add = true;
            }
        }
        else
        {
            add = true;
        }

        if (add)
        {
            // The timestamp is taken on arrival, not when the worker processes the telegram, so
            // time spent in the queue counts against the window.
            m_telegrams.Enqueue(new TimedTelegram(this.m_timeGetter(), telegram));
            this.m_triggerEvent.Set();
        }
    }

    public int AlarmTimeout
    {
        get { return m_alarmTimeout; }
    }

    public void SetAlarmTimeout(int value)
    {
        // The timeout must be at least 60000, the same period at which DoWork re-checks the window
        // when no telegrams arrive.
        if (value < 60000)
            throw new BosMonArgumentException("Неверное значение параметра AlarmTimeout (доступный диапазон: 60000 - ограничено BackgroundWorkerMinTimeout)");

        m_alarmTimeout = value;
    }

    public int NumTelegramsForSuccess
    {
        get { return m_numNeedTelegrams; }
    }

    public void SetNumTelegramsForSuccess(int value)
    {
        // A value below 1 is rejected.
        if (value < 1)
            throw new BosMonArgumentException("Неверное значение параметра NumTelegramsForSuccess (доступный диапазон: 1 - 100000000)");

        m_numNeedTelegrams = value;
    }

    public int TelegramSourceId
    {
        get
        {
            return m_telegramSourceId;
        }
    }

    public int MonitoredSourceId
    {
        get
        {
            return m_monitoredSourceId;
        }
    }

    public bool TryGetTelegramSource(out BosMon.Data.ITelegramSource telegramSource)
    {
        // The telegram source is looked up by id among the sources of the telegram event
        // processor.
        var sources = Instance.Host.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(1302173125)).Sources;
        return sources.TryGetValue(m_telegramSourceId, out telegramSource);
    }

    public ITelegramSource GetTelegramSource()
    {
        ITelegramSource monitoredSource;
        // A missing source is turned into a BosMonNotFoundException.
        if (!TryGetTelegramSource(out monitoredSource))
            throw new BosMonNotFoundException();

        return monitoredSource;
    }

    public bool TryGetMonitoredSource(out BosMon.Data.IMonitoredSource monitoredSource)
    {
        var sources = MonitoredSourcesManager.GetInstance().Sources;
        return sources.TryGetValue(m_monitoredSourceId, out monitoredSource);
    }

    public IMonitoredSource GetMonitoredSource()
    {
        var sources = MonitoredSourcesManager.GetInstance().Sources;
        // Unlike TryGetMonitoredSource, this uses the indexer, so a missing id fails with whatever
        // the Sources collection throws.
        return sources[m_monitoredSourceId];
    }

    /// <summary>
    /// Pairs a telegram with its arrival time, so expiry can be checked by peeking at the oldest
    /// entry in the queue.
    /// </summary>
    struct TimedTelegram
    {
        public readonly long Timestamp;
        public readonly ITelegram Telegram;

        public TimedTelegram(long timestamp, ITelegram telegram)
        {
            this.Timestamp = timestamp;
            this.Telegram = telegram;
        }
    }
}
