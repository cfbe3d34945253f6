/*
 * Keeps a map of vehicles keyed by id, each with its current status telegrams, for subclasses that
 * implement Initialize and ApplyTelegram. GetOrCreateVehicle is the path for incoming telegrams:
 * it looks up or inserts the vehicle under a private lock, then hands the telegrams to the host's
 * status processor with that lock released. Subscribing attaches the overridable OnStatusChanged
 * to that processor's status event at most once. Storage-change handlers are added and removed
 * without locking and raised by subclasses.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using AddTelegramDescriptions;
using VehicleStatusManager;
using VehicleStatusManager.Core;
using VehicleStatusManager.Models;

/// <summary>
/// Represents a storage that stores all available <see cref="VehicleWithStatus"/>
/// </summary>
internal abstract class VehicleStatusTracker
{
    private VehicleStatusService host;
    private bool subscribed;
    private long lastTimestamp;
    private EventHandler<StorageEventArgs> storageChanged;
    private StorageState storageState;
    /// <summary>
    /// After construction it is accessed only while holding syncLock, which also guards the
    /// subscribed flag.
    /// </summary>
    private Dictionary<string, VehicleWithStatus> vehicles = new Dictionary<string, VehicleWithStatus>();
    private object syncLock = new object();

    /// <summary>
    /// Initializes the storage.
    /// </summary>
    public abstract void Initialize();

    /// <summary>
    /// Adds a new <see cref="StatusTelegram"/> to the corresponding <see cref="VehicleWithStatus"/> specified by the vehicleId.
    /// </summary>
    public abstract void ApplyTelegram(string vehicleId, StatusTelegram telegram);

    public VehicleStatusTracker(VehicleStatusService service)
    {
        // A null service throws at once, so later uses of host need no null checks.
        host = service ?? throw new ArgumentNullException();
    }

    public VehicleStatusTracker(VehicleStatusService service, VehicleStatusTracker source) : this(service)
    {
        if (source != null)
        {
            // Copies each key and value of the source map; a null source leaves this map empty,
            // and the source is read without its lock.
            foreach (KeyValuePair<string, VehicleWithStatus> entry in source.vehicles)
            {
                vehicles.Add(entry.Key, entry.Value);
            }
        }
    }

    public void AddStorageChanged(EventHandler<StorageEventArgs> handler)
    {
        EventHandler<StorageEventArgs> current = storageChanged;
        EventHandler<StorageEventArgs> previous;
        // Lock-free add: publish the combined list only if the field still holds the snapshot. If
        // another thread changed it meanwhile, CompareExchange returns the newer list and the loop
        // retries on it, so no handler is lost.
        do
        {
            previous = current;
            EventHandler<StorageEventArgs> combined = (EventHandler<StorageEventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref storageChanged, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveStorageChanged(EventHandler<StorageEventArgs> handler)
    {
        EventHandler<StorageEventArgs> current = storageChanged;
        EventHandler<StorageEventArgs> previous;
        do
        {
            previous = current;
            // Same retry loop; removing an absent handler leaves the list unchanged, and removing
            // the last one sets the field to null.
            EventHandler<StorageEventArgs> remaining = (EventHandler<StorageEventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref storageChanged, remaining, previous);
        }
        while (current != previous);
    }

    public StorageState GetStorageState()
    {
        return storageState;
    }

    protected void SetStorageState(StorageState state)
    {
        storageState = state;
    }

    public long GetLastTimestamp()
    {
        return lastTimestamp;
    }

    public bool IsSubscribed()
    {
        return subscribed;
    }

    protected object GetSyncLock()
    {
        return syncLock;
    }

    protected VehicleStatusService GetHost()
    {
        return host;
    }

    protected void RaiseStorageChanged(object sender, StorageEventArgs e)
    {
        // Reads the field once, so a concurrent removal cannot make the null check and the call
        // see different values.
        EventHandler<StorageEventArgs> handler = storageChanged;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    protected virtual void UpdateTimestamp(long timestamp)
    {
        // Only moves forward: with lastTimestamp 500, a call with 300 is ignored and one with 700
        // stores 700.
        if (timestamp > lastTimestamp)
        {
            lastTimestamp = timestamp;
        }
    }

    protected virtual void OnStatusChanged(object sender, VehicleStatusEventArgs e)
    {
    }

    public VehicleWithStatus GetOrCreateVehicle(string vehicleId, StatusTelegram statusFromVehicle, StatusTelegram statusToVehicle)
    {
        VehicleWithStatus vehicle;
        bool released = false;
        // Entered by hand rather than with lock so it can be released before processor events run;
        // released makes finally exit only if an exception came first, and never twice.
        Monitor.Enter(syncLock);
        try
        {
            if (!vehicles.TryGetValue(vehicleId, out vehicle))
            {
                // A new vehicle always gets both telegrams: a missing one is built with a fresh
                // unique timestamp and the configured default status for its direction.
                if (statusFromVehicle == null)
                {
                    statusFromVehicle = new StatusTelegram(BosMon.Instance.Host.GetUniqueTimestamp(), vehicleId, StatusTelegram.DIRECTION.FROM_VEHICLE, 10u, 0, host.GetConfigStore().GetDefaultStatusFromVehicle(), null);
                }
                if (statusToVehicle == null)
                {
                    statusToVehicle = new StatusTelegram(BosMon.Instance.Host.GetUniqueTimestamp(), vehicleId, StatusTelegram.DIRECTION.TO_VEHICLE, 10u, 0, host.GetConfigStore().GetDefaultStatusToVehicle(), null);
                }
                vehicle = new VehicleWithStatus(vehicleId, AddTelegramDescriptionsPlugin.GetVehicleDescription(vehicleId), statusFromVehicle, statusToVehicle);
                vehicles[vehicleId] = vehicle;
                // The vehicle is already stored, so other threads can find it while the
                // initial-status events run without the lock.
                Monitor.Exit(syncLock);
                released = true;
                host.GetVehicleStatusProcessor().RaiseInitialStatus(vehicle, new VehicleStatusEventArgs(vehicle, statusFromVehicle));
                host.GetVehicleStatusProcessor().RaiseInitialStatus(vehicle, new VehicleStatusEventArgs(vehicle, statusToVehicle));
                return vehicle;
            }
            Monitor.Exit(syncLock);
            released = true;
            // An existing vehicle forwards only the telegrams actually passed, as new events; with
            // both null it is just returned.
            if (statusFromVehicle != null)
            {
                host.GetVehicleStatusProcessor().NewEvent(vehicle, new VehicleStatusEventArgs(vehicle, statusFromVehicle));
            }
            if (statusToVehicle != null)
            {
                host.GetVehicleStatusProcessor().NewEvent(vehicle, new VehicleStatusEventArgs(vehicle, statusToVehicle));
            }
        }
        finally
        {
            if (!released)
            {
                Monitor.Exit(syncLock);
            }
        }
        return vehicle;
    }

    public bool TryGetVehicle(string vehicleId, out VehicleWithStatus vehicle)
    {
        lock (syncLock)
        {
            return vehicles.TryGetValue(vehicleId, out vehicle);
        }
    }

    public VehicleWithStatus[] GetAllVehicles()
    {
        lock (syncLock)
        {
            return vehicles.Values.ToArray();
        }
    }

    public virtual void Subscribe()
    {
        lock (syncLock)
        {
            // Keeps repeated calls from attaching OnStatusChanged more than once.
            if (!subscribed)
            {
                IVehicleStatusEventProcessor processor = host.GetVehicleStatusProcessor();
                processor.StatusChangedEvent += new VehicleStatusEvenHandler(OnStatusChanged);
                subscribed = true;
            }
        }
    }

    public virtual void Unsubscribe()
    {
        lock (syncLock)
        {
            if (subscribed)
            {
                IVehicleStatusEventProcessor processor = host.GetVehicleStatusProcessor();
                // A new delegate for the same method and instance compares equal to the one added,
                // so this detaches it.
                processor.StatusChangedEvent -= new VehicleStatusEvenHandler(OnStatusChanged);
                subscribed = false;
            }
        }
    }
}
