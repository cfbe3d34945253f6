partial class SlidingTogglePanel
{
    /// <summary>
    /// Where the status buttons stand: one button (Start), two stacked (Middle) or two side by side
    /// (End); the view names them Left, Center and Right.
    /// </summary>
    public enum PanelLayout
    {
        Start,
        Middle,
        End,
        Left = Start,
        Center = Middle,
        Right = End
    }
}
