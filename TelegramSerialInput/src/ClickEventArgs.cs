/// <summary>
/// Cell mouse event arguments that can be marked as handled.
/// </summary>
internal sealed class ClickEventArgs : CellMouseArgs
{
    /// <summary>
    /// Lets a handler mark the click as consumed so later handlers can check IsHandled and skip it.
    /// </summary>
    private bool handled;

    /// <summary>
    /// </summary>
    public ClickEventArgs(CellMouseArgs args)
        : base(args.GetCell(), args.GetTable(), args.GetRow(), args.GetColumn(), args)
    {
        // A new instance always starts unhandled, whatever the wrapped args carried.
        SetHandled(false);
    }

    /// <summary>
    /// Gets whether the click has been handled.
    /// </summary>
    public bool IsHandled()
    {
        return handled;
    }

    /// <summary>
    /// Sets whether the click has been handled.
    /// </summary>
    public void SetHandled(bool value)
    {
        handled = value;
    }
}
