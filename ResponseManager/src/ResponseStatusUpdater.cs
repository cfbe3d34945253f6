/*
 * Every 60 seconds, sets responses in the event processor's default group that are older than the
 * configured expiry time to a configured status. Start registers a wait with a 60-second timeout
 * on the host's background worker. Each timeout runs OnTimer, which does the check and registers
 * the next wait. Stop signals the event, so the next callback sees no timeout and returns without
 * registering again, which ends the cycle.
 */
using System;
using System.Threading;

using BosMon;
using BosMon.Log;
using BosMon.Exceptions;
using BosMon.UserManagement;
using BosMon.Utils;

using ResponseManager;

sealed class ResponseStatusUpdater
{
	IResponseEventProcessor eventProcessor;
	CacheSettings settings;
	bool running;
	ResponseManagementPlugin plugin = ResponseManagementPlugin.GetInstance();
	AutoResetEvent waitEvent = new AutoResetEvent(false);

	public ResponseStatusUpdater(PluginContext context, CacheSettings settings)
	{
		this.settings = settings ?? throw new BosMonArgumentNullException();
		eventProcessor = BosMon.Instance.Host.GetEventProcessor<IResponseEventProcessor>(StringTable.Get(1770922499));
	}

	public bool IsRunning()
	{
		return running;
	}

	public void Start()
	{
		if(running == false)
		{
			running = true;
			// A fresh event for each Start keeps the new wait chain from sharing a handle with an
			// earlier one.
			waitEvent = new AutoResetEvent(false);
			BosMonLog.WriteLine(LogSeverity.Trace, StringTable.Get(1770924841), StringTable.Get(1770925872), StringTable.Get(1770925901));
			BosMon.Instance.Host.GetBackgroundWorker().Wait(waitEvent, 60 * 1000, OnTimer, waitEvent);
		}
	}

	public void Stop()
	{
		if(running == true)
		{
			BosMonLog.WriteLine(LogSeverity.Trace, StringTable.Get(1770924841), StringTable.Get(1770925872), StringTable.Get(1770925905));
			running = false;
			waitEvent.Set();
		}
	}

	void OnTimer(bool timedOut, object state)
	{
		try
		{
			// A false timedOut means Stop set the event; returning here skips the re-registration,
			// so no further ticks occur.
			if(timedOut == false)
				return;

			var e = (AutoResetEvent)state;

			// Check for responses that have expired
			try
			{
				IResponseStatus status;

				if(plugin.Statuses.TryGetValue(settings.GetExpiredStatusId(), out status))
					ResetExpiredResponses(eventProcessor.DefaultGroup, settings.GetExpiryTime() * 10000L, status);
			}
			finally
			{
				// Re-registering in finally keeps the cycle alive even when the check throws; the
				// outer catch then logs the error.
				BosMon.Instance.Host.GetBackgroundWorker().Wait(e, 60 * 1000, OnTimer, e);
			}
		}
		catch(Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Warning, StringTable.Get(1770924841), StringTable.Get(1770925926), ex);
		}
	}

	void ResetExpiredResponses(IResponseGroup group, long maxAge, IResponseStatus status)
	{
		DateTime time = DateTime.UtcNow;
		long now = time.Ticks;

		foreach(IResponseAccount response in group)
		{
			// Responses already in the target status are skipped, so each expired response is
			// updated only once rather than on every tick.
			if(response.Response.Status != status && response.Response.UtcTimestamp < (now - maxAge))
				response.Update(new Response(status));
		}
	}
}
