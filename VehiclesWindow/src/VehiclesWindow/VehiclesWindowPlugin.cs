using BosMon.Plugins;
using System;

namespace VehiclesWindow
{
    /// <summary>
    /// The plug-in the host loads: its WindowController adds the "Vehicles Monitor" menu item and
    /// restores the saved windows on start.
    /// </summary>
    public class VehiclesWindowPlugin : BosMonPlugin
    {
        private WindowController controller;

        public override string PluginName => "Vehicles Monitor";

        public override string PluginDescription => "Vehicles Monitor";

        public override int PluginVersion => 1;

        public override PluginType PluginType => PluginType.Output;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            controller = new WindowController(this);
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            // the windows are created on the main form's UI thread
            PluginHost.GetMainFrm().Invoke((Action)controller.Subscribe);
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            PluginHost.GetMainFrm().Invoke((Action)controller.Unsubscribe);
        }

        protected override void DeInitialize()
        {
            base.DeInitialize();
            controller?.Dispose();
            controller = null;
        }
    }
}
