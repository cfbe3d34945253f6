/*
 * Turns a BackgroundWorker registration into a repeating task that runs Task each time its
 * interrupt event is signaled or Timeout milliseconds pass. Start registers the event with the
 * worker, and after each run Callback registers it again unless Task set stop or Stop was called.
 * Every Start draws a fresh id that the holder carries. Callbacks whose id no longer matches
 * m_uniqueId are ignored, so runs left over from an earlier start end silently.
 */
using System;
using System.Threading;
using BosMon.Exceptions;
using BosMon.Log;

namespace BosMon.Utils
{
	public abstract class BackgroundWorkerTask
	{
		private static int s_lastId = -1; // So ist der erste 0

		private class Holder
		{
			public readonly int UniqueId;
			public readonly object State;
			public Holder(int uniqueId, object state)
			{
				UniqueId = uniqueId;
				State = state;
			}
		}

		private BackgroundWorker m_worker;
		private int m_timeout;
		private int m_uniqueId = -1;
		private AutoResetEvent m_interruptEvent = new AutoResetEvent(false);


		public BackgroundWorkerTask(BackgroundWorker worker)
		{
			if (worker == null)
				throw new BosMonArgumentNullException("Backgroundworker is null");
			m_worker = worker;
		}

		public BackgroundWorkerTask()
		{
			m_worker = Instance.Host.GetBackgroundWorker();
			if (m_worker == null)
				throw new BosMonIllegalStateException("Host has no BackgroundWorker.");
		}

		public int Timeout
		{
			get { return m_timeout; }
			set { m_timeout = value; }
		}

		public bool IsStarted
		{
			get { return m_uniqueId >= 0; }
		}

		public virtual void Start(object state = null)
		{
			if (!IsStarted)
			{
				var holder = new Holder(GetNextId(), state);
				m_uniqueId = holder.UniqueId;
				m_interruptEvent.Reset();
				m_worker.Wait(m_interruptEvent, m_timeout, Callback, holder);
			}
		}

		#region Hilfsfunktion für InterruptTask-Implementierungen

		internal static int GetNextId()
		{
			// Masking clears the sign bit, so after wraparound int.MinValue becomes 0; ids stay
			// non-negative, which keeps -1 free as the not-started mark.
			return Interlocked.Increment(ref s_lastId) & int.MaxValue; // MaxValue maskieren, damit wir kein negatives Holder.uniqueID bekommen
		}

		#endregion

		public virtual void Stop()
		{
			if (IsStarted)
			{
				// The id is cleared before signaling so the woken callback sees a mismatch and
				// does not register again.
				m_uniqueId = -1;
				m_interruptEvent.Set();
			}
		}

		public void Wakeup()
		{
			m_interruptEvent.Set();
		}

		private void Callback(bool timeout, object state)
		{
			Holder holder = (Holder)state;
			if (holder.UniqueId != m_uniqueId)
				return; // Nicht (mehr) gültig
			bool stop = false;
			try
			{
				Task(timeout, holder.State, ref stop);
			}
			catch (Exception ex)
			{
				Log.BosMonLog.WriteException(Log.LogSeverity.Error, "BosMon", "BackgroundWorkerClient", ex);
				// An exception in Task does not stop the task; it keeps rescheduling.
				stop = false;
			}
			if (stop)
			{
				m_uniqueId = -1;
				return;
			}
			try
			{
				m_worker.Wait(m_interruptEvent, m_timeout, Callback, holder);
			}
			catch (Exception ex)
			{
				Log.BosMonLog.WriteException(Log.LogSeverity.Error, "BosMon", "BackgroundWorkerClient", ex);
				// If registration fails, for example at the handle limit, the task ends unless it
				// has already been restarted.
				if (holder.UniqueId == m_uniqueId)
					m_uniqueId = -1;
			}
		}

		protected abstract void Task(bool timeout, object state, ref bool stop);
	}
}
