using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

/// <summary>
/// Holds one account's preferences; each setter writes its key at once, while
/// Read/WriteConfiguration move the whole set.
/// </summary>
internal sealed class AccountPrefsConfiguration : BosMonConfiguration 
{
    private string primaryValue;

    private string secondaryValue;

    private LazyAccountTagsArray accountTags = new LazyAccountTagsArray();

    public AccountPrefsConfiguration()
    {
    }

    public AccountPrefsConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    public string GetCommandName()
    {
        return primaryValue;
    }

    public void SetCommandName(string value)
    {
        primaryValue = value;
        WriteIfNotNull(ResourceStrings2.GetString(694527918), value);
    }

    public string GetTemplate()
    {
        return secondaryValue;
    }

    public void SetTemplate(string value)
    {
        secondaryValue = value;
        WriteIfNotNull(ResourceStrings2.GetString(694527930), value);
    }

    public AccountTag[] GetAccountTags()
    {
        return accountTags.Values;
    }

    public void SetAccountTags(AccountTag[] tags)
    {
        accountTags.Values = tags;
        // Tags are stored as their ids joined into one string, and the same key and form are used
        // by WriteConfiguration, so ReadConfiguration can split them back with ExplodeInt on ','.
        WriteIfNotNull(ResourceStrings2.GetString(694527924), ArrayEx.Concat(ResourceStrings2.GetString(694528568), accountTags.Ids, true));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        // Unlike the setters, this writes every value, null included.
        Storage.Write(ResourceStrings2.GetString(694527918), primaryValue);
        Storage.Write(ResourceStrings2.GetString(694527930), secondaryValue);
        Storage.Write(ResourceStrings2.GetString(694527924), ArrayEx.Concat(ResourceStrings2.GetString(694528568), accountTags.Ids, true));
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        // Each field is read under the same key its setter and WriteConfiguration write, so
        // renaming one key in one place breaks round-tripping.
        primaryValue = Storage.ReadString(ResourceStrings2.GetString(694527918));
        secondaryValue = Storage.ReadString(ResourceStrings2.GetString(694527930));
        accountTags.Ids = ArrayEx.ExplodeInt(',', Storage.ReadString(ResourceStrings2.GetString(694527924)));
    }

    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return base.BoolVariables;
        }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            return base.IntVariables;
        }
    }

    public override TKeyVal<long>[] LongVariables
    {
        get
        {
            return base.LongVariables;
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            // Every key defaults to an empty string, including the tag list, which is kept as text
            // rather than as an int variable.
            TKeyVal<string>[] defaults = new TKeyVal<string>[]
            {
                new TKeyVal<string>(ResourceStrings2.GetString(694527918), string.Empty),
                new TKeyVal<string>(ResourceStrings2.GetString(694527930), string.Empty),
                new TKeyVal<string>(ResourceStrings2.GetString(694527924), string.Empty)
            };
            return Merge(base.StringVariables, defaults);
        }
    }
}
