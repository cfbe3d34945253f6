using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Location;
using BosMon.Data.Processors;
using BosMon.DBManagement;
using BosMon.Exceptions;

/// <summary>Position event processor forwarding to an underlying position storage and managing position layers.</summary>
internal sealed class PositionProcessor : IPositionEventProcessor, IEventProcessor, IDisposable
{
    #region Fields
    /// <summary>A reference to the underlying position storage.</summary>
    private PositionStorage _innerProcessor;
    /// <summary>The collection of position layers.</summary>
    private List<PositionLayer> _positionLayers = new List<PositionLayer>();
    /// <summary>True if this instance has been disposed, otherwise false.</summary>
    private bool _disposed;
    /// <summary>PositionModifiedEvent event.</summary>
    private EventHandler<PositionModifiedEventArgs> _positionModifiedEvent;
    /// <summary>The name of this processor.</summary>
    public static string processorName = StringTable.gr(-264617885);
    #endregion
    #region Ctors
    /// <summary>
    /// Ctor of Class PositionProcessor.
    /// </summary>
    /// <exception cref="T:BosMon.Exceptions.BosMonArgumentNullException">
    /// <paramref name="innerProcessor"/> argument is a null reference.
    /// </exception>
    public PositionProcessor(VehicleLocationController owner, PositionStorage innerProcessor)
    {
        // The owner argument is neither checked nor stored.
        _innerProcessor = innerProcessor ?? throw new BosMonArgumentNullException(StringTable.gr(-264617963));
        // The processor relays the storage's events; SetStore and Dispose must detach this handler
        // again or the storage keeps this processor referenced.
        _innerProcessor.PositionModified += _innerProcessor_PositionModifiedEvent;
    }
    #endregion
    #region Events
    /// <summary>
    /// PositionModifiedEvent event.
    /// Raised when a <see cref="Position"/> within the processor has been modified.
    /// </summary>
    public event EventHandler<PositionModifiedEventArgs> PositionModifiedEvent
    {
        // Same lock-free compare-and-retry subscription as PositionStorage.AddStorageListener.
        add
        {
            EventHandler<PositionModifiedEventArgs> x, y;
            do
            {
                x = _positionModifiedEvent;
                EventHandler<PositionModifiedEventArgs> newRef = (EventHandler<PositionModifiedEventArgs>)Delegate.Combine(x, value);
                y = Interlocked.CompareExchange(ref _positionModifiedEvent, newRef, x);
            }
            while (y != x);
        }
        remove
        {
            EventHandler<PositionModifiedEventArgs> x, y;
            do
            {
                x = _positionModifiedEvent;
                EventHandler<PositionModifiedEventArgs> newRef = (EventHandler<PositionModifiedEventArgs>)Delegate.Remove(x, value);
                y = Interlocked.CompareExchange(ref _positionModifiedEvent, newRef, x);
            }
            while (y != x);
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Gets the underlying <see cref="PositionStorage"/> instance.
    /// </summary>
    public PositionStorage GetStore()
    {
        return _innerProcessor;
    }

    /// <summary>
    /// Sets the underlying <see cref="PositionStorage"/> instance.
    /// </summary>
    /// <exception cref="T:BosMon.Exceptions.BosMonArgumentNullException">
    /// <paramref name="value"/> argument is a null reference.
    /// </exception>
    public void SetStore(PositionStorage value)
    {
        if (value == null)
        {
            throw new BosMonArgumentNullException(StringTable.gr(-264617906));
        }
        // The handler moves from the old store to the new one so events are never relayed from
        // both at once. The old store is neither stopped nor disposed here.
        _innerProcessor.PositionModified -= _innerProcessor_PositionModifiedEvent;
        _innerProcessor = value;
        _innerProcessor.PositionModified += _innerProcessor_PositionModifiedEvent;
    }

    /// <summary>
    /// Re-raises with this processor as sender; the storage's sender is dropped.
    /// </summary>
    private void _innerProcessor_PositionModifiedEvent(object senderRef, PositionModifiedEventArgs e)
    {
        if (_positionModifiedEvent != null)
        {
            // Reads the field twice, so a concurrent unsubscribe between the check and the call
            // can leave it null.
            _positionModifiedEvent(this, e);
        }
    }
    #endregion
    #region IPositionEventProcessor Implementation
    /// <summary>
    /// Attempts to get the <see cref="T:BosMon.Data.Location.Position"/> from the processor
    /// with the given <paramref name="id"/> and returns a value indicating if the operation succeeded.
    /// </summary>
    /// <param name="position">Position result.</param>
    /// <returns>True if the operation succeeded, otherwise false.</returns>
    public bool TryGetPosition(string id, out Position position)
    {
        return _innerProcessor.TryGetPosition(id, out position);
    }

    /// <summary>
    /// Gets the <see cref="T:BosMon.Data.Location.Position"/> from the processor with the given <paramref name="id"/>.
    /// </summary>
    /// <exception cref="T:BosMon.Exceptions.BosMonNotFoundException">
    /// The operation failed because the instance could not find the position.
    /// </exception>
    public Position GetPosition(string id)
    {
        return _innerProcessor.GetPosition(id);
    }
    /// <summary>
    /// Gets an enumeration of <see cref="T:BosMon.Data.Location.Position"/>'s from the processor
    /// that contains the requested <paramref name="ids"/>.
    /// If an id doesn't exists in the processor, it is simply ignored and not included in the enumeration.
    /// </summary>
    public IEnumerable<Position> GetPositions(IEnumerable<string> ids)
    {
        return _innerProcessor.GetPositions(ids);
    }
    /// <summary>
    /// Gets a array containing all positions of the processor.
    /// </summary>
    public Position[] GetPositions()
    {
        return _innerProcessor.GetAllPositions();
    }

    /// <summary>
    /// Sets(updates) or creates the position for the given <paramref name="id"/> with the given <paramref name="telegramType"/> and <paramref name="coordinates"/>.
    /// </summary>
    /// <param name="id">Unique ID of telegram client.</param>
    /// <param name="telegramType">The type of telegram that was received.</param>
    /// <param name="messageFlags">Message flags avaliable to set.</param>
    /// <param name="coordinates">Geocoordinates to store at position.</param>
    public void SetPosition(string id, int telegramType, uint messageFlags, GeoCoordinates coordinates)
    {
        Position pos;
        // The timestamp comes from the host, not the caller, so every SetPosition counts as a
        // fresh report. Whether anything changed is discarded.
        _innerProcessor.UpdatePosition(id, telegramType, BosMon.Instance.Host.GetUniqueTimestamp(), messageFlags, coordinates, out pos);
    }
    /// <summary>
    /// Removes the position based on the given <paramref name="id"/>.
    /// </summary>
    /// <param name="id">
    /// Key with which the position was associated.
    /// </param>
    public void RemovePosition(string id)
    {
        _innerProcessor.RemovePosition(id);
    }

    /// <summary>
    /// Adds the given position instance to the layer with the given id if the layer doesn't contain it already.
    /// </summary>
    public void AddPosition(int layerId, Position position)
    {
        // Every layer with a matching id gets the position, and an unknown layer id is silently
        // ignored. Duplicates within one layer are prevented.
        lock (_positionLayers)
        {
            foreach (PositionLayer layer in _positionLayers)
            {
                if (layer.Id == layerId && !layer.Contains(position))
                {
                    layer.Add(position);
                }
            }
        }
    }

    /// <summary>
    /// Gets an array of position layer names.
    /// </summary>
    public string[] GetLayerNames()
    {
        lock (_positionLayers)
        {
            string[] names = new string[_positionLayers.Count];
            for (int i = 0; i < _positionLayers.Count; i++)
            {
                names[i] = _positionLayers[i].Name;
            }
            return names;
        }
    }

    /// <summary>
    /// Ads a new position layer to the instance.
    /// </summary>
    /// <exception cref="T:BosMon.Exceptions.BosMonArgumentException">
    /// A position layer with the given <paramref name="layerId"/> already exists.
    /// </exception>
    public PositionLayer AddLayer(int layerId, string name)
    {
        // Layer ids are unique: a duplicate id throws, with the new name in the message.
        lock (_positionLayers)
        {
            foreach (PositionLayer layer in _positionLayers)
            {
                if (layer.Id == layerId)
                {
                    throw new BosMonArgumentException(StringTable.gr(-264617892) + name + StringTable.gr(-264617557));
                }
            }
            PositionLayer positionLayer = new PositionLayer(layerId, name);
            positionLayer.CollectionChanged += PositionLayer_CollectionChanged;
            _positionLayers.Add(positionLayer);
            return positionLayer;
        }
    }

    /// <summary>
    /// Removes a position layer from the instance.
    /// </summary>
    public void RemoveLayer(int layerId)
    {
        lock (_positionLayers)
        {
            // Removes only the first match, which is enough because AddLayer keeps ids unique; an
            // unknown id is a no-op.
            for (int i = 0; i < _positionLayers.Count; i++)
            {
                if (_positionLayers[i].Id == layerId)
                {
                    _positionLayers[i].CollectionChanged -= PositionLayer_CollectionChanged;
                    _positionLayers.RemoveAt(i);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only casts the sender; a change inside a layer currently has no further effect.
    /// </summary>
    private void PositionLayer_CollectionChanged(object sender, NotifyCollectionChangedEventArgs<Position> e)
    {
        PositionLayer positionLayer = (PositionLayer)sender;
    }

    /// <summary>
    /// Gets an array of all position layers.
    /// </summary>
    public PositionLayer[] GetLayers()
    {
        lock (_positionLayers)
        {
            // Returns a copy so callers can enumerate without holding the layer lock.
            return _positionLayers.ToArray();
        }
    }

    /// <summary>
    /// Gets the <see cref="T:BosMon.Data.Location.PositionLayer"/> from the processor with the given <paramref name="layerId"/>.
    /// </summary>
    /// <exception cref="T:BosMon.Exceptions.BosMonNotFoundException">
    /// The operation failed because the instance could not find the position layer.
    /// </exception>
    public PositionLayer GetLayer(int layerId)
    {
        lock (_positionLayers)
        {
            foreach (PositionLayer layer in _positionLayers)
            {
                if (layer.Id == layerId)
                {
                    return layer;
                }
            }
        }
        // Thrown outside the lock; an unknown layer id is an error here, while TryGetLayer returns
        // false instead.
        throw new BosMonNotFoundException();
    }

    /// <summary>
    /// Attempts to get the <see cref="T:BosMon.Data.Location.PositionLayer"/> from the processor
    /// with the given <paramref name="layerId"/> and returns a value indicating if the operation succeeded.
    /// </summary>
    /// <param name="layer">PositionLayer result.</param>
    /// <returns>True if the operation succeeded, otherwise false.</returns>
    public bool TryGetLayer(int layerId, out PositionLayer layer)
    {
        lock (_positionLayers)
        {
            foreach (PositionLayer pos in _positionLayers)
            {
                if (pos.Id == layerId)
                {
                    layer = pos;
                    return true;
                }
            }
        }
        layer = null;
        return false;
    }
    #endregion
    #region IEventProcessor Implementation
    /// <summary>
    /// The name of this processor.
    /// </summary>
    public string Name
    {
        get { return processorName; }
    }
	#endregion

	#region IDisposable Implementation
	/// <summary>
	/// Releases all resources used by this instance.
	/// </summary>
	public void Dispose()
	{
		if (!_disposed)
		{
			// The flag is set first so a second Dispose call does nothing. Layers and the store
			// are left as they are.
			_disposed = true;
			_innerProcessor.PositionModified -= _innerProcessor_PositionModifiedEvent;
			GC.SuppressFinalize(this);
		}
	}
	#endregion
}


/// <summary>Resets or removes positions of vehicles which haven't reported within the retention time.</summary>
internal sealed class StalePositionCleaner
{
    /// <summary>Position processor holding the positions to check.</summary>
    private readonly PositionProcessor _positionProcessor;
    /// <summary>Settings providing the retention time in seconds.</summary>
    private readonly BosMonSettings _settings;

	/// <summary>Ctor of Class StalePositionCleaner, initializes a new instance of it.</summary>
	/// <exception cref="T:BosMon.Exceptions.BosMonArgumentNullException">
	/// At <paramref name="positionProcessor"/> or <paramref name="globalSettings"/> argument is a null reference.
	/// </exception>
	public StalePositionCleaner(PositionProcessor positionProcessor, BosMonSettings globalSettings)
    {
        _settings = globalSettings ?? throw new BosMonArgumentNullException(StringTable.gr(-264613894));
        _positionProcessor = positionProcessor ?? throw new BosMonArgumentNullException(StringTable.gr(-264613948));
    }

    /// <summary>Moves vehicles which haven't reported within the retention time to their base coordinates, or removes them if no base is known.</summary>
    public void RemoveStalePositions()
    {
        // Positions older than now minus the retention time are stale. For example, a retention of
        // 600 s gives a cutoff of 600 × 10,000,000 = 6,000,000,000 ticks before now. This assumes
        // Position.Timestamp uses UtcNow ticks, while SetPosition stamps with the host's unique
        // timestamp.
        long threshold = DateTime.UtcNow.Ticks - ((Int64)_settings.GetRetentionSeconds() * TimeSpan.TicksPerSecond);
        // Iterates a snapshot array, so SetPosition and RemovePosition below can modify the
        // storage during the loop.
        foreach (Position position in _positionProcessor.GetPositions())
        {
            // Positions with flag 1 were already reset to their base and are skipped, so each
            // vehicle is reset once rather than on every pass.
            if (position.Timestamp < threshold && !position.IsFlagSet(1u))
            {
                // Assumes a description is always returned; a null result would throw on the next
                // line.
                VehicleDescription description = AddTelegramDescriptions.AddTelegramDescriptionsPlugin.GetVehicleDescription(position.Address);
                if (!description.BaseCoordinates.IsEmpty())
                {
                    // Marks the position with flag 1 and gives it a new host timestamp. Only a
                    // changed coordinate updates it, so a vehicle already standing at its base
                    // keeps its old timestamp and flags.
                    _positionProcessor.SetPosition(position.Address, position.Type, 1u, description.BaseCoordinates);

                }
                else
                {
                    // Without known base coordinates the vehicle is dropped entirely.
                    _positionProcessor.RemovePosition(position.Address);
                }
            }
        }
    }

    /// <summary>
    /// Start, Stop and Reset are empty; RemoveStalePositions must be called from outside.
    /// </summary>
    public void Start()
    {
    }

    public void Stop()
    {
    }
    public void Reset()
    {
    }
}

/// <summary>
/// Position storage that registers itself as a monitored source with the host; positions are meant
/// to pass through a queue signalled by _autoEvent.
/// </summary>
internal sealed partial class QueuedPositionSource : PositionStorage
{
    #region Fields
    /// <summary>Database configuration.</summary>
    private readonly IBosMonDBConfiguration _dbcfg;
    /// <summary>Owning controller.</summary>
    private readonly VehicleLocationController _controller;
    /// <summary>Settings of the controller.</summary>
    private readonly BosMonSettings _settings;
	/// <summary>Concurrent Queue containing pending position items.</summary>
	private readonly ConcurrentQueue<PositionItem> _queue = new ConcurrentQueue<PositionItem>();
	/// <summary>Signaled when items are pending.</summary>
	private readonly AutoResetEvent _autoEvent = new AutoResetEvent(false);
	/// <summary>Monitored source registered with the host.</summary>
	private readonly MonitoredSource _monitoredSource;
	#endregion
	#region Ctors
	/// <summary>Ctor of Class QueuedPositionSource, initializes a new instance of it.</summary>
	/// <exception cref="T:BosMon.Exceptions.BosMonArgumentNullException">
	/// At <paramref name="controller"/> or <paramref name="dbcfg"/> argument is a null reference.
	/// </exception>
	public QueuedPositionSource(VehicleLocationController controller, IBosMonDBConfiguration dbcfg)
		: this(controller, dbcfg, null)
	{
	}
	#endregion
	#region Fields
	/// <summary>Boolean value, true if instance is running.</summary>
	private bool _isRunning;
    /// <summary>Worker thread.</summary>
    private Thread _workerThread;
    /// <summary>Returns true if the instance has been disposed, otherwise false.</summary>
    private bool _disposed;
	#endregion
	#region Ctors
	/// <summary>
	/// Ctor of Class QueuedPositionSource. It derives from PositionStorage.
	/// </summary>
	/// <exception cref="T:BosMon.Exceptions.BosMonArgumentNullException">
	/// At <paramref name="controller"/> or <paramref name="databaseConfiguration"/> argument is a null reference.
	/// </exception>
	public QueuedPositionSource(VehicleLocationController controller, IBosMonDBConfiguration databaseConfiguration, PositionStorage source)
		: base(controller, source)
	{
		// The base constructor has already rejected a null controller, so this check never fires
		// for it.
		_controller = controller ?? throw new BosMonArgumentNullException(StringTable.gr(-264616881));
		_dbcfg = databaseConfiguration ?? throw new BosMonArgumentNullException(StringTable.gr(-264616870));
		// The settings are read once here, so later configuration changes are not seen through
		// _settings.
		_settings = controller.GetConfiguration();
		_monitoredSource = new MonitoredSource(BosMon.Utils.Misc.CreateUID(StringTable.gr(-264616544)), StringTable.gr(-264616561), StringTable.gr(-264616555), SourceState.Running, true, false);
		// Registers a new monitored source with the host on every construction; disposing the
		// store removes it again.
		BosMon.Instance.Host.GetMonitoredSources().Sources.Add(_monitoredSource);
	}
	#endregion
	/// <summary>
	/// The array is readonly but its elements are not, so callers can overwrite entries.
	/// </summary>
	public readonly string[] Fields = new string[] {
		StringTable.gr(-264616787), StringTable.gr(-264616796), StringTable.gr(-264616823), StringTable.gr(-264616825),
		StringTable.gr(-264616725), StringTable.gr(-264616796), StringTable.gr(-264616730), StringTable.gr(-264616825),
		StringTable.gr(-264616713), StringTable.gr(-264616763), StringTable.gr(-264616914), StringTable.gr(-264616901),
		StringTable.gr(-264616954), StringTable.gr(-264616942), StringTable.gr(-264616852), StringTable.gr(-264616858),
		StringTable.gr(-264616843), StringTable.gr(-264616858)};

    #region Nested types

    /// <summary>
    /// Queue item holding a position.
    /// </summary>
    private sealed class PositionItem
    {
        #region Fields

        /// <summary>
        /// The queued position.
        /// </summary>
        public readonly Position Location;

        #endregion
        #region Ctor
        /// <summary>
        /// Constructor of Class PositionItem.
        /// </summary>
        /// <param name="location">
        /// The position to queue.
        /// </param>
        public PositionItem(Position location)

        {
            Location = location;
        }
        #endregion
    }
    #endregion
}
