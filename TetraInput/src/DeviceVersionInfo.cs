/*
 * Command processor that keeps the raw response text of its command as the device version.
 * ExecuteCommand stores the response and then marks the operation processed. ToString returns one
 * fixed StringTable text while no version is stored (null or empty), and otherwise a StringTable
 * prefix followed by the stored version.
 */
using TetraInput.Models;

internal sealed class DeviceVersionInfo : CommandProcessorBase, IDeviceVersion, IATBase
{
    public DeviceVersionInfo(bool retained) : base(retained)
    {
    }

    private string version;

    public string Version
    {
        get
        {
            return version;
        }
    }

    private void SetVersion(string value)
    {
        version = value;

    }

    public override string GetName()
    {
        return StringTable.GetString2(444652476);
    }

    protected override string GetRequiredPrefix()
    {
        return StringTable.GetString2(444652446);
    }

    protected override OperationStatus ExecuteCommand(string response)
    {
        SetVersion(response);
        return MarkProcessed();
    }

    public override string GetVersion()
    {
        return StringTable.GetString2(444652523);
    }

    public override string ToString()
    {
        if (string.IsNullOrEmpty(Version))
        {
            return StringTable.GetString2(444652532);
        }

        return StringTable.GetString2(444652496) + Version;
    }
}
