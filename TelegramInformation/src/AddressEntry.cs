/// <summary>
/// One street of the address file: town, district and street, trimmed.
/// </summary>
internal sealed class AddressEntry
{
    public string Locality;
    public string SubLocality;
    public string Street;

    public AddressEntry(string locality, string subLocality, string street)
    {
        Locality = locality.TrimNotNull();
        SubLocality = subLocality.TrimNotNull();
        Street = street.TrimNotNull();
    }
}
