/*
 * Serializes device input lines onto one background worker thread and routes each line to a
 * multi-line pending request, to the active outgoing session, or to a request created from a
 * registered line prefix. Callers push lines with Send, which blocks and rethrows worker
 * exceptions, or with Post, which does not wait; Begin installs a session and arms its command
 * timeout. The worker waits on the queue with a timeout taken from the nearer of two deadlines,
 * the session timeout and the request retry delay, so timeouts fire even when no lines arrive. The
 * active session, pending request and both deadlines are shared under syncRoot. Subscriber
 * callbacks are mostly built as actions inside the lock and invoked after it is released.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Log;

internal sealed class CommandDispatcher : IDisposable
{
	/// <summary>
	/// Single outgoing session awaiting responses; set by Begin and cleared on completion, timeout,
	/// Flush or Clear.
	/// </summary>
	private IDeviceSession activeSession;

	private volatile Thread workerThread;

	/// <summary>
	/// Request whose last result was not final; it keeps receiving the following lines until it
	/// refuses one or a terminator arrives.
	/// </summary>
	private IDeviceRequest pendingRequest;

	private readonly LinkedList<IDeviceRequest> requestList = new LinkedList<IDeviceRequest>();

	/// <summary>
	/// Stopwatch timestamp at which the active session times out; 0 means no deadline is armed.
	/// </summary>
	private long sessionDeadline;

	/// <summary>
	/// Stopwatch timestamp at which the pending request is fed an empty line; 0 means disarmed.
	/// </summary>
	private long requestDeadline;

	private int commandTimeoutMs = 10000;

	private int retryDelayMs = 1000;

	/// <summary>
	/// Incremented atomically; each started session and request gets the next value as its status
	/// code, starting at 1.
	/// </summary>
	private int sequence;

	/// <summary>
	/// Maps line prefixes to request types; TryCreateParser looks up the prefix cut from each
	/// incoming line.
	/// </summary>
	private readonly TypeRegistry<string, IDeviceRequest> registry = new TypeRegistry<string, IDeviceRequest>();

	private DeviceSessionHandler executed;

	private DeviceSessionHandler expired;

	private DeviceSessionHandler failed;

	private DeviceSessionHandler dropped;

	private SessionEventHandler sessionClosed;

	private DeviceSessionHandler rejected;

	private readonly LinkedList<IDeviceSession> sessionList = new LinkedList<IDeviceSession>();

	private readonly object syncRoot = new object();

	private readonly BlockingCollection<WorkItem> queue = new BlockingCollection<WorkItem>();

	/// <summary>
	/// UTC DateTime ticks of the most recently handled line, including the empty lines injected on
	/// retry.
	/// </summary>
	private long lastTick;

	private LogPublisher sink;

	public int MaxPendingCount = 100;

	public int MaxBatchSize = 100;

	public CommandDispatcher()
	{
		RegisterParsers();
	}

	/// <summary>
	/// Lock-free subscribe: builds a combined delegate from the value read and swaps it in with
	/// CompareExchange; if another thread changed the field in between, CompareExchange returns
	/// that newer value and the loop retries with it. The other Add and Remove methods repeat this
	/// pattern for their own fields.
	/// </summary>
	public void AddExecuted(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = executed;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref executed, value, previous);
		}
		while ((object)current != previous);
	}

	/// <summary>
	/// If the handler is not subscribed, Delegate.Remove returns the list unchanged and the
	/// exchange succeeds without effect.
	/// </summary>
	public void RemoveExecuted(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = executed;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref executed, value, previous);
		}
		while ((object)current != previous);
	}

	public void AddExpired(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = expired;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref expired, value, previous);
		}
		while ((object)current != previous);
	}

	public void RemoveExpired(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = expired;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref expired, value, previous);
		}
		while ((object)current != previous);
	}

	public void AddFailed(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = failed;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref failed, value, previous);
		}
		while ((object)current != previous);
	}

	public void RemoveFailed(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = failed;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref failed, value, previous);
		}
		while ((object)current != previous);
	}

	public void AddDropped(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = dropped;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref dropped, value, previous);
		}
		while ((object)current != previous);
	}

	public void RemoveDropped(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = dropped;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref dropped, value, previous);
		}
		while ((object)current != previous);
	}

	public void AddSessionClosed(SessionEventHandler handler)
	{
		SessionEventHandler current = sessionClosed;
		SessionEventHandler previous;
		do
		{
			previous = current;
			SessionEventHandler value = (SessionEventHandler)System.Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref sessionClosed, value, previous);
		}
		while ((object)current != previous);
	}

	public void RemoveSessionClosed(SessionEventHandler handler)
	{
		SessionEventHandler current = sessionClosed;
		SessionEventHandler previous;
		do
		{
			previous = current;
			SessionEventHandler value = (SessionEventHandler)System.Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref sessionClosed, value, previous);
		}
		while ((object)current != previous);
	}

	public void AddRejected(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = rejected;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref rejected, value, previous);
		}
		while ((object)current != previous);
	}

	public void RemoveRejected(DeviceSessionHandler handler)
	{
		DeviceSessionHandler current = rejected;
		DeviceSessionHandler previous;
		do
		{
			previous = current;
			DeviceSessionHandler value = (DeviceSessionHandler)System.Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref rejected, value, previous);
		}
		while ((object)current != previous);
	}

	public long GetLastTick()
	{
		return lastTick;
	}

	private void SetLastTick(long value)
	{
		lastTick = value;
	}

	public LogPublisher GetSink()
	{
		return sink;
	}

	public void SetSink(LogPublisher value)
	{
		sink = value;
	}

	/// <summary>
	/// Each entry pairs a prefix string from the string table with the request type created when an
	/// incoming line starts with it.
	/// </summary>
	private void RegisterParsers()
	{
		Registry().Register(StringTable.GetString2(444647756), typeof(SettingsMessageParser));
		Registry().Register(StringTable.GetString2(444647774), typeof(CallIdentityRecord));
		Registry().Register(StringTable.GetString2(444647592), typeof(CallStatusRecord));
		Registry().Register(StringTable.GetString2(444647611), typeof(IncomingCall));
		Registry().Register(StringTable.GetString2(444647562), typeof(ShortLogRecord));
		Registry().Register(StringTable.GetString2(444647572), typeof(ResourceLabel));
		Registry().Register(StringTable.GetString2(444647654), typeof(TxPermissionParser));
		Registry().Register(StringTable.GetString2(444647664), typeof(StatusResponse));
		Registry().Register(StringTable.GetString2(444647618), typeof(ValueParser));
		Registry().Register(StringTable.GetString2(444647628), typeof(TxPermissionReply));
		Registry().Register(StringTable.GetString2(444649953), typeof(ActiveGroupsReport));
		Registry().Register(StringTable.GetString2(444651014), typeof(OperationModeRecord));
		Registry().Register(StringTable.GetString2(444647647), typeof(CallSetupHandler));
		Registry().Register(StringTable.GetString2(444647471), typeof(TxGrantStatus));
		Registry().Register(StringTable.GetString2(444647426), typeof(AiModeSetting));
		Registry().Register(StringTable.GetString2(444650782), typeof(SdsStatusRecord));
		Registry().Register(StringTable.GetString2(444651209), typeof(RegistrationStatusReport));
	}

	public int GetCommandTimeoutMs()
	{
		return commandTimeoutMs;
	}

	/// <summary>
	/// Rejects zero or negative values; the value is applied to every later session deadline,
	/// including extensions after accepted lines.
	/// </summary>
	public void SetCommandTimeoutMs(int value)
	{
		if (value <= 0)
		{
			throw new BosMonArgumentException();
		}
		commandTimeoutMs = value;
	}

	public int GetRetryDelayMs()
	{
		return retryDelayMs;
	}

	/// <summary>
	/// Delay after which a pending request that is still not final is fed an empty line.
	/// </summary>
	public void SetRetryDelayMs(int value)
	{
		if (value <= 0)
		{
			throw new BosMonArgumentException();
		}
		retryDelayMs = value;
	}

	/// <summary>
	/// Enumeration is lazy, so the list is only read once the caller starts iterating.
	/// </summary>
	public IEnumerable<IDeviceRequest> Requests()
	{
		using (SafeEnumerator<IDeviceRequest> enumerator = new SafeEnumerator<IDeviceRequest>(requestList.GetEnumerator(), requestList))
		{
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current;
			}
		}
	}

	public TypeRegistry<string, IDeviceRequest> Registry()
	{
		return registry;
	}

	public IEnumerable<IDeviceSession> Commands()
	{
		using (SafeEnumerator<IDeviceSession> enumerator = new SafeEnumerator<IDeviceSession>(sessionList.GetEnumerator(), sessionList))
		{
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current;
			}
		}
	}

	/// <summary>
	/// Invokes each subscriber on its own, so an exception from one is logged with the given
	/// context and the remaining subscribers still run.
	/// </summary>
	private void Raise<T>(System.Delegate handlers, Action<T> post, string context) where T : class
	{
		if (handlers == null)
		{
			return;
		}
		System.Delegate[] invocationList = handlers.GetInvocationList();
		foreach (System.Delegate handler in invocationList)
		{
			try
			{
				post(handler as T);
			}
			catch (Exception ex)
			{
				BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), context, ex);
			}
		}
	}

	/// <summary>
	/// The log sink is written before subscribers are notified; OnExecuted, OnExpired and
	/// OnSessionClosed follow the same order.
	/// </summary>
	private void OnFailed(IDeviceSession session)
	{
		GetSink()?.LogFailed(session);
		Raise(failed, delegate(DeviceSessionHandler handler)
		{
			handler(this, session);
		}, StringTable.GetString2(444647443));
	}

	private void OnExecuted(IDeviceSession session)
	{
		GetSink()?.LogExecuted(session);
		Raise(executed, delegate(DeviceSessionHandler handler)
		{
			handler(this, session);
		}, StringTable.GetString2(444647525));
	}

	private void OnExpired(IDeviceSession session)
	{
		GetSink()?.LogExpired(session);
		Raise(expired, delegate(DeviceSessionHandler handler)
		{
			handler(this, session);
		}, StringTable.GetString2(444647548));
	}

	private void OnSessionClosed(IDeviceRequest request)
	{
		GetSink()?.LogSessionClosed(request);
		Raise(sessionClosed, delegate(SessionEventHandler handler)
		{
			handler(this, request);
		}, StringTable.GetString2(444653269));
	}

	/// <summary>
	/// Notifies subscribers only; no sink call is made.
	/// </summary>
	private void OnRejected(IDeviceSession session)
	{
		Raise(rejected, delegate(DeviceSessionHandler handler)
		{
			handler(this, session);
		}, StringTable.GetString2(444647504));
	}

	/// <summary>
	/// Invoked directly rather than through Raise, so an exception from a subscriber propagates to
	/// the caller of Begin.
	/// </summary>
	private void OnDropped(IDeviceSession session)
	{
		dropped?.Invoke(this, session);
	}

	private void OnBegin(IDeviceSession session)
	{
	}

	public void OnIdle()
	{
	}

	private void OnRequest(IDeviceRequest request)
	{
	}

	/// <summary>
	/// Converts milliseconds to Stopwatch ticks; the cast to long before multiplying keeps large
	/// values from overflowing int. At a frequency of 10,000,000, 1000 ms adds 10,000,000 ticks.
	/// </summary>
	private static long GetDeadline(int milliseconds)
	{
		return Stopwatch.GetTimestamp() + (long)milliseconds * Stopwatch.Frequency / 1000L;
	}

	/// <summary>
	/// Returns -1, meaning wait forever for TryTake, when neither deadline is armed, and 0 if the
	/// earlier deadline has passed. Otherwise it rounds up so the worker never wakes early: 15,000
	/// remaining ticks at 10,000,000 per second gives (15,000,000 + 9,999,999) / 10,000,000 = 2 ms.
	/// </summary>
	private int GetWaitTimeout()
	{
		long num;
		lock (syncRoot)
		{
			num = ((sessionDeadline != 0L) ? ((requestDeadline != 0L) ? Math.Min(sessionDeadline, requestDeadline) : sessionDeadline) : requestDeadline);
		}
		if (num == 0L)
		{
			return -1;
		}
		long num2 = num - Stopwatch.GetTimestamp();
		if (num2 <= 0)
		{
			return 0;
		}
		return (int)Math.Min(int.MaxValue, (num2 * 1000L + Stopwatch.Frequency - 1) / Stopwatch.Frequency);
	}

	/// <summary>
	/// Handles the retry deadline first, then the session deadline. Each deadline is cleared under
	/// the lock before acting, so it fires once.
	/// </summary>
	private void CheckDeadlines(long now)
	{
		bool flag = false;
		IDeviceSession session;
		lock (syncRoot)
		{
			if (requestDeadline != 0L && requestDeadline <= now)
			{
				requestDeadline = 0L;
				flag = pendingRequest != null;
			}
		}
		if (flag)
		{
			// An empty, unlogged line lets the pending request finish or be abandoned through the
			// normal routing in HandleLine.
			HandleLine(string.Empty, log: false, DateTime.UtcNow.Ticks);
		}
		session = null;
		lock (syncRoot)
		{
			if (sessionDeadline != 0L && sessionDeadline <= now)
			{
				sessionDeadline = 0L;
				// The session is detached inside the lock, so a late response can no longer
				// complete it once it has been reported as failed.
				session = activeSession;
				activeSession = null;
			}
		}
		if (session != null)
		{
			BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444650262), StringTable.GetString2(444649383), StringTable.GetString2(444649400) + session.ToString() + StringTable.GetString2(444649355));
			session.ResetSession();
			OnFailed(session);
		}
	}

	private int NextSequence()
	{
		return Interlocked.Increment(ref sequence);
	}

	/// <summary>
	/// On the worker thread the item is processed inline, because waiting there would block the
	/// queue's only consumer. Otherwise the caller blocks until the worker sets the event. An
	/// exception stored in Error is rethrown with its original stack trace. If the queue was
	/// already completed, Enqueue sets the event at once and nothing is thrown.
	/// </summary>
	public void Send(string message)
	{
		if (Thread.CurrentThread == workerThread)
		{
			Process(new WorkItem(message));
			return;
		}
		using (ManualResetEventSlim manualResetEventSlim = new ManualResetEventSlim(initialState: false))
		{
			WorkItem item = new WorkItem(message, manualResetEventSlim);
			Enqueue(item);
			manualResetEventSlim.Wait();
			if (item.Error != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(item.Error).Throw();
			}
		}
	}

	/// <summary>
	/// Does not wait; an exception raised while processing is logged by the worker instead of
	/// reaching the caller.
	/// </summary>
	public void Post(string message)
	{
		Enqueue(new WorkItem(message));
	}

	/// <summary>
	/// Starts the worker lazily, checking twice under the queue lock so only one thread is created
	/// and none after Dispose.
	/// </summary>
	private void Enqueue(WorkItem item)
	{
		if (workerThread == null)
		{
			lock (queue)
			{
				if (workerThread == null && !queue.IsAddingCompleted)
				{
					Thread thread = new Thread(WorkerLoop)
					{
						IsBackground = true,
						Name = StringTable.GetString2(444649369)
					};
					workerThread = thread;
					thread.Start();
				}
			}
		}
		try
		{
			queue.Add(item);
		}
		catch (InvalidOperationException)
		{
			// Add throws after CompleteAdding; setting the event keeps a Send caller from blocking
			// forever.
			item.Done?.Set();
		}
	}

	/// <summary>
	/// Runs until the queue is completed and empty. A TryTake timeout means a deadline may have
	/// passed, so it is checked then. For Send items the exception is stored to be rethrown on the
	/// caller; for others it is logged. In both cases the finally block releases any waiter.
	/// </summary>
	private void WorkerLoop()
	{
		while (!queue.IsCompleted)
		{
			WorkItem item = null;
			try
			{
				if (queue.TryTake(out item, GetWaitTimeout()))
				{
					Process(item);
				}
				else if (!queue.IsCompleted)
				{
					CheckDeadlines(Stopwatch.GetTimestamp());
				}
			}
			catch (Exception exception)
			{
				if (item?.Done != null)
				{
					item.Error = exception;
				}
				else
				{
					BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444649463), exception);
				}
			}
			finally
			{
				item?.Done?.Set();
			}
		}
	}

	/// <summary>
	/// Deadlines are checked against the time the item was created, not the time it is processed. A
	/// null message, as queued by Begin, only performs this check.
	/// </summary>
	private void Process(WorkItem item)
	{
		CheckDeadlines(item.StartTicks);
		if (item.Message != null)
		{
			HandleLine(item.Message, log: true, item.Ticks);
		}
	}

	/// <summary>
	/// Routing order matters: pending request, then echo of the active session's command, then a
	/// response to that session, then a registered parser, then an unsolicited '+' line, otherwise
	/// the line is just logged with code 0. A line taken by an earlier stage never reaches a later
	/// one.
	/// </summary>
	private void HandleLine(string line, bool log, long ticks)
	{
		System.DateTime utcNow = System.DateTime.UtcNow;
		SetLastTick(utcNow.Ticks);
		bool continued = TryContinuePending(line, out IDeviceRequest pending, out Action ifNotChanged, out IDeviceRequest abandoned, out Action ifWentWrong);
		// The pending request refused this line; its retry is cancelled and its final callback
		// runs before the line is routed further.
		if (abandoned != null)
		{
			CancelRetry();
			ifWentWrong?.Invoke();
		}
		if (continued)
		{
			// Still not final, so the retry timer is re-armed and the request gets an empty line
			// after retryDelayMs unless more lines arrive.
			if (!AtResponseBase.IsFinal(pending.GetResult()))
			{
				ScheduleRetry();
			}
			else
			{
				CancelRetry();
			}
			LogLine(line, log, pending.GetStatusCode());
			ifNotChanged?.Invoke();
			return;
		}
		if (IsEcho(line, out var echoed))
		{
			LogLine(line, log, echoed.GetStatusCode());
			OnRejected(echoed);
			return;
		}
		if (TryCompleteActive(line, out var completion, out var statusCode))
		{
			LogLine(line, log, statusCode);
			completion?.Invoke();
			return;
		}
		if (TryCreateParser(line, out var parser))
		{
			StartRequest(parser, line, log, ticks, unsolicited: false);
			return;
		}
		// A '+' line with no registered prefix becomes a generic text message.
		if (line.Length > 0 && line[0] == '+')
		{
			TextMessage message = new TextMessage();
			StartRequest(message, line, log, ticks, unsolicited: true);
		}
		else
		{
			LogLine(line, log, 0);
		}
	}

	private void LogLine(string line, bool log, int statusCode)
	{
		if (log)
		{
			GetSink()?.LogValue(line, statusCode);
		}
	}

	/// <summary>
	/// Assigns the next sequence number, logs the line with it, timestamps the request and submits
	/// the first line. Track then either keeps the request as pending and arms a retry, or raises
	/// sessionClosed if it succeeded at once.
	/// </summary>
	private void StartRequest(IDeviceRequest request, string line, bool log, long ticks, bool unsolicited)
	{
		request.SetStatusCode(NextSequence());
		LogLine(line, log, request.GetStatusCode());
		request.SetBeginTimestamp(ticks);
		request.Submit(line);
		if (unsolicited)
		{
			bool busy;
			lock (syncRoot)
			{
				busy = activeSession != null;
			}
			// While a session is active, an unsolicited request is also fed an empty line straight
			// away.
			if (busy)
			{
				request.Submit(string.Empty);
			}
		}
		OnRequest(request);
		if (!AtResponseBase.IsFinal(Track(request, out var ifFinishedSuccess)))
		{
			ScheduleRetry();
		}
		ifFinishedSuccess?.Invoke();
	}

	/// <summary>
	/// Returns true only when the pending request accepted the line. On a terminator or NotForMe,
	/// the request is fed an empty line: if that makes it final, Track clears it and returns its
	/// callback; otherwise it is dropped silently. The method then returns false so the line is
	/// routed as new input.
	/// </summary>
	private bool TryContinuePending(string line, out IDeviceRequest pending, out Action ifNotChanged, out IDeviceRequest abandoned, out Action ifWentWrong)
	{
		ifNotChanged = null;
		abandoned = null;
		ifWentWrong = null;
		lock (syncRoot)
		{
			pending = pendingRequest;
			if (pending == null)
			{
				return false;
			}
			if (!IsTerminator(line) && pending.Submit(line) != OperationStatus.NotForMe)
			{
				Track(pending, out ifNotChanged);
				return true;
			}
			abandoned = pending;
			pending.Submit(string.Empty);
			if (AtResponseBase.IsFinal(pending.GetResult()))
			{
				Track(pending, out ifWentWrong);
			}
			else
			{
				pendingRequest = null;
			}
		}
		pending = null;
		return false;
	}

	/// <summary>
	/// True for either of two exact strings, or for a '+' line longer than one character that
	/// contains the separator after its first position, the same separator TryCreateParser uses to
	/// find a prefix.
	/// </summary>
	private static bool IsTerminator(string line)
	{
		string text = line;
		if (!(text == StringTable.GetString2(444650456)) && !(text == StringTable.GetString2(444650494)))
		{
			if (line.Length > 1 && line[0] == '+')
			{
				return line.IndexOf(StringTable.GetString2(444649922)) > 0;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares the line with the session's command text after stripping leading ESC characters and
	/// cutting at the first CR, LF or Ctrl-Z. The prefix test ignores case, but the final
	/// comparison is exact.
	/// </summary>
	private bool IsEcho(string line, out IDeviceSession session)
	{
		lock (syncRoot)
		{
			session = activeSession;
		}
		if (session == null || !line.StartsWith(StringTable.GetString2(444652296), StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}
		string text = session.GetVersion().TrimStart('\u001b');
		int num = text.IndexOfAny(new char[3] { '\r', '\n', '\u001a' });
		if (num >= 0)
		{
			text = text.Substring(0, num);
		}
		return line == text;
	}

	/// <summary>
	/// Returns true whenever the active session accepted the line. A Success or Fail status
	/// detaches the session and returns an executed or expired callback. Any other status, given a
	/// non-empty line, pushes the deadline commandTimeoutMs further out. The status code is read
	/// before the line is offered.
	/// </summary>
	private bool TryCompleteActive(string line, out Action ifFinishedSuccess, out int statusCode)
	{
		IDeviceSession session;
		lock (syncRoot)
		{
			session = activeSession;
			statusCode = session?.GetStatusCode() ?? 0;
			if (session != null && session.SendCommand(line) != OperationStatus.NotForMe)
			{
				switch (session.Connect())
				{
				case OperationStatus.Success:
				case OperationStatus.Fail:
				{
					bool flag = session.Connect() == OperationStatus.Success;
					BosMonLog.WriteLine(LogSeverity.Trace, StringTable.GetString2(444650262), flag ? StringTable.GetString2(444647525) : StringTable.GetString2(444649413), StringTable.GetString2(444649400) + session.ToString() + (flag ? StringTable.GetString2(444649258) : StringTable.GetString2(444649435)));
					activeSession = null;
					sessionDeadline = 0L;
					ifFinishedSuccess = flag ? new Action(delegate
					{
						OnExecuted(session);
					}) : new Action(delegate
					{
						OnExpired(session);
					});
					break;
				}
				default:
					if (line.Length > 0)
					{
						sessionDeadline = GetDeadline(commandTimeoutMs);
					}
					ifFinishedSuccess = null;
					break;
				}
				return true;
			}
		}
		ifFinishedSuccess = null;
		return false;
	}

	/// <summary>
	/// Fail clears the pending request without a callback, Success clears it and returns a
	/// sessionClosed callback, and any other result keeps the request as pendingRequest.
	/// </summary>
	private OperationStatus Track(IDeviceRequest request, out Action ifFinishedSuccess)
	{
		lock (syncRoot)
		{
			switch (request.GetResult())
			{
			case OperationStatus.Fail:
				BosMonLog.WriteLine(LogSeverity.Warning, StringTable.GetString2(444650262), StringTable.GetString2(444649272), StringTable.GetString2(444649231) + request.ToString() + StringTable.GetString2(444649435));
				pendingRequest = null;
				ifFinishedSuccess = null;
				break;
			case OperationStatus.Success:
				BosMonLog.WriteLine(LogSeverity.Trace, StringTable.GetString2(444650262), StringTable.GetString2(444649247), StringTable.GetString2(444649231) + request.ToString() + StringTable.GetString2(444649258));
				pendingRequest = null;
				ifFinishedSuccess = delegate
				{
					OnSessionClosed(request);
				};
				break;
			default:
				pendingRequest = request;
				ifFinishedSuccess = null;
				break;
			}
		}
		return request.GetResult();
	}

	/// <summary>
	/// The lookup key runs from the line start through the separator plus one more character: a
	/// separator found at index 4 gives a key of the first 6 characters.
	/// </summary>
	private bool TryCreateParser(string line, out IDeviceRequest parser)
	{
		int num = line.IndexOf(StringTable.GetString2(444649922));
		if (num >= 0)
		{
			return registry.TryCreate(line.Substring(0, num + 2), out parser);
		}
		parser = null;
		return false;
	}

	/// <summary>
	/// Detaches the session and reports it as expired; a timeout in CheckDeadlines reports it as
	/// failed instead.
	/// </summary>
	private void Flush()
	{
		IDeviceSession session;
		lock (syncRoot)
		{
			session = activeSession;
			activeSession = null;
			sessionDeadline = 0L;
		}
		if (session != null)
		{
			BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444650262), StringTable.GetString2(444649335), StringTable.GetString2(444649400) + session.ToString() + StringTable.GetString2(444649291));
			session.Reset();
			OnExpired(session);
		}
	}

	/// <summary>
	/// Runs once; checking IsAddingCompleted under the same lock that Enqueue uses to start the
	/// worker prevents a new thread after disposal. Leftover items are drained and their events set
	/// so blocked Send callers return, and the worker then ends because the queue is completed.
	/// </summary>
	public void Dispose()
	{
		lock (queue)
		{
			if (queue.IsAddingCompleted)
			{
				return;
			}
			queue.CompleteAdding();
		}
		while (queue.TryTake(out var item))
		{
			item.Done?.Set();
		}
	}

	/// <summary>
	/// Discards queued items, releasing their waiters, and drops the pending request and retry
	/// deadline without notifying anyone before flushing the active session.
	/// </summary>
	public void Clear()
	{
		while (queue.TryTake(out var item))
		{
			item.Done?.Set();
		}
		lock (syncRoot)
		{
			pendingRequest = null;
			requestDeadline = 0L;
		}
		Flush();
	}

	/// <summary>
	/// Replaces any active session without notifying it. The null work item wakes the worker so its
	/// next wait is computed from the new deadline.
	/// </summary>
	public void Begin(IDeviceSession session)
	{
		session.Disconnect();
		session.SetStatusCode(NextSequence());
		lock (syncRoot)
		{
			activeSession = session;
			sessionDeadline = GetDeadline(commandTimeoutMs);
		}
		Enqueue(new WorkItem(null));
		OnBegin(session);
		OnDropped(session);
	}

	private void ScheduleRetry()
	{
		lock (syncRoot)
		{
			requestDeadline = GetDeadline(retryDelayMs);
		}
	}

	private void CancelRetry()
	{
		lock (syncRoot)
		{
			requestDeadline = 0L;
		}
	}

	/// <summary>
	/// Captures a Stopwatch timestamp for deadline checks and UTC ticks for request timestamps at
	/// creation, on the enqueuing thread.
	/// </summary>
	private sealed class WorkItem
	{
		public readonly string Message;

		public readonly long StartTicks;

		public readonly long Ticks;

		public readonly ManualResetEventSlim Done;

		/// <summary>
		/// Set by the worker only for items with an event, and read by Send after the event is set.
		/// </summary>
		public Exception Error;

		public WorkItem(string message, ManualResetEventSlim done = null)
		{
			Message = message;
			StartTicks = Stopwatch.GetTimestamp();
			Ticks = DateTime.UtcNow.Ticks;
			Done = done;
		}
	}
}
