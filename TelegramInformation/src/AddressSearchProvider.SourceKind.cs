/// <summary>
/// Where the address service's answers are kept: in memory (OurServer, chosen in the dialog as Deny) or in
/// a database (LocalDatabase, chosen as Allow); any other value keeps nothing.
/// </summary>
internal sealed partial class AddressSearchProvider
{
    public enum SourceKind
    {
        LocalDatabase = 1,
        OurServer = 2,
        Allow = LocalDatabase,
        Deny = OurServer
    }
}
