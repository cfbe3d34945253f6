using System.Xml;

/// <summary>
/// The reply to a port mapping query: the entry and whether it is enabled.
/// </summary>
internal sealed class BmRequestPortMappingEffec : ServiceRequest
{
    public readonly XmlNode Entry;
    public readonly bool Enabled;

    public BmRequestPortMappingEffec(XmlNode entry, bool enabled)
        : base(null)
    {
        Entry = entry;
        Enabled = enabled;
    }
}
