using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Variables;
using BosMon.Collections;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

using BosMon;
using BosMon.Log;

using TelegramsEvents.Prefs;


namespace TelegramsEvents
{
     class AlarmEventProcessor: IAlarmEventProcessor
     {

        TelegramsEventsHelper m_helper = null;

        public event NotifyCollectionChangedEventHandler<KeyValuePair<int, AlarmEvent>> AlarmEventsCollectionChanged
        {
            add { m_alarmEvents.CollectionChanged += value; }
            remove { m_alarmEvents.CollectionChanged -= value; }
        }
        public event PropertyChangedEventHandler AlarmEventsPropertyChanged
        {
            add { m_alarmEvents.PropertyChanged += value; }
            remove { m_alarmEvents.PropertyChanged -= value; }
        }

        public string Name => "AlarmEventProcessor";

        private AutoResetEvent m_wakeupThread = new AutoResetEvent(false);
        private Thread m_backGroundThread = null;
        private bool m_stopBackgroundThread = false;

        LockFreeQueue<AlarmEventArgs> m_queue = new LockFreeQueue<AlarmEventArgs>();
        private EventHandler<EventArgs> m_tickListener = (a,e) => { };

        private bool m_doAlarmTicker = false;

        Dictionary<int, long> m_startedItems = new Dictionary<int, long>();

        private LockedObservableDictionary<int, AlarmEvent> m_alarmEvents = new LockedObservableDictionary<int, AlarmEvent>();

        private long m_lastAlarmTicketExecutionMinute = 0;

        public AlarmEventProcessor(TelegramsEventsHelper helper)
        {
            m_helper = helper;
            m_alarmEvents.PropertyChanged += OnEventActivityChanged;
            m_alarmEvents.CollectionChanged += OnEventActivitiesCollectionChanged;
        }

        private void OnEventActivitiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs<KeyValuePair<int, AlarmEvent>> e)
        {

        }

        private void OnEventActivityChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        public ICollection<AlarmEvent> AlarmEvents => m_alarmEvents.Values;

        public event EventHandler<EventArgs> Tick
        {
            add
            {
                m_tickListener += value;
                m_wakeupThread.Set();
            }
            remove
            {
                m_tickListener -= value;
            }
        }

        public AlarmEvent GetAlarm(int id)
        {
            return m_alarmEvents[id];
        }

        public bool TryGetAlarm(int id, out AlarmEvent alarmEvent)
        {
            return m_alarmEvents.TryGetValue(id, out alarmEvent);
        }

        public bool TryGetAlarmActivity(int id, out AlarmEventActivity eventActivity)
        {
            foreach (AlarmEvent e in m_alarmEvents.Values)
            {
                foreach (AlarmEventActivity x in e.Items)
                {
                    if (x.Id == id)
                    {
                        eventActivity = x;
                        return true;
                    }
                }
            }

            eventActivity = null;
            return false;
        }

        public bool TryGetAlarmActivity<T>(int id, out T eventActivity) where T: AlarmEventActivity
        {
            foreach (AlarmEvent e in m_alarmEvents.Values)
            {
                foreach (AlarmEventActivity x in e.Items)
                {
                    if (x.Id == id)
                    {
                        eventActivity = x as T;
                        return eventActivity != null;
                    }
                }
            }

            eventActivity = null;
            return false;
        }

        public void Start()
        {
            if (m_backGroundThread == null)
            {
                m_stopBackgroundThread = false;
                m_backGroundThread = new Thread(BackGroundThread);
                m_backGroundThread.Start();
            }
        }

        public void Stop()
        {
            if (m_backGroundThread != null)
            {
                m_stopBackgroundThread = true;
                m_wakeupThread.Set();
                m_backGroundThread = null;
            }
        }

        public void UpdateAlarmTicker()
        {
            bool alarmTicker = false;

            foreach(AlarmSettings x in m_helper.Configuration.AlarmSettings)
            {
                if(x.Enabled && x.AlarmTimesFilterItems.Count > 0)
                {
                    alarmTicker = true;
                    break;
                }
            }

            if (alarmTicker && m_doAlarmTicker == false)
            {
                m_doAlarmTicker = alarmTicker;
                m_wakeupThread.Set();
            }
            else
            {
                m_doAlarmTicker = alarmTicker;
            }
        }

        public void EnqueueAlarm(object sender, AlarmEventArgs args)
        {
            m_queue.Enqueue(args);
            m_wakeupThread.Set();
        }

        private void AlarmTickerInBackgroundThread(DateTime now)
        {
            Debug.WriteLine("TelegramsEventsHelper::AlarmTicker()");

            m_lastAlarmTicketExecutionMinute = now.Ticks / TimeSpan.TicksPerMinute;

            foreach (AlarmSettings x in m_helper.Configuration.AlarmSettings)
            {
                if (x.Enabled && x.AlarmTimesFilterItems.Count > 0 && x.AlarmTimesFilterItems.IsExactMatching(now))
                {
                    Debug.WriteLine($"Executing Timed Event {x.Description}");
                    Instance.Host.ProtocolMessage("Führe zeitgesteuertes Ereignis " + x.Description + " aus.");

                    IVariablesCollection vars = new RootContainerVariablesCollection(null, now, string.Empty, string.Empty);
                    try
                    {
                        GenerateAlarmInBackgroundThread(new AlarmEventArgs(x, new object[] { vars }));
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteException(LogSeverity.Error, "TelegramsEvents", $"AlarmTicker", ex);
                    }
                }
            }
        }

        bool ShouldIStartAlarmTicker(DateTime now)
        {
            long minute = now.Ticks / TimeSpan.TicksPerMinute;
            return m_lastAlarmTicketExecutionMinute < minute;
        } 

        private void BackGroundThread()
        {
            try
            {
                while (!m_stopBackgroundThread)
                {
                    if (m_doAlarmTicker)
                    {
                        DateTime tickStarted = DateTime.Now;
                        if(ShouldIStartAlarmTicker(tickStarted))
                            AlarmTickerInBackgroundThread(tickStarted);
                    }

                    AlarmEventArgs args;
                    while (m_queue.Dequeue(out args))
                    {
                        try
                        {
                            GenerateAlarmInBackgroundThread(args);
                        }
                        catch (Exception ex)
                        {
                            BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, "TelegramsEvents", "BackgroundThread", ex);
                        }
                    }

                    try
                    {
                        m_tickListener(m_helper.TelegramsEventsPlugin, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, "TelegramsEvents", "BackgroundThread", ex);
                    }

                    if (m_tickListener.GetInvocationList().Length > 1)
                    {
                        Thread.Sleep(500);
                    }
                    else if (m_doAlarmTicker)
                    {
                        m_wakeupThread.WaitOne(10000);
                    }
                    else
                    {
                        m_wakeupThread.WaitOne();
                    }
                }

                Debug.WriteLine("TelegramsEventsHelper::BackGroundThread() Beende mich");
#if DEBUG
            }
            catch (Exception ex)
            {
                BosMon.Gui.BosMonErrorBox.Show(ex);
#else
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, "TelegramsEvents", "BackgroundThread", ex);
#endif
            }

        }

        private void GenerateAlarmInBackgroundThread(AlarmEventArgs eventArgs)
        {
            AlarmSettings alarmSettings = (AlarmSettings)eventArgs.AlarmSettings;

            long dateTime = DateTime.Now.Ticks;
            long started = 0;
            m_startedItems.TryGetValue(alarmSettings.Id, out started);

            if (started + alarmSettings.BlindTime * TimeSpan.TicksPerMillisecond > dateTime)
            {
                Instance.Host.ProtocolMessage("Blindzeit noch nicht abgelaufen, führe Ereignis " + alarmSettings.Description + " nicht aus.");
            }
            else
            {
                m_startedItems[alarmSettings.Id] = dateTime;

                IActionSettings[] actions = alarmSettings.Actions.ToArray();
                foreach (IActionSettings x in actions)
                {
                    try
                    {
                        AlarmEvent alarmEvent = new AlarmEvent(BosMon.Utils.Misc.CreateUID(), alarmSettings.Description);
                        m_alarmEvents.Add(alarmEvent.Id, alarmEvent);

                        x.ActionProvider.ExecuteAction(x, alarmEvent, alarmSettings.Description, eventArgs);
                    }
                    catch (Exception ex)
                    {
                        BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Error, "TelegramsEvents", "Thread", $"Error {ex.ToString()}: {ex.StackTrace}");
                        BosMon.Instance.Host.ProtocolMessage($"Ereignis {alarmSettings.Description} meldet Fehler beim Ausführen der Aktion {x.Name}: {ex.Message}");
                    }
                }
            }

        }

        public void Dispose()
        {
        }
    }
}
