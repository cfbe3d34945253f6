/// <summary>
/// Accessor of the part's hidden texts (labels, table and column names, SQL); the texts are not in the repo, so each
/// id stands in as "S" + id.
/// </summary>
internal static class ResourceCache
{
    public static string GetString(int id)
    {
        return "S" + id;
    }
}
