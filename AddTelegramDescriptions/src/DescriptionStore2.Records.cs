using System.Collections;
using System.Collections.Generic;

using AddTelegramDescriptions.Prefs;
using BosMon.Data.Descriptions;

/// <summary>
/// The store as the descriptions window's lists see it (IDescriptionRecords): lookups and changes
/// by any description, enumeration of the stored descriptions.
/// </summary>
abstract partial class DescriptionStore2<T> : IDescriptionRecords<T>
{
	public uint GetKey(IDescription description)
	{
		return GetKey((T)description);
	}

	public void Remove(IDescription description)
	{
		Remove((T)description);
	}

	public T Replace(IDescription description)
	{
		return AddOrUpdate((T)description);
	}

	public T Add(IDescription description)
	{
		return AddOrUpdate((T)description);
	}

	public bool Exists(uint key)
	{
		using (Guard.AcquireReadLock())
			return items.ContainsKey(key);
	}

	public bool Exists(IDescription description)
	{
		return Exists(GetKey((T)description));
	}

	public IEnumerator<T> GetEnumerator()
	{
		return ((IEnumerable<T>)ToArray(true)).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
