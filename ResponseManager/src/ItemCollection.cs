/*
 * Typed list of ResponseItem objects built on CollectionBase.
 */
using System;
using System.Collections;

internal sealed class ItemCollection : CollectionBase
{
	public int AddItem(ResponseItem item)
	{
		// Null items are refused, so the list only ever holds real entries.
		if (item == null)
		{
			throw new ArgumentNullException(StringTable.GetString(1770914958));
		}
		else
		{
			return List.Add(item);
		}
	}
	public ResponseItem this[int index]
	{
		get
		{
			// An index out of range yields null instead of an exception.
			if ((index >= 0) && (index < Count))
			{
				return List[index] as ResponseItem;
			}

			return null;
		}
	}
}
