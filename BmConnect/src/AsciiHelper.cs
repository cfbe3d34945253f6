using System.Text;

/// <summary>
/// Returns the address-check URL as ASCII bytes; it is the same URL that PublicIpDetector queries.
/// </summary>
internal static class AsciiHelper
{
    /// <summary>
    /// グローバルIPアドレスを取得するためのサイトのURL.
    /// </summary>
    /// <returns>URL の ASCII バイト列.</returns>
    public static byte[] GetAsciiBytes()
    {
        string url = "http://checkip.dyndns.org/";
        return Encoding.ASCII.GetBytes(url);
    }
}
