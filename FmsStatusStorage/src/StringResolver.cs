/// <summary>
/// Accessor of the part's hidden texts (log texts, messages, table columns, SQL); the texts are not in the repo, so
/// each id stands in as "S" + id.
/// </summary>
internal static class StringResolver
{
    public static string Resolve(int id)
    {
        return "S" + id;
    }
}
