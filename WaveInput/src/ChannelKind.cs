/// <summary>
/// Which channel of a stereo input an entry takes; LeftRight (0) takes both, mixed to one, and so holds the whole device.
/// </summary>
internal enum ChannelKind
{
    LeftRight,
    Left,
    Right
}
