/*
 * Wraps an existing collection so that the count, add, clear, contains, copy and remove calls each
 * run while holding a caller-supplied lock object. Other code that shares this object can use the
 * same lock to guard its own access. Enumeration does not lock here; it passes the lock and a
 * factory for the inner enumerator to SafeEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BosMon.Collections
{
  public class LockedCollection<T>: ICollection<T>
    {
    private readonly Object m_lock;
    private readonly ICollection<T> m_collection;

    public LockedCollection (
        Object @lock,
        ICollection<T> collection
        )
      {
      m_lock = @lock;
      m_collection = collection;
      }

    public int Count
    {
      get
      {
        lock(m_lock)
          return m_collection.Count;
        }
      }

    public bool IsReadOnly
    {
      get
      {
        // This is read without the lock, unlike the other members.
        return m_collection.IsReadOnly;
        }
      }


    public void Add(T item)
      {
      lock(m_lock)
        m_collection.Add(item);
      }

    public void Clear()
      {
      lock (m_lock)
        m_collection.Clear();
      }

    public bool Contains (T item)
      {
      lock (m_lock)
        return m_collection.Contains(item);
      }

    public void CopyTo (T[] array, int arrayIndex)
      {
      lock (m_lock)
        m_collection.CopyTo(array, arrayIndex);
      }

    public IEnumerator<T> GetEnumerator ()
      {
      // The delegate leaves creating the inner enumerator to SafeEnumerator, which receives the
      // same lock.
      return new SafeEnumerator<T>(m_lock, () => m_collection.GetEnumerator() );
      }

    public bool Remove (T item)
      {
      lock (m_lock)
        return m_collection.Remove(item);
      }


    IEnumerator IEnumerable.GetEnumerator()
      {
      return new SafeEnumerator<T>(m_lock, () => m_collection.GetEnumerator() );
      }
    }
  }
