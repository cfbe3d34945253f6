/*
 * Runs registered callbacks periodically on one shared timer. Register stores each callback with
 * its state and period under syncRoot and sets the timer interval to the shortest registered
 * period. Unregister stops the timer once no callbacks remain. Each tick copies the registrations
 * under the lock, then calls every callback with its state outside the lock, and skips a tick
 * while the previous one is still running.
 */
using BosMon.Exceptions;
using System.Collections.Generic;
using System.Threading;

internal sealed class ExpiryScheduler
{
    private sealed class Registration
    {
        public readonly object State;
        public readonly int Period;

        public Registration(object state, int period)
        {
            State = state;
            Period = period;
        }
    }

    private Dictionary<ObjectCallback, Registration> registrations = new Dictionary<ObjectCallback, Registration>();
    private object syncRoot = new object();
    private Timer timer;
    private int interval;
    private bool running;

    public ExpiryScheduler()
    {
    }

    /// <summary>
    /// Returns int.MaxValue when nothing is registered; for example, periods 5000 and 2000 give
    /// 2000.
    /// </summary>
    private int GetShortestPeriod()
    {
        Registration registration = null;
        int num = int.MaxValue;
        foreach (Registration value in registrations.Values)
        {
            registration = value;
            if (registration.Period < num)
            {
                num = registration.Period;
            }
        }
        return num;
    }

    public void Register(ObjectCallback callback, object state, int period)
    {
        // Periods of 1000 ms or less are rejected, so 1001 is the smallest accepted value.
        if (period <= 1000)
        {
            throw new BosMonArgumentException(StringTable.wa(757350196));
        }
        lock (syncRoot)
        {
            // Dictionary.Add throws on a callback that is already registered, before the timer is
            // touched.
            registrations.Add(callback, new Registration(state, period));
            int num = GetShortestPeriod();
            // The first registration starts the timer, and later ones restart it only for a
            // shorter period. Removing the shortest entry therefore leaves the interval unchanged.
            if (registrations.Count == 1)
            {
                interval = num;
                StartTimer();
            }
            else if (num < interval)
            {
                StopTimer();
                interval = num;
                StartTimer();
            }
        }
    }

    public void Unregister(ObjectCallback callback)
    {
        lock (syncRoot)
        {
            registrations.Remove(callback);
            if (registrations.Count == 0)
            {
                StopTimer();
            }
        }
    }

    private void StartTimer()
    {
        // Returns early if a timer already exists, so callers must stop the timer first when the
        // interval has to change.
        if (timer != null)
        {
            return;
        }
        timer = new Timer(new TimerCallback(delegate (object state)
        {
            object lockObject = syncRoot;
            bool lockTaken = false;
            if (running)
            {
                return;
            }
            running = true;
            try
            {
                Dictionary<ObjectCallback, Registration> dictionary;
                try
                {
                    Monitor.Enter(lockObject = syncRoot, ref lockTaken);
                    // The copy lets callbacks run without holding syncRoot, so a callback can call
                    // Register or Unregister without blocking on the lock.
                    dictionary = new Dictionary<ObjectCallback, Registration>(registrations);
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockObject);
                    }
                }
                foreach (KeyValuePair<ObjectCallback, Registration> item in dictionary)
                {
                    item.Key(item.Value.State);
                }
            }
            finally
            {
                running = false;
            }
        }), null, interval, interval);
    }

    private void StopTimer()
    {
        if (timer != null)
        {
            timer.Dispose();
            timer = null;
        }
    }
}
