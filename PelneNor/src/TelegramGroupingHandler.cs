/*
 * Groups POCSAG telegrams by RIC on one background worker. AddTelegram queues a telegram and
 * signals the worker, whose callback drains the queue through WorkOnTelegram and re-arms its own
 * wait. Telegrams matching no start or stop RIC are held, and a stop-RIC telegram merges its flags
 * and message into each held one before all are raised through TelegramEvent. With start RICs set,
 * only telegrams after a start hit are held. Held telegrams go out ungrouped once the timeout from
 * the first held one passes. Queued telegrams are drained only after Start has armed the wait.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using PelneNor.TelegramGrouping;

internal sealed class TelegramGroupingHandler : ITelegramGroupingHandler
{
	/// <summary>
	/// The state is WAITING_FOR_ALARM_START_RIC until a start RIC hits, then
	/// ALL_GROUPING_RICS_RECEIVED until a stop RIC or a timeout resets it.
	/// </summary>
	private enum GroupState
	{
		WAITING_FOR_ALARM_START_RIC,
		ALL_GROUPING_RICS_RECEIVED,
		ALARM_STOP
	}

	private bool running;

	private WaveDemodController appConfig = WaveDemodController.GetInstance();

	/// <summary>
	/// Filled by AddTelegram from any thread and drained only by the worker callback.
	/// </summary>
	private readonly ConcurrentQueue<PocsagTelegram> toProcess = new ConcurrentQueue<PocsagTelegram>();

	/// <summary>
	/// Signalled by AddTelegram and Stop to end the pending worker wait early.
	/// </summary>
	private AutoResetEvent workerWakeup = new AutoResetEvent(initialState: false);

	/// <summary>
	/// Set by the callback once it sees terminating, which is the signal Stop waits for.
	/// </summary>
	private AutoResetEvent workerCompletion = new AutoResetEvent(initialState: false);

	private readonly BackgroundWorker worker;

	private TelegramGroupingConfiguration config;

	private string[] startRics;

	private string[] stopRics;

	private bool invertedProcessMode;

	private bool useField2;

	private TelegramGroupingConfiguration.APPEND_MODE appendMode;

	private bool terminating;

	private List<PocsagTelegram> delayedTelegrams = new List<PocsagTelegram>();

	private GroupState state;

	/// <summary>
	/// Absolute deadline in Clock ticks, set when the first telegram is held, with 10000 ticks per
	/// millisecond as used here.
	/// </summary>
	private long delayedTelegramsTimeoutInTicks;

	private int delayedTelegramsTimeoutInMs;

	public event TelegramEventHandler TelegramEvent = delegate
	{
	};

	public string[] StartRics => startRics;

	public string[] StopRics => stopRics;

	/// <summary>
	/// This constructor defers reading the RICs, timeout and append mode to Start, so each start
	/// uses the current configuration.
	/// </summary>
	public TelegramGroupingHandler(TelegramGroupingConfiguration config, bool useField2)
	{
		this.config = config;
		this.useField2 = useField2;
	}

	public TelegramGroupingHandler(string[] startRics, string[] stopRics, bool doNotMessageFirst, bool useField2, TelegramGroupingConfiguration.APPEND_MODE appendMode, int timeoutInMs)
	{
		if (stopRics == null || stopRics.Length == 0)
		{
			throw new BosMonArgumentException("Stop ric(s) missing!");
		}
		if (timeoutInMs < 0)
		{
			throw new BosMonArgumentException("The timeout must be at leas 0 ms!");
		}
		// An empty start list is treated as no start RICs, which disables start-based grouping.
		if (startRics != null && startRics.Length == 0)
		{
			startRics = null;
		}
		this.stopRics = stopRics;
		this.startRics = startRics;
		invertedProcessMode = doNotMessageFirst;
		this.useField2 = useField2;
		delayedTelegramsTimeoutInMs = timeoutInMs;
		this.appendMode = appendMode;
	}

	internal TelegramGroupingHandler(string[] startRics, string[] stopRics, bool doNotMessageFirst, bool useField2, TelegramGroupingConfiguration.APPEND_MODE appendMode, int timeoutInMs, BackgroundWorker worker)
		: this(startRics, stopRics, doNotMessageFirst, useField2, appendMode, timeoutInMs)
	{
		this.worker = worker;
	}

	private BackgroundWorker GetWorker()
	{
		// An injected worker takes precedence over the controller's shared one.
		return worker ?? appConfig.GetWorker();
	}

	public void Start()
	{
		if (running)
		{
			return;
		}
		if (config != null)
		{
			stopRics = config.StopRics;
			startRics = config.StartRics;
			delayedTelegramsTimeoutInMs = config.Timeout;
			appendMode = config.AppendMode;
			if (stopRics == null || stopRics.Length == 0)
			{
				throw new BosMonArgumentException("Stop ric(s) missing!");
			}
			if (startRics != null && startRics.Length == 0)
			{
				startRics = null;
			}
			if (delayedTelegramsTimeoutInMs < 0)
			{
				throw new BosMonArgumentException("The timeout must be at leas 0 ms!");
			}
		}
		running = true;
		terminating = false;
		// Clearing the event keeps a completion signal left from an earlier Stop from satisfying
		// the next Stop's wait early.
		workerCompletion.Reset();
		state = GroupState.WAITING_FOR_ALARM_START_RIC;
		delayedTelegrams.Clear();
		// The wait is infinite (-1) because nothing is held yet, so no timeout is needed.
		GetWorker().Wait(workerWakeup, -1, WorkerCallback, this);
	}

	public void Stop()
	{
		if (running)
		{
			terminating = true;
			workerWakeup.Set();
			// After 10 s it logs a warning but still marks the handler stopped.
			if (!workerCompletion.WaitOne(10000))
			{
				BosMonLog.WriteLine(LogSeverity.WARNING, "TelegramGroupingHandler", "Stop", "Failed to wait for the worker thread to complete! Timeout was " + 10000 + "ms");
			}
			running = false;
		}
	}

	private bool CheckTelegram(PocsagTelegram tg, string[] rics)
	{
		return CheckTelegram(tg.Address, tg.Func, rics);
	}

	/// <summary>
	/// A 7-character entry matches the address alone. An 8-character entry also needs its last
	/// character to equal field2; for example, "1234567A" hits address "1234567" only when Func is
	/// "A". Entries of other lengths never match, and a null list matches nothing.
	/// </summary>
	private bool CheckTelegram(string address, string field2, string[] rics)
	{
		if (rics != null)
		{
			foreach (string text in rics)
			{
				if (text.Length == 7 && text == address)
				{
					return true;
				}
				if (text.Length == 8 && text.Substring(0, 7) == address && text.Substring(7, 1) == field2)
				{
					return true;
				}
			}
		}
		return false;
	}

	private bool IsStartTelegram(PocsagTelegram tg)
	{
		return CheckTelegram(tg, startRics);
	}

	private bool IsEndTelegram(PocsagTelegram tg)
	{
		return CheckTelegram(tg, stopRics);
	}

	private string AppendMessages(string start, string stop)
	{
		// ALARM_STOP puts the held message first and STOP_ALARM puts the stop message first.
		// START_ALARM_STOP replaces the held message with the stop message, and any other mode
		// throws.
		switch (appendMode)
		{
		case TelegramGroupingConfiguration.APPEND_MODE.ALARM_STOP:
			return start + stop;
		case TelegramGroupingConfiguration.APPEND_MODE.STOP_ALARM:
			return stop + start;
		case TelegramGroupingConfiguration.APPEND_MODE.START_ALARM_STOP:
			return stop;
		default:
			throw new BosMonInternalException();
		}
	}

	private void WorkerCallback(bool result, object WaitObject)
	{
		// Returning without re-arming the wait ends the callback chain.
		if (terminating)
		{
			workerCompletion.Set();
			return;
		}
		try
		{
			// Timed-out telegrams are released before new ones are processed, so a new telegram
			// cannot join a group whose deadline has already passed.
			if (delayedTelegrams.Count > 0 && Clock.ElapsedTicks() >= delayedTelegramsTimeoutInTicks)
			{
				ReleaseUngroupedPendingTelegrams();
			}
			while (toProcess.TryDequeue(out var result2))
			{
				PocsagTelegram processed = result2;
				WorkOnTelegram(processed);
			}
		}
		finally
		{
			// The wait is re-armed even if processing throws. While telegrams are held, it is
			// bounded by the time left to the deadline; otherwise it is infinite.
			GetWorker().Wait(workerWakeup, (delayedTelegrams.Count > 0) ? DeltaTimeToMs() : (-1), WorkerCallback, this);
		}
	}

	private int DeltaTimeToMs()
	{
		// Remaining ticks divided by 10000 give milliseconds, clamped to 1..timeout. With
		// 2,500,000 ticks left and a 1000 ms timeout this yields 250. A passed deadline yields 1,
		// so the next callback releases at once.
		long value = (delayedTelegramsTimeoutInTicks - Clock.ElapsedTicks()) / 10000;
		return (int)Math.Max(1L, Math.Min(value, delayedTelegramsTimeoutInMs));
	}

	private void ReleaseUngroupedPendingTelegrams()
	{
		foreach (PocsagTelegram delayedTelegram in delayedTelegrams)
		{
			BosMonLog.WriteLine(LogSeverity.DEBUG, "TelegramGroupingHandler", "ReleaseUngroupedPendingTelegrams", delayedTelegram.SourceId + ": Grouping timeout reached - passing on pending telegram " + delayedTelegram.Address + "!");
			TelegramEvent(this, new TelegramEventArgs(delayedTelegram));
		}
		delayedTelegrams.Clear();
		// With start RICs set, later telegrams pass straight through again until the next start
		// hit.
		state = GroupState.WAITING_FOR_ALARM_START_RIC;
	}

	/// <summary>
	/// If the source flags lack bit 0x100000, the target has that bit cleared. If they have
	/// 0x200000, the target gets 0x200000 set and 0x100000 cleared. Otherwise the target is
	/// unchanged.
	/// </summary>
	private void TransferFlags(PocsagTelegram tgTo, uint from)
	{
		uint set = 0u;
		uint clear = 0u;
		if ((from & 0x100000) == 0L)
		{
			clear |= 0x100000u;
		}
		if ((from & 0x200000L) == 2097152)
		{
			clear |= 0x100000u;
			set |= 0x200000u;
		}
		tgTo.ClearFlag(clear);
		tgTo.SetFlag(set);
	}

	private void WorkOnTelegram(PocsagTelegram tgNow)
	{
		// The start check precedes the stop check, so a RIC in both lists counts as a start.
		if (startRics != null && IsStartTelegram(tgNow))
		{
			BosMonLog.WriteLine(LogSeverity.DEBUG, "TelegramGroupingHandler", "WorkOnTelegram", tgNow.SourceId + ": Start RIC hit! (" + tgNow.Address + ")");
			foreach (PocsagTelegram delayedTelegram in delayedTelegrams)
			{
				BosMonLog.WriteLine(LogSeverity.DEBUG, "TelegramGroupingHandler", "WorkOnTelegram", tgNow.SourceId + ": Passing on collected telegram " + tgNow.Address + " [" + delayedTelegram.SourceId + "] [" + delayedTelegram.Message);
				TelegramEvent(this, new TelegramEventArgs(delayedTelegram));
			}
			delayedTelegrams.Clear();
			// Held telegrams are raised unmodified, since a start opens a new group.
			state = GroupState.ALL_GROUPING_RICS_RECEIVED;
			// When invertedProcessMode is set, the start or stop telegram itself is not raised.
			if (!invertedProcessMode)
			{
				TelegramEvent(this, new TelegramEventArgs(tgNow));
			}
			return;
		}
		if (IsEndTelegram(tgNow))
		{
			BosMonLog.WriteLine(LogSeverity.DEBUG, "TelegramGroupingHandler", "WorkOnTelegram", tgNow.SourceId + ": Stop RIC hit! (" + tgNow.Address + ") - applying " + delayedTelegrams.Count + " telegram(s)!");
			foreach (PocsagTelegram delayedTelegram2 in delayedTelegrams)
			{
				// Each held telegram takes the stop telegram's flags and the combined message
				// before it is raised.
				TransferFlags(delayedTelegram2, tgNow.Flags);
				delayedTelegram2.Message = AppendMessages(delayedTelegram2.Message, tgNow.Message);
				BosMonLog.WriteLine(LogSeverity.DEBUG, "TelegramGroupingHandler", "WorkOnTelegram", tgNow.SourceId + ": Applying telegram " + tgNow.Address + " [" + delayedTelegram2.SourceId + "] [" + delayedTelegram2.Message);
				TelegramEvent(this, new TelegramEventArgs(delayedTelegram2));
			}
			delayedTelegrams.Clear();
			state = GroupState.WAITING_FOR_ALARM_START_RIC;
			if (!invertedProcessMode)
			{
				TelegramEvent(this, new TelegramEventArgs(tgNow));
			}
			return;
		}
		// With start RICs set, telegrams outside a started group are raised at once instead of
		// being held.
		if (startRics != null && state != GroupState.ALL_GROUPING_RICS_RECEIVED)
		{
			TelegramEvent(this, new TelegramEventArgs(tgNow));
			return;
		}
		// Without useField2, telegrams carrying text are raised directly, and only empty-message
		// ones are held.
		if (!useField2 && !string.IsNullOrEmpty(tgNow.Message))
		{
			BosMonLog.WriteLine(LogSeverity.DEBUG, "TelegramGroupingHandler", "WorkOnTelegram", "Postponing message from [" + tgNow.Address + "]  (size: " + tgNow.Message.Length + ")  (Msg: " + tgNow.Message + ")");
			TelegramEvent(this, new TelegramEventArgs(tgNow));
			return;
		}
		BosMonLog.WriteLine(LogSeverity.DEBUG, "TelegramGroupingHandler", "WorkOnTelegram", tgNow.SourceId + ": Enqueing telegram " + tgNow.Address + " for grouping!");
		// The first held telegram fixes the deadline, and later ones do not extend it; a 5000 ms
		// timeout adds 50,000,000 ticks.
		if (delayedTelegrams.Count == 0)
		{
			delayedTelegramsTimeoutInTicks = Clock.ElapsedTicks() + delayedTelegramsTimeoutInMs * 10000L;
		}
		delayedTelegrams.Add(tgNow);
	}

	public void AddTelegram(PocsagTelegram tg)
	{
		// The telegram is enqueued before the event is set, so the woken callback finds it.
		// Several sets collapse into one wake-up, and the callback drains the whole queue.
		toProcess.Enqueue(tg);
		workerWakeup.Set();
	}
}
