/*
 * Stores list entries in a typed list; adding a null entry throws, and reading an index outside 0
 * to Count-1 returns null instead of throwing.
 */
using System;
using System.Collections;

/// <summary>
/// A typed collection of list entries.
/// </summary>
internal sealed class ItemCollection : CollectionBase
{
	public int Add(ListEntry entry)
	{
		if (entry == null)
		{
			throw new ArgumentNullException(StringTable.Get(-1339905177));
		}

		return List.Add(entry);
	}

	public ListEntry this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
			{
				return null;
			}

			return List[index] as ListEntry;
		}
	}
}
