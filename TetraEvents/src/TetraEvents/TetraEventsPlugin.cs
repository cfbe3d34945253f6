/*
 * Registers a user-interface plugin that creates one TetraEventMonitor when initialized and passes
 * the host's start and stop calls on to it. InitializePlugin must run first, because StartPlugin
 * and StopPlugin use the monitor without a null check.
 */
using BosMon.Plugins;
using System.Windows.Forms;

namespace TetraEvents
{
    public class TetraEventsPlugin : BosMonPlugin
    {
        TetraEventMonitor mainForm;

        public override string PluginName => "Спортивные мероприятия";

        public override string PluginDescription => "Поиск спортивных мероприятий в телеграммах TETRA";

        public override int PluginVersion => 1;

        public override PluginType PluginType => PluginType.UserInterface;

        public override void InitializePlugin()
        {
            base.InitializePlugin();

            // The monitor is created only here and receives this plugin instance; every later
            // start and stop reuses it.
            mainForm = new TetraEventMonitor(this);
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            mainForm.StartWork();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            mainForm.StopWork();
        }
    }
}
