/*
 * Static helpers that format tick counts as local date-time or minute:second strings, run async
 * work with its errors logged, and keep a bounded group history with the most recent entries
 * first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;
using TetraInput.Models;

namespace TetraInput.Utils;

public static class Misc
{
	public static string UtcTicksToLocalTimeString(long ticks)
	{
		// The ticks are read as UTC and then converted to the machine's local time zone before
		// formatting.
		DateTime utc = new DateTime(ticks, DateTimeKind.Utc).ToLocalTime();
		return utc.ToString("dd.MM.yyyy HH:mm:ss");
	}

	public static string TicksToDurationString(long ticks)
	{
		// Negative input clamps to zero, and minutes are not capped at 60, so 90 minutes 5 seconds
		// gives "90:05".
		TimeSpan timeSpan = TimeSpan.FromTicks(Math.Max(0L, ticks));
		return $"{(int)timeSpan.TotalMinutes}:{timeSpan.Seconds:00}";
	}

	/// <summary>
	/// Cancellation is swallowed silently, and any other exception is logged instead of being
	/// rethrown.
	/// </summary>
	internal static async Task RunLoggedAsync(string operationName, Func<Task> action)
	{
		try
		{
			await action().ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			BosMonLog.WriteException(LogSeverity.Error, "Misc:RunCatched", operationName, exception);
		}
	}

	/// <summary>
	/// Entries match when both Gssi and Mode are equal, and a null history counts as empty.
	/// Example: history [A,B,C] plus [B] with max 3 gives [B,A,C].
	/// </summary>
	public static GssiAndMode[] AddToGroupsHistory(GssiAndMode[] groups, GssiAndMode[] addGroups, int max)
	{
		if (addGroups == null)
		{
			throw new BosMonArgumentNullException("addGroups");
		}
		if (max < 1)
		{
			throw new BosMonArgumentException($"{max} is too short max value");
		}
		List<GssiAndMode> list = new List<GssiAndMode>(groups ?? new GssiAndMode[0]);
		GssiAndMode[] array = addGroups;
		for (int i = 0; i < array.Length; i++)
		{
			GssiAndMode group = array[i];
			list.RemoveAll((GssiAndMode item) => item.Gssi == group.Gssi && item.Mode == group.Mode);
		}
		list.InsertRange(0, addGroups);
		while (list.Count > max)
		{
			list.RemoveAt(list.Count - 1);
		}
		return list.ToArray();
	}
}
