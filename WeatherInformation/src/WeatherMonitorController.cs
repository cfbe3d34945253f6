/*
 * Holds the weather-warning plugin's state and connects the feed poller, the event processor and
 * the host application. The constructor loads the bundled CSV resources, builds the processor and
 * event source, registers them with the host and adds a Plugins menu entry. Feed updates arrive in
 * OnCellsChanged and are passed to the processor. The processor's change events then adjust the
 * polled cell ids or post host messages. Start and Stop switch polling and the update scheduler on
 * and off. Dispose stops the controller and undoes the registrations, and the last constructed
 * instance is reachable through GetInstance.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BosMon.Data.Variables;
using BosMon.Gui;
using BosMon.Utils;
using TelegramsEvents.EventSources;
using WeatherInformation;

/// <summary>
/// Hauptklasse für des WeatherInformationsPlugin
/// </summary>
internal sealed class WeatherMonitorController : IDisposable
{
    private bool isDisposed;
    private bool isRunning;
    private WeatherEventProcessor processor;
    private WeatherWarningEventSource eventSourceProvider;
    private WeatherInformationPlugin plugin;
    private UpdateScheduler stateProcessor;
    private LocationTable locationTable;
    private ToolStripMenuItem debugMenuItem;
    private CellFeedPoller warningsLoader;
    private ConfigurationStore configurationStorage;
    private WarningCatalog warningCatalog;
    /// <summary>
    /// The initializer sets Production, and no shown code changes it, so the constructor's switch
    /// takes the productionFeed branch.
    /// </summary>
    private ServiceMode serviceMode = ServiceMode.Production;

    /// <summary>
    /// Set as the constructor's last step and cleared in Dispose, so GetInstance returns null
    /// before construction finishes and after disposal.
    /// </summary>
    private static WeatherMonitorController instance = null;
    private static string developmentFeed = StringTable.Get(549082212);
    private static string testingFeed = StringTable.Get(549082196);
    private static string productionFeed = StringTable.Get(549082258);

    /// <summary>
    /// Main-Constructor
    /// </summary>
    public WeatherMonitorController(WeatherInformationPlugin plugin)
    {
        this.plugin = plugin;
        configurationStorage = new ConfigurationStore(this.plugin.ConfigurationStorage);
        switch (serviceMode)
        {
            case ServiceMode.Development:
                this.warningsLoader = new CellFeedPoller(developmentFeed);
                break;
            case ServiceMode.Testing:
                this.warningsLoader = new CellFeedPoller(testingFeed);
                break;
            case ServiceMode.Production:
                this.warningsLoader = new CellFeedPoller(productionFeed);
                break;
        }

        // The handler is attached to the poller here, and polling only begins later in Start.
        this.warningsLoader.AddCellsChangedHandler(new CellsChangedHandler(OnCellsChanged));

        VariablesCollectionManager.GetInstance().Add(new WarningVariablesFactory());

        // The order matters: RegisterEventProcessor must run before RegisterPluginService, which
        // reads processor.Name. RegisterEventSourceProviders must run before
        // RegisterWithEventSources, which adds eventSourceProvider.
        LoadWarningsFromFiles();
        LoadStateFromFile();
        RegisterEventProcessor();
        RegisterEventSourceProviders();
        RegisterPluginService();
        RegisterWithEventSources();
        InitializeMenu();
        stateProcessor = new UpdateScheduler(this);
        instance = this;
    }
    public CellFeedPoller GetWorker()
    {
        return this.warningsLoader;
    }
    public ServiceMode GetServiceMode()
    {
        return this.serviceMode;
    }
    public ConfigurationStore GetConfigStore()
    {
        return this.configurationStorage;
    }
    public WeatherEventProcessor GetWarningStore()
    {
        return this.processor;
    }

    public LocationTable GetLocationTable()
    {
        return this.locationTable;
    }

    public WarningCatalog GetWarningCatalog()
    {
        return this.warningCatalog;
    }

    public static WeatherMonitorController GetInstance()
    {
        return instance;
    }
    public void Start()
    {
        // Repeated Start calls are ignored until Stop clears the flag.
        if (isRunning)
            return;

        //restart weather timer
        stateProcessor.Update();
        warningsLoader.StartPolling(true);
        // Forms are opened only after polling has begun, and isRunning is set only after every
        // step here has returned.
        OpenAllConfiguredForms();
        isRunning = true;
    }

    public void Stop()
    {
        if (!isRunning)
            return;

        // The flag is cleared first, so a second Stop returns early.
        isRunning = false;
        //stop the timer for weather updates
        stateProcessor.Shutdown();
        //disable updates
        warningsLoader.Stop();
    }

    /// <summary>
    /// Loads the location table
    /// </summary>
    private void LoadWarningsFromFiles()
    {
        // Builds a LocationTable over a record set loaded from the warning archive, with entries
        // read from the cell archive, and stores only the table.
        CsvRecordSet records = new CsvRecordSet();
        LocationTable table = new LocationTable(records);
        using (CSVReader reader = new CSVReader(ResourceImages.GetWarningArchive(), Encoding.UTF8))
        {
            records.Load(reader);
        }

        using (CSVReader reader2 = new CSVReader(ResourceImages.GetCellArchive(), Encoding.UTF8))
        {
            table.LoadEntries(reader2);
        }

        locationTable = table;
    }

    /// <summary>
    /// Loads the warning catalog
    /// </summary>
    private void LoadStateFromFile()
    {
        // Builds an independent record set, location table and catalog from the same resources and
        // keeps only the catalog. The cell archive is opened twice here, once for the table and
        // once for the catalog.
        CsvRecordSet records = new CsvRecordSet();
        LocationTable table = new LocationTable(records);
        WarningCatalog catalog = new WarningCatalog(records, table);

        using (CSVReader reader = new CSVReader(ResourceImages.GetWarningArchive(), Encoding.UTF8))
        {
            records.Load(reader);
        }
        using (CSVReader reader2 = new CSVReader(ResourceImages.GetCellArchive(), Encoding.UTF8))
        {
            table.LoadEntries(reader2);
        }
        using (CSVReader reader3 = new CSVReader(ResourceImages.GetCellArchive(), Encoding.UTF8))
        {
            catalog.Load(reader3);
        }

        warningCatalog = catalog;
    }

    private void RegisterPluginService()
    {
        plugin.PluginHost.RegisterEventProcessor(processor.Name, processor);
    }

    private void InitializeMenu()
    {
        debugMenuItem = new ToolStripMenuItem(StringTable.Get(549079111));
        // Each click opens a new window with a fresh configuration from the store and loads its
        // warnings right away.
        debugMenuItem.Click += delegate (object sender, EventArgs e)
        {
            AlertSettings formConfiguration = configurationStorage.CreateFormConfiguration();
            OpenWeatherForm(formConfiguration, true);
        };
        plugin.PluginHost.RegisterMenuItem(MenuItemLocation.Plugins, debugMenuItem);
    }

    private void RegisterEventSourceProviders()
    {
        eventSourceProvider = new WeatherWarningEventSource(this);
    }
    private void RegisterEventProcessor()
    {
        processor = new WeatherEventProcessor();

        processor.AddObservedIdsModifiedHandler(new EventHandler<ObservedIdsModifiedEventArgs>(OnObservedIdsModifiedEvent));

        processor.WarningsModifiedEvent += new EventHandler<WeatherWarningsModifiedEventArgs>(OnWarningsModifiedEvent);
    }

    private void UnregisterEventProcessor()
    {
        processor.RemoveObservedIdsModifiedHandler(new EventHandler<ObservedIdsModifiedEventArgs>(OnObservedIdsModifiedEvent));
        processor.WarningsModifiedEvent -= new EventHandler<WeatherWarningsModifiedEventArgs>(OnWarningsModifiedEvent);

        processor.Dispose();
        processor = null;
    }

    private void UnregisterEventSourceProviders()
    {
        eventSourceProvider = null;
    }

    private void UnregisterMenuItem()
    {
        plugin.PluginHost.UnregisterMenuItem(debugMenuItem);
    }

    private void RegisterWithEventSources()
    {
        EventProviders.Add(eventSourceProvider);
    }

    private void UnregisterPluginService()
    {
        plugin.PluginHost.UnregisterEventProcessor(processor);
    }

    private WeatherWindow OpenWeatherForm(AlertSettings formConfiguration, bool loadWarnings)
    {
        WeatherWindow form = new WeatherWindow(this, formConfiguration);
        form.FormClosed += form_FormClosed;
        form.Show();
        // Windows restored at startup pass false and skip the initial LoadWarnings call.
        if (loadWarnings)
            form.LoadWarnings();

        return form;
    }
    private void OpenAllConfiguredForms()
    {
        // Remembers the last maximized window. If several windows are maximized, only the last one
        // opened gets the state toggle below.
        Form c_form = null;

        // With a null configuration list, no windows open.
        if (configurationStorage.GetFormConfigurations() != null)
        {
            foreach (AlertSettings formConfiguration in configurationStorage.GetFormConfigurations())
            {
                try
                {
                    if (formConfiguration.WindowState == FormWindowState.Maximized)
                    {
                        c_form = OpenWeatherForm(formConfiguration, false);
                        continue;
                    }
                    OpenWeatherForm(formConfiguration, false);
                }
                catch (Exception ex)
                {
                    BosMonErrorBox.Show(ex);
                    continue;
                }
            }
        }
        if (c_form != null)
        {
            // Sets Normal and then Maximized, so the maximized state is applied again after all
            // other windows have been shown.
            c_form.WindowState = FormWindowState.Normal;
            c_form.WindowState = FormWindowState.Maximized;
        }
    }

    private void form_FormClosed(object sender, FormClosedEventArgs e)
    {
        WeatherWindow weatherWarningForm = (WeatherWindow)sender;
        // Detaches the handler, so the controller no longer stays subscribed to a closed window.
        weatherWarningForm.FormClosed -= new FormClosedEventHandler(form_FormClosed);
    }

    #region "Processor event handlers"
    private void OnCellsChanged(object sender, CellsChangedEventArgs e)
    {
        // Copies the collection into an array, because the processor's Add and Remove take one.
        WeatherWarning[] warnings = new WeatherWarning[e.Warnings.Count];
        e.Warnings.CopyTo(warnings, 0);

        // Add and New are passed to processor.Add, and Clear and Remove to processor.Remove, each
        // with the matching action. Any other kind is ignored.
        if (e.Kind == CellsChangedEventArgs.CellChangeKind.Add)
        {
            processor.Add(WeatherWarningsModifiedAction.Add, warnings);
        }
        else if (e.Kind == CellsChangedEventArgs.CellChangeKind.New)
        {
            processor.Add(WeatherWarningsModifiedAction.New, warnings);
        }
        else if (e.Kind == CellsChangedEventArgs.CellChangeKind.Clear)
        {
            processor.Remove(WeatherWarningsModifiedAction.Clear, warnings);
        }
        else if (e.Kind == CellsChangedEventArgs.CellChangeKind.Remove)
        {
            processor.Remove(WeatherWarningsModifiedAction.Remove, warnings);
        }
    }

    private void OnObservedIdsModifiedEvent(object sender, ObservedIdsModifiedEventArgs e)
    {
        // The lock keeps the read of the current cell ids and the write of the new list together,
        // so two concurrent changes can't overwrite each other's result.
        lock (warningsLoader)
        {
            if (e.Action == ObservedIdsModifiedAction.Add)
            {
                // Adding combines the current ids with the event's ids through ArrayEx.Merge.
                // Removing subtracts them through ArrayEx.RemoveItems. The result replaces the
                // poller's list.
                string[] areas = ArrayEx.Merge(warningsLoader.GetCellIds(), e.CellIds);
                warningsLoader.SetCellIds(areas);
            }
            else if (e.Action == ObservedIdsModifiedAction.Remove)
            {
                string[] areas = ArrayEx.RemoveItems(warningsLoader.GetCellIds(), e.CellIds);
                warningsLoader.SetCellIds(areas);
            }
        }
    }

    private void OnWarningsModifiedEvent(object sender, WeatherWarningsModifiedEventArgs e)
    {
        // Posts one info message per warning, made of the area description and the headline. Clear
        // and Remove actions post nothing.
        if (e.Action == WeatherWarningsModifiedAction.Add || e.Action == WeatherWarningsModifiedAction.New)
        {
            foreach (IWeatherWarning warning in e.Warnings)
            {
                BosMon.BosMonClasses.Host.AddMessage(MessageType.Info, StringTable.Get(549082305) + warning.AreaDescription + StringTable.Get(549078843) + warning.Headline);
            }
        }
    }
    #endregion
    #region IDisposable Members
    public void Dispose()
    {
        Dispose(true);
        // SuppressFinalize is called even though the class has no finalizer.
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool isDispose)
    {
        // The flag makes every Dispose call after the first do nothing.
        if (isDisposed)
            return;
        if (isDispose)
        {
            Stop();

            // Must run before UnregisterEventProcessor, which disposes the processor and sets it
            // to null.
            UnregisterPluginService();
            UnregisterMenuItem();
            UnregisterEventProcessor();
            UnregisterEventSourceProviders();
            instance = null;
        }
        isDisposed = true;
    }
    #endregion

}
