/*
 * Runs one dedicated thread that waits on many wait handles at once and calls registered callbacks
 * when a handle is signaled or when a registration's deadline passes. Wait can be called from any
 * thread: it reserves a count per handle under a lock, queues a Holder and signals m_event. The
 * worker thread drains that queue into parallel handle and holder lists and then blocks in
 * WaitHandle.WaitAny. Nothing is delivered before Start, and Stop joins the thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using BosMon.Exceptions;
using BosMon.Log;

namespace BosMon.Utils
{
	public class BackgroundWorker
	{
		/// <summary>
		/// WaitHandle.WaitAny takes at most 64 handles, and slot 0 is always m_event, which leaves
		/// 63 for callers.
		/// </summary>
		public const int MaxHandles = 64;
		
		private class Holder
		{
			public readonly long AbsTimeoutUtc;
			public readonly WaitHandle WaitHandle;
			public readonly BackgroundWorkerCallback Callback;
			public readonly object State;
			public readonly int Id;
			private static int s_id;
			public Holder(WaitHandle waitHandle, long absTimeoutUtc, BackgroundWorkerCallback callback, object state)
			{
				AbsTimeoutUtc = absTimeoutUtc;
				Callback = callback;
				WaitHandle = waitHandle;
				State = state;
				Id = Interlocked.Increment(ref s_id);
			}
			public void DoCallback(bool timeout)
			{
				Callback(timeout, State);
			}
		}

		private ManualResetEvent m_emptyEvent = new ManualResetEvent(false);
		private AutoResetEvent m_event = new AutoResetEvent(false);
		private ConcurrentQueue<Holder> m_queue = new ConcurrentQueue<Holder>();
		private bool m_stop;
		private Thread m_thread;
		/// <summary>
		/// Only the worker thread uses this list; m_handles[i + 1] always belongs to m_holder[i]
		/// because index 0 is m_event, and both lists are changed together.
		/// </summary>
		private List<WaitHandle> m_handles = new List<WaitHandle>();
		private List<LinkedList<Holder>> m_holder = new List<LinkedList<Holder>>();
		private bool m_spawnInThreadPool;
		/// <summary>
		/// Counts pending registrations per handle; callers of Wait share it with the worker thread
		/// under a lock on this dictionary.
		/// </summary>
		private readonly Dictionary<WaitHandle, int> m_handleCounts = new Dictionary<WaitHandle, int>();

		public BackgroundWorker(bool spawnInThreadPool)
		{
			m_spawnInThreadPool = spawnInThreadPool;
		}

		/// <summary>
		/// Returns the milliseconds until the earliest deadline, 0 once any deadline is due, or -1
		/// when no holder has a deadline, which the loop turns into an infinite wait. Example:
		/// deadlines 1500 ms and 300 ms ahead give 300.
		/// </summary>
		private long CalculateNextTimeout(long utcNow)
		{
			long min = -1;
			foreach (LinkedList<Holder> list in m_holder)
			{
				foreach (Holder holder in list)
				{
					if (holder.AbsTimeoutUtc > 0)
					{
						long timeout = (holder.AbsTimeoutUtc - utcNow)/TimeSpan.TicksPerMillisecond;
						if (timeout <= 0)
							return 0;
						if (min > timeout || min < 0)
							min = timeout;
					}
				}
			}
			return min;
		}

		private void ReleaseHandle(WaitHandle waitHandle, int count)
		{
			lock (m_handleCounts)
			{
				int existingCount;
				if (m_handleCounts.TryGetValue(waitHandle, out existingCount))
				{
					if (existingCount > count)
						m_handleCounts[waitHandle] = existingCount - count;
					else
						m_handleCounts.Remove(waitHandle);
				}
			}
		}

		private void DoCallback(bool timeout, Holder holder)
		{
			if (m_spawnInThreadPool)
			{
				ThreadPool.QueueUserWorkItem(_ => InvokeCallback(timeout, holder));
				return;
			}
			InvokeCallback(timeout, holder);
		}

		private static void InvokeCallback(bool timeout, Holder holder)
		{
			try
			{
				holder.DoCallback(timeout);
			}
			catch (Exception ex)
			{
				Log.BosMonLog.WriteException(Log.LogSeverity.Error, "BackgroundWorker", "DoCallback", ex);
			}
		}

		private void BackgroundThread()
		{
#region Aufräumen wenn der Thread abgewürgt worden ist
			// After a Stop and a new Start, leftover registrations are dropped without callbacks,
			// but their counts are released so they no longer count toward the limit.
			for (int i = 0; i < m_holder.Count; i++)
				ReleaseHandle(m_handles[i + 1], m_holder[i].Count);
			m_holder.Clear();
			m_handles.Clear();
			m_handles.Add(m_event);
#endregion
			while (!m_stop)
			{
				try
				{
					int index = WaitHandle.WaitTimeout;
					long nextTimeout = CalculateNextTimeout(DateTime.UtcNow.Ticks);
					if (nextTimeout > 0)
						index = WaitHandle.WaitAny(m_handles.ToArray(), (int)nextTimeout);
					else if (nextTimeout < 0)
						index = WaitHandle.WaitAny(m_handles.ToArray());
					if (index == WaitHandle.WaitTimeout)
					{
						var ticks = DateTime.UtcNow.Ticks;
						for (int i = 0; i < m_holder.Count; i++)
						{
							var node = m_holder[i].First;
							do
							{
								Holder h = node.Value;
								if (h.AbsTimeoutUtc > 0 && h.AbsTimeoutUtc <= ticks)
								{
									m_holder[i].Remove(h);
									ReleaseHandle(h.WaitHandle, 1);
									// A handle with no holders left leaves the wait set, and i
									// steps back so the list that shifted into slot i is still
									// visited.
									if (m_holder[i].First == null)
									{
										m_handles.RemoveAt(i + 1);
										m_holder.RemoveAt(i);
										i--;
									}
									DoCallback(true, h);
								}
							} while ((node = node.Next) != null);
						}
					}
					else if (index == 0)
					{
						Holder h;
						while (m_queue.TryDequeue(out h))
						{
							for (int i = 0; i < m_handles.Count; i++)
							{
								// A handle that is already waited on only gets the holder
								// appended, so WaitAny never sees the same handle twice.
								if (m_handles[i] == h.WaitHandle)
								{
									try
									{
										m_holder[i - 1].AddLast(h);
									}
									catch (Exception)
									{
									}
									h = null;
									break;
								}
							}
							if (h != null)
							{
								#region New
								LinkedList<Holder> holder = new LinkedList<Holder>();
								m_handles.Add(h.WaitHandle);
								holder.AddFirst(h);
								m_holder.Add(holder);
								#endregion
							}
						}
					}
					else
					{
						// A signal releases the whole list: each holder gets timeout=false and
						// must register again to be called again. The handle is removed first, so
						// callbacks that re-register are queued and added back on the next pass.
						LinkedList<Holder> holder = m_holder[index - 1];
						ReleaseHandle(m_handles[index], holder.Count);
						m_handles.RemoveAt(index);
						m_holder.RemoveAt(index - 1);
						foreach (Holder h in holder)
							DoCallback(false, h);
					}
				}
				catch (Exception ex)
				{
					Log.BosMonLog.WriteException(Log.LogSeverity.Error, "BackgroundWorker", "BackgroundThread", ex);
					// WaitAny throws if one of its handles was closed; dropping those handles lets
					// the loop recover, and the pause keeps it from spinning.
					RemoveClosedHandles();
					Thread.Sleep(100);
				}
			}
		}

		private void RemoveClosedHandles()
		{
			// Walks backwards so that removals do not shift entries not yet visited, and never
			// touches index 0.
			for (int i = m_handles.Count - 1; i > 0; i--)
			{
				bool closed;
				try
				{
					var form = m_handles[i].SafeWaitHandle;
					closed = form == null || form.IsClosed || form.IsInvalid;
				}
				catch (ObjectDisposedException)
				{
					closed = true;
				}
				if (closed)
				{
					Log.BosMonLog.WriteLine(Log.LogSeverity.Warning, "BackgroundWorker", "RemoveClosedHandles", $"WaitHandle wurde geschlossen, {m_holder[i-1].Count} Wait(s) werden verworfen.");
					ReleaseHandle(m_handles[i], m_holder[i-1].Count);
					m_handles.RemoveAt(i);
					m_holder.RemoveAt(i - 1);
				}
			}
		}

		public int Wait(int timeout, BackgroundWorkerCallback callback, object state)
		{
			return Wait(m_emptyEvent, timeout, callback, state);
		}

		/// <summary>
		/// The timeout in milliseconds becomes an absolute deadline in ticks, and a negative value
		/// means no deadline; for example, 500 gives now plus 5,000,000 ticks. The count is
		/// reserved before queueing, so the handle limit fails here, on the caller's thread.
		/// </summary>
		public int Wait(WaitHandle waitHandle, int timeout, BackgroundWorkerCallback callback, object state)
		{
			if (waitHandle == null || callback == null)
				throw new BosMonArgumentNullException();

			lock(m_handleCounts)
			{
				int existingCount;
				m_handleCounts.TryGetValue(waitHandle, out existingCount);
				if (existingCount == 0 && m_handleCounts.Count >= MaxHandles - 1)
					throw new BosMonIllegalStateException("Maximum number of " + (MaxHandles - 1) + " wait handles reached.");
				m_handleCounts[waitHandle] = existingCount + 1;
			}

			var holder = new Holder(waitHandle, timeout >= 0 ? timeout * TimeSpan.TicksPerMillisecond + DateTime.UtcNow.Ticks : -1, callback, state);
			m_queue.Enqueue(holder);
			m_event.Set();
			return holder.Id;
		}

		public void Start()
		{
			if (m_thread == null)
			{
				m_stop = false;
				m_event.Set();
				m_thread = new Thread(BackgroundThread);
				m_thread.IsBackground = true;
				m_thread.Start();
			}
		}

		/// <summary>
		/// Signaling m_event breaks the thread out of WaitAny so it sees m_stop; pending
		/// registrations stay in the lists until the next Start.
		/// </summary>
		public void Stop()
		{
			if (m_thread != null)
			{
				m_stop = true;
				m_event.Set();
				m_thread.Join();
				m_thread = null;
			}
		}

	}
}
