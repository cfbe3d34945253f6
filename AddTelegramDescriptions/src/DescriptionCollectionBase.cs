/*
 * Abstract holder that creates and owns four description stores (OKZ cache, LKZ cache, BOS table
 * and directions) on behalf of a controller. Subclasses supply loading, reloading and saving. The
 * getters hand out the shared store instances. The class also combines the stores' modified flags
 * and change events, so one handler can be subscribed to or unsubscribed from all four stores at
 * once.
 */
using AddTelegramDescriptions;
abstract class DescriptionCollectionBase
{
    private readonly FmsOkzCache _okzCache;
    private readonly FmsLkzDescriptionCache _lkzCache;
    private readonly FmsBosDescriptionTable _bosTable;
    private readonly DirectionDescriptions _directions;
    private readonly AddTelegramDescriptionsController _controller;

    public abstract int LoadAll();
    public abstract int ReloadAll();
    public abstract int SaveChanges();

    /// <summary>
    /// Each store receives a back-reference to this collection, so all four share one owner, and
    /// the controller is reachable through GetSource.
    /// </summary>
    public DescriptionCollectionBase(AddTelegramDescriptionsController controller)
    {
        _controller = controller;
        _okzCache = new FmsOkzCache(this);
        _lkzCache = new FmsLkzDescriptionCache(this);
        _bosTable = new FmsBosDescriptionTable(this);
        _directions = new DirectionDescriptions(this);
    }
    
    public AddTelegramDescriptionsController GetSource()
    {
        return _controller;
    }

    public virtual FmsOkzCache GetOkzCache()
    {
        return _okzCache;
    }

    public virtual FmsLkzDescriptionCache GetLkzCache()
    {
        return _lkzCache;
    }

    public virtual FmsBosDescriptionTable GetBosTable()
    {
        return _bosTable;
    }

    public virtual DirectionDescriptions GetDirections()
    {
        return _directions;
    }

    /// <summary>
    /// Only the BOS table, the LKZ cache and the OKZ cache are checked, so changes recorded in the
    /// directions store do not make this return true.
    /// </summary>
    public virtual bool HasModifications()
    {
        if(_bosTable.Modified || _lkzCache.Modified || _okzCache.Modified)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a false argument has an effect: it resets the three flags that HasModifications reads.
    /// Passing true leaves every flag as it is.
    /// </summary>
    public virtual void SetModified(bool modified)
    {
        if(!modified)
        {
            _bosTable.Modified = 
            _lkzCache.Modified =
            _okzCache.Modified = false;
        }
    }

    /// <summary>
    /// The handler is attached to all four stores, including directions, even though directions is
    /// not part of HasModifications.
    /// </summary>
    public void AddDescriptionsModifiedHandler(System.EventHandler<AddTelegramDescriptions.DescriptionsModifiedEventArgs> handler)
    {
        _bosTable.AddModifiedHandler(handler);
        _directions.AddModifiedHandler(handler);
        _lkzCache.AddModifiedHandler(handler);
        _okzCache.AddModifiedHandler(handler);
    }

    public void RemoveDescriptionsModifiedHandler(System.EventHandler<AddTelegramDescriptions.DescriptionsModifiedEventArgs> handler)
    {
        _bosTable.RemoveModifiedHandler(handler);
        _directions.RemoveModifiedHandler(handler);
        _lkzCache.RemoveModifiedHandler(handler);
        _okzCache.RemoveModifiedHandler(handler);
    }

    /// <summary>
    /// Saving is allowed exactly while the BOS table reports that it is running. The other stores
    /// are not consulted.
    /// </summary>
    public bool CanSave()
    {
        return _bosTable.IsRunning();
    }

    /// <summary>
    /// Empties the OKZ, LKZ and BOS stores, while the directions store keeps its contents.
    /// </summary>
    public virtual void ClearCollections()
    {
        _okzCache.Clear();
        _lkzCache.Clear();
        _bosTable.Clear();
    }
}
