/// <summary>
/// Kind of one element of a profile's rule list (ConfigurationSetting.Rule).
/// </summary>
internal enum ItemKind
{
    Start,
    End,
    Field,
    Literal,
    Wildcard,
    // the profile editor's names
    Any = Start,
    Text = Literal,
    Custom = Wildcard
}
