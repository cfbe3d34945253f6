using System;
using System.Linq;
using BosMon.Prefs;

/// <summary>
/// The plug-in's settings, read from and written to its configuration storage on each call: the database that keeps
/// the statuses, the source filter, the stale-status reset (default statuses, exempt statuses, interval), the
/// statuses that are ignored, the bus communication and the status table sources (section "Sources").
/// </summary>
internal sealed class MonitorSettings
{
    public enum NotifyMode
    {
        NoRequest,
        RequestStatus,
        Broadcast
    }

    private readonly IBosMonConfigurationStorage storage;
    private readonly ConfigurationList sources;

    public MonitorSettings(IBosMonConfigurationStorage storage)
    {
        this.storage = storage;
        sources = new ConfigurationList(storage.GetSection("Sources"));
    }

    public ConfigurationList GetSection() => sources;

    // database that keeps the statuses (none: in memory)
    public int? GetDatabaseId() => storage.ReadNullableInteger("databaseId");
    public void SetDatabaseId(int? id) => storage.Write("databaseId", id);

    // telegram sources whose status telegrams are taken (none: all), sorted for the binary search
    public int[] GetSourceIds() => storage.ReadIntegerArray("sourceIds");
    public void SetSourceIds(int[] ids) => storage.Write("sourceIds", ids.OrderBy(id => id).ToArray());

    // stale-status reset
    public bool GetResetEnabled() => storage.ReadBoolean("resetEnabled", false);
    public void SetResetEnabled(bool value) => storage.Write("resetEnabled", value);
    public int GetResetIntervalMs() => storage.ReadInteger("resetIntervalMs", 3600000);
    public void SetResetIntervalMs(int value) => storage.Write("resetIntervalMs", value);
    public ushort GetDefaultStatusFromVehicle() => (ushort)storage.ReadInteger("defaultStatusFromVehicle", 0);
    public void SetDefaultStatusFromVehicle(ushort value) => storage.Write("defaultStatusFromVehicle", value);
    public ushort GetDefaultStatusToVehicle() => (ushort)storage.ReadInteger("defaultStatusToVehicle", 0);
    public void SetDefaultStatusToVehicle(ushort value) => storage.Write("defaultStatusToVehicle", value);
    public ushort[] GetKeepStatusesFromVehicle() => ReadStatuses("keepStatusesFromVehicle");
    public void SetKeepStatusesFromVehicle(ushort[] value) => WriteStatuses("keepStatusesFromVehicle", value);
    public ushort[] GetKeepStatusesToVehicle() => ReadStatuses("keepStatusesToVehicle");
    public void SetKeepStatusesToVehicle(ushort[] value) => WriteStatuses("keepStatusesToVehicle", value);

    // statuses that change no vehicle's stored status and are not written to the database
    public ushort[] GetIgnoreStatusesFromVehicle() => ReadStatuses("ignoreStatusesFromVehicle");
    public void SetIgnoreStatusesFromVehicle(ushort[] value) => WriteStatuses("ignoreStatusesFromVehicle", value);
    public ushort[] GetIgnoreStatusesToVehicle() => ReadStatuses("ignoreStatusesToVehicle");
    public void SetIgnoreStatusesToVehicle(ushort[] value) => WriteStatuses("ignoreStatusesToVehicle", value);

    // bus communication: status changes sent as FMS telegrams of the chosen source
    public bool GetBusCommunication() => storage.ReadBoolean("busCommunication", false);
    public void SetBusCommunication(bool value) => storage.Write("busCommunication", value);
    public int GetBusSourceId() => storage.ReadInteger("busSourceId", 0);
    public void SetBusSourceId(int value) => storage.Write("busSourceId", value);
    public bool IsConfigSet() => storage.ContainsKey("busSourceId");
    public NotifyMode GetMode() => (NotifyMode)storage.ReadInteger("busMode", (int)NotifyMode.NoRequest);
    public void SetMode(NotifyMode value) => storage.Write("busMode", (int)value);
    public _CopyStatusConfig.COPY_DIRECTION GetCopyDirection() => (_CopyStatusConfig.COPY_DIRECTION)storage.ReadInteger("copyDirection", 3);

    // delay in ms before the database worker tries to connect again
    public int GetReconnectDelayMs() => storage.ReadInteger("reconnectDelayMs", 30000);

    private ushort[] ReadStatuses(string key) => storage.ReadIntegerArray(key).Select(s => (ushort)s).ToArray();
    private void WriteStatuses(string key, ushort[] value) => storage.Write(key, value.Select(s => (int)s).ToArray());
}
