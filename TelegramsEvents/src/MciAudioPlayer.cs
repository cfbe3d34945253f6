/*
 * Plays an alarm sound file through the Windows MCI string interface, addressing the open device
 * by a GUID alias unique to this player. The constructor fixes the file path, with variables
 * replaced, and schedules the start time. Start opens the file, reads its length and plays from 0
 * to that length. IsFailed stops the base state once the play position reaches that length. Every
 * public method that sends MCI commands first re-invokes itself on the thread owning
 * MessageActionProvider's sync control, and Dispose stops and closes the device.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;
using System.Text;
using System.Runtime.InteropServices;

internal sealed class MciAudioPlayer : RecorderBase, IDisposable
{
	/// <summary>
	/// DateTime ticks are 100 ns, so one millisecond is 10,000 ticks.
	/// </summary>
	private const long TICKSPERMILLISECOND = 10 * 1000;
	private ActionSettingsModel settings;
	private int duration;
	private string alias;
	private string files;
	private bool played;
	private bool disposed;
	private bool repeat;

	public MciAudioPlayer(int a, ITelegram t, IVariablesCollection var, ActionSettingsModel p)
	{
		sequence = a;
		settings = p;
		files = var.ReplaceVariables(p.GetFile());

		repeat = p.GetRepeat();

		alias = Guid.NewGuid().ToString();
		// Start time is now plus the configured delay; for example, a delay of 500 ms adds
		// 5,000,000 ticks.
		SetNextDueTicks((p.GetDelay() * TICKSPERMILLISECOND) + DateTime.Now.Ticks);
	}
		
	[DllImport("winmm.dll", EntryPoint = "mciSendString")]
	private static extern int mciSendString(string lpstrCommand,
										  StringBuilder lpstrReturnString,
										  int uReturnLength, IntPtr hwndCallback);



	[DllImport("winmm.dll", EntryPoint = "mciGetErrorString")]
	private static extern int mciGetErrorString(int fwError,
										  StringBuilder lpszErrorText,
										  int cchErrorText);

	[DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto, SetLastError = true)]
	private static extern int GetShortPathName(string path, StringBuilder shortPath, int shortPathLength);

	/// <summary>
	/// Each failing MCI call is logged here with its command text and decoded error. The nonzero
	/// code is still returned so the caller can throw.
	/// </summary>
	private int Command(string cmd, StringBuilder sb, int size, IntPtr i)
	{
		int ret = mciSendString(cmd, sb, size, i);
		if (ret != 0)
		{
			BosMonLog.WriteLine(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844662300), StringResolver.GetString(-1844662384) + cmd + StringResolver.GetString(-1844662349) + MciErrorString(ret));
		}
		return ret;
	}

	public bool GetRepeat()
	{ 
		return repeat;
	}
	
	public void SetRepeat(bool l)
	{
		repeat = l;
	}

	public string GetFilePath()
	{
		return files;
	}
	
	public int GetDuration()
	{
		return duration;
	}

	public override bool IsFailed()
	{
		// Both position and duration come from MCI queries. When the position reaches the duration
		// captured in MCIInit, the base state is stopped before base.IsFailed is read again.
		if (!base.IsFailed() && played && GetLength() >= duration)
		{
			base.Stop();
		}
		return base.IsFailed();
	}

	public int GetLength()
	{
		// Invoke runs this method again on the control's thread and returns its result boxed,
		// hence the cast.
		if (MessageActionProvider.GetSyncControl().InvokeRequired)
		{
			return (int)MessageActionProvider.GetSyncControl().Invoke(new IntCallback(GetLength));
		}

		// Before the device is opened, or after it is closed, the position is reported as 0
		// without any MCI call.
		if (played)
		{
			StringBuilder sb = new StringBuilder(261);

			string cmd = StringResolver.GetString(-1844662359) + alias + StringResolver.GetString(-1844662693);
			int ret = Command(cmd, sb, sb.Capacity, IntPtr.Zero);

			if (ret != 0)
			{
				throw new BosMonIOException(StringResolver.GetString(-1844662709) + MciErrorString(ret));
			}

			// Int32.Parse throws FormatException if MCI returns text that is not a number.
			return Int32.Parse(sb.ToString());
		}

		return 0;
	}

	public override void Start()
	{
		if (MessageActionProvider.GetSyncControl().InvokeRequired)
		{
			MessageActionProvider.GetSyncControl().Invoke(new VoidCallback(Start));
			return;
		}

		if (!IsRunning())
		{
			base.Start();
			try
			{
				MCIInit();
				MCIPlay(0, GetDuration());
			}
			catch (Exception e)
			{
				// If the open succeeded, Stop also sends the MCI stop command; otherwise only the
				// base state is reset. The device stays open until Dispose closes it.
				if (played) Stop(); else base.Stop();
				throw e;
			}
		}
	}

	public override void Stop()
	{
		if (MessageActionProvider.GetSyncControl().InvokeRequired)
		{
			MessageActionProvider.GetSyncControl().Invoke(new VoidCallback(Stop));
			return;
		}

		// Stopping is skipped when not running or when IsFailed reports failure.
		if (IsRunning() && !IsFailed())
		{
			base.Stop();
			string cmd = StringResolver.GetString(-1844662686) + alias;
			int ret = Command(cmd, null, 0, IntPtr.Zero);

			if (ret != 0)
			{
				throw new BosMonIOException(StringResolver.GetString(-1844662762) + MciErrorString(ret));
			}
		}
	}

	public override string ToString()
	{
		return files;
	}

	private int MCIDur()
	{
		StringBuilder sb = new StringBuilder(261);

		string cmd = StringResolver.GetString(-1844662359) + alias + StringResolver.GetString(-1844662736);
		int ret = Command(cmd, sb, sb.Capacity, IntPtr.Zero);

		if (ret != 0)
		{
			throw new BosMonIOException(StringResolver.GetString(-1844662750) + MciErrorString(ret));
		}

		return Int32.Parse(sb.ToString());
	}

	private void MCIInit()
	{
		if (!played)
		{
			int ret;
			StringBuilder sb = new StringBuilder(261);

			// GetShortPathName returns 0 on failure. SetLastError on the import lets
			// Marshal.GetLastWin32Error put the Windows error code in the exception text.
			if (GetShortPathName(files, sb, sb.Capacity) == 0)
			{
				string msg = StringResolver.GetString(-1844662533) + files + StringResolver.GetString(-1844662653);
				msg += Marshal.GetLastWin32Error().ToString();
				throw new BosMonIOException(msg);
			}

			string cmd = StringResolver.GetString(-1844662614) + sb.ToString() + StringResolver.GetString(-1844662946) + alias;
			if ((ret = Command(cmd, null, 0, IntPtr.Zero)) != 0)
			{
				throw new BosMonIOException(StringResolver.GetString(-1844662975) + MciErrorString(ret));
			}
			// Set right after the open succeeds, so MCIClose in the catch below really closes the
			// device if reading the duration fails.
			played = true;

			try
			{
				duration = MCIDur();
			}
			catch (Exception e)
			{
				MCIClose();
				throw e;
			}
		}
	}

	private void MCIClose()
	{
		if (played)
		{
			string cmd = StringResolver.GetString(-1844663017) + alias;
			int ret = Command(cmd, null, 0, IntPtr.Zero);

			if (ret != 0)
			{
				throw new BosMonIOException(StringResolver.GetString(-1844663030) + MciErrorString(ret));
			}

			// Cleared only after a successful close; a failed close throws and leaves played set.
			played = false;
		}
	}

	private void MCIPlay(int start, int length)
	{
		// Plays from start for length units; Start passes 0 and the full length reported by
		// MCIDur.
		string cmd = StringResolver.GetString(-1844663005) + alias + StringResolver.GetString(-1844662825) + start.ToString() + StringResolver.GetString(-1844662838) + length.ToString();
		int ret = Command(cmd, null, 0, IntPtr.Zero);

		if (ret != 0)
		{
			throw new BosMonIOException(StringResolver.GetString(-1844662785) + MciErrorString(ret));
		}
	}

	private string MciErrorString(int errorCode)
	{
		StringBuilder sb = new StringBuilder(255);

		// A zero return means MCI has no text for the code, so the numeric code is shown instead.
		if (mciGetErrorString(errorCode, sb, sb.Capacity) == 0)
		{
			return StringResolver.GetString(-1844662887) + errorCode.ToString();
		}
		else
			return sb.ToString();
	}

	public void Dispose()
	{
		if (MessageActionProvider.GetSyncControl().InvokeRequired)
		{
			MessageActionProvider.GetSyncControl().Invoke(new VoidCallback(Dispose));
			return;
		}
		
		// The flag is set before stopping and closing, so any later call does nothing. Errors from
		// each step are logged rather than rethrown, so the close is still attempted if the stop
		// fails.
		if (!disposed)
		{
			disposed = true;
			try
			{
				Stop();
			}
			catch (Exception e)
			{
				BosMonLog.WriteLine(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844662905), StringResolver.GetString(-1844662857) + e.Message);
			}

			try
			{
				MCIClose();
			}
			catch (Exception e)
			{
				BosMonLog.WriteLine(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844662905), StringResolver.GetString(-1844662879) + e.Message);
			}

			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Delegates that let Control.Invoke call GetLength, Start, Stop and Dispose.
	/// </summary>
	private delegate int IntCallback();

	private delegate void VoidCallback();
}
