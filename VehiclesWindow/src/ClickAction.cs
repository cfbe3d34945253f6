using System;

/// <summary>
/// What a click on a tile's label opens (LayoutSettings' primary and secondary click modes).
/// </summary>
[Flags]
internal enum ClickAction
{
    None = 0,
    HistoryWindow = 1,
    DetailsWindow = 2
}
