/*
 * Plugin entry point that owns one WaveDemodController for the plugin's lifetime. The controller
 * is created in InitializePlugin, started and stopped with the plugin, and disposed in
 * DeInitialize. StartPlugin and StopPlugin use it without a null check, so InitializePlugin must
 * run first. A static reference to the most recently constructed instance lets other code reach
 * the controller.
 */
using BosMon;
using BosMon.Plugins;
using PelneNor.Visualization;

namespace PelneNor {
    public class PelneNorPlugin : BosMonPlugin {
        private WaveDemodController _mgr;

        public PelneNorPlugin() {
            _instance = this;
        }

        private static PelneNorPlugin _instance = null;
        private static readonly CharacterTable _defaultCharacterTable = new CharacterTable();

        public static PelneNorPlugin GetInstance() {
            return _instance;
        }

        public override string PluginName => ResourceStrings.GetString(1302172361);
        public override string PluginDescription => ResourceStrings.GetString(1302174710);
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.GUI;

        public override void InitializePlugin() {
            base.InitializePlugin();

            _mgr = new WaveDemodController(this);
        }

        protected override void DeInitialize() {
            base.DeInitialize();
            if (_mgr != null) {
                _mgr.Dispose();
                _mgr = null;
            }
        }

        public override void StartPlugin() {
            base.StartPlugin();
            _mgr.StartSources();
        }

        public override void StopPlugin() {
            base.StopPlugin();
            _mgr.StopSources();
        }

        public IWaveVisualizationHandler GetVisualisationHandler() {
            if (_mgr != null) {
                return _mgr.GetWaveVisualizer();
            }
            return null;
        }

        /// <summary>
        /// Falls back to a shared default CharacterTable when there is no instance, no controller,
        /// or the controller returns null.
        /// </summary>
        public static IPocsagTranslationTable TranslationTable {
            get => _instance?._mgr?.GetCharacterTable()
                ?? _defaultCharacterTable;
        }
    }
}
