/*
 * Plugin entry point that declares itself an output plugin and owns one TelegramsPlugin.
 * InitializePlugin creates that object and DeInitialize releases it. StartPlugin and StopPlugin
 * run its Start and Stop on the main form's thread through Invoke, so InitializePlugin must have
 * run before them.
 */
using BosMon.Plugins;
using System;

namespace TelegramsWindow
{
    public class TelegramsWindowPlugin : BosMonPlugin
    {
        private TelegramsPlugin plugin;

        public override string PluginName
        {
            get { return ResourceStrings.GetString(-2076580958); }
        }

        public override string PluginDescription
        {
            get { return ResourceStrings.GetString(-2076587295); }
        }

        public override int PluginVersion
        {
            get { return 1; }
        }

        public override PluginType PluginType
        {
            get { return PluginType.Output; }
        }

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            this.plugin = new TelegramsPlugin(this);
        }

        protected override void DeInitialize()
        {
            base.DeInitialize();
            try
            {
                // Any exception from disposal is swallowed and the reference is cleared in every
                // case, so shutdown carries on.
                plugin?.Dispose();
            }
            catch
            {
            }
            finally
            {
                this.plugin = null;
            }
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            this.PluginHost.GetMainFrm().Invoke((Action)plugin.Start);
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            this.PluginHost.GetMainFrm().Invoke((Action)plugin.Stop);
        }
    }
}
