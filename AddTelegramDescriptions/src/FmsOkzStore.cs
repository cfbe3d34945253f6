/*
 * Maps keys from 0 to 0xFFFF to descriptions and fills them on demand. Get returns an existing
 * entry, or calls SetAt with null to add a default built from AddressFormatter.ms(index, 4) and
 * then reads it back. SynchronisieringEvent guards every dictionary access, and each path sets it
 * again before the Add event or ReplaceBy runs. Adding a new key also calls the parent's LKZ store
 * with index >> 8, so that store gets its entry too.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

sealed class FmsOkzStore : DescriptionStoreBase<FmsOkzDescription>
{
	private readonly StoreContext parent;

	public FmsOkzStore(StoreContext parent)
	{
		if (parent == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.parent = parent;
	}

	public override uint ParseKey(string okz)
	{
		try
		{
			// The whole string is read as hex, so "12AB" gives 0x12AB. Values above 0xFFFF pass
			// here but make SetAt throw.
			return Convert.ToUInt32(okz, 16);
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

	public override FmsOkzDescription Get(uint index)
	{
		FmsOkzDescription description;

		if (index > 0xffff)
		{
			throw new BosMonArgumentException();
		}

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
		// The event is released between the lookup and SetAt, so another thread may add this key
		// in between. SetAt with null then leaves that entry alone, and this read returns
		// whichever entry is stored.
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

	public void SetAt(uint index, FmsOkzDescription description)
	{
		if (index > 0xffff)
		{
			throw new BosMonArgumentException();
		}

		// add description?
		bool synchronisieringEventBlock = false;
		this.SynchronisieringEvent.WaitOne();
		synchronisieringEventBlock = true;
		try
		{
			// For a new key, the LKZ lookup runs while this store's event is still held; for
			// example, 0x12AB requests 0x12, which the LKZ store masks down to 2.
			if (!this.uniqueDescriptions.ContainsKey(index))
			{
				// description not null?
				if (description == null)
				{
					// create a new standard description
					description = new FmsOkzDescription(AddressFormatter.ms(index, 4));
				}

				// ensure FmsLkz is also valid
				this.parent.FmsLkzDescriptions.Get(index >> 8);

				this.uniqueDescriptions.Add(index, description);
				description.OnModified += this.OnModified;
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;

				// The Add event is raised only for a non-empty description, and only after the
				// event has been set again.
				if (!description.IsEmpty())
				{
					this.OnDescriptionChanged(description, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add));
				}
			}
			// description already exists, replace it
			else if (description != null)
			{
				var existing = this.uniqueDescriptions[index];
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;

				existing.ReplaceBy(description);
			}
			else
			{
				// A null description for a key that already exists changes nothing; the event only
				// has to be released.
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;
			}
		}
		catch (Exception)
		{
			// The event is set here only if it is still held, so an exception thrown after an
			// early release does not set it a second time.
			if (synchronisieringEventBlock)
			{
				this.SynchronisieringEvent.Set();
			}

			throw;
		}
	}

	public override void Set(FmsOkzDescription description)
	{
		if (description == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.SetAt(this.ParseKey(description), description);
	}

	/// <summary>
	/// Assign passes straight to SetAt with the same bounds check and locking.
	/// </summary>
	public void Assign(uint index, FmsOkzDescription description)
	{
		this.SetAt(index, description);
	}
	public override void Add7(FmsOkzDescription description)
	{
		this.Set(description);
	}
}
