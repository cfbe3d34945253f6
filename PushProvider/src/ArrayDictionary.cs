/*
 * A read-only dictionary over a caller-supplied array of key/value pairs, searched linearly with
 * the default equality comparer. ContainsKey, TryGetValue and the indexer all go through IndexOf,
 * so each lookup may scan the whole array. The array is stored as given, not copied, so the
 * indexer's setter writes into the caller's array and later changes by the caller show through.
 */
using System;
using System.Collections.Generic;
using BosMon.Exceptions;
using TelegramsEvents.Events.VariablesTasks.Classes;

internal sealed class ArrayDictionary<TKey, TValue> : IDictionary<TKey, TValue>
{
	private IEqualityComparer<TKey> comparer;
	/// <summary>
	/// Backing store; its length is Count and its order is the enumeration order.
	/// </summary>
	private KeyValuePair <TKey,TValue>[] items;

	public ArrayDictionary(KeyValuePair <TKey,TValue>[] presetsItems )
	{
		if(presetsItems == null ) throw  new BosMonArgumentNullException();
		this.comparer = EqualityComparer<TKey>.Default ;
		this.items = presetsItems;
	}

	/// <summary>
	/// Returns the position of the first pair whose key matches, or -1 if none, so with duplicate
	/// keys the earlier entry always wins. A null key is rejected before any scan.
	/// </summary>
	private int IndexOf( TKey key)
	{
		if(key == null ) throw  new BosMonArgumentNullException();
		for(int idx=0;idx<items.Length ; idx ++)
		{
			if(this.comparer.Equals(items[idx].Key ,key)) return idx ;
		}
		return -1;
	}
	public void Add(TKey key, TValue value)
	{
		throw new BosMonException( HardCoded.MethodNotImplemented );
	}
	public bool ContainsKey( TKey key )
	{
		return IndexOf(key) >= 0 ;
	}
	public ICollection<TKey> Keys
	{
		get
		{
			// Builds a fresh array on every read, so writing into the result never reaches the
			// dictionary.
			TKey[] tryKeys = new TKey[items.Length];
			for(int idx = 0; idx < items.Length ; idx ++)
			{
				tryKeys[idx] = items[idx].Key;
			}
			return tryKeys;
		}
	}
	public bool Remove(TKey key)
	{
		throw new BosMonException( HardCoded.MethodNotImplemented );
	}
	public bool TryGetValue( TKey key , out TValue value )
	{
		int idx = IndexOf(key);
		if(idx >= 0 )
		{
			value = items[idx].Value ;
			return true;
		}
		else
		{
			value = default(TValue);
			return false;
		}
	}
	public ICollection<TValue> Values
	{
		get
		{
			TValue[] values = new TValue[items.Length];
			for(int idx = 0 ; idx < items.Length ; idx ++)
			{
				values[idx] = items[idx].Value ;
			}
			return values;
		}
	}
	public TValue this[ TKey key ] 
	{
		get
		{
			int idx = IndexOf(key);
			if(idx >= 0 )
			{
				return items[idx].Value ;

			}
			throw new BosMonNotFoundException();
		}
		set
		{
			int idx = IndexOf(key);
			// KeyValuePair is immutable, so the slot is replaced by a new pair that keeps the
			// stored key; an unknown key throws instead of being added.
			if(idx >= 0 ) items[idx] = new KeyValuePair<TKey, TValue>(items[idx].Key , value );
			else
			{
				throw  new BosMonNotFoundException();
			}

		}
	}
	public void Add(KeyValuePair<TKey, TValue> item)
	{
		throw new BosMonException(HardCoded.MethodNotImplemented);
	}
	public void Clear()
	{
		throw new BosMonException(HardCoded.MethodNotSupportedException );
	}
	public bool Contains(KeyValuePair<TKey, TValue> item)
	{
		return IndexOf(item.Key) >= 0 ;
	}
	public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
	{
		this.items.CopyTo(array , arrayIndex );
	}
	public int Count
	{
		get { return items.Length ; }
	}
	public bool IsReadOnly  
	{
		get { return true ; }
	}
	public bool Remove(KeyValuePair<TKey, TValue> item)
	{
		throw new BosMonException( HardCoded.MethodNotSupportedException  );
	}
	public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator( )
	{
		return ((IEnumerable<KeyValuePair<TKey, TValue>>)items).GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

}
