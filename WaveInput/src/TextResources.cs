/// <summary>
/// Accessor of the part's hidden texts. The texts are not in the source: each id stands in as "S" + id.
/// </summary>
internal static class TextResources
{
    public static string GetText(int id)
    {
        return "S" + id;
    }
}
