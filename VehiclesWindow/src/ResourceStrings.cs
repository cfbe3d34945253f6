/// <summary>
/// Accessor of the part's hidden strings (called as Get, GetString and pe); their texts are not in
/// the repo, so each id stands for itself ("S" + id).
/// </summary>
internal static class ResourceStrings
{
    public static string Get(int id) => "S" + id;

    public static string GetString(int id) => Get(id);

    public static string pe(int id) => Get(id);
}
