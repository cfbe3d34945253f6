using System;
using System.Collections;
using System.Collections.Generic;

using BosMon.Collections;

using ResponseManager;

/// <summary>
/// Represents a collection of ResponseGroups.
/// </summary>
internal sealed class ResponseGroupStore : IResponseGroupCollection
{
	/// <summary>
	/// The event triggered when the collection is added to, removed from or cleared.
	/// </summary>
	public event NotifyCollectionChangedEventHandler<KeyValuePair<int, IResponseGroup>> CollectionChanged = delegate { };

	/// <summary>
	/// Keyed by each group's Id at the time it was added. Remove(item) and RemoveById therefore
	/// work by Id, not by instance.
	/// </summary>
	private LockedObservableDictionary<int, IResponseGroup> settings;

	/// <summary>
	/// The number of ResponseGroups that are in the collection.
	/// </summary>
	public int Count
	{
		get
		{
			return settings.Count;
		}
	}

	/// <summary>
	/// Indicates the collection is read only.
	/// </summary>
	/// <remarks>This property always returns false because the collection is not read only.</remarks>
	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Initializes a new instance of the ResponseGroupStore class.
	/// </summary>
	public ResponseGroupStore()
	{
		settings = new LockedObservableDictionary<int, IResponseGroup>();
		// Dictionary changes are re-raised from this store through CollectionChangedHandler.
		settings.CollectionChanged += CollectionChangedHandler;
	}

	private void CollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs<KeyValuePair<int, IResponseGroup>> e)
	{
		// The event args pass through unchanged; only the sender becomes this store.
		CollectionChanged(this, e);
	}

	/// <summary>
	/// Gets the ResponseGroup with the specified identifying key.
	/// </summary>
	/// <param name="key">The identifying key of the ResponseGroup to return.</param>
	/// <param name="setting">When the method returns, contains the ResponseGroup with the specified identifying key,
	/// if the key is found; otherwise, null. This parameter is passed uninitialized.</param>
	/// <returns>true if the collection contains an ResponseGroup with the specified identifying key; otherwise, false.</returns>
	public bool TryGetGroup(int key, out IResponseGroup setting)
	{
		return settings.TryGetValue(key, out setting);
	}

	/// <summary>
	/// Adds a ResponseGroup to the collection.
	/// </summary>
	/// <param name="item">The ResponseGroup to add to the collection.</param>
	public void Add(IResponseGroup item)
	{
		// The key is read from item.Id now. If the Id changes later, Remove(item) looks up the new
		// Id instead.
		settings.Add(item.Id, item);
	}

	/// <summary>
	/// Removes all ResponseGroup from the collection.
	/// </summary>
	public void Clear()
	{
		settings.Clear();
	}

	/// <summary>
	/// Indicates whether a ResponseGroup is contained in the collection.
	/// </summary>
	/// <param name="item">The ResponseGroup to search for in the collection.</param>
	/// <returns>true if the ResponseGroup is found within the collection; otherwise, false.</returns>
	public bool Contains(IResponseGroup item)
	{
		// This searches the stored values rather than the keys. A different instance with the same
		// Id is not found here.
		return settings.ContainsValue(item);
	}

	/// <summary>
	/// Copies the entire contents of the collection to a compatible one-dimensional array, starting at the specified index
	/// of the target array.
	/// </summary>
	/// <param name="array">The one-dimensional that is the destination of the ResponseGroups copied from the collection.</param>
	/// <param name="arrayIndex">The index of array at which copying begins.</param>
	public void CopyTo(IResponseGroup[] array, int arrayIndex)
	{
		// The values are copied in the dictionary's own enumeration order.
		settings.Values.CopyTo(array, arrayIndex);
	}

	/// <summary>
	/// Returns a strongly typed enumerator that iterates through the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the collection.</returns>
	public IEnumerator<IResponseGroup> GetEnumerator()
	{
		return settings.Values.GetEnumerator();
	}

	/// <summary>
	/// Removes the specified ResponseGroup from the collection.
	/// </summary>
	/// <param name="item">The ResponseGroup to remove from the collection.</param>
	/// <returns>true if the ResponseGroup is successfully found and removed; otherwise, false. This method returns false if ResponseGroup
	/// is not found in the collection.</returns>
	public bool Remove(IResponseGroup item)
	{
		// This removes whichever group is stored under item.Id, even if it is a different instance
		// from item.
		return settings.Remove(item.Id);
	}

	/// <summary>
	/// Removes the ResponseGroup with the specified identifying key from the collection.
	/// </summary>
	/// <param name="key">The identifying key of the ResponseGroup to remove from the collection.</param>
	/// <returns>true if the ResponseGroup is successfully found and removed; otherwise, false. This method returns false if Key
	/// is not found in the collection.</returns>
	public bool RemoveById(int key)
	{
		return settings.Remove(key);
	}

	/// <summary>
	/// Returns a strongly typed enumerator that iterates through the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the collection.</returns>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return settings.Values.GetEnumerator();
	}
}
