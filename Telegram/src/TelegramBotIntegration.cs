/*
 * Connects the bot to the host application. The constructor records the single instance, makes
 * sure the configuration holds at least one item, and registers an account extension, an action
 * provider, a settings page and a File menu item. StartMonitor builds a TelegramBotSource from a
 * BotConfiguration, adds it to the host's monitored sources and starts it on the thread pool. A
 * failure in either StartMonitor or RunSource calls StopMonitor, which detaches and clears the
 * source. Bot state changes are shown as host messages through OnShowStatus.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon;
using BosMon.Gui;
using BosMon.Log;
using BosMon.UserManagement;
using BosMon.Utils;
using TelegramBot;
using TelegramsEvents.Actions;

internal sealed class TelegramBotIntegration {
    private TelegramBotPlugin Plugin;
    private TelegramBotSource Source;
    private CommandRegistry Commands;
    private ExpiringCache Cache;
    private TelegramActionProvider ActionProvider;
    private TelegramBotSettingsControl DlgSettings;
    public readonly BosMonSectionsConfiguration Configuration;
    private static TelegramBotIntegration Inst;
    private ToolStripMenuItem MenuItem = new ToolStripMenuItem(ResourceStrings2.GetString(694533322));
    /// <summary>
    /// A field initializer runs before the constructor body, and the value is read only once per
    /// instance.
    /// </summary>
    public readonly bool HasLicense = Instance.Host.GetRegistrationData().HasUserLicense;
    public TelegramBotIntegration(TelegramBotPlugin plugin) {
        // Set first, so GetInstance already returns this object while the rest of the constructor
        // runs.
        Inst = this;
        Plugin = plugin;
        Commands = new CommandRegistry();
        Configuration = new BosMonSectionsConfiguration(plugin.ConfigurationStorage);
        // An empty configuration gets one item, so there is always at least one item to work with.
        if (Configuration.GetItems().Count == 0) {
            Configuration.AddItem();
        }

        Cache = new ExpiringCache();
        Cache.SetMaxAge(60);

        AccountExtensionsManager.GetInstance().Add(new AccountExtensionProvider());
        
        SubscribeForActions();
        SubscribeForSettings();
        RegisterMenuItems();
    }

    public TelegramBotSource GetMonitor() {
        return Source;
    }

    public static TelegramBotIntegration GetInstance() {
        return Inst;
    }

    public void StartMonitor(BotConfiguration data) {
        // Without a user license nothing is started and Source keeps its current value.
        if (!HasLicense) return;

        // Both checks must pass; for example, an empty token leaves Source unset even when
        // IsEnabled is true.
        if (data.IsEnabled() && !string.IsNullOrEmpty(data.GetLabel())) {
            try {
                Source = new TelegramBotSource(data);
                Source.AddStateChangedHandler(new StateChangedHandler(OnShowStatus));
                Instance.Host.GetMonitoredSources().Sources.Add(Source);

                // Starting runs on the thread pool, so StartMonitor returns before the bot
                // connects, and errors from StartAsync are handled in RunSource rather than here.
                Task.Run(new Func<Task>(RunSource));
            }
            catch (Exception e) {
                BosMonLog.WriteException(LogSeverity.Error, "TelegramBotPlugin::AppEnter", "Exception", e);
                // Removes a source that was partly registered, then rethrows so the caller still
                // sees the failure.
                StopMonitor();
                throw;
            }
        }
    }

    private void OnShowStatus(object sender, TELEGRAMBOT_STATE state, string error) {
        // Every state is posted as an Information message, including errors; states not listed are
        // ignored.
        switch (state) {
            case TELEGRAMBOT_STATE.Starting:
                Instance.Host.AddMessage(MessageType.Information, "Telegram bot is starting...");
                break;
            case TELEGRAMBOT_STATE.Connected:
                Instance.Host.AddMessage(MessageType.Information, "Telegram bot is connected");
                break;
            case TELEGRAMBOT_STATE.Disconnected:
                Instance.Host.AddMessage(MessageType.Information, "Telegram bot ia disconnected");
                break;
            case TELEGRAMBOT_STATE.Error:
                if (!string.IsNullOrEmpty(error))
                    Instance.Host.AddMessage(MessageType.Information, "Telegram bot error: " + error);
                else
                    Instance.Host.AddMessage(MessageType.Information, "Telegram bot unknown error");
                break;
        }
    }

    public void StopMonitor() {
        if (Source != null) {
            Instance.Host.GetMonitoredSources().Sources.Remove(Source);
            // A new delegate over the same method and target is equal to the one that was added,
            // so this removes the handler.
            Source.RemoveStateChangedHandler(new StateChangedHandler(OnShowStatus));
            Source.StopBot();
            // Clearing the field makes repeated StopMonitor calls do nothing and makes GetMonitor
            // return null.
            Source = null;
        }
    }


    private void SubscribeForActions() {
        // The null check keeps a second call from registering another provider.
        if (ActionProvider == null) {
            ActionProvider = new TelegramActionProvider(this);
            ActionProviders.Add(ActionProvider);
        }
    }


    private void SubscribeForSettings() {
        DlgSettings = new TelegramBotSettingsControl(this);
        Plugin.PluginHost.RegisterConfigPage(ResourceStrings2.GetString(694533539), ResourceStrings2.GetString(694533565), DlgSettings);
    }

    private void RegisterMenuItems() {
        MenuItem.Click += UserClick;
        Plugin.PluginHost.RegisterMenuItem(MenuItemLocation.File, MenuItem);
    }

    private void UserClick(object sender, EventArgs e) {
#pragma warning disable IDE0090 // Use 'new(...)'
        // Each click opens a new non-modal form.
        var d = new StatusForm(this);
#pragma warning restore IDE0090 // Use 'new(...)'
        d.Show();
    }

    private void UnregisterMenuItems() {
        MenuItem.Click -= UserClick;
        Plugin.PluginHost.UnregisterMenuItem(MenuItem);
    }

    private async Task RunSource() {
        try {
            await Source.StartAsync();
        }
        catch (Exception e) {
            BosMonLog.WriteException(LogSeverity.Error, "TelegramBotPlugin::AppEnter", "Exception", e);
            // Nobody awaits this task, so the exception is logged and the source is detached
            // instead of being rethrown.
            StopMonitor();
        }
    }
}
