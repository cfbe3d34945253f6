/*
 * Serialises PendingTransfer requests so that at most one is current at a time, with urgent ones
 * ahead of normal ones. EnqueueAsync queues a transfer and wakes a background worker, which gives
 * the next transfer its ready signal once none is current. The current transfer starts sessions
 * through CompleteRequest and gives up its turn with ReleaseRequest, which wakes the worker again.
 * CommandDispatcher results arrive in OnExpired, OnExecuted and OnFailed, which raise this class's
 * events and complete the current transfer. A failure during a current transfer starts one
 * follow-up wrapper session, tracked in pendingPair under syncRoot, and its outcome is reported as
 * a timeout of the original.
 */
using BosMon.Exceptions;
using BosMon.Log;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

internal sealed class MessageDispatcher
{
    private readonly CommandDispatcher dispatcher;

    /// <summary>
    /// ProcessQueue and DrainQueues empty urgentQueue before normalQueue, so an urgent transfer
    /// queued later still goes first.
    /// </summary>
    private readonly ConcurrentQueue<PendingTransfer> urgentQueue = new ConcurrentQueue<PendingTransfer>();
    private readonly ConcurrentQueue<PendingTransfer> normalQueue = new ConcurrentQueue<PendingTransfer>();

    /// <summary>
    /// Set just before a transfer gets its ready signal, and cleared on release or CancelAll; null
    /// lets the worker start the next one. It is volatile because the worker, the dispatcher
    /// callbacks and ReleaseRequest use it from different threads.
    /// </summary>
    private volatile PendingTransfer current;

    private volatile bool paused;

    private readonly object syncRoot = new object();

    private Thread thread;

    /// <summary>
    /// While set, OnFailed ignores every session except its Wrapper, and OnExpired and OnExecuted
    /// treat only that Wrapper as the end of the pair.
    /// </summary>
    private MessageDispatcher.MessagePair pendingPair;

    /// <summary>
    /// With auto-reset, several Set calls before a wait produce only one wake. ProcessQueue
    /// therefore keeps dequeuing until it starts a transfer, and ReleaseRequest and Resume signal
    /// again for the next one.
    /// </summary>
    private readonly AutoResetEvent signal = new AutoResetEvent(false);

    private volatile bool running;

    private EventHandler<IConnectionState> failed;

    private EventHandler<IConnectionState> succeeded;

    private EventHandler<IConnectionState> timedOut;

    private EventHandler<IDeviceSession> completed;

    private LogPublisher listener;

    public MessageDispatcher(CommandDispatcher dispatcher)
    {
        this.dispatcher = dispatcher ?? throw new BosMonArgumentNullException(StringTable.GetString2(444650169));
        this.Subscribe();
    }

    /// <summary>
    /// Lock-free add: combine with the delegate read, publish only if no other thread changed the
    /// field, otherwise retry with the newer value. The other Add and Remove methods repeat this
    /// for their own field.
    /// </summary>
    public void AddFailedHandler(EventHandler<IConnectionState> handler)
    {
        EventHandler<IConnectionState> eventHandler = failed;
        while (true)
        {
            var value = (EventHandler<IConnectionState>)Delegate.Combine(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref failed, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        } 
    }

    public void RemoveFailedHandler(EventHandler<IConnectionState> handler)
    {
        EventHandler<IConnectionState> eventHandler = failed;
        while (true)
        {
            var value = (EventHandler<IConnectionState>)Delegate.Remove(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref failed, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        }
    }

    public void AddSucceededHandler(EventHandler<IConnectionState> handler)
    {
        EventHandler<IConnectionState> eventHandler = succeeded;
        while (true)
        {
            var value = (EventHandler<IConnectionState>)Delegate.Combine(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref succeeded, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        }
    }

    public void RemoveSucceededHandler(EventHandler<IConnectionState> handler)
    {
        EventHandler<IConnectionState> eventHandler = succeeded;
        while (true)
        {
            var value = (EventHandler<IConnectionState>)Delegate.Remove(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref succeeded, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        }
    }

    public void AddTimedOutHandler(EventHandler<IConnectionState> handler)
    {
        EventHandler<IConnectionState> eventHandler = timedOut;
        while (true)
        {
            var value = (EventHandler<IConnectionState>)Delegate.Combine(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref timedOut, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        }
    }

    public void RemoveTimedOutHandler(EventHandler<IConnectionState> handler)
    {
        EventHandler<IConnectionState> eventHandler = timedOut;
        while (true)
        {
            var value = (EventHandler<IConnectionState>)Delegate.Remove(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref timedOut, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        }
    }

    public void AddCompletedHandler(EventHandler<IDeviceSession> handler)
    {
        EventHandler<IDeviceSession> eventHandler = completed;
        while (true)
        {
            var value = (EventHandler<IDeviceSession>)Delegate.Combine(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref completed, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        }
    }

    public void RemoveCompletedHandler(EventHandler<IDeviceSession> handler)
    {
        EventHandler<IDeviceSession> eventHandler = completed;
        while (true)
        {
            var value = (EventHandler<IDeviceSession>)Delegate.Remove(eventHandler, handler);
            var prev = Interlocked.CompareExchange(ref completed, value, eventHandler);
            if (ReferenceEquals(prev, eventHandler)) break;
            eventHandler = prev;
        }
    }

    public LogPublisher GetListener()
    {
        return this.listener;
    }

    /// <summary>
    /// Each log point reads the listener afresh and checks it for null, so it can be replaced or
    /// cleared while the worker runs.
    /// </summary>
    public void SetListener(LogPublisher value)
    {
        this.listener = value;
    }

    /// <summary>
    /// Does nothing while a worker exists. running is set before the thread starts so Run's loop
    /// condition holds on entry, and the background thread does not keep the process alive.
    /// </summary>
    public void Start()
    {
        if (this.thread != null)
        {
            return;
        }
        this.running = true;
        this.thread = new Thread(new ThreadStart(this.Run));
        this.thread.IsBackground = true;
        this.thread.Start();
    }

    /// <summary>
    /// Clearing thread first lets Start create a new worker. Clearing running and setting the
    /// signal wakes the worker from WaitOne so it leaves its loop; if it has not finished within
    /// 1000 ms it is aborted.
    /// </summary>
    public void Stop()
    {
        Thread worker = this.thread;
        this.thread = null;
        if (worker != null)
        {
            this.running = false;
            this.signal.Set();
            if (!worker.Join(1000))
            {
                worker.Abort();
            }
        }
    }

    /// <summary>
    /// Each wake runs ProcessQueue once. Its exceptions are logged and passed to the listener
    /// without ending the loop; an exception thrown outside it ends the worker through the outer
    /// catch, which still reaches the stop notice.
    /// </summary>
    private void Run()
    {
        LogPublisher startListener = this.GetListener();
        if (startListener != null)
        {
            startListener.LogStarted();
        }
        try
        {
            while (this.running)
            {
                this.signal.WaitOne();
                if (!this.running)
                {
                    break;
                }
                try
                {
                    this.ProcessQueue();
                }
                catch (Exception ex)
                {
                    BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444647870), StringTable.GetString2(444647818), ex);
                    LogPublisher errorListener = this.GetListener();
                    if (errorListener != null)
                    {
                        errorListener.LogStartedWithText(ex.Message);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444647870), StringTable.GetString2(444647824), ex);
            LogPublisher fatalListener = this.GetListener();
            if (fatalListener != null)
            {
                fatalListener.LogStartedWithText(ex.Message);
            }
        }
        LogPublisher stopListener = this.GetListener();
        if (stopListener == null)
        {
            return;
        }
        stopListener.LogStopped();
    }

    private void Signal()
    {
        this.signal.Set();
    }

    private void Subscribe()
    {
        this.dispatcher.AddExpired(new DeviceSessionHandler(this.OnExpired));
        this.dispatcher.AddExecuted(new DeviceSessionHandler(this.OnExecuted));
        this.dispatcher.AddFailed(new DeviceSessionHandler(this.OnFailed));
    }

    /// <summary>
    /// With no current transfer, for example after CancelAll, the outcome is seen only through the
    /// events.
    /// </summary>
    private void CompleteCurrent(IDeviceSession session, OperationStatus status)
    {
        PendingTransfer transfer = this.current;
        if (transfer == null)
        {
            return;
        }
        transfer.CompleteOperation(session, status);
    }

    /// <summary>
    /// If the session is the pending wrapper, the pair ends as a timeout of the original. Otherwise
    /// failed fires and the current transfer completes with Fail; OnExecuted does the same with
    /// succeeded and Success.
    /// </summary>
    private void OnExpired(object sender, IDeviceSession session)
    {
        MessageDispatcher.MessagePair pair;
        if (this.TryTakePair(session, out pair))
        {
            this.RaiseTimeout(pair);
            return;
        }
        EventHandler<IConnectionState> eventHandler = this.failed;
        if (eventHandler != null)
        {
            eventHandler(this, (IConnectionState)session);
        }
        this.CompleteCurrent(session, OperationStatus.Fail);
    }

    private void OnExecuted(object sender, IDeviceSession session)
    {
        MessageDispatcher.MessagePair pair;
        if (this.TryTakePair(session, out pair))
        {
            this.RaiseTimeout(pair);
            return;
        }
        EventHandler<IConnectionState> eventHandler = this.succeeded;
        if (eventHandler != null)
        {
            eventHandler(this, (IConnectionState)session);
        }
        this.CompleteCurrent(session, OperationStatus.Success);
    }

    /// <summary>
    /// Picks one of three outcomes under syncRoot and acts after releasing it, so handlers and
    /// Begin never run under the lock. With a pair pending, only its Wrapper counts: the pair is
    /// cleared, completed gets the original session, and the original times out. With no pair but a
    /// current transfer, the session gets one MessagePair and its Wrapper is started. With neither,
    /// timedOut is raised for the session and no transfer is completed.
    /// </summary>
    private void OnFailed(object sender, IDeviceSession session)
    {
        MessageDispatcher.MessagePair created = null;
        MessageDispatcher.MessagePair finished = null;
        lock (this.syncRoot)
        {
            MessageDispatcher.MessagePair pair = this.pendingPair;
            if (pair != null)
            {
                if (!ReferenceEquals(session, pair.Wrapper))
                {
                    return;
                }
                this.pendingPair = null;
                finished = pair;
            }
            else if (this.current != null)
            {
                created = new MessageDispatcher.MessagePair(session);
                this.pendingPair = created;
            }
        }
        if (finished != null)
        {
            EventHandler<IDeviceSession> eventHandler = this.completed;
            if (eventHandler != null)
            {
                eventHandler(this, finished.Original);
            }
            this.RaiseTimeout(finished);
            return;
        }
        if (created != null)
        {
            this.dispatcher.Begin(created.Wrapper);
            return;
        }
        EventHandler<IConnectionState> eventHandler2 = this.timedOut;
        if (eventHandler2 == null)
        {
            return;
        }
        eventHandler2(this, (IConnectionState)session);
    }

    /// <summary>
    /// Claims the pair only for its own Wrapper, by reference, and clears it, so a repeat callback
    /// for that wrapper is handled as an ordinary session.
    /// </summary>
    private bool TryTakePair(IDeviceSession session, out MessageDispatcher.MessagePair pair)
    {
        object obj = this.syncRoot;
        bool lockTaken = false;
        bool result;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            pair = this.pendingPair;
            if (pair == null || !ReferenceEquals(session, pair.Wrapper))
            {
                pair = null;
                result = false;
            }
            else
            {
                this.pendingPair = null;
                result = true;
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(obj);
            }
        }
        return result;
    }

    /// <summary>
    /// Handlers and the current transfer both receive the original session, not the wrapper.
    /// </summary>
    private void RaiseTimeout(MessageDispatcher.MessagePair pair)
    {
        EventHandler<IConnectionState> eventHandler = this.timedOut;
        if (eventHandler != null)
        {
            eventHandler(this, (IConnectionState)pair.Original);
        }
        this.CompleteCurrent(pair.Original, OperationStatus.Timeout);
    }

    public Task<PendingTransfer> EnqueueAsync(bool urgent, CancellationToken token)
    {
        PendingTransfer transfer = new PendingTransfer(this);
        this.Enqueue(urgent, transfer);
        return MessageDispatcher.AwaitReadyAsync(transfer, token);
    }

    private static async Task<PendingTransfer> AwaitReadyAsync(PendingTransfer transfer, CancellationToken token)
    {
        // Cancelling the token calls transfer.Reset. Disposing the registration once the wait ends
        // stops a later cancellation from touching the transfer.
        CancellationTokenRegistration ctr = token.Register(new Action(transfer.Reset));
        try
        {
            return await transfer.GetReadyTask().ConfigureAwait(false);
        }
        finally
        {
            ctr.Dispose();
        }
    }

    /// <summary>
    /// Only the current transfer may start a session; its outcome comes back through the three
    /// dispatcher callbacks.
    /// </summary>
    internal void CompleteRequest(PendingTransfer transfer, IDeviceSession session)
    {
        if (this.current != transfer)
        {
            throw new BosMonIllegalStateException(StringTable.GetString2(444647915));
        }
        this.dispatcher.Begin(session);
    }

    /// <summary>
    /// Compare-and-swap clears current only if it is still this transfer. A stale release after
    /// CancelAll or a handover therefore changes nothing and wakes no one.
    /// </summary>
    internal void ReleaseRequest(PendingTransfer transfer)
    {
        if (Interlocked.CompareExchange<PendingTransfer>(ref this.current, null, transfer) == transfer)
        {
            this.Signal();
        }
    }

    private void Enqueue(bool urgent, PendingTransfer transfer)
    {
        LogPublisher logListener = this.GetListener();
        if (logListener != null)
        {
            logListener.LogContextInfo(transfer);
        }
        if (urgent)
        {
            this.urgentQueue.Enqueue(transfer);
        }
        else
        {
            this.normalQueue.Enqueue(transfer);
        }
        this.Signal();
    }

    public void Pause()
    {
        this.paused = true;
    }

    /// <summary>
    /// Enqueue signalled while paused, but the worker returned early then, so a fresh signal is
    /// needed to take up waiting entries.
    /// </summary>
    public void Resume()
    {
        this.paused = false;
        this.Signal();
    }

    private List<PendingTransfer> DrainQueues()
    {
        List<PendingTransfer> list = new List<PendingTransfer>();
        PendingTransfer urgent;
        while (this.urgentQueue.TryDequeue(out urgent))
        {
            list.Add(urgent);
        }
        PendingTransfer normal;
        while (this.normalQueue.TryDequeue(out normal))
        {
            list.Add(normal);
        }
        return list;
    }

    /// <summary>
    /// Does nothing while paused or while a transfer is current. Otherwise it dequeues under
    /// syncRoot, urgent first. A transfer reporting IsActive is logged and dropped without becoming
    /// current; one whose TrySignalReady fails is cleared from current and the next is tried.
    /// </summary>
    private void ProcessQueue()
    {
        for (; ; )
        {
            if (this.paused)
            {
                break;
            }
            if (this.current != null)
            {
                LogPublisher busyListener = this.GetListener();
                if (busyListener != null)
                {
                    busyListener.LogContextDebug(this.current);
                }
            }
            else
            {
                PendingTransfer transfer;
                bool isActive;
                object obj = this.syncRoot;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(obj, ref lockTaken);
                    if (!this.urgentQueue.TryDequeue(out transfer) && !this.normalQueue.TryDequeue(out transfer))
                    {
                        break;
                    }
                    isActive = transfer.IsActive();
                    if (!isActive)
                    {
                        // Set inside the same lock CancelAll takes, so a dequeued transfer cannot
                        // slip past CancelAll between queue and current.
                        this.current = transfer;
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj);
                    }
                }
                LogPublisher takenListener = this.GetListener();
                if (takenListener != null)
                {
                    takenListener.LogContextWarning(transfer);
                }
                if (isActive)
                {
                    LogPublisher skippedListener = this.GetListener();
                    if (skippedListener != null)
                    {
                        skippedListener.LogContextNotice(transfer);
                    }
                    continue;
                }
                if (!transfer.TrySignalReady())
                {
                    this.current = null;
                    continue;
                }
            }
            return;
        }
    }

    /// <summary>
    /// Takes both queues, the pending pair and the current transfer out in one locked step, then
    /// cancels outside the lock: queued transfers urgent first, the formerly current one last. The
    /// worker is not signalled.
    /// </summary>
    public void CancelAll()
    {
        LogPublisher resetListener = this.GetListener();
        if (resetListener != null)
        {
            resetListener.LogReset();
        }
        List<PendingTransfer> list;
        PendingTransfer active;
        object obj = this.syncRoot;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            list = this.DrainQueues();
            // A later callback for the dropped wrapper no longer matches and is handled like any
            // other session.
            this.pendingPair = null;
            active = this.current;
            this.current = null;
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(obj);
            }
        }
        foreach (PendingTransfer queued in list)
        {
            queued.Cancel();
        }
        if (active == null)
        {
            return;
        }
        active.Cancel();
    }

    /// <summary>
    /// Wrapper for a failed ManufacturerInfoResponse; with isSds, GetVersion puts an extra
    /// string-table prefix before the base version.
    /// </summary>
    private sealed class PrefixedOperation : ModelInfoResponse
    {
        private readonly bool isSds;

        public PrefixedOperation(bool isSds)
            : base(false)
        {
            this.isSds = isSds;
        }

        public override string GetVersion()
        {
            string text = this.isSds ? StringTable.GetString2(444647862) : string.Empty;
            return text + base.GetVersion();
        }

        /// <summary>
        /// While Connect() returns Begin, an OK or unsolicited line is answered with a fresh
        /// Connect() result. Any other line, or any line once Connect() reports otherwise, goes to
        /// base.SendCommand.
        /// </summary>
        public override OperationStatus SendCommand(string line)
        {
            if (this.Connect() == OperationStatus.Begin && (AtResponseBase.IsOkResponse(line) || AtResponseBase.IsUnsolicitedLine(line)))
            {
                return this.Connect();
            }
            return base.SendCommand(line);
        }
    }

    /// <summary>
    /// Same shape as PrefixedOperation on ManufacturerInfoResponse, used for each failed session
    /// that is not a ManufacturerInfoResponse.
    /// </summary>
    private sealed class PlainOperation : ManufacturerInfoResponse
    {
        private readonly bool isSds;

        public PlainOperation(bool isSds)
            : base(false)
        {
            this.isSds = isSds;
        }

        public override string GetVersion()
        {
            string text = this.isSds ? StringTable.GetString2(444647862) : string.Empty;
            return text + base.GetVersion();
        }

        public override OperationStatus SendCommand(string line)
        {
            if (this.Connect() == OperationStatus.Begin && (AtResponseBase.IsOkResponse(line) || AtResponseBase.IsUnsolicitedLine(line)))
            {
                return this.Connect();
            }
            return base.SendCommand(line);
        }
    }

    private sealed class MessagePair
    {
        public readonly IDeviceSession Original;

        public readonly IDeviceSession Wrapper;

        public MessagePair(IDeviceSession session)
        {
            this.Original = session;
            bool isSds = session is SdsMessage;
            // Example: a failed SdsMessage that is not a ManufacturerInfoResponse gets
            // PlainOperation(true), whose version text carries the extra prefix.
            IDeviceSession wrapper = (session is ManufacturerInfoResponse) ? (IDeviceSession)new MessageDispatcher.PrefixedOperation(isSds) : new MessageDispatcher.PlainOperation(isSds);
            this.Wrapper = wrapper;
        }
    }
}
