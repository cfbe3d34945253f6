/*
 * Holds response statuses keyed by number in a locked observable dictionary and republishes its
 * changes as list-change events. Constructors fill the dictionary first and only then subscribe to
 * its CollectionChanged event and to each entry's modification event, so the initial filling
 * raises nothing. OnCollectionChanged keeps the per-entry subscriptions in step with later
 * changes, and OnItemModified relays entry edits.
 */
using BosMon.Collections;
using ResponseManager;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

class ResponseStatusCollection : IResponseStatuses, IEnumerable<IResponseStatus>, INotifyListChanged<IResponseStatus>, IObservableItem<IResponseStatus>, IAvailableResponseStatuses
{
    /// <summary>
    /// The dictionary is still empty here, so entries added later get their modification handler
    /// through OnCollectionChanged.
    /// </summary>
    protected ResponseStatusCollection() => GetItems().CollectionChanged += OnCollectionChanged;
    private readonly LockedObservableDictionary<int, IResponseStatus> items = new LockedObservableDictionary<int, IResponseStatus>();
    
    public ResponseStatusCollection(IEnumerable<ResponseStatusEntry> entries) 
    { 
        // ReplaceAll runs before the handler is attached, so filling the collection here raises no
        // events; the per-item handlers are hooked afterwards.
        ReplaceAll(entries); 
        GetItems().CollectionChanged += OnCollectionChanged;
        foreach (var s in GetItems().Values)
            s.ObservableItemModifiedEvent += OnItemModified;
    }

    public ResponseStatusCollection(int a) 
    {
        // Key 0 is a placeholder of type None with a transparent color, which GetAllEnabled leaves
        // out. For a = 3 the loop then adds default entries 1 and 2; for a of 1 or less only key 0
        // exists.
        GetItems()[0] = new ResponseStatusEntry(0, RESPONSE_STATUS_TYPE.None, StringTable.bhu(1770926012), Color.Transparent);
        for (int i = 1; i < a; i++) 
            GetItems().Add(i, new ResponseStatusEntry(i));
        GetItems().CollectionChanged += OnCollectionChanged;
        foreach (var s in GetItems().Values)
            s.ObservableItemModifiedEvent += OnItemModified;
    }

    protected LockedObservableDictionary<int, IResponseStatus> GetItems() => items;

    public event NotifyListChangedEventHandler<IResponseStatus> OnModified;
    public event ItemModifiedEventHandler<IResponseStatus> ObservableItemModifiedEvent;

    public IResponseStatus this[int a] => GetItems()[a];

    public bool TryGetValue(int a, out IResponseStatus i) => GetItems().TryGetValue(a, out i);

    public int Count => GetItems().Count;

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs<KeyValuePair<int, IResponseStatus>> e)
    {
        // Handlers are detached from outgoing entries before they are attached to incoming ones,
        // so a Replace with the same entry leaves it subscribed once, not twice.
        if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Replace)
            if (e.OldItems != null)
                foreach(KeyValuePair<int, IResponseStatus> c in e.OldItems)
                    c.Value.ObservableItemModifiedEvent -= OnItemModified;
        if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            if (e.NewItems != null)
                foreach (KeyValuePair<int, IResponseStatus> c in e.NewItems)
                    c.Value.ObservableItemModifiedEvent += OnItemModified;
        // Remove, Add and Replace forward only the first old or new item, while Reset forwards
        // every old value as an array.
        if (e.Action == NotifyCollectionChangedAction.Remove)
            OnModified?.Invoke(this, new NotifyListChangedEventArgs<IResponseStatus>(NotifyListChangedAction.Remove, e.OldItems[0].Value));
        else if (e.Action == NotifyCollectionChangedAction.Add)
            OnModified?.Invoke(this, new NotifyListChangedEventArgs<IResponseStatus>(NotifyListChangedAction.Add, e.NewItems[0].Value));
        else if (e.Action == NotifyCollectionChangedAction.Reset)
            OnModified?.Invoke(this, new NotifyListChangedEventArgs<IResponseStatus>(NotifyListChangedAction.Reset, e.OldItems.Select(x => x.Value).ToArray()));
        else if (e.Action == NotifyCollectionChangedAction.Replace)
            OnModified?.Invoke(this, new NotifyListChangedEventArgs<IResponseStatus>(NotifyListChangedAction.Replace, e.OldItems[0].Value, e.NewItems[0].Value));
    }

    /// <summary>
    /// Relays an entry's edit with this collection as the sender and the original event arguments
    /// unchanged.
    /// </summary>
    private void OnItemModified(object sender, ItemModifiedEventArgs<IResponseStatus> e) => ObservableItemModifiedEvent?.Invoke(this, e);

    public IEnumerable<IResponseStatus> Get(IEnumerable<int> a)
    {
        // Runs lazily: each key is looked up only when the caller advances the enumeration.
        foreach (var i in a)
            yield return GetItems()[i];
    }

    public bool Exists(int a) => GetItems().TryGetValue(a, out var _);

    public void ReplaceAll(IEnumerable<IResponseStatus> a)
    {
        GetItems().Clear();
        foreach (var i in a)
            GetItems().Add(i.Value, (ResponseStatusEntry)i);
    }

    public IEnumerable<IResponseStatus> GetAllEnabled() => GetItems().Values.Where(a =>
    {
        // Only statuses whose type is neither None nor Ignore count as enabled.
        if (a.StatusType != RESPONSE_STATUS_TYPE.None)
            return a.StatusType != RESPONSE_STATUS_TYPE.Ignore;
        return false;
    });

    public IEnumerable<IResponseStatus> GetAllAvailable() => GetItems().Values;

    public IEnumerator<IResponseStatus> GetEnumerator() => GetItems().Values.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetItems().Values.GetEnumerator();

    public static int TotalCount;
}
