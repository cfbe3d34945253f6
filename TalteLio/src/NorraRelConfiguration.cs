/*
 * Adds a server URL setting to the base configuration. It registers the setting with its default
 * in StringVariables, loads it in ReadConfiguration after the base settings, and saves it in
 * WriteConfiguration. The value is also kept in a field for the getter.
 */
using BosMon.Prefs;

internal sealed partial class NorraRelConfiguration : BosMonConfiguration
{
    public override BosMon.Prefs.TKeyVal<string>[] StringVariables =>
        Merge(base.StringVariables, [
                                           new TKeyVal<string>(KeyServerUrl,
                                                               DefValServerUrl)
                                       ]);

    private string _serverUrl;

    public string GetServerUrl()
    {
        return _serverUrl;
    }

    public void SetServerUrl(string serverUrl)
    {
        _serverUrl = serverUrl;
        // Saves the value immediately in addition to updating the field.
        WriteIfNotNull(KeyServerUrl, serverUrl);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();

        _serverUrl = ReadString(KeyServerUrl);
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        Write(KeyServerUrl, _serverUrl);
    }
}
