/*
 * Raises a shared TenSecondTick event every ten seconds from a thread-pool timer, and runs that
 * timer only while at least one real handler is subscribed. Subscribing and unsubscribing go
 * through custom accessors that start or dispose the timer under a single lock. A handler that
 * throws stops the ticks after an error box is shown.
 */
using System;
using BosMon.Utils;
using BosMon.Log;

namespace BmConnect
{
    class BackGroundWorker
    {
        /// <summary>
        /// Starts as a no-op delegate so the field is never null; an invocation-list length of 1
        /// therefore means no real subscriber and 2 means exactly one.
        /// </summary>
        EventHandler<EventArgs> m_tenSecondTickEvent = delegate(Object e, EventArgs s) { };
        System.Threading.Timer m_timer = null;
        object m_lock = new object();

        public event EventHandler<EventArgs> TenSecondTick
        {
            add
            {
                // The same lock is taken again inside StartThread and StopThread, which works
                // because Monitor locks are re-entrant on the same thread.
                lock (m_lock)
                {
                    m_tenSecondTickEvent += value;
                    // Only the first real subscriber starts the timer; later ones join the timer
                    // that is already running.
                    if (m_tenSecondTickEvent.GetInvocationList().Length == 2)
                        StartThread();
                }
            }
            remove
            {
                lock (m_lock)
                {
                    m_tenSecondTickEvent -= value;
                    // The count drops back to 1 only when the last real subscriber leaves, so the
                    // timer is disposed at that point.
                    if (m_tenSecondTickEvent.GetInvocationList().Length == 1)
                    {
                        BosMonLog.WriteLine(LogSeverity.TRACE, "TelegramNetIO", "TenSecondTick", "Stop");
                        StopThread();
                    }
                }
            }
        }

        private void TimerTick(Object state)
        {
            try
            {
                BosMonLog.WriteLine(LogSeverity.TRACE, "TelegramNetIO", "BackGroundWorker", "TimerTick");
                // Runs on a thread-pool thread, so every handler runs off the UI thread.
                m_tenSecondTickEvent(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                BosMon.Gui.BosMonErrorBox.Show(ex);
                StopThread();
            }
        }

        private void StartThread()
        {
            lock (m_lock)
            {
                if (m_timer == null)
                {
                    BosMonLog.WriteLine(LogSeverity.TRACE, "TelegramNetIO", "BackGroundWorker", "StartThread");
                    // The first tick comes 10000 ms after start, then every 10000 ms.
                    m_timer = new System.Threading.Timer(TimerTick, null, 10000, 10000);
                }
            }
        }

        private void StopThread()
        {
            lock (m_lock)
            {
                if (m_timer != null)
                {
                    BosMonLog.WriteLine(LogSeverity.TRACE, "TelegramNetIO", "BackGroundWorker", "StopThread");
                    m_timer.Dispose();
                    m_timer = null;
                }
            }
        }
    }
}
