/// <summary>
/// Immutable record of one entry. The constructor stores ssi, name, type, encrypted, mobile and tei
/// into PrimaryName, SecondaryName, Tag, IsEnabled, IsHidden and Priority. FallbackName takes
/// value, or ssi when value is null.
/// </summary>
internal sealed class EntryInfo
{
    public readonly string PrimaryName;
    public readonly string SecondaryName;
    public readonly string Tag;
    public readonly bool IsEnabled;
    public readonly bool IsHidden;
    public readonly byte? Priority;
    public readonly string FallbackName;

    public EntryInfo(string ssi,
              string name,
              string type,
              bool encrypted,
              bool mobile,
                byte? tei = null,
              string value = null)
    {
        PrimaryName = ssi;
        SecondaryName = name;
        Tag = type;
        IsEnabled = encrypted;
        IsHidden = mobile;
        Priority = tei;
        FallbackName = value ?? ssi;
    }
}
