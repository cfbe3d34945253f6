using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Extensions;

/// <summary>
/// This class describes a simple telegram collection.
/// It can handle a queue of pending rows and is thread safe.
/// Internal enumeration and changes made in the collection are
/// synchronized by a reader/writer lock.
/// Use <see cref="Enqueue(ITelegramView)"/> and <see cref="FlushPending"/> to add rows,
/// and <see cref="RemoveAt(int)"/>, <see cref="Remove(ITelegramView)"/> and
/// <see cref="RemoveRange(int,int)"/> to remove them, as these methods call the
/// <see cref="CollectionChanged"/> event handler.
/// </summary>
internal sealed class TelegramCollection : INotifyCollectionChanged<ITelegramView>, IEnumerable<ITelegramView>
{
    /// <summary>
    /// This field describes if the filter is currently in use
    /// </summary>
    bool filtering;
    /// <summary>
    /// This field describes the pattern to filter by
    /// </summary>
    string filterPattern;
    /// <summary>
    /// Supplies the row limit through GetInterval; FlushPending trims rows past that count.
    /// </summary>
    private readonly ConfigurationTemplate configuration;
    /// <summary>
    /// Holds only matching rows, newest first, in the same order as rows; it is rebuilt by
    /// ApplyFilter and kept in step on every insert and removal.
    /// </summary>
    readonly List<ITelegramView> filteredRows = new List<ITelegramView>();
    /// <summary>
    /// Ordered newest first by telegram timestamp, so index 0 is the latest telegram and trimming
    /// from the end drops the oldest.
    /// </summary>
    readonly List<ITelegramView> rows = new List<ITelegramView>();
    /// <summary>
    /// The lock over the rows for multi-threading access
    /// </summary>
    public readonly ReaderWriterLockSlim ItemLock = new ReaderWriterLockSlim();
    /// <summary>
    /// Lets any thread enqueue without taking ItemLock; rows only become visible once FlushPending
    /// drains the queue under the write lock.
    /// </summary>
    private readonly ConcurrentQueue<ITelegramView> pendingRows = new ConcurrentQueue<ITelegramView>();

    /// <summary>
    /// Creates a new instance of <see cref="TelegramCollection"/>
    /// </summary>
    /// <param name="configuration">the configuration providing the maximum row count</param>
    public TelegramCollection(ConfigurationTemplate configuration)
    {
        this.configuration = configuration ?? throw new BosMonArgumentNullException(nameof(configuration));
    }

    /// <summary>
    /// This event is invoked in case the collection has been changed.
    /// </summary>
    public event NotifyCollectionChangedEventHandler<ITelegramView> CollectionChanged;

    /// <summary>
    /// This method acquires a reader lock on <see cref="ItemLock"/>. Please do not forget to dispose it at the end of its lifetime.
    /// </summary>
    /// <returns>the lock object</returns>
    public IDisposable AcquireReadLock()
    {
        return ItemLock.ReaderLock();
    }

    /// <summary>
    /// This method acquires a writer lock on <see cref="ItemLock"/>. Please do not forget to dispose it at the end of its lifetime.
    /// </summary>
    /// <returns>the lock object</returns>
    public IDisposable AcquireWriteLock()
    {
        return ItemLock.WriterLock();
    }

    /// <summary>
    /// This method applies a new filter pattern.
    /// Set the pattern to <c>null</c> to remove filtering.
    /// </summary>
    /// <param name="pattern">the new filter</param>
    public void ApplyFilter(string pattern)
    {
        // The old filtered list is stale for any new pattern, so it is emptied before the pattern
        // is checked.
        filteredRows.Clear();
        if (string.IsNullOrEmpty(pattern))
        {
            filtering = false;
            filterPattern = null;
            return;
        }

        filtering = true;
        filterPattern = pattern;
        // Iterating rows in order keeps filteredRows newest first without sorting, and no lock is
        // taken here, so callers must hold one.
        foreach (var row in rows)
        {
            if (Matches(row))
                filteredRows.Add(row);
        }
    }

    /// <summary>
    /// This method evaluates the filter pattern for the given row.
    /// This method is not thread-safe.
    /// </summary>
    /// <returns>true, if the telegram is to be shown, false otherwise</returns>
    private bool Matches(ITelegramView row)
    {
        // The fields are checked in this fixed order and the first match short-circuits, so later
        // getters are not called for a row that already matched.
        return ContainsPattern(row.GetTextField07())
            || ContainsPattern(row.GetTextField08())
            || ContainsPattern(row.GetTextField02())
            || ContainsPattern(row.GetTextField23())
            || ContainsPattern(row.GetTextField06())
            || ContainsPattern(row.GetTextField04())
            || ContainsPattern(row.GetTextField05());
    }

    /// <summary>
    /// This method checks whether the given text contains the filter pattern, ignoring case.
    /// </summary>
    /// <param name="text">the text</param>
    /// <returns>true, if the text contains the pattern</returns>
    private bool ContainsPattern(string text)
    {
        // Null fields never match, and an ordinal case-insensitive search means "abc" matches
        // "xABCx".
        return text != null && text.IndexOf(filterPattern, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// This method adds a row to the filtered rows, if filtering is active and the row matches.
    /// </summary>
    /// <param name="tableRow">the telegram table row</param>
    private void InsertFiltered(ITelegramView tableRow)
    {
        // While no filter is active filteredRows stays empty, which ApplyFilter relies on when it
        // rebuilds from rows.
        if (!filtering || !Matches(tableRow))
            return;

        var timestamp = tableRow.GetTelegram().Timestamp;
        int i;
        // Linear scan for the first entry not newer than the new row; with equal timestamps the
        // new row goes in front of the older arrival.
        for (i = 0; i < filteredRows.Count; ++i)
        {
            if (filteredRows[i].GetTelegram().Timestamp <= timestamp)
                break;
        }

        filteredRows.Insert(i, tableRow);
    }

    /// <summary>
    /// This method removes the given rows from the filtered rows.
    /// </summary>
    /// <param name="removed">the rows to be removed</param>
    private void RemoveFiltered(ICollection<ITelegramView> removed)
    {
        // Skipping here avoids building a hash set when nothing can be removed.
        if (filteredRows.Count == 0 || removed.Count == 0)
            return;

        // A set makes the removal linear in the filtered count rather than quadratic for large
        // trims.
        var set = new HashSet<ITelegramView>(removed);
        filteredRows.RemoveAll(set.Contains);
    }

    /// <summary>
    /// This method resets the view of all rows.
    /// </summary>
    public void RefreshAll()
    {
        foreach (var row in rows)
        {
            row.ResetView();
        }
    }

    /// <summary>
    /// This method gets the count of all visible telegrams.
    /// </summary>
    /// <returns>count</returns>
    public int GetCount()
    {
        // Counts the list GetVisibleItems returns, so indexes into that list stay in range.
        return filtering ? filteredRows.Count : rows.Count;
    }

    /// <summary>
    /// This method gets a read only view on the visible rows.
    /// </summary>
    /// <returns>a read-only list</returns>
    public IReadOnlyList<ITelegramView> GetVisibleItems()
    {
        // Returns the live list, not a copy; callers must hold a lock while reading it.
        return filtering ? filteredRows : rows;
    }

    /// <summary>
    /// This field represents the row index without the filter applied.
    /// </summary>
    /// <param name="index">the index into the rows</param>
    /// <returns>the telegram row</returns>
    public ITelegramView this[int index] => rows[index];

    /// <summary>
    /// This method gets the count of telegrams without the filter pattern applied.
    /// </summary>
    /// <returns>the count</returns>
    public int GetTotalCount()
    {
        return rows.Count;
    }

    /// <summary>
    /// This method returns a list of telegrams not older than <paramref name="timestamp"/>.
    /// This method is client code thread safe.
    /// </summary>
    /// <param name="timestamp">the timestamp in milliseconds</param>
    /// <returns>the list</returns>
    public IReadOnlyList<ITelegramView> GetItemsSince(long timestamp)
    {
        var list = new List<ITelegramView>();
        using (AcquireReadLock())
        {
            foreach (var row in rows)
            {
                // Rows are newest first, so the first older row ends the scan; every row after it
                // is older still.
                if (row.GetTelegram().Timestamp < timestamp)
                    break;
                list.Add(row);
            }
        }

        return list;
    }

    /// <summary>
    /// This method gets a list of the newest telegrams currently stored.
    /// This method is client code thread safe.
    /// </summary>
    /// <param name="count">the amount of telegrams to be returned</param>
    /// <returns>the list</returns>
    public IReadOnlyList<ITelegramView> GetLatest(int count)
    {
        IReadOnlyList<ITelegramView> list;
        using (AcquireReadLock())
        {
            // Clamps count into 0..rows.Count, so a negative request returns an empty list and an
            // oversized one returns all rows; GetRange copies the rows.
            list = rows.GetRange(0, Math.Min(Math.Max(count, 0), rows.Count));
        }

        return list;
    }

    /// <summary>
    /// This method adds a row to the queue of rows to be inserted by <see cref="FlushPending"/>.
    /// </summary>
    /// <param name="tableRow">the telegram table row</param>
    public void Enqueue(ITelegramView tableRow)
    {
        pendingRows.Enqueue(tableRow);
    }

    /// <summary>
    /// This method inserts all queued rows ordered by timestamp and removes
    /// the oldest rows exceeding the configured maximum.
    /// </summary>
    /// <returns>the count of inserted rows</returns>
    public int FlushPending()
    {
        var added = new List<ITelegramView>();
        var removed = new List<ITelegramView>();
        var count = 0;
        using (AcquireWriteLock())
        {
            // Rows enqueued by other threads while this loop runs are still taken in the same
            // flush.
            while (pendingRows.TryDequeue(out var tableRow))
            {
                var timestamp = tableRow.GetTelegram().Timestamp;
                int i;
                // Each row is placed by timestamp, so out-of-order arrival still gives a
                // newest-first list; with n rows and k pending this costs about n·k comparisons.
                for (i = 0; i < rows.Count; ++i)
                {
                    if (rows[i].GetTelegram().Timestamp <= timestamp)
                        break;
                }

                added.Add(tableRow);
                rows.Insert(i, tableRow);
                InsertFiltered(tableRow);
                count++;
            }

            // Example: limit 500 with 503 rows after inserts removes indexes 500..502, the three
            // oldest.
            if (rows.Count > configuration.GetInterval())
            {
                var limit = configuration.GetInterval();
                var removeCount = rows.Count - limit;
                // Rows are disposed before removal while still reachable by index; the removed
                // list keeps the references for the event.
                for (var i = limit; i < rows.Count; i++)
                {
                    removed.Add(rows[i]);
                    rows[i].Dispose();
                }

                rows.RemoveRange(limit, removeCount);
                RemoveFiltered(removed);
            }
        }

        // Events are raised after the write lock is released, so handlers can take a read lock
        // without deadlocking; Add is raised even when nothing was inserted.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs<ITelegramView>(NotifyCollectionChangedAction.Add, added));
        if (removed.Count > 0)
            OnCollectionChanged(new NotifyCollectionChangedEventArgs<ITelegramView>(NotifyCollectionChangedAction.Remove, removed));

        return count;
    }

    /// <summary>
    /// This method removes and disposes the row at the given index.
    /// </summary>
    /// <param name="index">the index</param>
    public void RemoveAt(int index)
    {
        ITelegramView row;
        using (AcquireWriteLock())
        {
            // The reference is kept so the filtered list and the event can still use it after
            // removal.
            row = rows[index];
            rows[index].Dispose();
            rows.RemoveAt(index);
            filteredRows.Remove(row);
        }

        OnCollectionChanged(new NotifyCollectionChangedEventArgs<ITelegramView>(NotifyCollectionChangedAction.Remove, row));
    }

    /// <summary>
    /// This method removes and disposes the given row.
    /// </summary>
    /// <param name="row">the row</param>
    public void Remove(ITelegramView row)
    {
        using (AcquireWriteLock())
        {
            // An unknown row returns without disposing or raising an event.
            if (!rows.Remove(row))
                return;

            filteredRows.Remove(row);
            row.Dispose();
        }

        OnCollectionChanged(new NotifyCollectionChangedEventArgs<ITelegramView>(NotifyCollectionChangedAction.Remove, row));
    }

    /// <summary>
    /// This method removes and disposes a range of rows.
    /// </summary>
    /// <param name="index">the start index</param>
    /// <param name="count">the count of rows</param>
    public void RemoveRange(int index, int count)
    {
        var removed = new List<ITelegramView>(count);
        using (AcquireWriteLock())
        {
            // Validated inside the lock so the bounds cannot change between check and removal; a
            // negative count is not rejected here and makes the list constructor above throw.
            if (index < 0 || index + count > rows.Count)
                throw new BosMonArgumentException();

            for (var i = index; i < count + index; i++)
            {
                removed.Add(rows[i]);
                rows[i].Dispose();
            }

            rows.RemoveRange(index, count);
            RemoveFiltered(removed);
        }

        OnCollectionChanged(new NotifyCollectionChangedEventArgs<ITelegramView>(NotifyCollectionChangedAction.Remove, removed));
    }

    /// <summary>
    /// This method disposes and removes all queued and stored rows.
    /// </summary>
    public void Clear()
    {
        using (AcquireWriteLock())
        {
            // Queued rows were never shown, yet they are disposed too so none outlive the
            // collection's contents.
            while (pendingRows.TryDequeue(out var pending))
            {
                pending.Dispose();
            }

            foreach (var row in rows)
            {
                row.Dispose();
            }

            // Clearing raises no CollectionChanged event, so views must refresh on their own.
            rows.Clear();
            filteredRows.Clear();
        }
    }

    /// <summary>
    /// This method invokes the <see cref="CollectionChanged"/> event.
    /// </summary>
    /// <param name="e">the event arguments</param>
    private void OnCollectionChanged(NotifyCollectionChangedEventArgs<ITelegramView> e)
    {
        CollectionChanged?.Invoke(this, e);
    }

    /// <summary>
    /// This method returns an enumerator holding a reader lock on <see cref="ItemLock"/>.
    /// </summary>
    /// <returns>the enumerator</returns>
    public IEnumerator<ITelegramView> GetEnumerator()
    {
        // The enumerator holds the read lock until it is disposed; writers such as FlushPending
        // block until a foreach ends.
        return new ThreadSafeEnumeratorReaderWriterLockSlim<ITelegramView>(rows.GetEnumerator(), ItemLock);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
