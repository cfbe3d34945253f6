using BosMon.Prefs;

/// <summary>
/// The demodulator settings that its dialog (<see cref="DemodConfigDialog"/>) edits and the other half does
/// not hold: the serial-number check (on/off, number, digits, repeats) and the content. Kept in the
/// template's storage (read from it while bound).
/// </summary>
internal sealed partial class DemodSettingsTemplate
{
    private bool serialNumberEnabled;
    private string serialNumber = string.Empty;
    private string numDecimals = string.Empty;
    private int repeatCount;
    private string content = string.Empty;

    public bool GetSerialNumberEnabled() => GetStorage()?.ReadBoolean("DemodSerialNumberEnabled", serialNumberEnabled) ?? serialNumberEnabled;
    public void SetSerialNumberEnabled(bool value) { serialNumberEnabled = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "DemodSerialNumberEnabled", value); }

    public string GetSerialNumber() => GetStorage()?.ReadString("DemodSerialNumber", serialNumber) ?? serialNumber;
    public void SetSerialNumber(string value) { serialNumber = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "DemodSerialNumber", value); }

    public string GetNumDecimals() => GetStorage()?.ReadString("DemodNumDecimals", numDecimals) ?? numDecimals;
    public void SetNumDecimals(string value) { numDecimals = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "DemodNumDecimals", value); }

    public int GetRepeatCount() => GetStorage()?.ReadInteger("DemodRepeatCount", repeatCount) ?? repeatCount;
    public void SetRepeatCount(int value) { repeatCount = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "DemodRepeatCount", value); }

    public string GetContent() => GetStorage()?.ReadString("DemodContent", content) ?? content;
    public void SetContent(string value) { content = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "DemodContent", value); }
}
