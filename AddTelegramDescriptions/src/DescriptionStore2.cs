using System;
using System.Collections.Generic;
using System.Linq;

using AddTelegramDescriptions;
using BosMon.Data.Descriptions;

/// <summary>
/// Base of the description caches: descriptions of one kind by a numeric key, guarded by a
/// reader/writer gate; a change of a stored description marks the store modified and is passed on
/// to the modified handlers with the description as sender.
/// </summary>
abstract partial class DescriptionStore2<T> where T : IDescription
{
	private readonly Dictionary<uint, T> items = new Dictionary<uint, T>();

	protected readonly ReadWriteGate Guard = new ReadWriteGate();

	private event EventHandler<DescriptionsModifiedEventArgs> ModifiedEvent;

	private readonly HashSet<uint> modifiedKeys = new HashSet<uint>();

	/// <summary>True after a change; setting false forgets which descriptions changed (after a save).</summary>
	public bool Modified {
		get { return modified; }
		set {
			modified = value;
			if (!value)
				lock (modifiedKeys) modifiedKeys.Clear();
		}
	}
	private bool modified;

	public abstract uint GetKey(T description);

	/// <summary>Gets the description of a key; the subclasses create a placeholder for a missing key.</summary>
	public abstract T Get(uint key);

	protected Dictionary<uint, T> GetItems()
	{
		return items;
	}

	/// <summary>Stores a description under a key, or takes its contents over into the stored one.</summary>
	public virtual T SetItem(uint key, T item)
	{
		T stored;
		Guard.EnterWrite();
		try {
			if (items.TryGetValue(key, out stored))
				stored.ReplaceBy(item);
			else {
				items.Add(key, item);
				item.ItemModified += OnItemModified;
				stored = item;
			}
		} finally {
			Guard.ExitWrite();
		}
		if (ReferenceEquals(stored, item))
			NotifyModified(item, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
		return stored;
	}

	/// <summary>Stores a new description under a key that Get missed, checking again under the write lock: one
	/// stored meanwhile by another thread is kept and returned. quietIfEmpty: an empty one is added without the Add event.</summary>
	protected T AddIfMissing(uint key, T item, bool quietIfEmpty = false)
	{
		T stored;
		Guard.EnterWrite();
		try {
			if (items.TryGetValue(key, out stored))
				return stored;
			items.Add(key, item);
			item.ItemModified += OnItemModified;
		} finally {
			Guard.ExitWrite();
		}
		if (!quietIfEmpty || !item.IsEmpty())
			NotifyModified(item, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
		return item;
	}

	public virtual T AddOrUpdate(T item)
	{
		return SetItem(GetKey(item), item);
	}

	public bool ContainsItem(T item)
	{
		using (Guard.AcquireReadLock())
			return items.ContainsKey(GetKey(item));
	}

	public void Remove(T item)
	{
		Remove(GetKey(item));
	}

	public virtual void Remove(uint key)
	{
		T stored;
		Guard.EnterWrite();
		try {
			if (!items.TryGetValue(key, out stored))
				return;
			items.Remove(key);
			stored.ItemModified -= OnItemModified;
		} finally {
			Guard.ExitWrite();
		}
		NotifyModified(stored, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Delete));
	}

	public virtual void Clear()
	{
		using (Guard.AcquireReadLock())
			foreach (T item in items.Values)
				item.ItemModified -= OnItemModified;
		Guard.EnterWrite();
		try {
			items.Clear();
		} finally {
			Guard.ExitWrite();
		}
	}

	public int Count()
	{
		using (Guard.AcquireReadLock())
			return items.Count;
	}

	/// <summary>All stored descriptions; with withEmpty false the empty placeholders are left out.</summary>
	public T[] ToArray(bool withEmpty)
	{
		using (Guard.AcquireReadLock())
			return items.Values.Where(d => withEmpty || !d.IsEmpty()).ToArray();
	}

	/// <summary>Takes the rows read from the database over: a full load replaces the contents, a merge
	/// updates in place and drops the descriptions the table no longer has; the store is then unmodified.</summary>
	public void LoadRows(IEnumerable<T> rows, bool merge)
	{
		if (!merge)
			Clear();
		HashSet<uint> read = new HashSet<uint>();
		foreach (T row in rows) {
			read.Add(GetKey(row));
			SetItem(GetKey(row), row);
		}
		if (merge)
			foreach (uint key in GetItems().Keys.Where(k => !read.Contains(k)).ToArray())
				Remove(key);
		Modified = false;
	}

	public T[] ToArray()
	{
		return ToArray(true);
	}

	/// <summary>Resumes the change events after <see cref="Stop"/> (a reload in place).</summary>
	public void Start()
	{
		running = true;
	}

	/// <summary>Holds the change events back while the store is reloaded in place.</summary>
	public void Stop()
	{
		running = false;
	}

	public bool IsRunning()
	{
		return running;
	}
	private volatile bool running = true;

	public void AddModifiedHandler(EventHandler<DescriptionsModifiedEventArgs> handler)
	{
		ModifiedEvent += handler;
	}

	public void RemoveModifiedHandler(EventHandler<DescriptionsModifiedEventArgs> handler)
	{
		ModifiedEvent -= handler;
	}

	protected void OnItemModified(object sender, DescriptionItemModifiedEventArgs e)
	{
		NotifyModified((IDescription)sender, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Modify));
	}

	/// <summary>The descriptions changed since the store was last marked unmodified.</summary>
	public KeyValuePair<uint, T>[] ModifiedPairs()
	{
		using (Guard.AcquireReadLock())
			lock (modifiedKeys)
				return items.Where(kv => modifiedKeys.Contains(kv.Key)).ToArray();
	}

	public T[] ModifiedValues()
	{
		return ModifiedPairs().Select(kv => kv.Value).ToArray();
	}

	protected void NotifyModified(IDescription item, DescriptionsModifiedEventArgs e)
	{
		if (item is T t)
			lock (modifiedKeys) modifiedKeys.Add(GetKey(t));
		modified = true;
		e.Description = item;
		if (running)
			ModifiedEvent?.Invoke(item, e);
	}
}
