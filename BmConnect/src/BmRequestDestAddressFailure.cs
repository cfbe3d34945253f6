using System.Net;

/// <summary>
/// The reply to GetExternalIPAddress.
/// </summary>
internal sealed class BmRequestDestAddressFailure : ServiceRequest
{
    public readonly IPAddress Address;

    public BmRequestDestAddressFailure(string address)
        : base(null)
    {
        Address = IPAddress.Parse(address);
    }
}
