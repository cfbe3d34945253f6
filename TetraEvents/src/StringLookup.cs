/// <summary>
/// Accessor for the part's hidden strings. Their text is not in the source, so each id stands for
/// itself as "S" + id.
/// </summary>
internal static class StringLookup
{
    internal static string dp(int id) => "S" + id;
}
