using System;
using System.Linq;
using System.Threading;

using BosMon.Log;

using ResponseManager;

/// <summary>
/// Deletion of multiple statuses (preferences page): while enabled, once a minute each response that has the chosen
/// status and is older than the chosen time is set back to status 0 (no response).
/// </summary>
internal sealed class StatusMultipleTimer
{
	private readonly PluginContext context;
	private Timer timer;

	public StatusMultipleTimer(PluginContext context)
	{
		this.context = context;
	}

	public void Enable()
	{
		if (timer == null)
			timer = new Timer(state => Tick(), null, 60 * 1000, 60 * 1000);
	}

	public void Disable()
	{
		timer?.Dispose();
		timer = null;
	}

	internal void Tick()
	{
		try
		{
			IAvailableResponseStatuses statuses = ResponseManagementPlugin.GetInstance().Statuses;
			IResponseStatus status = statuses.Where(s => s.StatusType != RESPONSE_STATUS_TYPE.Unknown && s.StatusType != RESPONSE_STATUS_TYPE.Ignore)
				.ElementAtOrDefault(context.Settings.StatusMultipleHiStatus);
			long oldest = DateTime.UtcNow.Ticks - context.Settings.ImplosionLimitMilliseconds * 10000L;
			foreach (IResponseAccount account in context.GetAccountManager().DefaultGroup.ToArray())
			{
				if (status != null && account.Response.Status == status && account.Response.UtcTimestamp < oldest)
					account.Update(new Response(statuses[0]));
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Warning, StringTable.Get(1770924841), GetType().Name, ex);
		}
	}
}
