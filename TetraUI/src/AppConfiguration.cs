/*
 * Keeps four configuration lists next to the base configuration, each tied to its own storage
 * section. ReadConfiguration runs the base read and then builds the lists from their sections.
 * WriteConfiguration writes the base and then each list in the same order. Call ReadConfiguration
 * first, because the list fields are only assigned there and stay null until then. The getters
 * return the current list objects, and Sections names the same four sections.
 */
using BosMon.Prefs;

internal sealed class AppConfiguration : BosMonConfiguration
{
    private BosMonConfigurationList<DisplayConfiguration> configurationEntries;
    private BosMonConfigurationList<PreferencesForm> channelConfigurations;
    private BosMonConfigurationList<MdiFormSettings> talkgroupConfigurations;
    private BosMonConfigurationList<MdiFormConfiguration> alarmConfigurations;
    public AppConfiguration(IBosMonConfigurationStorage storage) : base(storage) { }

    public BosMonConfigurationList<DisplayConfiguration> GetConfigurationEntries() 
	{
        return configurationEntries;
    }
    public BosMonConfigurationList<PreferencesForm> GetChannelConfigurations() 
	{
        return channelConfigurations;
    }
    public BosMonConfigurationList<MdiFormSettings> GetTalkgroupConfigurations() 
	{
        return talkgroupConfigurations;
    }
    public BosMonConfigurationList<MdiFormConfiguration> GetAlarmConfigurations()
    {
        return alarmConfigurations;
    }
    public override void ReadConfiguration() 
	{
        base.ReadConfiguration();
        // Each section key here must match its entry in Sections. Every call creates new list
        // objects, so any list a getter returned earlier is no longer the one that gets written.
        configurationEntries = new ConfigurationEntryList(GetSection(StringTable.afo(831890695)));
        channelConfigurations = new TemplateConfigurationList(GetSection(StringTable.afo(831890705)));
        talkgroupConfigurations = new TalkgroupConfigurationList(GetSection(StringTable.afo(831892216)));
        alarmConfigurations = new MdiFormConfigurationList(GetSection(StringTable.afo(831892162)));
    }
    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        configurationEntries.WriteConfiguration();
        channelConfigurations.WriteConfiguration();
        talkgroupConfigurations.WriteConfiguration();
        alarmConfigurations.WriteConfiguration();
    }
    public override TKeyVal<bool>[] Sections
    {
        get
        {
            return new TKeyVal<bool>[]
                   {
                       new TKeyVal<bool>(StringTable.afo(831890695), true),
                       new TKeyVal<bool>(StringTable.afo(831890705), true),
                       new TKeyVal<bool>(StringTable.afo(831892216), true),
                       new TKeyVal<bool>(StringTable.afo(831892162), true)
                   };
        }
    }
}
