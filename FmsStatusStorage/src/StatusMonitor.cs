using System;
using System.Threading;
using BosMon.Utils;
using BosMon.Log;
using FmsStatusStorage;
using FmsStatusStorage.Core;
using FmsStatusStorage.Events;

internal sealed class StatusMonitor
{
	private Thread _testThread;

	private object _syncObject = new object();

	private bool _testThreadRunning;

	private AutoResetEvent _wakeupEvent = new AutoResetEvent(initialState: false);

	private ConfigurationSettings _config;

	private StatusStorageCoordinator _cache;

	private IFmsStatusEventProcessor _noResponseTest;

	public StatusMonitor(StatusStorageCoordinator cache)
	{
		_cache = cache;
		_config = cache.GetConfiguration();
		_noResponseTest = cache.GetFmsStatusProcessor();
	}

	private void TestThreadMethod()
	{
		try
		{
			while (_testThreadRunning)
			{
				ExecuteTest();
				// Waits at most the minimum refresh interval; Wake or Stop sets the event so the
				// loop rechecks _testThreadRunning at once.
				_wakeupEvent.WaitOne(_config.GetMinRefreshInterval(), false);
			}
		}
		catch (Exception ex)
		{
			// Any exception ends the loop for good, so IsRunning returns false afterwards.
			BosMonLog.WriteLine(LogSeverity.crit, StringResolver.Resolve(579937733), StringResolver.Resolve(579936659), StringResolver.Resolve(579937682) + ex.Message + StringResolver.Resolve(579939064) + ex.StackTrace);
		}
	}

	public static void ApplyTimeouts(IFmsStatus[] fmsStatuses, ConfigurationSettings config)
	{
		FmsStatus fmsStatus = null;
		long now = DateTime.Now.Ticks;
		// Example: a refresh interval of 60000 ms gives a cutoff of now minus 600,000,000 ticks,
		// one minute ago.
		long cutoff = now - config.GetRefreshInterval() * TimeSpan.TicksPerMillisecond;
		uint flags = FmsStatusItem.FLAG_IS_AUTO_GENERATED;
		for (int i = 0; i < fmsStatuses.Length; i++)
		{
			// Each element must be an FmsStatus or the cast throws.
			fmsStatus = (FmsStatus)fmsStatuses[i];
			// A null ignored-code list exempts no code.
			if (fmsStatus.Status1.Status != (byte)config.GetPrimaryLevel() && fmsStatus.Status1.Timestamp < cutoff && (config.GetIgnoredCodes() == null || Array.IndexOf(config.GetIgnoredCodes(), fmsStatus.Status1.Status) < 0))
			{
				fmsStatus.Append(new FmsStatusItem(now, (byte)config.GetPrimaryLevel(), FmsStatusItem.INFO_DIRECTION_FROM_VEHICLE, flags, null));
			}
			// The second slot uses the secondary level and the muted-code list, and its item is
			// marked as going to the vehicle.
			if (fmsStatus.Status2.Status != (byte)config.GetSecondaryLevel() && fmsStatus.Status2.Timestamp < cutoff && (config.GetMutedCodes() == null || Array.IndexOf(config.GetMutedCodes(), fmsStatus.Status2.Status) < 0))
			{
				fmsStatus.Append(new FmsStatusItem(now, (byte)config.GetSecondaryLevel(), FmsStatusItem.INFO_DIRECTION_TO_VEHICLE, flags, null));
			}
		}
	}

	private void ExecuteTest()
	{
		IFmsStatus[] all = _cache.GetStatusRecorder().GetAllStatuses();
		DateTime @new = DateTime.Now;
		long cutoff = @new.Ticks - _config.GetRefreshInterval() * TimeSpan.TicksPerMillisecond;
		uint flags = FmsStatusItem.FLAG_IS_AUTO_GENERATED;
		for (int i = 0; i < all.Length; i++)
		{
			IFmsStatus status = all[i];
			if (status.Status1.Status != (byte)_config.GetPrimaryLevel() && status.Status1.Timestamp < cutoff && (_config.GetIgnoredCodes() == null || Array.IndexOf(_config.GetIgnoredCodes(), status.Status1.Status) < 0))
			{
				// Passes the item to the processor instead of changing the status directly.
				_noResponseTest.NewEvent(null, status.Address, new FmsStatusItem(@new.Ticks, (byte)_config.GetPrimaryLevel(), FmsStatusItem.INFO_DIRECTION_FROM_VEHICLE, flags, null));
			}
			if (status.Status2.Status != (byte)_config.GetSecondaryLevel() && status.Status2.Timestamp < cutoff && (_config.GetMutedCodes() == null || Array.IndexOf(_config.GetMutedCodes(), status.Status2.Status) < 0))
			{
				_noResponseTest.NewEvent(null, status.Address, new FmsStatusItem(@new.Ticks, (byte)_config.GetSecondaryLevel(), FmsStatusItem.INFO_DIRECTION_TO_VEHICLE, flags, null));
			}
		}
	}

	public bool IsRunning()
	{
		// The local copy keeps a concurrent Stop, which nulls the field, from causing a null
		// dereference between the check and the use.
		Thread testThread = _testThread;
		if (testThread != null)
		{
			return testThread.IsAlive;
		}
		return false;
	}

	public void Wake()
	{
		_wakeupEvent.Set();
	}

	public void Start()
	{
		lock (_syncObject)
		{
			if (_testThread != null)
			{
				Stop();
			}
			_testThreadRunning = true;
			// Clears any signal left over from an earlier Stop or Wake, which would otherwise cut
			// the first wait short.
			_wakeupEvent.Reset();
			_testThread = new Thread(TestThreadMethod);
			_testThread.IsBackground = true;
			_testThread.Start();
		}
	}

	public void Stop()
	{
		lock (_syncObject)
		{
			_testThreadRunning = false;
			_wakeupEvent.Set();
			if (_testThread != null)
			{
				// Blocks until the worker finishes its current scan and leaves the loop.
				_testThread.Join();
			}
			_testThread = null;
		}
	}
}
