/// <summary>
/// String helpers of the location providers.
/// </summary>
internal static class StringEx
{
    public static bool IsNullOrWhiteSpace(string value)
    {
        return string.IsNullOrWhiteSpace(value);
    }

    /// <summary>
    /// The trimmed text, or an empty string for null.
    /// </summary>
    public static string TrimNotNull(this string value)
    {
        return value == null ? string.Empty : value.Trim();
    }
}
