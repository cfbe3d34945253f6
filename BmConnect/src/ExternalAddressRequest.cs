using System.Net;

/// <summary>
/// Asks the router for its external address.
/// </summary>
internal sealed class ExternalAddressRequest : ServiceRequest
{
    public ExternalAddressRequest(RequestOptions options)
        : base(options)
    {
    }

    public override WebRequest GetWebRequest(out byte[] body)
    {
        return CreateSoapRequest(Constants.GET_EXTERNAL_IP, string.Empty, out body);
    }
}
