using System.Diagnostics;

/// <summary>
/// Trace output of the UPnP requests.
/// </summary>
internal static class StringUtils
{
    public static void StatWritef(string format, object[] args)
    {
        Trace.WriteLine(args.Length == 0 ? format : string.Format(format, args));
    }
}
