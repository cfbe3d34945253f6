/*
 * Keeps a fixed table of fifteen descriptions at keys 1 to 15. The constructor creates them all up
 * front, named by their hex digit ("1".."9", "A".."F"), and subscribes each one to the store's
 * OnModified. Entries are never added or removed afterwards: SetAt and Remove change the existing
 * object in place through ReplaceBy or Clear. Get hides cleared slots by returning null.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

sealed class FmsBosStore : DescriptionStoreBase<FmsBosDescription>
{
	private static readonly int MAXIMUM_FMS_STATUS = 16;

	private readonly StoreContext parent;

	public FmsBosStore(StoreContext parent)
	{
		if (parent == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.parent = parent;

		// i runs from 1 to 15, so key 0 is never created; this matches the index > 0 checks in Get
		// and Remove and the index < 1 check in SetAt.
		for (uint i = 1; i < FmsBosStore.MAXIMUM_FMS_STATUS; i++)
		{
			if (i <= 9)
			{
				this.uniqueDescriptions.Add(i, new FmsBosDescription(((char)(i + '0')).ToString()));
			}
			else
			{
				// For 10 to 15, i - 0xa + 'A' gives 'A' to 'F'; for example, 12 gives 'C'.
				this.uniqueDescriptions.Add(i, new FmsBosDescription(((char)((i - 0xa) + 'A')).ToString()));
			}

			this.uniqueDescriptions[i].OnModified += this.OnModified;
		}
	}

	public override uint ParseKey(string fmsBos)
	{
		if (String.IsNullOrEmpty(fmsBos))
		{
			throw new BosMonArgumentNullException();
		}

		try
		{
			// Only the first character is read as a hex digit, so "C5" gives 12 and "0" gives 0,
			// which SetAt then rejects. A non-hex first character such as "G" raises
			// FormatException, which is wrapped below.
			return Convert.ToUInt32(fmsBos[0].ToString(), 16);
		}
		catch (Exception ex)
		{
			if ((ex is ArgumentException) || (ex is FormatException) || (ex is OverflowException))
			{
				throw new BosMonFormatException(StringTable.fx(-709831090), ex);
			}
			else
			{
				throw;
			}
		}
	}

	public override FmsBosDescription Get(uint index)
	{
		if ((index > 0) && (index < FmsBosStore.MAXIMUM_FMS_STATUS))
		{
			// Get returns null both for an index out of range and for a slot that has been
			// cleared.
			if (!this.uniqueDescriptions[index].IsEmpty())
			{
				return this.uniqueDescriptions[index];
			}
		}

		return null;
	}

	public void SetAt(uint index, FmsBosDescription description)
	{
		if ((index >= FmsBosStore.MAXIMUM_FMS_STATUS) || (index < 1))
		{
			throw new BosMonArgumentException();
		}

		if (description == null)
		{
			// The default name is the hex digit of the index, e.g. 12 gives "C".
			description = new FmsBosDescription(index.ToString("X"));
		}

		this.uniqueDescriptions[index].ReplaceBy(description);
	}

	public override void Set(FmsBosDescription description)
	{
		if (description == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.SetAt(this.ParseKey(description), description);
	}

	public override void Add6(FmsBosDescription description)
	{
		this.Set(description);
	}

	public override void Remove(uint index)
	{
		if ((index > 0) && (index < FmsBosStore.MAXIMUM_FMS_STATUS))
		{
			this.uniqueDescriptions[index].Clear();
		}
	}
}
