/*
 * Tracks an operation's status from None through Begin and Processed to one end state: Success,
 * Fail, Timeout or Canceled. Inherited helpers stamp the begin and end times. Disconnect starts
 * the operation and SendCommand feeds it response lines. The protected Mark and Complete helpers
 * used by subclasses move it on, and each needs Begin or Processed or throws
 * BosMonIllegalStateException. Connect only returns the current status.
 */
using System;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using TetraInput.Models;

internal abstract class OperationBase : AtResponseBase, IDeviceSession, IConnectionState, IATBase
{
	public abstract string GetVersion();

	public abstract string GetName();

	public string GetDescription() => NetworkName;

	public OperationBase(bool retained = false)
	{
		SetRetained(retained);
	}

	public OperationStatus Connect()
	{
		return status;
	}

	protected void SetStatus(OperationStatus value)
	{
		status = value;
	}

	public bool IsConnected()
	{
		return retained;
	}

	protected void SetRetained(bool value)
	{
		retained = value;
	}

	public string NetworkName
	{
		get
		{
			return payload;
		}
	}

	protected void SetPayload(string value)
	{
		payload = value;
	}

	/// <summary>
	/// True only after Reset, whereas IsConnected reports the flag that was passed to the
	/// constructor.
	/// </summary>
	public bool IsActive()
	{
		return Connect() == OperationStatus.Canceled;
	}

	public OperationStatus Disconnect()
	{
		// Only a fresh operation in None can start, so any later call throws.
		if (Connect() != OperationStatus.None)
		{
			throw new BosMonIllegalStateException(StringTable.GetString2(444650139));
		}
		MarkBeginNow();
		SetStatus(OperationStatus.Begin);
		return Connect();
	}

	protected OperationStatus CompleteSuccess()
	{
		TestBeginOrProcessedState();
		MarkEndNow();
		SetStatus(OperationStatus.Success);
		return Connect();
	}

	protected OperationStatus CompleteConditionally()
	{
		TestBeginOrProcessedState();
		MarkEndNow();
		// An operation marked Processed ends as Success, while one still in Begin ends as Fail.
		if (Connect() == OperationStatus.Processed)
		{
			SetStatus(OperationStatus.Success);
		}
		else
		{
			SetStatus(OperationStatus.Fail);
		}
		return Connect();
	}

	protected OperationStatus CompleteFailure()
	{
		TestBeginOrProcessedState();
		MarkEndNow();
		SetStatus(OperationStatus.Fail);
		return Connect();
	}

	protected OperationStatus MarkProcessed()
	{
		TestBeginOrProcessedState();
		SetStatus(OperationStatus.Processed);
		return OperationStatus.Processed;
	}

	protected OperationStatus MarkNotForMe()
	{
		// Leaves the status unchanged, so the operation can still take later lines.
		TestBeginOrProcessedState();
		return OperationStatus.NotForMe;
	}

	public OperationStatus ResetSession()
	{
		TestBeginOrProcessedState();
		MarkEndNow();
		SetStatus(OperationStatus.Timeout);
		return Connect();
	}

	private void TestBeginOrProcessedState()
	{
		if (Connect() != OperationStatus.Begin && Connect() != OperationStatus.Processed)
		{
			throw new BosMonIllegalStateException(StringTable.GetString2(444650190));
		}
	}

	public void Reset()
	{
		if (Connect() != OperationStatus.None && Connect() != OperationStatus.Begin && Connect() != OperationStatus.Processed)
		{
			throw new BosMonIllegalStateException(StringTable.GetString2(444649999));
		}
		SetStatus(OperationStatus.Canceled);
	}

	public virtual OperationStatus SendCommand(string data)
	{
		// An earlier begin stamp is kept; the Mark calls below throw unless the status is already
		// Begin or Processed.
		if (UtcTimestampBegin == 0L)
		{
			MarkBeginNow();
		}
		if (AtResponseBase.IsEmpty(data))
		{
			return MarkProcessed();
		}
		SetPayload(data);
		// TryDispatch gets the success and failure completions as callbacks, and when it reports a
		// match the status they set is returned.
		if (AtResponseBase.TryDispatch(data, new Func<OperationStatus>(CompleteSuccess), new Func<OperationStatus>(CompleteFailure)))
		{
			return Connect();
		}
		return MarkNotForMe();
	}

	public override string ToString()
	{
		return GetName();
	}

	private OperationStatus status = OperationStatus.None;

	private bool retained;

	private string payload;
}
