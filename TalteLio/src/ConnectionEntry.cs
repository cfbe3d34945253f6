using BosMon.Prefs;

/// <summary>
/// One recipient group of the action (its identifier at the service and its name), kept in its own settings section.
/// </summary>
internal sealed class ConnectionEntry : BosMonConfiguration, IMessageLookup
{
    private const string KeyIdentifier = "Identifier";
    private const string KeyName = "Name";

    private string m_identifier = string.Empty;
    private string m_name = string.Empty;

    public ConnectionEntry()
    {
    }

    public ConnectionEntry(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    public string GetIdentifier() => m_identifier;

    /// <summary>Sets the group's identifier.</summary>
    public void SetIdentifier(string value)
    {
        m_identifier = value;
        WriteIfNotNull(KeyIdentifier, value);
    }

    public void SetName(string value)
    {
        m_name = value;
        WriteIfNotNull(KeyName, value);
    }

    public string GetDisplayText() => m_name;

    public LookupKind GetLookupKind() => LookupKind.GroupId;

    public BosMon.UserManagement.IAccountSettings GetAccountSettings() => null;

    public TalteLio.Models.GetGroupData GetGroup() => null;

    public override void ReadConfiguration()
    {
        m_identifier = ReadString(KeyIdentifier);
        m_name = ReadString(KeyName);
    }

    public override void WriteConfiguration()
    {
        Write(KeyIdentifier, m_identifier);
        Write(KeyName, m_name);
    }

    public override TKeyVal<string>[] StringVariables =>
        Merge(base.StringVariables, new TKeyVal<string>(KeyIdentifier, string.Empty), new TKeyVal<string>(KeyName, string.Empty));
}
