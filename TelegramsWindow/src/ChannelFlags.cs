using System;

/// <summary>
/// What a double click on a row does (primary: no modifier, secondary: Ctrl); the settings page
/// names the same three flags by its list items (TypeIcon, Type, Net).
/// </summary>
[Flags]
internal enum ChannelFlags
{
    None = 0,
    ShowDetails = 1,
    ShowMap = 2,
    ShowInformation = 4,
    TypeIcon = ShowDetails,
    Type = ShowMap,
    Net = ShowInformation,
}
