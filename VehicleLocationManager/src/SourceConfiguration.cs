/*
 * Holds one location source's settings: its id, enabled flag, name, the telegram source ids it
 * listens to, a restrict flag, and a filter list kept in the "Filters" storage section.
 * ReadConfiguration loads all values and gives the source a fresh UID when the stored id is not
 * positive. Each setter updates its field and writes through WriteIfNotNull, while
 * WriteConfiguration writes every value at once. GetSources turns the stored ids into source
 * objects from the telegram event processor and caches them.
 */
using System;
using System.Linq;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramFilter.Filter;

/// <summary>
/// Contains a logical set of configuration parameters, with documentation and defaults.
///
/// Handles reading/writing to configuration storage.
/// </summary>
internal sealed class SourceConfiguration : BosMonConfiguration
{

    #region Private fields.

    /// <summary>
    /// Serves as the source id: GetSourceId and SetSourceId read and write this field. The default
    /// of -1 makes ReadConfiguration assign a UID.
    /// </summary>
    private int DBConfigurationId;

    /// <summary>
    /// Is the source enabled?
    /// </summary>
    private bool enabled = true;

    private bool useSourceFilter;

    /// <summary>
    /// Same value as the UniqueSourceId default in StringVariables.
    /// </summary>
    private string uniqueSourceId = "OrWep";

    /// <summary>
    /// Stored as a comma-joined string, for example {3, 7} as "3,7".
    /// </summary>
    private int[] telegramSources;

    /// <summary>
    /// Cache filled by GetSources or SetSources.
    /// </summary>
    private ITelegramSource[] telegramSourceObjects;

    private FilterList telegramFilter;

    #endregion Private fields.

    #region Constructors.

    public SourceConfiguration() : base()
    {
        // Without storage the filter list gets no storage section.
        telegramFilter = new FilterList();
    }

    public SourceConfiguration(BosMon.Prefs.IBosMonConfigurationStorage storage) : base(storage)
    {
        telegramFilter = new FilterList(storage.GetSection("Filters"));
    }

    #endregion Constructors.

    #region Public properties.

    public override BosMon.Prefs.IBosMonConfigurationStorage Storage
    {
        get => base.Storage;
        set
        {
            base.Storage = value;
            // Keeps the filter list on the "Filters" subsection of whatever storage is set; a null
            // storage gives the filter a null section.
            telegramFilter.Storage = value?.GetSection("Filters");
        }
    }

    #endregion Public properties.

    #region Implementation of IBosMonConfiguration.

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();

        DBConfigurationId = ReadInteger(PluginInfo.DefaultIntParameters.DBConfigurationId);

        // Ensure this always has a value
        if (GetSourceId() <= 0)
        {
            // SetSourceId also writes the new UID, so the id is kept across reads. The check uses
            // the value just read into DBConfigurationId.
            SetSourceId(Misc.CreateUID());
        }

        enabled = ReadBoolean(PluginInfo.DefaultBoolParameters.Enabled);
        uniqueSourceId = ReadString(PluginInfo.DefaultStringParameters.UniqueSourceId);
        // Splits the stored string on commas, for example "3,7" into {3, 7}; the default is the
        // empty string.
        telegramSources = ArrayEx.ExplodeInt(',', ReadString(PluginInfo.DefaultStringParameters.TelegramSources));
        useSourceFilter = ReadBoolean(PluginInfo.DefaultBoolParameters.RestrictToMonitoredSources);
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        Write(PluginInfo.DefaultIntParameters.DBConfigurationId, DBConfigurationId);
        Write(PluginInfo.DefaultBoolParameters.Enabled, enabled);
        Write(PluginInfo.DefaultStringParameters.UniqueSourceId, uniqueSourceId);
        // Joins the ids back with commas, the reverse of the ExplodeInt in ReadConfiguration.
        Write(PluginInfo.DefaultStringParameters.TelegramSources, ArrayEx.Concat(",", telegramSources));
        Write(PluginInfo.DefaultBoolParameters.RestrictToMonitoredSources, useSourceFilter);
    }

    public FilterList GetFilterList() => telegramFilter;

    public string GetSourceName() => uniqueSourceId;

    public void SetSourceName(string uniqueSourceId)
    {
        this.uniqueSourceId = uniqueSourceId;
        WriteIfNotNull(PluginInfo.DefaultStringParameters.UniqueSourceId, uniqueSourceId);
    }

    public int GetSourceId() => DBConfigurationId;

    public void SetSourceId(int id)
    {
        DBConfigurationId = id;
        WriteIfNotNull(PluginInfo.DefaultIntParameters.DBConfigurationId, id);
    }

    public bool GetEnabled() => enabled;

    public void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
        WriteIfNotNull(PluginInfo.DefaultBoolParameters.Enabled, enabled);
    }

    public bool GetUseSourceFilter() => useSourceFilter;

    public void SetUseSourceFilter(bool useSourceFilter)
    {
        this.useSourceFilter = useSourceFilter;
        WriteIfNotNull(PluginInfo.DefaultBoolParameters.RestrictToMonitoredSources, useSourceFilter);
    }

    public int[] GetSourceIds() => telegramSources;

    public ITelegramSource[] GetSources()
    {
        // Resolves only when nothing is cached and at least one id is stored. For ids {3, 7} and
        // processor sources with ids 3 and 5, the cache becomes [source 3].
        if (telegramSourceObjects == null && telegramSources != null && telegramSources.Length > 0)
        {
            ITelegramEventProcessor telegramEvents
                = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(PluginInfo.EventProcessorIdentifier);

            // If the processor is null the cache stays null, so the next call tries again.
            telegramSourceObjects = telegramEvents?.Sources.Where(ContainsTelegramSource).ToArray();
        }

        // Gives an empty array instead of null when there are no ids or no processor.
        return telegramSourceObjects ?? Array.Empty<ITelegramSource>();
    }

    public void SetSources(ITelegramSource[] telegramSources)
    {
        telegramSourceObjects = telegramSources;
        // A null array stores an empty id list; otherwise the ids come from the given objects, and
        // the objects themselves become the cache.
        this.telegramSources = telegramSources?.Select(source => source.Id).ToArray() ?? new int[0];
        WriteIfNotNull(PluginInfo.DefaultStringParameters.TelegramSources, ArrayEx.Concat(",", this.telegramSources));
    }

    public override TKeyVal<bool>[] BoolVariables => new[]
        {
            new TKeyVal<bool>(PluginInfo.DefaultBoolParameters.Enabled, true),
            new TKeyVal<bool>(PluginInfo.DefaultBoolParameters.RestrictToMonitoredSources, false),
        };

    public override TKeyVal<int>[] IntVariables => new[]
        {
            new TKeyVal<int>(PluginInfo.DefaultIntParameters.DBConfigurationId, -1),
        };

    public override TKeyVal<string>[] StringVariables => new[]
        {
            new TKeyVal<string>(PluginInfo.DefaultStringParameters.UniqueSourceId, "OrWep"),
            new TKeyVal<string>(PluginInfo.DefaultStringParameters.TelegramSources, string.Empty),
        };

    /// <summary>
    /// Adds the "Filters" section to the base class's sections.
    /// </summary>
    public override TKeyVal<bool>[] Sections => Merge(base.Sections, new[]
        {
            new TKeyVal<bool>("Filters", true),
        });

    #endregion Implementation of IBosMonConfiguration.

    #region Private methods.

    /// <summary>
    /// The filter GetSources applies to the processor's sources.
    /// </summary>
    private bool ContainsTelegramSource(ITelegramSource source) => telegramSources.Contains(source.Id);

    #endregion Private methods.

}
