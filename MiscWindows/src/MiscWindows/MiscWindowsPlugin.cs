using System;
using BosMon.Plugins;

namespace MiscWindows
{
    /// <summary>
    /// The misc windows plug-in (clock, alarm-monitor, web-browser and map windows): runs a WindowPluginController
    /// while loaded. The plug-in and the controller add their alarm actions (alarm monitor and map; browser) to the alarm
    /// plug-in's providers when they are made (here, before the alarm plug-in starts); the controller's start adds the
    /// menu items, the web handlers and the saved windows.
    /// </summary>
    public class MiscWindowsPlugin : BosMonPlugin, IMiscWindowsPlugin
    {
        private static MiscWindowsPlugin instance;
        private WindowPluginController controller;
        private TelegramActionProvider telegramActionProvider;
        private AlarmActionProvider mapActionProvider;

        public MiscWindowsPlugin()
        {
            instance = this;
        }

        public static MiscWindowsPlugin GetInstance()
        {
            return instance;
        }

        public override string PluginName => "MiscWindows";
        public override string PluginDescription => "Misc windows";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Client;
        public override string[] StartPluginAfter => new[] { "HttpPages" };

        public IMapForm[] MapsForms => controller?.GetServerWindows();

        public ITelegramForm[] TelegramInformationForms => controller?.GetMapWindows();

        public IWebbrowserForm[] WebbrowserForms => controller?.GetWebBrowserWindows();

        public void OpenUrl(Uri uri, int formId)
        {
            controller.NavigateBrowserWindow(uri, formId);
        }

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            controller = new WindowPluginController(this);
            // the alarm-monitor and map actions (the controller adds the browser action itself)
            telegramActionProvider = new TelegramActionProvider(controller);
            mapActionProvider = new AlarmActionProvider(controller);
            TelegramsEvents.Actions.ActionProviders.Add(telegramActionProvider);
            TelegramsEvents.Actions.ActionProviders.Add(mapActionProvider);
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            controller.Initialize();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            controller.Shutdown();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && controller != null)
            {
                controller.Dispose();
                controller = null;
                telegramActionProvider.Dispose();
                mapActionProvider.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
