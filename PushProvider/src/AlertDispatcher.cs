/*
 * Queues one push alert per recipient address and sends them on a small pool of background worker
 * threads, reporting each result through the OnPushFinished event. Dispatch validates a request,
 * raises StartingProcessing, then enqueues the alerts and starts workers under the queue lock.
 * Each worker pulls alerts until the queue is empty, sends them through a PushRequestSender and
 * raises Success, Failure or DeviceNOK. StopAndWait blocks new workers and waits until every
 * existing worker has drained the queue and removed itself from the thread list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BosMon.Log;
using BosMon.UserManagement;

internal sealed class AlertDispatcher
{
	/// <summary>
	/// One queued unit of work: every recipient address of a request gets its own element, all of
	/// them sharing the same ActionRequest.
	/// </summary>
	private sealed class PendingAlert
	{
		public readonly ActionRequest			Alert;
		public readonly IDeviceAccountSettings	Account;
		public readonly string					Address;

		public PendingAlert(ActionRequest alert, IDeviceAccountSettings account, string address)
		{
			this.Alert		= alert;
			this.Account	= account;
			this.Address	= address;
		}
	}

	/// <summary>
	/// The queue object is also the lock that guards both the queue and the thread list.
	/// </summary>
	private Queue<PendingAlert>		queue;
	private LinkedList<Thread>		threads;
	/// <summary>
	/// Volatile because StopAndWait sets it on one thread while _startupThread reads it under the
	/// queue lock.
	/// </summary>
	private volatile bool			shutdown;
	private int						maxconc;
	private int						tout;

	/// <summary>
	/// Starts with an empty delegate so it can be raised without a null check even when no handler
	/// is attached.
	/// </summary>
	private EventHandler<SendRequestEventArgs>	OnPushFinished = delegate { };

	public AlertDispatcher(int maxconc, int tout)
	{
		queue		= new Queue<PendingAlert>();
		threads		= new LinkedList<Thread>();
		this.maxconc	= maxconc;
		this.tout		= tout;
	}

	public void AddDispatchedHandler(EventHandler<SendRequestEventArgs> eventHandler)
	{
		OnPushFinished += eventHandler;
	}

	public void RemoveDispatchedHandler(EventHandler<SendRequestEventArgs> eventHandler)
	{
		OnPushFinished -= eventHandler;
	}

	/// <summary>
	/// Callers must hold the queue lock. A thread is started only when queued alerts outnumber live
	/// workers and the maxconc cap is not reached. For example, with maxconc 3, one worker and two
	/// queued alerts, a second worker starts; with one worker and one alert, none does.
	/// </summary>
	private void _startupThread()
	{
		if (shutdown)
			return;

		if (queue.Count <= threads.Count || 
			threads.Count >= maxconc)
			return;

		Thread thread			= new Thread(new ThreadStart(_threadFunc));
		thread.Priority			= ThreadPriority.BelowNormal;
		thread.IsBackground		= true;
		// The thread is listed before it starts so that the worker can remove itself. If Start
		// throws, it is unlisted again.
		threads.AddLast(thread);

		try
		{
			thread.Start();
		}
		catch (Exception)
		{
			threads.Remove(thread);

			throw;
		}
	}

	private bool _dequeue(out PendingAlert queueElement)
	{
		if (queue.Count == 0)
		{
			queueElement = null;
			return false;
		}

		queueElement = queue.Dequeue();
		return true;
	}

	private void _enqueue(PendingAlert queueElement)
	{
		queue.Enqueue(queueElement);
	}

	private void _threadFunc()
	{
		try
		{
			// Kept across loop iterations so consecutive alerts for the same endpoint reuse one
			// sender.
			PushRequestSender	sender	= null;

			BosMonLog.WriteLine(
				LogSeverity.LOG_SEVERITY_DEBUG,
				StringTable.PluginName,
				StringTable.InstanceName,
				StringTable.LOGEVENT_THREAD_STARTED
			);

			for (; ; )
			{
				bool	lockTaken	= false;
				PendingAlert element;

				try
				{
					Monitor.Enter(queue, ref lockTaken);

					// Taking the last item and leaving the thread list happen under the same lock,
					// so Dispatch never counts a worker that is about to exit.
					if (false == _dequeue(out element))
					{
						threads.Remove(Thread.CurrentThread);

						BosMonLog.WriteLine(
							LogSeverity.LOG_SEVERITY_DEBUG,
							StringTable.PluginName,
							StringTable.InstanceName,
							StringTable.LOGEVENT_THREAD_STOPPED
						);
						return;
					}
				}
				finally
				{
					if (lockTaken)
						Monitor.Exit(queue);
				}

				bool			success	= true;
				Exception		ex		= null;
				ActionRequest	request	= element.Alert;

				// The endpoints are compared with !=, and a new sender is built whenever the
				// source differs from the previous alert's.
				if (sender == null || sender.GetEndpoint() != request.GetSource())
					sender = new PushRequestSender(request.GetAction(), request.GetSource());

				try
				{
					if ((success = sender.Send(request, element.Account, element.Address)) == true)
					{
						BosMonLog.WriteLine(
							LogSeverity.LOG_SEVERITY_DEBUG,
							StringTable.PluginName,
							StringTable.InstanceName,
							StringTable.LOGEVENT_PUSH_SUCCESS_DBG + element.Account.Description
							+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_BUL + sender.GetEndpoint().GetLabel()
							+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_EXTDEST + sender.GetResultMessage()
							+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_EXT + sender.GetResponseBody()
						);
					}
					else
					{
						BosMonLog.WriteLine(
							LogSeverity.LOG_SEVERITY_DEBUG,
							StringTable.PluginName,
							StringTable.InstanceName,
							StringTable.LOGEVENT_PUSH_SUCCESS_DBG + element.Account.Description
							+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_BUL + sender.GetEndpoint().GetLabel()
							+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_INT + sender.GetResultMessage()
							+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_EXT + sender.GetResponseBody()
						);
					}
				}
				catch (Exception e)
				{
					success = false;

					// The inner exception is preferred when present, so the log and the Failure
					// event carry its message.
					ex = e.InnerException != null ? e.InnerException : e;

					BosMonLog.WriteLine(
						LogSeverity.LOG_SEVERITY_DEBUG,
						StringTable.PluginName,
						StringTable.InstanceName,
						StringTable.LOGEVENT_PUSH_SUCCESS_DBG + element.Account.Description
						+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_BUL + sender.GetEndpoint().GetLabel()
						+ StringTable.LOGEVENT_PUSH_SUCCESS_DBG_TAIL_ERROR + ex.Message
					);
				}

				// A thrown exception gives Failure, a false return from Send gives DeviceNOK, and
				// true gives Success. Handlers run on this worker thread.
				if (success)
					OnPushFinished(
						this,
						new SendRequestEventArgs(
							request,
							SendRequestEventArgs.SendStage.Success,
							sender.GetResultMessage(),
							sender.GetResponseBody(),
							element.Account
						)
					);
				else if (ex != null)
					OnPushFinished(
						this,
						new SendRequestEventArgs(
							request,
							SendRequestEventArgs.SendStage.Failure,
							ex.Message,
							ex.Message,
							element.Account
						)
					);
				else
					OnPushFinished(
						this,
						new SendRequestEventArgs(
							request,
							SendRequestEventArgs.SendStage.DeviceNOK,
							sender.GetResultMessage(),
							sender.GetResponseBody(),
							element.Account
						)
					);
			}
		}
		catch (Exception x)
		{
			// Reached when something outside the per-send try throws, for example an event
			// handler. The worker logs the error and unlists itself so StopAndWait does not wait
			// on it forever.
			BosMonLog.WriteLine(
				LogSeverity.LOG_SEVERITY_WARN,
				StringTable.PluginName,
				StringTable.InstanceName,
				StringTable.LOGEVENT_THREAD_EXCEPTION_STOP + x.Message + StringTable.LOGEVENT_THREAD_EXCEPTION_EXCEPTION_TAIL + x.StackTrace
			);

			bool	lockTaken	= false;

			try
			{
				Monitor.Enter(queue, ref lockTaken);

				threads.Remove(Thread.CurrentThread);
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(queue);
			}
		}
	}

	/// <summary>
	/// Only clears the shutdown flag. Workers start on the next Dispatch.
	/// </summary>
	public void Start()
	{
		shutdown = false;
	}

	public void StopAndWait()
	{
		shutdown = true;

		// Joins the first listed worker on each pass. The list is re-read under the lock because
		// workers remove themselves as they finish.
		for (; ; )
		{
			Thread worker;

			lock (queue)
			{
				if (threads.Count == 0)
					break;

				worker = threads.First.Value;
			}

			worker.Join();
		}
	}

	public void Dispatch(ActionRequest request)
	{
		// A request without recipients is dropped without raising any event.
		if (request.GetRecipients() == null)
			return;

		if (request.GetSource() == null)
		{
			OnPushFinished(
				this,
				new SendRequestEventArgs(
					request,
					SendRequestEventArgs.SendStage.Failure,
					StringTable.MAIN_FND_PROVIDER_EXPINVALID,
					string.Empty,
					null
				)
			);

			return;
		}

		string errmsg;

		if (PushRequestSender.ValidateEndpoint(request.GetSource(), out errmsg) == false)
		{
			OnPushFinished(
				this,
				new SendRequestEventArgs(
					request,
					SendRequestEventArgs.SendStage.Failure,
					errmsg,
					string.Empty,
					null
				)
			);

			return;
		}

		OnPushFinished(
			this,
			new SendRequestEventArgs(
				request,
				SendRequestEventArgs.SendStage.StartingProcessing
			)
		);

		foreach (IDeviceAccountSettings dt in request.GetRecipients())
		{
			// GetLevel indexes each recipient's address list. With level 2, a recipient with two
			// addresses is skipped, and one with three is sent to Addresses[2].
			if (dt.Addresses.Count <= request.GetLevel())
				continue;

			string address = dt.Addresses[request.GetLevel()];
			if (string.IsNullOrEmpty(address))
				continue;

			// Each alert is enqueued and a worker is possibly started in one locked step, so the
			// count comparison in _startupThread sees a consistent queue and thread list.
			lock (queue)
			{
				_enqueue(new PendingAlert(request, dt, address));
				_startupThread();
			}
		}
	}
}
