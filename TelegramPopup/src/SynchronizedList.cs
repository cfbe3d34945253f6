/*
 * Wraps a List<T> and serialises changes and id lookups by locking on the inner list itself. Id
 * lookups match only items that are ProgressBase, comparing GetRetryCount() with the requested id
 * and stopping at the first match, so items of other types are never found by id. Subclasses may
 * override the operations and GetLimit, which returns 0 here.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// <para>Lista elementów chroniona blokadą przy każdej operacji.</para>
/// </summary>
internal class SynchronizedList<T>
{
    /// <summary>
    /// The list is also the lock object, so an overriding subclass must lock on items to stay
    /// consistent with these methods.
    /// </summary>
    protected List<T> items;

    public SynchronizedList()
    {
        items = new List<T>();
    }

    public int GetCount() => items.Count;

    public virtual void Add(T item)
    {
        // Null items are refused; for a value type T this comparison is always false, so nothing
        // is rejected.
        if (item == null) throw new ArgumentNullException();
        lock (items)
        {
            items.Add(item);
        }
    }

    public virtual void Clear()
    {
        lock (items)
        {
            items.Clear();
        }
    }

    public virtual void Remove(T item)
    {
        lock (items)
        {
            items.Remove(item);
        }
    }

    public virtual void RemoveById(int id)
    {
        T found = default(T);
        lock (items)
        {
            foreach (T item in items)
            {
                ProgressBase progress = item as ProgressBase;
                if (progress != null && progress.GetRetryCount() == id)
                {
                    found = item;
                    break;
                }
            }
            // The match is removed only after the loop, because changing a List<T> while a foreach
            // walks it throws InvalidOperationException. When nothing matches, found keeps
            // default(T) and nothing is removed.
            if (found != null)
            {
                items.Remove(found);
            }
        }
    }

    public virtual bool ContainsId(int id)
    {
        bool contains = false;
        lock (items)
        {
            foreach (T item in items)
            {
                ProgressBase progress = item as ProgressBase;
                if (progress != null && progress.GetRetryCount() == id)
                {
                    contains = true;
                    break;
                }
            }
        }
        return contains;
    }

    public virtual bool TryGetById(int id, out T value)
    {
        bool found = false;
        // value stays default(T) when no item matches, so callers must check the returned flag.
        value = default(T);
        lock (items)
        {
            foreach (T item in items)
            {
                ProgressBase progress = item as ProgressBase;
                if (progress != null && progress.GetRetryCount() == id)
                {
                    found = true;
                    value = item;
                    break;
                }
            }
        }
        return found;
    }

    public virtual int GetLimit()
    {
        return 0;
    }
}
