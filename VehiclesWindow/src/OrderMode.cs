/// <summary>
/// Order of the tiles of a group; its first four values are the "Režim" items of the group's
/// preferences. Title puts a tile with a new status first, Content last.
/// </summary>
internal enum OrderMode
{
    ByAddress,
    ByAddressDescending,
    ByStatusTime,
    ByStatusTimeDescending,
    Title = ByStatusTimeDescending,
    Content = ByStatusTime
}
