using System;
using System.Collections.Generic;
using AddTelegramDescriptions;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using FmsStatusStorage;
using FmsStatusStorage.Core;
using FmsStatusStorage.Events;

internal abstract class FmsStatusStoreBase
{
    private StatusStorageCoordinator host;
    private Dictionary<uint, IFmsStatus> statuses = new Dictionary<uint, IFmsStatus>();
    private bool subscribed;
    private AddTelegramDescriptionsPlugin descriptionsPlugin;
    private object syncRoot = new object();
    private long highestTicks;
    /// <summary>
    /// Starting with an empty handler means raising the event never meets a null delegate, even
    /// when no listener is registered or all have been removed.
    /// </summary>
    private event EventHandler<StorageEventArgs> StatusChanged = (sender, e) => { };
    private StorageState state;
    public abstract void Initialize();
    public abstract void UpdateStatus(string p0, FmsStatusItem p1);
    public FmsStatusStoreBase(StatusStorageCoordinator a_host)
    {
        if (a_host == null)
            throw new ArgumentNullException();
        host = a_host;
        // A missing plugin only logs a warning; GetOrCreateStatus then creates records without
        // descriptions.
        descriptionsPlugin = host.GetPluginHost().GetPlugin("AddTelegramDescriptions") as AddTelegramDescriptionsPlugin;
        if (descriptionsPlugin == null)
            BosMonLog.WriteLine(LogSeverity.Warning, "StorageBase", "Невозможно подключить плагин описаний ФСС", "CantCreatePlugin");
    }
    public FmsStatusStoreBase(StatusStorageCoordinator a_host, FmsStatusStoreBase a_storage) : this(a_host)
    {
        if (a_storage == null)
            return;
        // Only the map entries are taken over, so both stores hold the same status objects; state,
        // ticks and subscription start fresh.
        foreach (var keyValuePair in a_storage.statuses)
        {
            statuses.Add(keyValuePair.Key, keyValuePair.Value);
        }
    }
    public StorageState GetState()
    {
        return state;
    }
    protected void SetState(StorageState value)
    {
        state = value;
    }
    public void AddStatusChangedHandler(EventHandler<StorageEventArgs> handler)
    {
        StatusChanged += handler;
    }
    public void RemoveStatusChangedHandler(EventHandler<StorageEventArgs> handler)
    {
        StatusChanged -= handler;
    }
    public long GetHighestTicks()
    {
        return highestTicks;
    }
    public bool IsSubscribed()
    {
        return subscribed;
    }
    protected object GetSyncRoot()
    {
        return syncRoot;
    }
    protected StatusStorageCoordinator GetHost()
    {
        return host;
    }
    protected Dictionary<uint, IFmsStatus> GetStatusMap()
    {
        return statuses;
    }
    protected void RaiseStatusChanged(object sender, StorageEventArgs e)
    {
        StatusChanged(sender, e);
    }
    private uint ParseSerialNumber(string signature)
    {
        try
        {
            // Example: a signature starting "0000A1B2" yields 0xA1B2 = 41394; fewer than eight
            // characters or non-hex text throw here.
            return Convert.ToUInt32(signature.Substring(0, 8), 16);
        }
        catch (Exception ex)
        {
            // Known parse failures are wrapped in the host's internal exception; anything else,
            // such as a null signature, is rethrown unchanged.
            if (ex is ArgumentException || ex is ArgumentOutOfRangeException || ex is FormatException ||
                ex is OverflowException)
            {
                throw new BosMonInternalException("Служебный номер стоит первым в сигнатуре статуса", ex);
            }

            throw;
        }
    }
    /// <summary>
    /// Keeps only the largest value seen; equal or smaller ticks leave it as is.
    /// </summary>
    protected virtual void UpdateHighestTicks(long ticks)
    {
        if (ticks > highestTicks)
        {
            highestTicks = ticks;
        }
    }
    /// <summary>
    /// Attach wires this to the processor's event, and the base does nothing, so derived stores
    /// override it to react to changes.
    /// </summary>
    protected virtual void OnStatusChanged(object sender, FmsStatusEventArgs e)
    {
    }
    public IFmsStatus GetStatus(string signature)
    {
        return GetOrCreateStatus(ParseSerialNumber(signature));
    }
    public IFmsStatus GetOrCreateStatus(uint a_serialNumber)
    {
        IFmsStatus result;
        Dictionary<uint, IFmsStatus> dictionary = statuses;
        // The lock is released before the plugin lookup and creation, so the later write uses the
        // indexer, which overwrites instead of throwing if the same number was inserted meanwhile.
        lock (dictionary)
        {
            if (statuses.TryGetValue(a_serialNumber, out result))
            {
                return result;
            }
        }

        FmsStatusElementDescription fmsStatusElementDescription = null;
        if (descriptionsPlugin != null)
        {
            // The plugin instance is only checked for presence; the lookup itself goes through the
            // static Get.
            var description = AddTelegramDescriptionsPlugin.Get(a_serialNumber, 0u, 0u);
            if (description != null)
            {
                fmsStatusElementDescription = new FmsStatusElementDescription(description.FmsBosDescription,
                    description.FmsLkzDescription, description.FmsOkzDescription, description.FmsFzgDescription);
            }
        }

        // The record name is the number as eight uppercase hex digits, e.g. 41394 becomes
        // "0000A1B2", matching the signature prefix.
        result = new FmsStatus(a_serialNumber.ToString("X8"), fmsStatusElementDescription);
        ((FmsStatus) result).Append(new FmsStatusItem(DateTime.Now.Ticks,
            (byte) host.GetConfiguration().GetPrimaryLevel(), FmsStatusItem.INFO_DIRECTION_FROM_VEHICLE,
            FmsStatusItem.FLAG_IS_INITIAL_STATUS | FmsStatusItem.FLAG_IS_AUTO_GENERATED, null));
        ((FmsStatus) result).Append(new FmsStatusItem(DateTime.Now.Ticks,
            (byte) host.GetConfiguration().GetSecondaryLevel(), FmsStatusItem.INFO_DIRECTION_TO_VEHICLE,
            FmsStatusItem.FLAG_IS_INITIAL_STATUS | FmsStatusItem.FLAG_IS_AUTO_GENERATED, null));
        dictionary = statuses;
        lock (dictionary)
        {
            statuses[a_serialNumber] = result;
        }

        return result;
    }
    public bool TryGetStatus(string signature, out IFmsStatus a_status)
    {
        return TryGetStatusById(ParseSerialNumber(signature), out a_status);
    }
    public bool TryGetStatusById(uint a_serialNumber, out IFmsStatus a_status)
    {
        Dictionary<uint, IFmsStatus> dictionary = statuses;
        lock (dictionary)
        {
            return statuses.TryGetValue(a_serialNumber, out a_status);
        }
    }
    public IFmsStatus[] GetAllStatuses()
    {
        Dictionary<uint, IFmsStatus> dictionary = statuses;
        lock (dictionary)
        {
            // Returns a copy so callers can iterate without the lock; later map changes do not
            // show in it.
            var fmsStatusArray = new IFmsStatus[statuses.Count];
            statuses.Values.CopyTo(fmsStatusArray, 0);
            return fmsStatusArray;
        }
    }
    public virtual void Attach()
    {
        object lockObject = syncRoot;
        lock (lockObject)
        {
            // Repeated calls return early, so the handler is never subscribed twice.
            if (subscribed)
                return;
            host.GetFmsStatusProcessor().StatusChangedEvent +=
                new FmsStatusEvenHandler(OnStatusChanged);
            subscribed = true;
        }
    }
    public virtual void Detach()
    {
        object lockObject = syncRoot;
        lock (lockObject)
        {
            if (!subscribed)
                return;
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            host.GetFmsStatusProcessor().StatusChangedEvent -= new FmsStatusEvenHandler(OnStatusChanged);
            subscribed = false;
        }
    }
}
