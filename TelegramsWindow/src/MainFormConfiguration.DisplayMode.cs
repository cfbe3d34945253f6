internal sealed partial class MainFormConfiguration
{
    /// <summary>How the rows' texts are shown; stored as 0..2 (ToDisplayMode).</summary>
    public enum DisplayMode
    {
        NONE,
        NORMAL,
        ALL,
    }
}
