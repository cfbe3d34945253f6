using System.Net;

namespace BosMon.Utils
{
    /// <summary>
    /// Address helpers.
    /// </summary>
    public static class IPAddressEx
    {
        /// <summary>
        /// The address as text; an IPv4 address mapped into IPv6 is shown as IPv4.
        /// </summary>
        public static string ToString(IPAddress address)
        {
            if (address == null)
                return string.Empty;
            return address.IsIPv4MappedToIPv6 ? address.MapToIPv4().ToString() : address.ToString();
        }
    }
}
