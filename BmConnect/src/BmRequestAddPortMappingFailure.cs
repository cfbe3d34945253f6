/// <summary>
/// A UPnP error reply.
/// </summary>
internal sealed class BmRequestAddPortMappingFailure : ServiceRequest
{
    public readonly int ErrorCode;
    public readonly string Description;

    public BmRequestAddPortMappingFailure(int errorCode, string description)
        : base(null)
    {
        ErrorCode = errorCode;
        Description = description;
    }
}
