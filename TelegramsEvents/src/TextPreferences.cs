/// <summary>
/// Keeps one string setting under a single key, mirrored in storedText. The setter updates the
/// field and writes it through with WriteIfNotNull. ReadConfiguration reloads the value from
/// Storage after the base read, and WriteConfiguration stores it after the base write.
/// StringVariables adds that key with an empty default to the base list through Merge.
/// </summary>
internal sealed class TextPreferences : BosMon.Prefs.BosMonConfiguration
{
    private string storedText = string.Empty;

    public TextPreferences(BosMon.Prefs.IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    public string GetStoredText()
    {
        return storedText;
    }

    public void SetStoredText(string value)
    {
        storedText = value;

        base.WriteIfNotNull(StringResolver.GetString(-1844670277), value);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();

        storedText = Storage.ReadString(StringResolver.GetString(-1844670277));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        Storage.Write(StringResolver.GetString(-1844670277), storedText);
    }

    public override BosMon.Prefs.TKeyVal<string>[] StringVariables
    {
        get
        {
            BosMon.Prefs.TKeyVal<string>[] variables = new BosMon.Prefs.TKeyVal<string>[]
            {
                new BosMon.Prefs.TKeyVal<string>(StringResolver.GetString(-1844670277), string.Empty)
            };
            return base.Merge(variables, base.StringVariables);
        }
    }
}
