/// <summary>
/// Keys of the web menus in the shared menu provider.
/// </summary>
internal static class MenuPlacementKeys
{
    public const string Left = "Left";
}
