/// <summary>
/// Accessor of the part's hidden strings; their texts are not in the repo, so each id stands for
/// itself ("S" + id).
/// </summary>
internal static class ResourceStrings
{
    public static string GetString(int id)
    {
        return "S" + id;
    }
}
