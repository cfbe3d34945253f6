/// <summary>
/// Error message ids.
/// </summary>
internal static class ErrMsgs
{
    public const string BCON0000 = "BCON0000";
    public const string BCON0005 = "BCON0005";
}
