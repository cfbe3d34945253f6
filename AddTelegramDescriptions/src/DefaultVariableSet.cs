/// <summary>
/// Holds one configuration section: the constructor sets the section name, and each parsed line
/// becomes an AddressParser2 item.
/// </summary>
sealed class DefaultVariableSet : SectionFileParser
{
    public DefaultVariableSet()
    {
        SetSectionName( ResourceStrings.GetString( 401562268 ) );
    }

    protected override void ParseLine( string line )
    {
        AddressParser2 parser = new AddressParser2( line );
        GetItems().Add( parser );
    }
}
