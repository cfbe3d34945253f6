internal sealed partial class StatusIndicator
{
    /// <summary>The two phases of the busy blinking.</summary>
    private enum BlinkState
    {
        Off,
        On
    }
}
