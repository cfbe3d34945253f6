using BosMon.Plugins;

namespace WaveInput
{
    /// <summary>
    /// The wave-input plug-in: captures the configured sound-card inputs into the host's wave processor
    /// (WaveInputManager), with a level gauge per input in the status bar.
    /// </summary>
    public class WaveInputPlugin : BosMonPlugin
    {
        private WaveInputManager manager;

        public override string PluginName => "WaveInput";
        public override string PluginDescription => TextResources.GetText(1754064870);
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Generator;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            manager = new WaveInputManager(this);
        }

        /// <summary>
        /// Gauges first, so they are in the status bar when the tasks begin to feed the wave processor.
        /// </summary>
        public override void StartPlugin()
        {
            base.StartPlugin();
            manager.AddGaugeGraphs();
            manager.StartTasks();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            manager.InitializeTasks();
            manager.RemoveGaugeGraphs();
        }

        protected override void DeInitialize()
        {
            base.DeInitialize();
            manager.Dispose();
        }
    }
}
