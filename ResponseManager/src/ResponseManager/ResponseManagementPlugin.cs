using BosMon.Plugins;

namespace ResponseManager
{
    /// <summary>
    /// The response manager plug-in: keeps the responses of the accounts (other parts feed them through
    /// IResponseEventProcessor) with their statuses and the response profiles.
    /// </summary>
    public class ResponseManagementPlugin : BosMonPlugin
    {
        private static ResponseManagementPlugin s_instance;
        private PluginContext m_context;

        public ResponseManagementPlugin()
        {
            s_instance = this;
        }

        public static ResponseManagementPlugin GetInstance()
        {
            return s_instance;
        }

        public override string PluginName => "ResponseManagementPlugin";
        public override string PluginDescription => "ResponseManager";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Processor;

        /// <summary>The response statuses, by their value.</summary>
        public IAvailableResponseStatuses Statuses => m_context.Statuses;

        public IResponseProfiles ResponseProfiles => m_context.Settings.Profiles;

        internal PluginContext Context => m_context;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            m_context = new PluginContext(ConfigurationStorage);
            m_context.Initialize();
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            m_context.Start();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            m_context.Stop();
        }

        protected override void DeInitialize()
        {
            base.DeInitialize();
            m_context.Dispose();
        }
    }
}
