/// <summary>
/// The address and keyword fields a profile's rule can capture (ConfigurationSetting.Rule).
/// </summary>
internal enum Modifier
{
    Delimiter,
    Prefix,
    Separator,
    Key,
    Value,
    Wrapper,
    Escape,
    Negation,
    Start,
    Finish,
    Anchor,
    Flags
}
