using System;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents.Actions;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Settings of a play-sound action: the sound file (variables allowed), the delay in ms and whether it may play
    /// beside a running play of the same action.
    /// </summary>
    class PlaySoundSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings
    {
        private const string NAME = "Sound abspielen";
        private static readonly string CFG_ACTION_ID = StringResolver.GetString(-1844668745);
        private const string CFG_ENABLED = "enabled";
        private const string CFG_FILENAME = "playSoundFilename";
        private const string CFG_DELAY = "playSoundDelay";
        private const string CFG_CONCURRENT = "playSoundsConcurrent";

        private IBosMonConfigurationStorage m_configBackend;
        private readonly PlaySoundActionProvider m_provider;
        private bool m_enabled = true;
        private string m_filename = "";
        private int m_delay;
        private bool m_concurrent;

        public PlaySoundSettings(PlaySoundActionProvider provider) : base(NAME, null)
        {
            m_provider = provider ?? throw new BosMonArgumentNullException();
        }

        public PlaySoundSettings(PlaySoundActionProvider provider, IBosMonConfigurationStorage configBackend) : base(NAME, null)
        {
            if (configBackend == null || provider == null)
                throw new BosMonArgumentNullException();
            m_provider = provider;
            m_configBackend = configBackend;
            m_configBackend.ApplyTemplate(this);
            m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
            m_filename = m_configBackend.ReadString(CFG_FILENAME);
            m_delay = Math.Max(0, m_configBackend.ReadInteger(CFG_DELAY));
            m_concurrent = m_configBackend.ReadBoolean(CFG_CONCURRENT);
        }

        public IActionProvider ActionProvider => m_provider;

        public IBosMonConfigurationStorage Storage
        {
            get { return m_configBackend; }
            set
            {
                m_configBackend = value;
                if (value == null)
                    return;
                value.Write(CFG_ACTION_ID, m_provider.ActionId);
                value.Write(CFG_ENABLED, m_enabled);
                value.Write(CFG_FILENAME, m_filename);
                value.Write(CFG_DELAY, m_delay);
                value.Write(CFG_CONCURRENT, m_concurrent);
            }
        }

        public bool Enabled { get { return m_enabled; } set { m_enabled = value; m_configBackend?.Write(CFG_ENABLED, value); } }

        public string PlaySoundFilename { get { return m_filename; } set { m_filename = value; m_configBackend?.Write(CFG_FILENAME, value); } }

        public int PlaySoundDelay
        {
            get { return m_delay; }
            set
            {
                if (value < 0)
                    throw new BosMonArgumentException();
                m_delay = value;
                m_configBackend?.Write(CFG_DELAY, value);
            }
        }

        public bool PlaySoundsConcurrent { get { return m_concurrent; } set { m_concurrent = value; m_configBackend?.Write(CFG_CONCURRENT, value); } }

        public TKeyVal<bool>[] BoolVariables => new[] { new TKeyVal<bool>(CFG_ENABLED, true), new TKeyVal<bool>(CFG_CONCURRENT, false) };

        public TKeyVal<int>[] IntVariables => new[] { new TKeyVal<int>(CFG_ACTION_ID, -1), new TKeyVal<int>(CFG_DELAY, 0) };

        public TKeyVal<long>[] LongVariables => null;

        public TKeyVal<string>[] StringVariables => new[] { new TKeyVal<string>(CFG_FILENAME, "") };

        public TKeyVal<bool>[] Sections => null;

        /// <summary>The copy has no store.</summary>
        public object Clone()
        {
            PlaySoundSettings copy = (PlaySoundSettings)MemberwiseClone();
            copy.m_configBackend = null;
            return copy;
        }
    }
}
