/// <summary>
/// One street of the address file: town (mp), district (mo) and street (mq), trimmed.
/// </summary>
internal sealed class AddressEntry
{
    public string mp;
    public string mo;
    public string mq;

    public AddressEntry(string locality, string subLocality, string street)
    {
        mp = locality.TrimNotNull();
        mo = subLocality.TrimNotNull();
        mq = street.TrimNotNull();
    }
}
