/*
 * Stores status descriptions under a 12-bit key: the first hex status digit goes in bits 8 to 11,
 * the second in bits 4 to 7 and the direction in bits 0 to 3. Get tries the exact key first. It
 * then tries index & 0xff, which acts as a default entry for any first digit. Failing both, it
 * adds a default through SetAt with null. Keys come from ComputeKey, reached through GetKey or the
 * ParseKey that takes a description; the string ParseKey always throws.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

sealed class FmsStatusStore : DescriptionStoreBase<FmsStatusDescription>
{
	private readonly StoreContext parent;

	public FmsStatusStore(StoreContext parent)
	{
		if (parent == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.parent = parent;
	}

	public override uint GetKey(IDescription description)
	{
		FmsStatusDescription fmsStatusDescription;

		if ((description as FmsStatusDescription) != null)
		{
			fmsStatusDescription = (description as FmsStatusDescription);
			return this.ComputeKey(fmsStatusDescription.Address, (uint)fmsStatusDescription.Direction);
		}
		else
		{
			throw new BosMonArgumentException(StringTable.fx(-709830962));
		}
	}

	public override uint ParseKey(string status)
	{
		// Parsing a key from a bare status string is not supported, so this overload always
		// throws.
		throw new BosMonInternalException(StringTable.fx(-709830945));
	}

	public uint ComputeKey(string FmsSta, uint FmsDir)
	{
		uint tmp = 0;
		// A '*' first character leaves bits 8 to 11 at zero. For example, "*3" with direction 1
		// gives 0x031, while "A3" gives 0xA31, whose fallback in Get is that same 0x031.
		if (FmsSta[0] != '*')
		{
			tmp += Convert.ToUInt32(FmsSta[0].ToString(), 16) << 8;
		}
		tmp += Convert.ToUInt32(FmsSta[1].ToString(), 16) << 4;
		// Only the low four bits of the direction are kept.
		tmp += (FmsDir & 0x0f);

		return tmp;
	}

	public override uint ParseKey(FmsStatusDescription description)
	{
		// Any nonzero Direction becomes 1 here, whereas GetKey passes the raw Direction value,
		// masked to four bits.
		return this.ComputeKey(description.Address, (description.Direction == 0) ? (uint)0 : (uint)1);
	}

	public override FmsStatusDescription Get(uint index)
	{
		FmsStatusDescription description;

		// only first 12 bits needed here
		index &= 0xfff;

		// exists description for index?
		this.SynchronisieringEvent.WaitOne();
		try
		{
			if (this.uniqueDescriptions.TryGetValue(index, out description))
			{
				return description;
			}

			// exists description for a default status for this address? (lower 8 bits)
			if (this.uniqueDescriptions.TryGetValue((index & 0xff), out description))
			{
				return description;
			}
		}
		finally
		{
			this.SynchronisieringEvent.Set();
		}

		// no description found, add a new one
		this.SetAt(index, null);
		this.SynchronisieringEvent.WaitOne();
		try
		{
			// SetAt added the entry under the full index, not under the fallback key, so this read
			// finds it.
			return this.uniqueDescriptions[index];
		}
		finally
		{
			this.SynchronisieringEvent.Set();
		}
	}

	public void SetAt(uint index, FmsStatusDescription description)
	{
		// The direction is the low nibble of the key. For 0xA31 the direction is 1, and the
		// default name is built from 0xA3 (index >> 4).
		uint dir = index & 0x0f;

		FmsStatusDescription tmp = null;
		bool synchronisieringEventBlock = false;
		this.SynchronisieringEvent.WaitOne();
		synchronisieringEventBlock = true;
		try
		{
			// exists description for index?
			if (!this.uniqueDescriptions.TryGetValue(index, out tmp))
			{
				// description not null?
				if (description == null)
				{
					// create a new standard description
					description = new FmsStatusDescription(AddressFormatter.ms(index >> 4, 2), (FmsStatusDescription.DIRECTION)dir, String.Empty, String.Empty);
				}

				this.uniqueDescriptions.Add(index, description);
				description.OnModified += this.OnModified;
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;

				if (!description.IsEmpty())
				{
					this.OnDescriptionChanged(description, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add));
				}
			}
			// description already exists, replace it
			else if (description != null)
			{
				// The event is set before ReplaceBy runs on the existing entry, so the replacement
				// does not hold the dictionary lock.
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;
				tmp.ReplaceBy(description);
			}
			else
			{
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;
			}
		}
		catch (Exception)
		{
			if (synchronisieringEventBlock)
			{
				this.SynchronisieringEvent.Set();
			}

			throw;
		}
	}

	public override void Set(FmsStatusDescription description)
	{
		if (description == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.SetAt(this.ParseKey(description), description);
	}

	public override void Add5(FmsStatusDescription description)
	{
		this.Set(description);
	}
}
