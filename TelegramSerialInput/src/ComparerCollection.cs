/*
 * Typed list of IComparer objects. The indexer returns null for an out-of-range index instead of
 * throwing, and AddComparer rejects null and returns the new item's index.
 */
using System;
using System.Collections;
using BosMon.Exceptions;

internal sealed class ComparerCollection : CollectionBase
{
	public IComparer this[int index]
	{
		get
		{
			if (index >= 0 && index < base.Count)
			{
				return base.List[index] as IComparer;
			}
			return null;
		}
	}

	public int AddComparer(IComparer comparer)
	{
		if (comparer == null)
		{
			throw new ArgumentNullException(Strings.ArgumentIsNull);
		}
		return base.List.Add(comparer);
	}
}
