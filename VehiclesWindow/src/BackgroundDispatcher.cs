using System;
using System.Collections.Generic;
using System.Threading;
using BosMon.Log;

/// <summary>
/// Runs queued actions on a background thread once they are due.
/// </summary>
internal sealed class BackgroundDispatcher
{
	#region Private members
	/// <summary>
	/// Also used as the lock that guards workerThread.
	/// </summary>
	private List<DeferredAction> queue = new List<DeferredAction>();
	private Thread workerThread;
	#endregion

	public BackgroundDispatcher()
	{
	}

	/// <summary>
	/// Internal method - thread function that does all the work.
	/// </summary>
	private void WorkerFunction()
	{
		try
		{
			// Polls every 125 ms; an item is run once its due time is past, and items are taken in
			// list order, not by the earliest due time.
			while (true)
			{
				var now = DateTime.Now;
				var nowTicks = now.Ticks;

				// Find the next task to do
				DeferredAction item = null;
				lock (queue)
				{
					// If queue is empty, stop the thread
					if (queue.Count == 0)
					{
						// The thread ends as soon as the queue is empty, even while it sleeps
						// between items; Enqueue then starts a new thread.
						workerThread = null;
						break;
					}
					else
					{
						// Get the next item to work on
						for (int i = 0; i < queue.Count; i++)
						{
							if (queue[i].GetDueTime() <= nowTicks)
							{
								item = queue[i];
								queue.RemoveAt(i);
								break;
							}
						}
					}
				}

				// Perfom the action or go to sleep if there's nothing to do
				if (item != null)
				{
					try
					{
						// Runs outside the lock, so Enqueue can be called while the action is
						// running, including by the action itself.
						item.Execute();
					}
					catch (Exception x)
					{
						BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.pe(-1305854002), ResourceStrings.pe(-1305855600), ResourceStrings.pe(-1305855635) + x.Message + ResourceStrings.pe(-1305855617) + x.StackTrace);
					}
				}
				else
					Thread.Sleep(125);
			}
		}
		catch (Exception x)
		{
			BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.pe(-1305854002), ResourceStrings.pe(-1305855600), ResourceStrings.pe(-1305855635) + x.Message + ResourceStrings.pe(-1305855617) + x.StackTrace);
		}
	}

	/// <summary>
	/// Queue an element to the processor
	/// </summary>
	/// <param name="Element">Work item to be queued</param>
	public void Enqueue(DeferredAction Element)
	{
		lock (queue)
		{
			// Enqueue the item, and start the thread if it's already not running
			queue.Add(Element);
			// Checked under the same lock the worker uses to test for an empty queue, so a new
			// item can never be left with no thread to run it.
			if (workerThread == null || !workerThread.IsAlive)
			{
				workerThread = new Thread(this.WorkerFunction);
				// Background thread, so pending actions are dropped when the process exits.
				workerThread.IsBackground = true;
				workerThread.Start();
			}
		}
	}
}
