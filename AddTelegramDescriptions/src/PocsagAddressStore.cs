/*
 * Keys POCSAG addresses as address << 4 plus a sub-address in the low nibble: 0 means none ('*')
 * and 1 to 15 are the letters 'a' to 'o'. FormatKey and ParseKey convert between this key and text
 * made of seven zero-padded digits plus that character. Get tries the exact key, then the key with
 * the sub-address cleared, and otherwise adds a default. parent.CCallSupport.Active decides
 * whether that default goes under the cleared key or the exact key. SetAt needs a non-null
 * description and replaces the contents of an existing entry.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

sealed class PocsagAddressStore : DescriptionStoreBase<PocsagAddressDescription>
{
	private readonly ResolverContext parent;

	public PocsagAddressStore(ResolverContext parent)
	{
		this.parent = parent;
	}

	public string FormatKey(uint address)
	{
		uint tmp = address & 0x0f;

		if (tmp == 0)
		{
			// For key 1234, address >> 4 is 77 and the low nibble is 2, so the text is "0000077b";
			// with a low nibble of 0 it would be "0000077*".
			return (address >> 4).ToString().PadLeft(7, '0') + '*';
		}
		else
		{
			return (address >> 4).ToString().PadLeft(7, '0') + (char)(tmp + 'a' - 1);
		}
	}

	public override uint ParseKey(string address)
	{
		uint ccallAdress;

		try
		{
			if (address[address.Length - 1] == '*')
			{
				ccallAdress = 0;
			}
			else
			{
				// This is the inverse of FormatKey: 'b' gives 2, so "0000077b" gives (77 << 4) + 2
				// = 1234. The mask keeps only four bits of the character value.
				ccallAdress = ((uint)address[address.Length - 1] - 'a' + 1);
			}
			return (Convert.ToUInt32(address.Substring(0, address.Length - 1)) << 4) + (ccallAdress & 0x0f);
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

	public override PocsagAddressDescription Get(uint address)
	{
		PocsagAddressDescription description;

		// adr clears the sub-address; for example, 1234 gives 1232.
		uint adr = address & 0xfffffff0;

		// exists description for address?
		this.SynchronisieringEvent.WaitOne();
		try
		{
			if (this.uniqueDescriptions.TryGetValue(address, out description))
			{
				return description;
			}
			else if ((adr != address) && this.uniqueDescriptions.TryGetValue(adr, out description))
			{
				return description;
			}
		}
		finally
		{
			this.SynchronisieringEvent.Set();
		}

		// no description found, add a new one
		if (this.parent.CCallSupport.Active)
		{
			// With CCallSupport active, the default is stored under the cleared key, so a later
			// lookup for any sub-address of that address falls back to it. For example, a miss on
			// 1234 creates "0000077*" at 1232.
			String key = FormatKey(adr);

			this.SetAt(adr, new PocsagAddressDescription(key));

			this.SynchronisieringEvent.WaitOne();
			try
			{
				return this.uniqueDescriptions[adr];
			}
			finally
			{
				this.SynchronisieringEvent.Set();
			}
		}
		else
		{
			// Without CCallSupport, each sub-address gets its own default at the exact key.
			String key = FormatKey(address);

			this.SetAt(address, new PocsagAddressDescription(key));

			this.SynchronisieringEvent.WaitOne();
			try
			{
				return this.uniqueDescriptions[address];
			}
			finally
			{
				this.SynchronisieringEvent.Set();
			}
		}
	}

	public void SetAt(uint address, PocsagAddressDescription description)
	{
		if (description == null)
		{
			throw new BosMonArgumentNullException();
		}

		// add description?
		bool synchronisieringEventBlock = false;
		this.SynchronisieringEvent.WaitOne();
		synchronisieringEventBlock = true;
		try
		{
			if (!this.uniqueDescriptions.ContainsKey(address))
			{
				this.uniqueDescriptions.Add(address, description);
				description.OnModified += this.OnModified;
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;

				if (!description.IsEmpty())
				{
					this.OnDescriptionChanged(description, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add));
				}
			}
			else
			{
				// The stored instance is kept and only its content is replaced, so its OnModified
				// subscription stays in place.
				var existing = this.uniqueDescriptions[address];
				this.SynchronisieringEvent.Set();
				synchronisieringEventBlock = false;
				existing.ReplaceBy(description);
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

	public override void Set(PocsagAddressDescription description)
	{
		if (description == null)
		{
			throw new BosMonArgumentNullException();
		}

		// The key is parsed from the description's Address text; for example, "0000077b" is stored
		// at 1234.
		this.SetAt(this.ParseKey(description.Address), description);
	}

	public override void Add4(PocsagAddressDescription description)
	{
		this.Set(description);
	}
}
