/// <summary>
/// The empty format that Create and the marshaller fill in.
/// </summary>
internal partial class BaseHeader
{
    protected BaseHeader()
    {
    }
}
