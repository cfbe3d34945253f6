using BosMon.Plugins;

namespace TimeFilter
{
    /// <summary>
    /// Plug-in of the time filter lists; the alarm editor hands it to the time filter dialog.
    /// </summary>
    public class TimeFilterPlugin : BosMonPlugin
    {
        public override string PluginName => "TimeFilterPlugin";
        public override string PluginDescription => "Time filter";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Empty;
    }
}
