/// <summary>The storage keys of a colour setting (DisplaySettings).</summary>
internal static class TKeys
{
    public const string ForegroundColor = "ForegroundColor";
    public const string BackgroundColor = "BackgroundColor";
}
