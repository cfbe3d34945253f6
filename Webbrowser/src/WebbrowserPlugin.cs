/*
 * Declares a browser-control plugin at version 1; when the host initializes it, it runs the base
 * initialization first and then creates its browser host bound to this plugin.
 */
using BosMon.Plugins;

namespace Webbrowser
{
    public class WebbrowserPlugin : BosMonPlugin
    {
        BrowserPluginHost webbrowser;

        public override string PluginName => StringTable.ej(602647997);

        public override string PluginDescription => StringTable.ej(602647982);

        public override int PluginVersion => 1;

        public override PluginType PluginType => PluginType.BrowserControl;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            webbrowser = new BrowserPluginHost(this);
        }
    }
}
