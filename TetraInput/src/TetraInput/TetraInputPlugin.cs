using System;
using System.Linq;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Plugins;
using BosMon.Prefs;
using TetraInput.Models;

namespace TetraInput
{
    /// <summary>
    /// The TETRA input plug-in (signed: the session reads the source limit from its licence). Other parts reach
    /// the running session's ports, SDS templates and recent SDS lists through its statics.
    /// </summary>
    public sealed class TetraInputPlugin : BosMonSignedPlugin
    {
        private static TetraInputPlugin instance;
        private TetraInputSession session;

        public override string PluginName => "TetraInput";
        public override string PluginDescription => "TETRA radio input";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Generator;
        public override bool LicenseNeeded => true;
        public override long BuildTimestamp => BuildConstants.BuildStamp;

        /// <summary>Raised when a source's status-bar icon is clicked (sender: the icon).</summary>
        public static event EventHandler<StatusIconClickEventArgs> StatusIconClick;

        internal static void OnStatusIconClick(object sender, StatusIconClickEventArgs e) => StatusIconClick?.Invoke(sender, e);

        internal TetraInputSession Session => session;

        public static ITetraPort[] Ports => instance?.session?.GetSources().ToArray<ITetraPort>();

        /// <summary>The port SDS go out on by default (its id is kept in the settings).</summary>
        public static ITetraPort SdsDefaultPort
        {
            get
            {
                int? id = instance?.session?.GetSourceStore().GetLimit();
                return id.HasValue ? Ports.FirstOrDefault(port => port.Id == id.Value) : null;
            }
            set => instance?.session?.GetSourceStore().SetLimit(value?.Id);
        }

        public static ITetraPort RequireSdsDefaultPort() => SdsDefaultPort ?? throw new BosMonInternalException("No default SDS port is set");

        public static BosMonConfigurationList<SdsTemplate> SdsTemplates => instance?.session?.GetSourceStore().GetSdsTemplates();

        public static string[] SdsRecentIssis
        {
            get => instance?.session?.GetSourceStore().GetTags();
            set => instance?.session?.GetSourceStore().SetTags(value);
        }

        public static string[] SdsRecentRecipients
        {
            get => SdsRecentIssis;
            set => SdsRecentIssis = value;
        }

        /// <summary>Shows the port's communication dialog (raw commands and telegrams to the radio).</summary>
        public static DialogResult ShowCommunicationDialog(ITetraPort port)
        {
            using (var form = new MessageForm(instance.session, (TetraSource)port))
            {
                return form.ShowDialog();
            }
        }

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            session = new TetraInputSession(this);
            instance = this;
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            session.Start();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            session.Stop();
        }

        protected override void DeInitialize()
        {
            base.DeInitialize();
            if (instance == this)
            {
                instance = null;
            }
        }
    }

    /// <summary>Event data of <see cref="TetraInputPlugin.StatusIconClick"/>: the port whose icon was clicked.</summary>
    public sealed class StatusIconClickEventArgs : EventArgs
    {
        public StatusIconClickEventArgs(ITetraPort port) { Port = port; }

        public ITetraPort Port { get; }
    }
}
