/*
 * Adds one path string to the base configuration, stored under the balabolkaPath key. Its empty
 * default is merged into the base string template, and reading and writing the key follow the base
 * class's own reading and writing.
 */
using BosMon.Prefs;

namespace TelegramsEvents.Prefs
{
    class PluginSpeechConfiguration : BosMonConfiguration
    {
        public const string CFG_BALABOLKA_PATH = "balabolkaPath";
        private string m_balabolkaPath = "";

        public PluginSpeechConfiguration(IBosMonConfigurationStorage storage) : base(storage)
        {
        }

        public string BalabolkaPath
        {
            get
            {
                return m_balabolkaPath;
            }
            set
            {
                m_balabolkaPath = value;
                WriteIfNotNull(CFG_BALABOLKA_PATH, value);
            }
        }

        public override void ReadConfiguration()
        {
            base.ReadConfiguration();
            // Read after the base has loaded its own values.
            m_balabolkaPath = Storage.ReadString(CFG_BALABOLKA_PATH);
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            this.Storage.Write(CFG_BALABOLKA_PATH, m_balabolkaPath);
        }

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                TKeyVal<string>[] keys = new TKeyVal<string>[] {
                    new TKeyVal<string>(CFG_BALABOLKA_PATH, ""),
                };
                // This class's key is placed before the base keys in the merged template.
                return Merge(keys, base.StringVariables);
            }
        }
    }
}
