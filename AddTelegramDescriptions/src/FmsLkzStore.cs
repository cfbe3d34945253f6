using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

sealed class FmsLkzStore : DescriptionStoreBase<FmsLkzDescription>
{
	private readonly StoreContext parent;

	public FmsLkzStore(StoreContext parent)
	{
		if (parent == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.parent = parent;
	}

	public override uint ParseKey(string lkz)
	{
		try
		{
			return Convert.ToUInt32(lkz, 16);
		}
		catch (Exception ex)
		{
			if ((ex is ArgumentException) || (ex is FormatException) || (ex is OverflowException))
			{
				throw new BosMonInternalException(StringTable.fx(-709831090), ex);
			}
			else
			{
				throw;
			}
		}
	}

	public override FmsLkzDescription Get(uint index)
	{
		FmsLkzDescription description;

		// Indexes up to 0xff are accepted, but only the low nibble is kept, so 0x23 and 0x03 share
		// the entry under 3.
		if (index > 0xff)
		{
			throw new BosMonArgumentException();
		}

		// only first 4 bits (A-F) needed here
		index &= 0x0f;

		// exists description for index?
		this.SynchronisieringEvent.WaitOne();
		try
		{
			if (this.uniqueDescriptions.TryGetValue(index, out description))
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
		// SetAt adds a default only when the key is still missing, so this read returns whichever
		// entry was stored first.
		this.SynchronisieringEvent.WaitOne();
		try
		{
			return this.uniqueDescriptions[index];
		}
		finally
		{
			this.SynchronisieringEvent.Set();
		}
	}

	/// <summary>
	/// With a null description, SetAt creates a default entry only for a missing key. It does
	/// nothing when the key already exists.
	/// </summary>
	public void SetAt(uint index, FmsLkzDescription description)
	{
		if (index > 0xff)
		{
			throw new BosMonArgumentException();
		}

		// only first 4 bits (A-F) needed here
		index &= 0x0f;

		// add description?
		bool synchronisieringEventBlock = false;
		// The event is taken while the dictionary is changed, which holds back readers waiting in
		// Get. It is set again before notifications or ReplaceBy run.
		this.SynchronisieringEvent.WaitOne();
		synchronisieringEventBlock = true;
		try
		{
			if (!this.uniqueDescriptions.ContainsKey(index))
			{
				// description not null?
				if (description == null)
				{
					// create a new standard description
					description = new FmsLkzDescription(AddressFormatter.ms(index, 1));
				}

				this.uniqueDescriptions.Add(index, description);
				description.OnModified += this.OnModified;
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;

				// Only non-empty additions raise the Add notification.
				if (!description.IsEmpty())
				{
					this.OnDescriptionChanged(description, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add));
				}
			}
			// description already exists, replace it
			else if (description != null)
			{
				FmsLkzDescription existing = this.uniqueDescriptions[index];
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;

				existing.ReplaceBy(description);
			}
		}
		finally
		{
			// Releases the event only if an exception left it reset.
			if (synchronisieringEventBlock)
			{
				this.SynchronisieringEvent.Set();
			}
		}
	}

	public override void Set(FmsLkzDescription description)
	{
		if (description == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.SetAt(this.ParseKey(description), description);
	}

	public override void Add3(FmsLkzDescription description)
	{
		this.Set(description);
	}
}
