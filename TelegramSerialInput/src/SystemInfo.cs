/// <summary>
/// Holds one key and value string pair, both readonly and set only in the constructor.
/// </summary>
sealed class SystemInfo : RecordBase2
{
    public readonly string Key;
    public readonly string Value;

    public SystemInfo(string key, string value)
    {
        Key = key;
        Value = value;
    }
}
