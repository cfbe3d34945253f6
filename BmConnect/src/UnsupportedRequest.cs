/// <exclude />
internal sealed class UnsupportedRequest : ServiceRequest
{
}
