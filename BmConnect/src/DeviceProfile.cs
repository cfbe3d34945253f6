/// <summary>
/// What the client announces to the relay server ("MAC"): its aliases.
/// </summary>
internal sealed class DeviceProfile
{
    public string[] Aliases { get; set; }
}
