/*
 * Holds exactly two direction descriptions at keys 0 and 1, created in the constructor and
 * subscribed to OnModified. The dictionary never grows or shrinks afterwards. Get, ReplaceAt and
 * Remove throw for an index of 2 or more instead of returning null. ClearAll and Remove empty the
 * entries in place, and Update finds a slot through ParseKey and replaces that slot's contents.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

sealed class FmsDirectionStore : DescriptionStoreBase<FmsDirectionDescription>
{
	private static readonly int MAXIMUM_DIRECTIONS = 2;

	private readonly StoreContext parent;

	public FmsDirectionStore(StoreContext parent)
	{
		if (parent == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.parent = parent;

		this.uniqueDescriptions.Add(0, new FmsDirectionDescription(StringTable.fx(-709820746), StringTable.fx(-709831062), StringTable.fx(-709831045)));
		this.uniqueDescriptions.Add(1, new FmsDirectionDescription(StringTable.fx(-709831267), StringTable.fx(-709831144), StringTable.fx(-709831127)));

		this.uniqueDescriptions[0].OnModified += this.OnModified;
		this.uniqueDescriptions[1].OnModified += this.OnModified;
	}

	public override uint ParseKey(string FmsDir)
	{
		try
		{
			// There is no empty check here, so an empty string makes FmsDir[0] throw
			// IndexOutOfRangeException. That type is not in the list below and passes up
			// unwrapped.
			return Convert.ToUInt32(FmsDir[0].ToString(), 16);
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

	public override FmsDirectionDescription Get(uint index)
	{
		// index is unsigned, so this one upper bound covers every invalid value.
		if (index >= FmsDirectionStore.MAXIMUM_DIRECTIONS)
		{
			throw new BosMonArgumentException();
		}

		return this.uniqueDescriptions[index];
	}

	public void ReplaceAt(uint index, FmsDirectionDescription description)
	{
		if (index >= FmsDirectionStore.MAXIMUM_DIRECTIONS)
		{
			throw new BosMonArgumentException();
		}

		// ReplaceBy changes the stored object itself, so anyone holding that instance sees the new
		// content.
		this.uniqueDescriptions[index].ReplaceBy(description);
	}

	public override void Update(FmsDirectionDescription description)
	{
		if (description == null)
		{
			throw new BosMonArgumentNullException();
		}

		this.ReplaceAt(this.ParseKey(description), description);
	}

	public override void Add2(FmsDirectionDescription description)
	{
		this.Set(description);
	}

	public override void Remove(uint index)
	{
		if (index >= FmsDirectionStore.MAXIMUM_DIRECTIONS)
		{
			throw new BosMonArgumentException();
		}

		this.uniqueDescriptions[index].Clear();
	}

	public override void ClearAll()
	{
		this.uniqueDescriptions[0].Clear();
		this.uniqueDescriptions[1].Clear();
	}
}
