/// <summary>
/// The part's hidden-string decoder. Its texts are not in the source: each id stands for itself as
/// "S" + id, so keys, paths and labels stay distinct.
/// </summary>
internal static class ResourceStringLoader
{
    public static string DecodeString(int id)
    {
        return "S" + id.ToString();
    }
}
