/*
 * Runs a ten-second timer only while at least one outside handler is subscribed, and on each tick
 * raises a change event to every handler. Subscribe and Unsubscribe share one lock with the start
 * and stop helpers. They decide from the size of the invocation list whether the timer should run.
 * If a handler throws, an error box is shown and the timer stops until the list grows from one
 * entry to two again.
 */
#region Using Directives

using System;
using System.Threading;
using BosMon.Gui;
using BosMon.Utils;
using BosMon.Log;

#endregion

internal sealed class PeriodicNotifier
{
    private EventHandler<EventArgs> connectionInfoChanged;

    private Object threadLock;

    private Timer connectPoll;

    public PeriodicNotifier()
    {
        // The empty handler keeps the event non-null and counts as one entry, so two entries means
        // the first real subscriber has arrived and one means none remain.
        this.connectionInfoChanged += delegate (Object snd, EventArgs e) { };
        this.threadLock = new object();
    }

    public void Subscribe(EventHandler<EventArgs> handler)
    {
        lock (threadLock)
        {
            this.connectionInfoChanged += handler;

            if (this.connectionInfoChanged.GetInvocationList().Length == 2)
            {
                // The lock is re-entrant, so StartPoll can take it again while Subscribe holds it.
                StartPoll();
            }
        }
    }

    public void Unsubscribe(EventHandler<EventArgs> handler)
    {
        lock (threadLock)
        {
            this.connectionInfoChanged -= handler;

            if (this.connectionInfoChanged.GetInvocationList().Length == 1)
            {
                BosMonLog.WriteLine(LogSeverity.Diagnostic,
                                    Constants.LOG_DOMAIN_BOSCAST,
                                    Constants.LOG_METHOD_ADD,
                                    "Poll did not started");
                StopPoll();
            }
        }
    }

    private void Invoke(object state)
    {
        try
        {
            BosMonLog.WriteLine(LogSeverity.Diagnostic,
                                Constants.LOG_DOMAIN_BOSCAST,
                                Constants.LOG_METHOD_POLL,
                                "Polled");
            this.connectionInfoChanged(this, EventArgs.Empty);
        }
        catch (Exception e)
        {
            BosMonErrorBox.Show(e);
            StopPoll();
        }
    }

    private void StartPoll()
    {
        lock (threadLock)
        {
            if (connectPoll == null)
            {
                BosMonLog.WriteLine(LogSeverity.Diagnostic,
                                    Constants.LOG_DOMAIN_BOSCAST,
                                    Constants.LOG_METHOD_POLL,
                                    "Started poll");
                // First tick after 10000 ms, then every 10000 ms, on a thread-pool thread.
                connectPoll = new Timer(Invoke,
                                      null,
                                      10000,
                                      10000);
            }
        }
    }

    private void StopPoll()
    {
        lock (threadLock)
        {
            if (connectPoll != null)
            {
                BosMonLog.WriteLine(LogSeverity.Diagnostic,
                                    Constants.LOG_DOMAIN_BOSCAST,
                                    Constants.LOG_METHOD_POLL,
                                    "Stopeed poll");
                connectPoll.Dispose();

                connectPoll = null;
            }
        }
    }
}
