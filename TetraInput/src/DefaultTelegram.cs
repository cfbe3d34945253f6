/*
 * Implements ITelegram with fixed empty answers: Flags 0, an empty Address, a null Tag and null
 * Extensions, and Type 0. Every setter, SourceId and every method throw NotSupportedException.
 */
using System;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;

internal sealed class DefaultTelegram : ITelegram, ICloneable, IBosMonSerializable
{
	public long Timestamp
	{
		// Computed from the local clock on each read, so two reads give different ticks and the
		// value is never fixed at construction.
		get
		{
			return DateTime.Now.Ticks;
		}
	}

	public uint Flags
	{
		get
		{
			return 0U;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public string Address
	{
		get
		{
			return string.Empty;
		}
	}

	public int SourceId
	{
		// The only getter that throws, so code that reads SourceId from every telegram fails on
		// this one.
		get
		{
			throw new NotSupportedException();
		}
	}

	public object Tag
	{
		get
		{
			return null;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public int Type
	{
		get
		{
			return 0;
		}
	}

	public ITelegramExtensionsCollection Extensions
	{
		get
		{
			return null;
		}
	}

	public void ClearFlag(uint flag)
	{
		throw new NotSupportedException();
	}

	public object Clone()
	{
		throw new NotSupportedException();
	}

	public string GetFormattedValue()
	{
		throw new NotSupportedException();
	}

	public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
	{
		throw new NotSupportedException();
	}

	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
	{
		throw new NotSupportedException();
	}

	public bool IsFlagSet(uint flag)
	{
		throw new NotSupportedException();
	}

	public void SetFlag(uint flag)
	{
		throw new NotSupportedException();
	}
}
