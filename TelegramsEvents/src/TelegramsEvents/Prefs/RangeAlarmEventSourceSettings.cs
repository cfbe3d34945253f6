using System.Windows.Forms;
using BosMon.Prefs;
using TelegramsEvents.EventSources;
using TelegramsEvents.Gui;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Settings of one range-alarm event source of an alarm: fire when the range alarm is raised and/or withdrawn, on
    /// all channels or on the chosen ones.
    /// </summary>
    internal sealed class RangeAlarmEventSourceSettings : EventSourceSettings, IEventSourceSettings
    {
        private const string CFG_ENABLE_RANGEALARM_SET = "raSetEnabled";
        private const string CFG_ENABLE_RANGEALARM_RESET = "raResetEnabled";
        private const string CFG_ENABLE_LIMITCHANNELS = "enableLimitChannels";
        private const string CFG_CHANNELS = "channels";

        private readonly IEventSourceProvider m_provider;
        private bool m_executeWhenRaised = true;
        private bool m_executeWhenWithdrawn;
        private bool m_limitChannels;
        private int[] m_channels;

        public RangeAlarmEventSourceSettings(IEventSourceProvider provider, IAlarmSettings alarmSettings) : base(provider.SourceId)
        {
            m_provider = provider;
            AlarmSettings = alarmSettings;
        }

        public RangeAlarmEventSourceSettings(IEventSourceProvider provider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
            : base(provider.SourceId)
        {
            m_provider = provider;
            AlarmSettings = alarmSettings;
            LoadStorage(storage);
        }

        public override string Name => m_provider.Name;

        public override string Description => m_provider.Description;

        public IAlarmSettings AlarmSettings { get; set; }

        public IEventSourceProvider EventSourceProvider => m_provider;

        public bool ExecuteWhenRaised
        {
            get { return m_executeWhenRaised; }
            set { m_executeWhenRaised = value; WriteIfNotNull(CFG_ENABLE_RANGEALARM_SET, value); }
        }

        public bool ExecuteWhenWithDrawn
        {
            get { return m_executeWhenWithdrawn; }
            set { m_executeWhenWithdrawn = value; WriteIfNotNull(CFG_ENABLE_RANGEALARM_RESET, value); }
        }

        public bool LimitChannels
        {
            get { return m_limitChannels; }
            set { m_limitChannels = value; WriteIfNotNull(CFG_ENABLE_LIMITCHANNELS, value); }
        }

        /// <summary>The chosen channels (telegram source ids); null where none is chosen.</summary>
        public int[] Channels
        {
            get { return m_channels; }
            set { m_channels = value; WriteIfNotNull(CFG_CHANNELS, value ?? new int[0]); }
        }

        public override DialogResult EditEventSource()
        {
            using (EditRangeAlarmEventDlg dlg = new EditRangeAlarmEventDlg(this))
            {
                return dlg.ShowDialog();
            }
        }

        public override void ReadConfiguration()
        {
            base.ReadConfiguration();
            m_executeWhenRaised = ReadBoolean(CFG_ENABLE_RANGEALARM_SET);
            m_executeWhenWithdrawn = ReadBoolean(CFG_ENABLE_RANGEALARM_RESET);
            m_limitChannels = ReadBoolean(CFG_ENABLE_LIMITCHANNELS);
            int[] channels = ReadIntegerArray(CFG_CHANNELS);
            m_channels = channels == null || channels.Length == 0 ? null : channels;
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            Write(CFG_ENABLE_RANGEALARM_SET, m_executeWhenRaised);
            Write(CFG_ENABLE_RANGEALARM_RESET, m_executeWhenWithdrawn);
            Write(CFG_ENABLE_LIMITCHANNELS, m_limitChannels);
            Write(CFG_CHANNELS, m_channels ?? new int[0]);
        }

        public override TKeyVal<bool>[] BoolVariables => Merge(base.BoolVariables,
            new TKeyVal<bool>(CFG_ENABLE_RANGEALARM_SET, true),
            new TKeyVal<bool>(CFG_ENABLE_RANGEALARM_RESET, false),
            new TKeyVal<bool>(CFG_ENABLE_LIMITCHANNELS, false));

        public object Clone()
        {
            RangeAlarmEventSourceSettings copy = (RangeAlarmEventSourceSettings)MemberwiseClone();
            copy.LoadStorage(null);
            return copy;
        }
    }
}
