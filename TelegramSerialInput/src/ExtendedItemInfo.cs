/// <summary>
/// Channel data with position offsets and a priority.
/// </summary>
internal sealed class ExtendedItemInfo : ChannelData
{
    /// <summary>
    /// The offsets and priority are fixed once constructed; the fields are readonly so a shared
    /// instance cannot change them.
    /// </summary>
    public readonly int XOffset;
    public readonly int YOffset;
    public readonly int Priority;

    /// <summary>
    /// </summary>
    public ExtendedItemInfo(string name, string address, string description, string text, int xOffset, int yOffset, int priority)
        : base(name, address, description, text)
    {
        XOffset = xOffset;
        YOffset = yOffset;
        Priority = priority;
    }
}
