using System.Xml;

/// <summary>
/// The local address file: an XML file of streets, each with its town and district, e.g.
/// &lt;Streets&gt;&lt;Street Locality="Musterstadt" SubLocality="Mitte" Name="Hauptstraße" /&gt;&lt;/Streets&gt;.
/// </summary>
internal sealed class LocationGeocoder : AddressIndex
{
    /// <summary>
    /// Replaces the streets held by those of the file; throws when the file cannot be read or parsed.
    /// </summary>
    public void ImportFromFile(string path)
    {
        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.Load(path);
        Clear();
        foreach (XmlElement street in document.DocumentElement.SelectNodes("Street"))
        {
            InsertSorted(new AddressEntry(street.GetAttribute("Locality"), street.GetAttribute("SubLocality"), street.GetAttribute("Name")));
        }
    }
}
