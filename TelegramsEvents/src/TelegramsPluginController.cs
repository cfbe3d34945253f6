using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;
#if HTTP_PAGES
using HttpPages.Handlers;
using HttpServer;
using TelegramsEvents.Http;
#endif
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.EventSources;
using TelegramsEvents.Prefs;

internal sealed class TelegramsPluginController : IDisposable
{
    private bool disposed;
    private ToolStripMenuItem alarmsMenuItem;
    private PluginConfigTemplate configTemplate;
    private ServerSettingsControl settingsControl;
#if HTTP_PAGES
    private HttpHandler httpHandler;
#endif
    private AccessRule accessRule;
    private static TelegramsPluginController current;
    private TelegramsEvents.TelegramsEventsPlugin plugin;
    private EventHandler<AlarmsModifiedEventArgs> alarmsModified;
    private readonly List<IActionProvider> actionProviders;
    private readonly List<IEventSourceProvider> eventSourceProviders;
    private AlarmEventSubscriber eventSubscriber;
    private AlarmEventBinder eventBinder;
    private AlarmEventProcessor eventProcessor;
    private MailNotifier workerSession;
    private StatusIndicator statusIndicator;
#if HTTP_PAGES
    private IBosMonWsControllerFactory[] wsControllerFactories;
#endif

    public TelegramsPluginController(TelegramsEvents.TelegramsEventsPlugin plugin)
    {
        // Starting with an empty delegate keeps alarmsModified non-null at all times. The
        // Monitor.Enter calls and the unconditional invoke in RaiseAlarmsModified rely on that.
        alarmsModified = delegate
        {
        };
        actionProviders = new List<IActionProvider>();
        eventSourceProviders = new List<IEventSourceProvider>();
        // Fails before anything is registered, so a null plugin leaves no menu item, processor or
        // handlers behind.
        this.plugin = plugin ?? throw new BosMonArgumentNullException();
        // Set before the other members are built, so GetCurrent returns this instance from here
        // on. Dispose resets it to null.
        current = this;
        eventSubscriber = new AlarmEventSubscriber(this);
        eventBinder = new AlarmEventBinder(this);
        // Providers are only instantiated here. They are initialised and added to the lists in
        // Start, so the Get and Find methods see nothing until then.
        DiscoverProviders();
        configTemplate = new PluginConfigTemplate(this, plugin.ConfigurationStorage);
        alarmsMenuItem = new ToolStripMenuItem("Список телеграмм");
        alarmsMenuItem.Click += delegate
        {
            AlarmsEditorForm alarmsEditorForm = new AlarmsEditorForm(this);
            DialogResult result = alarmsEditorForm.ShowDialog();
            // Runs after the dialog closes whatever its result, so the active rules always reflect
            // any edits.
            eventProcessor.UpdateActiveRules();
        };
        plugin.PluginHost.RegisterMenuItem(MenuItemLocation.View, alarmsMenuItem);
        settingsControl = new ServerSettingsControl(this, configTemplate.GetAlarmSettings());
        statusIndicator = new StatusIndicator(configTemplate);
        // Subscribed before the first build, so every later RaiseAlarmsModified rebuilds the web
        // endpoints.
        AddAlarmsModifiedHandler(OnAlarmsModified);
        eventProcessor = new AlarmEventProcessor(this);
        // eventProcessor must be assigned on the line above, because its Name is read here.
        this.plugin.PluginHost.RegisterEventProcessor(GetEventProcessor().Name, eventProcessor);
#if HTTP_PAGES
        // httpHandler must exist before RebuildWebHandlers registers paths on it.
        httpHandler = new HttpHandler();
        httpHandler.Register(HttpServerPlugin.GetInstance().PublicWebserver); // the "eventio" module: registered nowhere else
#endif
        RefreshWebHandlers();
    }

    private void AddAlarmsModifiedHandler(EventHandler<AlarmsModifiedEventArgs> handler)
    {
        // Lock-free add. Delegates are immutable, so the combined delegate is swapped in only if
        // the field still holds the value it was built from. Otherwise the loop retries with the
        // newer value.
        EventHandler<AlarmsModifiedEventArgs> eventHandler = alarmsModified;
        EventHandler<AlarmsModifiedEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            var value =
                (EventHandler<AlarmsModifiedEventArgs>)Delegate.Combine(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref alarmsModified, value, eventHandler2);
        } while (eventHandler != eventHandler2);
    }

    private void RemoveAlarmsModifiedHandler(EventHandler<AlarmsModifiedEventArgs> handler)
    {
        // Same compare-and-swap retry as AddAlarmsModifiedHandler, using Delegate.Remove. Removing
        // a handler that is not subscribed leaves the list as it was.
        EventHandler<AlarmsModifiedEventArgs> eventHandler = alarmsModified;
        EventHandler<AlarmsModifiedEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            var value =
                (EventHandler<AlarmsModifiedEventArgs>)Delegate.Remove(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref alarmsModified, value, eventHandler2);
        } while (eventHandler != eventHandler2);
    }

    public static TelegramsPluginController GetCurrent()
    {
        return current;
    }

    public void SubscribeAlarmsModified(EventHandler<AlarmsModifiedEventArgs> handler)
    {
        EventHandler<AlarmsModifiedEventArgs> eventHandler = alarmsModified;
        bool flag = false;
        try
        {
            // The monitor is taken on the delegate instance read just above. After the add, the
            // field holds a new instance.
            Monitor.Enter(eventHandler, ref flag);
            AddAlarmsModifiedHandler(handler);
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(eventHandler);
            }
        }
    }

    public void UnsubscribeAlarmsModified(EventHandler<AlarmsModifiedEventArgs> handler)
    {
        EventHandler<AlarmsModifiedEventArgs> eventHandler = alarmsModified;
        bool flag = false;
        try
        {
            Monitor.Enter(eventHandler, ref flag);
            RemoveAlarmsModifiedHandler(handler);
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(eventHandler);
            }
        }
    }

    public TelegramsEvents.TelegramsEventsPlugin GetPlugin()
    {
        return plugin;
    }

    public IBosMonHost GetHost()
    {
        return plugin.PluginHost;
    }

    public IActionProvider[] GetActionProviders()
    {
        return actionProviders.ToArray();
    }

    public IEventSourceProvider[] GetEventSourceProviders()
    {
        return eventSourceProviders.ToArray();
    }

    public AlarmEventBinder GetMessageBus()
    {
        return eventBinder;
    }

    public IAlarmSettings[] GetAlarmSettings()
    {
        return configTemplate.GetSections();
    }

    public PluginConfigTemplate GetAlarmSettingsStore()
    {
        return configTemplate;
    }

    public IAccessRule GetAccessRule()
    {
        return accessRule;
    }

    public MailNotifier GetWorkerSession()
    {
        return workerSession;
    }

    public AlarmEventProcessor GetEventProcessor()
    {
        return eventProcessor;
    }

    public StatusIndicator GetSettingsPresenter()
    {
        return statusIndicator;
    }

    public void Start()
    {
        // Order matters. Providers are attached before configTemplate.LoadSections, and the access
        // rule and config page are registered only after the processor has started.
        eventSubscriber.Start();
        eventBinder.Initialize();
        AttachEventSourceProviders();
        AttachActionProviders();
        configTemplate.LoadSections();
        try
        {
            // A failure here is logged and startup continues. workerSession then stays null and
            // GetWorkerSession returns null.
            CreateWorkerSession();
        }
        catch (Exception ex)
        {
            BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "Create statistics provider", "При создании поставщика статистики поизошла ошибка : " + ex.Message);
        }

        RegisterAccessRule();
        eventProcessor.Start();
        RegisterConfigPage();
        eventProcessor.UpdateActiveRules();
    }

    public void Deactivate()
    {
        UnregisterConfigPage();
        UnregisterAccessRule();
        eventProcessor.Stop();
        ReleaseWorkerSession();
    }

    public void CreateWorkerSession()
    {
        workerSession = new MailNotifier(configTemplate.GetAlarmSettings());
    }

    private void ReleaseWorkerSession()
    {
        workerSession = null;
    }

    private void RegisterConfigPage()
    {
        plugin.PluginHost.RegisterConfigPage("Telegrams", "Telegrams", settingsControl);
    }

    private void UnregisterConfigPage()
    {
        plugin.PluginHost.UnRegisterConfigPage(settingsControl);
    }

    private void RegisterAccessRule()
    {
        // A fixed UID gives the rule the same identity on every run. Its parent is the first rule
        // in the access manager's list.
        accessRule = new AccessRule(Misc.CreateUID("9145BE7F-1F66-4DDE-9ED8-1CC78FA363DC"), "Telegrams", new string[2] { "telegrams", "stat" }, AccountType.Human);
        accessRule.Parent = AccessManager.GetInstance().AccessRules.Get(0);
        accessRule.Register();
    }

    private void UnregisterAccessRule()
    {
        // The null check lets Deactivate run more than once without unregistering twice.
        if (accessRule != null)
        {
            accessRule.Unregister();
            accessRule = null;
        }
    }

    private void DiscoverProviders()
    {
        // Only types in this assembly are scanned, and only those with a public parameterless
        // constructor are created. The interfaces themselves have no constructor and are skipped.
        // A type implementing both interfaces is added only as an action provider. A construction
        // failure is logged and the next type is tried.
        var types = Assembly.GetExecutingAssembly().GetTypes();
        foreach (Type type in types)
        {
            try
            {
                if (typeof(IActionProvider).IsAssignableFrom(type))
                {
                    if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[0], null) != null)
                    {
                        ActionProviders.Add((IActionProvider)Activator.CreateInstance(type));
                    }
                }
                else if (typeof(IEventSourceProvider).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[0], null) != null)
                {
                    EventProviders.Add((IEventSourceProvider)Activator.CreateInstance(type));
                }
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "Register action provider", "При регистрации провайдера действия '" + type.Name + "' произошла ошибка : " + ex.Message + " : " + ex.StackTrace);
            }
        }
    }

    private void AttachEventSourceProviders()
    {
        BosMonLog.WriteLine(LogSeverity.Debug, "TelegramsEvents", "Присоединение провайдеров событий", "Попытка присоединения провайдеров событий");
        foreach (IEventSourceProvider item in EventProviders.GetProviders())
        {
            // Each source gets its own storage section keyed by SourceId, which is created on
            // first use. A provider whose Init throws is logged and left out of
            // eventSourceProviders.
            string sectionName = "EventSource_" + item.SourceId;
            try
            {
                if (!plugin.ConfigurationStorage.SectionExists(sectionName))
                {
                    plugin.ConfigurationStorage.AddSection(sectionName);
                }

                IBosMonConfigurationStorage section = plugin.ConfigurationStorage.GetSection(sectionName);
                item.Init(section, plugin);
                eventSourceProviders.Add(item);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "Присоединение провайдеров событий", "При присоединении провайдера события '" + item.Name + "' произошла ошибка : " + ex.Message + " : " + ex.StackTrace);
            }
        }
    }

    private void AttachActionProviders()
    {
        BosMonLog.WriteLine(LogSeverity.Debug, "TelegramsEvents", "Присоединение провайдеров событий", "Попытка присоединения провайдеров событий");
        foreach (IActionProvider item in ActionProviders.GetProviders())
        {
            // Action sections use the same "EventSource_" prefix with ActionId, so an action and a
            // source with equal ids read and write the same section. A provider whose Init throws
            // is left out of actionProviders.
            string sectionName = "EventSource_" + item.ActionId;
            try
            {
                if (!plugin.ConfigurationStorage.SectionExists(sectionName))
                {
                    plugin.ConfigurationStorage.AddSection(sectionName);
                }

                IBosMonConfigurationStorage section = plugin.ConfigurationStorage.GetSection(sectionName);
                item.Init(section, plugin);
                actionProviders.Add(item);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "Присоединение провайдеров событий", "При присоединении провайдера события '" + item.Name + "' произошла ошибка : " + ex.Message + " : " + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Returns the first provider with a matching id in attach order. Throws
    /// BosMonNotFoundException when none matches. TryFindActionProvider is the non-throwing form.
    /// </summary>
    public IActionProvider FindActionProvider(int actionId)
    {
        IActionProvider actionProvider = null;
        foreach (IActionProvider item in actionProviders)
        {
            if (item.ActionId != actionId)
            {
                continue;
            }

            actionProvider = item;
            return actionProvider;
        }

        throw new BosMonNotFoundException();
    }

    /// <summary>
    /// Name comparison is ordinal and case-sensitive. The first match wins.
    /// </summary>
    public IActionProvider FindActionProvider(string name)
    {
        IActionProvider actionProvider = null;
        foreach (IActionProvider item in actionProviders)
        {
            if (!(item.Name == name))
            {
                continue;
            }

            actionProvider = item;
            return actionProvider;
        }

        throw new BosMonNotFoundException();
    }

    public IEventSourceProvider FindEventSourceProvider(int sourceId)
    {
        IEventSourceProvider eventSourceProvider = null;
        foreach (IEventSourceProvider item in eventSourceProviders)
        {
            if (item.SourceId != sourceId)
            {
                continue;
            }

            eventSourceProvider = item;
            return eventSourceProvider;
        }

        throw new BosMonNotFoundException();
    }

    public IEventSourceProvider FindEventSourceProvider(string name)
    {
        IEventSourceProvider eventSourceProvider = null;
        foreach (IEventSourceProvider item in eventSourceProviders)
        {
            if (!(item.Name == name))
            {
                continue;
            }

            eventSourceProvider = item;
            return eventSourceProvider;
        }

        throw new BosMonNotFoundException();
    }

    /// <summary>
    /// Yields null and false instead of throwing when no provider has the id.
    /// </summary>
    public bool TryFindActionProvider(int actionId, out IActionProvider provider)
    {
        foreach (IActionProvider item in actionProviders)
        {
            if (item.ActionId != actionId)
            {
                continue;
            }

            provider = item;
            return true;
        }

        provider = null;
        return false;
    }

    public bool TryFindEventSourceProvider(int sourceId, out IEventSourceProvider provider)
    {
        foreach (IEventSourceProvider item in eventSourceProviders)
        {
            if (item.SourceId != sourceId)
            {
                continue;
            }

            provider = item;
            return true;
        }

        provider = null;
        return false;
    }

    public void RaiseAlarmsModified(object sender, AlarmsModifiedEventArgs e)
    {
        EventHandler<AlarmsModifiedEventArgs> eventHandler = alarmsModified;
        bool flag = false;
        EventHandler<AlarmsModifiedEventArgs> eventHandler2;
        try
        {
            Monitor.Enter(eventHandler, ref flag);
            // Handlers are copied under the lock and invoked after it is released, so a handler
            // may subscribe or unsubscribe without blocking on this monitor.
            eventHandler2 = (EventHandler<AlarmsModifiedEventArgs>)alarmsModified.Clone();
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(eventHandler);
            }
        }

        eventHandler2(sender, e);
    }

    private void OnAlarmsModified(object sender, AlarmsModifiedEventArgs e)
    {
        RebuildWebHandlers();
    }

    public void RefreshWebHandlers()
    {
        RebuildWebHandlers();
    }

    public void Reset()
    {
    }

    public void RebuildWebHandlers()
    {
#if HTTP_PAGES
        // All previously registered endpoints are torn down first, so a rebuild never stacks
        // duplicates. A failure on one factory is logged and the rest are still unregistered.
        IBosMonWsControllerFactory[] array = wsControllerFactories;
        if (array != null)
        {
            foreach (IBosMonWsControllerFactory bosMonWsControllerFactory in array)
            {
                try
                {
                    bosMonWsControllerFactory.UnregisterHttpHandler();
                    bosMonWsControllerFactory.UnregisterWsFromHttpWebServer();
                }
                catch (Exception ex)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "Create WEB API", "At create WEB API, exception occured : " + ex.Message + " : " + ex.StackTrace);
                }
            }

            wsControllerFactories = null;
        }

        TelegramHandlerActionProvider handlerActionProvider = TelegramHandlerActionProvider.GetInstance();
        List<IBosMonWsControllerFactory> list = new List<IBosMonWsControllerFactory>();
        List<CloseHub> list2 = new List<CloseHub>();
        // With no sections, the handler provider still receives an empty hub array and no
        // endpoints exist.
        if (configTemplate.GetSections() != null)
        {
            foreach (AlarmSettings item in configTemplate.GetSections())
            {
                // Exactly one hub per alarm, added even when the alarm has no enabled actions. The
                // hub order therefore follows the section order.
                CloseHub hub = new CloseHub();
                foreach (IActionSettings item2 in item.GetActions())
                {
                    AlarmActionSettings actionSettings = item2 as AlarmActionSettings;
                    // Only enabled AlarmActionSettings open endpoints. Other IActionSettings kinds
                    // are ignored.
                    if (actionSettings == null || !actionSettings.Enabled)
                    {
                        continue;
                    }

                    // The closure captures this alarm's hub, so every socket handler the factory
                    // creates later feeds from the same hub.
                    IBosMonWsControllerFactory bosMonWsControllerFactory2 = BosMonWsControllerBase.CreateFactory(delegate
                    {
                        return new LiveTelegramSocketHandler(hub, "", new BosMonXmlSerializationWriterFactory(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.WRITE_EMPTY_ELEMENTS_NO_START));
                    });
                    IBosMonWsControllerFactory bosMonWsControllerFactory3 = BosMonWsControllerBase.CreateFactory(delegate
                    {
                        return new LiveTelegramSocketHandler(hub, "", new BosMonJsonSerializationWriterFactory(false, true, 0));
                    });
                    // XML and JSON factories share one path, built from the lowercased
                    // Description. For example, "Fire" becomes "/fire/". Each enabled action
                    // registers another XML/JSON pair on that same path, so two enabled actions
                    // give four factories at "/fire/".
                    // Mended: 033's module refuses a path twice and the server keeps the first, so JSON gets
                    // "/fire/json/" and one pair per alarm is registered (the hub is the alarm's); the
                    // WebSocket paths lack the last "/" (the server stand-in answers no handshake there).
                    bosMonWsControllerFactory2.RegisterHttpHandler(httpHandler, "/" + item.Description.ToLower() + "/");
                    bosMonWsControllerFactory3.RegisterHttpHandler(httpHandler, "/" + item.Description.ToLower() + "/json/");
                    bosMonWsControllerFactory2.RegisterWsAtHttpWebServer(HttpServerPlugin.GetInstance().PublicWebserver, "/" + item.Description.ToLower());
                    bosMonWsControllerFactory3.RegisterWsAtHttpWebServer(HttpServerPlugin.GetInstance().PublicWebserver, "/" + item.Description.ToLower() + "/json");
                    list.Add(bosMonWsControllerFactory2);
                    list.Add(bosMonWsControllerFactory3);
                    break;
                }

                list2.Add(hub);
            }
        }

        wsControllerFactories = list.ToArray();
        // Hands the new hubs to the shared provider only after all endpoints are registered.
        handlerActionProvider.SetHandlers(list2.ToArray());
#endif
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose([SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "disposing")] bool disposing)
    {
        if (!disposed)
        {
            // The processor is stopped whether or not disposing is true. The disposed flag makes
            // repeat calls do nothing.
            eventProcessor.Stop();
            if (disposing)
            {
                plugin.PluginHost.UnregisterEventProcessor(eventProcessor);
                eventSubscriber.Dispose();
                eventSubscriber = null;
                eventBinder.Dispose();
                eventBinder = null;
                // Each provider is disposed separately, so one failure is logged without skipping
                // the rest. Event-source providers are not disposed here.
                foreach (IActionProvider provider in actionProviders)
                {
                    try
                    {
                        provider.Dispose();
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "Dispose", "At dispose action provider error occurred : " + ex.Message + " : " + ex.StackTrace);
                    }
                }

                if (alarmsMenuItem != null && plugin != null && plugin.PluginHost != null)
                {
                    plugin.PluginHost.UnregisterMenuItem(alarmsMenuItem);
                }
            }

            current = null;
            disposed = true;
        }
    }
}
