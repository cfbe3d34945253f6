/// <summary>
/// A mutable holder pairing a string key with a string value.
/// </summary>
internal sealed class StringPair
{
    public string Key;

    public string Value;

    public StringPair(string key, string value)
    {
        Key = key;
        Value = value;
    }
}
