/*
 * Keeps positions in a dictionary keyed by address and guards it with one lock object, which
 * subclasses can reach along with the controller and the state. UpdatePosition creates a position
 * the first time an address is seen, subscribes to that position's change event, and moves its
 * coordinates on later calls. Each such change is passed on through PositionModified. Storage
 * listeners live in a delegate that is updated without locks. Start and Stop only toggle the
 * running flag, and Dispose stops the storage once.
 */
using BosMon.Data.Location;
using BosMon.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VehicleLocationManager;
using VehicleLocationManager.Models;

internal class PositionStorage : IDisposable {
	private VehicleLocationController context;
	private bool isRunning;
	private long latestTimestamp;
	private EventHandler<StorageEventArgs> storageChanged;
	private StorageState state;
	public EventHandler<PositionModifiedEventArgs> PositionModified;
	private bool disposed;
	private Dictionary<string, Position> positions = new Dictionary<string, Position> ();
	private object syncLock = new object ();
	/// <summary>
	/// Copies the source's address-to-position pairs, so both storages refer to the same Position
	/// objects; the copied entries do not get the OnPositionModified handler that UpdatePosition
	/// attaches.
	/// </summary>
	public PositionStorage (VehicleLocationController context, PositionStorage source = null) {
		this.context = context ?? throw new BosMonArgumentNullException (StringTable.gr (-264617846));
		if (source != null) {
			foreach (KeyValuePair<string, Position> entry in source.positions) {
				positions.Add (entry.Key, entry.Value);
			}
		}
	}
	public void AddStorageListener (EventHandler<StorageEventArgs> handler) {
		EventHandler<StorageEventArgs> current = storageChanged;
		EventHandler<StorageEventArgs> previous;
		// If another thread replaced the delegate between the read and the exchange,
		// CompareExchange returns that newer value and the combine is retried on it, so a
		// concurrent subscription is not lost.
		do {
			previous = current;
			EventHandler<StorageEventArgs> combined = (EventHandler<StorageEventArgs>)Delegate.Combine (previous, handler);
			current = Interlocked.CompareExchange (ref storageChanged, combined, previous);
		} while (current != previous);
	}
	public void RemoveStorageListener (EventHandler<StorageEventArgs> handler) {
		EventHandler<StorageEventArgs> current = storageChanged;
		EventHandler<StorageEventArgs> previous;
		// This is the same retry loop as in AddStorageListener; removing a handler that is not
		// subscribed leaves the delegate unchanged.
		do {
			previous = current;
			EventHandler<StorageEventArgs> remaining = (EventHandler<StorageEventArgs>)Delegate.Remove (previous, handler);
			current = Interlocked.CompareExchange (ref storageChanged, remaining, previous);
		} while (current != previous);
	}
	public StorageState GetState () {
		return state;
	}
	protected void SetState (StorageState value) {
		state = value;
	}
	public long GetLatestTimestamp () {
		return latestTimestamp;
	}
	public bool IsRunning () {
		return isRunning;
	}
	protected object GetSyncLock () {
		return syncLock;
	}
	protected VehicleLocationController GetContext () {
		return context;
	}
	protected void RaiseStorageEvent (object sender, StorageEventArgs e) {
		storageChanged?.Invoke (sender, e);
	}
	/// <summary>
	/// Keeps only the largest timestamp seen: with 100 stored, 90 leaves it at 100 and 120 raises
	/// it to 120.
	/// </summary>
	protected virtual void UpdateLatestTimestamp (long timestamp) {
		if (timestamp > latestTimestamp) {
			latestTimestamp = timestamp;
		}
	}
	public bool TryGetPosition (string address, out Position position) {
		lock (syncLock) {
			return positions.TryGetValue (address, out position);
		}
	}
	public Position GetPosition (string address) {
		lock (syncLock) {
			if (positions.TryGetValue (address, out Position position)) {
				return position;
			}
		}
		throw new BosMonNotFoundException ();
	}
	/// <summary>
	/// As an iterator this runs lazily when enumerated and holds the lock until enumeration ends or
	/// is disposed; addresses that are not stored are skipped.
	/// </summary>
	public IEnumerable<Position> GetPositions (IEnumerable<string> addresses) {
		lock (syncLock) {
			foreach (string address in addresses) {
				if (positions.TryGetValue (address, out Position position)) {
					yield return position;
				}
			}
		}
	}
	public bool UpdatePosition (string address, int type, long timestamp, uint flags, GeoCoordinates coordinates, out Position position) {
		lock (syncLock) {
			// The first report for an address creates the position under the lock and subscribes
			// to its changes before the position becomes visible in the dictionary.
			if (!positions.TryGetValue (address, out position)) {
				position = CreatePosition ();
				position.PositionModifiedEvent += new EventHandler (OnPositionModified);
				positions.Add (address, position);
			}
		}
		// The coordinate comparison, type check and update run outside the lock; a differing type
		// only throws when the coordinates change, and unchanged coordinates return false without
		// touching the position.
		if (position.Coordinates != coordinates) {
			if (position.Type != type) {
				throw new BosMonArgumentException (StringTable.gr (-264617755));
			}
			position.UpdateCoordinates (timestamp, flags, coordinates);
			return true;
		}
		return false;

		// Type 0 builds a plain Position and type 1 a VehiclePosition; any other type throws, with
		// the number formatted into the message.
		Position CreatePosition () {
			switch (type) {
			case 0:
				return new Position (address, timestamp, flags, coordinates);
			case 1:
				return new VehiclePosition (address, timestamp, flags, coordinates);
			default:
				throw new BosMonArgumentException (string.Format (StringTable.gr (-264617922), type));
			}
		}
	}
	public void RemovePosition (string address) {
		lock (syncLock) {
			if (positions.TryGetValue (address, out Position position)) {
				// A new delegate for the same method on this instance compares equal, so this
				// unsubscribes the handler added in UpdatePosition; an unknown address is ignored.
				position.PositionModifiedEvent -= new EventHandler (OnPositionModified);
				positions.Remove (address);
			}
		}
	}
	/// <summary>
	/// Passes the change on with the modified position as the sender and as the position in the
	/// args; the args' first argument is null.
	/// </summary>
	protected virtual void OnPositionModified (object sender, EventArgs e) {
		// A position changing while nothing is subscribed raises nothing.
		PositionModified?.Invoke (sender, new PositionModifiedEventArgs (null, (Position)sender));
	}
	/// <summary>
	/// Returns a snapshot, so later additions or removals do not alter the returned array.
	/// </summary>
	public Position[] GetAllPositions () {
		lock (syncLock) {
			return positions.Values.ToArray ();
		}
	}
	public virtual void Start () {
		isRunning = true;
	}
	public virtual void Stop () {
		isRunning = false;
	}
	/// <summary>
	/// The disposed flag turns repeated calls into no-ops; Stop runs only on the disposing path.
	/// </summary>
	protected virtual void Dispose2 (bool disposing) {
		if (!disposed) {
			if (disposing) {
				Stop ();
			}
			disposed = true;
		}
	}
	public void Dispose () {
		Dispose2 (true);
		GC.SuppressFinalize (this);
	}
}
