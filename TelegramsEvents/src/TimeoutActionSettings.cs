/*
 * Settings for an action bound to a MonitoredSourceRestartActionProvider, holding an enabled flag
 * and a selected telegram source id. Setters update the field and write at once through
 * WriteIfNotNull. ReadConfiguration and WriteConfiguration load or store both values after the
 * base data. Name resolves the id against the host's telegram source collection on every read.
 */
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Prefs;
using System;
using TelegramsEvents.Prefs;

internal sealed class TimeoutActionSettings : ActionSettingsBase, IActionSettings, ICloneable
{
    int m_selectedTelegramSourceId;
    bool m_enabled = true;

    public TimeoutActionSettings(MonitoredSourceRestartActionProvider actionProvider, IAlarmSettings alarmSettings)
        : base(StringResolver.GetString(-1844664759), actionProvider, alarmSettings)
    { }

    public TimeoutActionSettings(MonitoredSourceRestartActionProvider actionProvider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        : base(StringResolver.GetString(-1844664759), actionProvider, alarmSettings, storage)
    { }

    public bool Enabled
    {
        get { return m_enabled; }

        set
        {
            m_enabled = value;
            WriteIfNotNull(StringResolver.GetString(-1844668988), value);
        }
    }

    /// <summary>
    /// Returns the stored source id, the same value that Name looks up.
    /// </summary>
    public int GetTimeoutSeconds()
    {
        return m_selectedTelegramSourceId;
    }

    public void SetTimeoutSeconds(int telegramSourceId)
    {
        m_selectedTelegramSourceId = telegramSourceId;
        WriteIfNotNull(StringResolver.GetString(-1844669320), telegramSourceId);
    }

    public override string Name
    {
        get
        {
            // Zero means no source is selected; it gets its own text without querying the host.
            if (m_selectedTelegramSourceId == 0)
            {
                return StringResolver.GetString(-1844646349);
            }

            ITelegramSourceCollection l_sources
                = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(StringResolver.GetString(-1844663197)).Sources;

            ITelegramSource l_telegramSource;

            if (l_sources.TryGetValue(m_selectedTelegramSourceId, out l_telegramSource))
            {
                return StringResolver.GetString(-1844646200) + l_telegramSource.SourceDescription;
            }
            else
            {
                // An id that is set but not found in the collection gets a separate fallback text.
                return StringResolver.GetString(-1844646162);
            }
        }
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();

        m_enabled = ReadBoolean(StringResolver.GetString(-1844668988));
        m_selectedTelegramSourceId = ReadInteger(StringResolver.GetString(-1844669320));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        Write(StringResolver.GetString(-1844668988), m_enabled);
        Write(StringResolver.GetString(-1844669320), m_selectedTelegramSourceId);
    }

    public override TKeyVal<bool>[] BoolVariables
    {
        // The defaults match the field initialisers: enabled is true and the source id is 0,
        // merged with the base defaults.
        get { return Merge(base.BoolVariables, new TKeyVal<bool>[] { new TKeyVal<bool>(StringResolver.GetString(-1844668988), true) }); }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get { return Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>(StringResolver.GetString(-1844669320), 0) }); }
    }

    /// <summary>
    /// The clone shares the provider and alarm settings but gets a new id from the base constructor
    /// and no storage. Its enabled flag is true and its source id is 0 rather than copied.
    /// </summary>
    public object Clone()
    {
        MonitoredSourceRestartActionProvider l_provider = (MonitoredSourceRestartActionProvider)ActionProvider;
        return new TimeoutActionSettings(l_provider, GetAlarmSettings());
    }
}
