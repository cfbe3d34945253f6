using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Plugins;
using BosMon.Utils;
using BosMon.Log;
using System;
using System.Collections.Generic;

/// <summary>
/// Manages the telegram sources of the Telegram Serial Input plugin.
/// </summary>
internal sealed class TelegramSourceManager
{
    #region Fields

    private bool disposed;
    private TelegramSerialInput.TelegramSerialInputPlugin telegramSerialInput;
    private SettingsStore configurationStorage;
    private IBosMonHost pluginHost;
    private bool running;
    private ITelegramEventProcessor eventProcessor;
    private SerialLineInputProvider telegramSerialInputProvider;
    private SettingsInputProvider telegramTestInputProvider;
    private ReceiverInputProvider replayInputProvider;
    private ExtensionProvider extensionProvider;
    private StatusInputProvider statusProvider;
    private DecoderInputProvider outputProvider;

    /// <summary>
    /// Telegram sources.
    /// </summary>
    private List<ISettingsHolder> dataSources =
        new List<ISettingsHolder>();
    #endregion
    #region Initialization

    /// <summary>
    /// </summary>
    /// <param name="plugin">
    /// </param>
    public TelegramSourceManager(
        TelegramSerialInput.TelegramSerialInputPlugin plugin)
    {
        this.telegramSerialInput = plugin;
        this.pluginHost = plugin.PluginHost;

        // Null if the host has no ITelegramEventProcessor; the provider registration below would
        // then fail.
        eventProcessor = this.pluginHost.GetEventProcessor<ITelegramEventProcessor>(
            BosMon.Strings.EventProcessors_TelegramEventProcessorName);

        configurationStorage = new SettingsStore(
            plugin.ConfigurationStorage);

        // All providers must exist before addEventProviders runs, since it registers these fields
        // with the processor.
        telegramSerialInputProvider = new SerialLineInputProvider(this);
        telegramTestInputProvider = new SettingsInputProvider(this);
        replayInputProvider = new ReceiverInputProvider(this);
        extensionProvider = new ExtensionProvider(this);
        statusProvider = new StatusInputProvider(this);
        outputProvider = new DecoderInputProvider(this);

        // Add event providers
        this.addEventProviders();

        // Add telegram extensions.
        addTelegramExtensions();
        // Sources are built last so the providers and extensions they rely on are already
        // registered.
        RebuildSources();
    }

    /// <summary>
    /// </summary>
    public SettingsStore GetSettings()
    {
        return this.configurationStorage;
    }

    /// <summary>
    /// </summary>
    public IBosMonHost GetPluginHost()
    {
        return this.pluginHost;
    }

    /// <summary>
    /// Gets a list of all telegram sources.
    /// </summary>
    public List<ISettingsHolder> GetSources()
    {
        return this.dataSources;
    }

    /// <summary>
    /// </summary>
    public SerialLineInputProvider GetTelegramInputProvider()
    {
        return this.telegramSerialInputProvider;
    }

    /// <summary>
    /// </summary>
    public SettingsInputProvider GetTestInputProvider()
    {
        return this.telegramTestInputProvider;
    }

    /// <summary>
    /// </summary>
    public ReceiverInputProvider GetReplayInputProvider()
    {
        return this.replayInputProvider;
    }

    /// <summary>
    /// </summary>
    public StatusInputProvider GetStatusProvider()
    {
        return this.statusProvider;
    }

    /// <summary>
    /// </summary>
    public DecoderInputProvider GetOutputProvider()
    {
        return this.outputProvider;
    }
    #endregion
    #region Methods

    /// <summary>
    /// Adds a telegram source and stores its settings.
    /// </summary>
    public void AddSource(ISettingsHolder source)
    {
        // Settings and list are kept in step; a source in dataSources always has its settings
        // stored.
        configurationStorage.Add(source.GetSettings());
        dataSources.Add(source);
    }

    /// <summary>
    /// Removes a telegram source and its settings.
    /// </summary>
    public void RemoveSource(ISettingsHolder source)
    {
        configurationStorage.Remove(source.GetSettings());
        dataSources.Remove(source);
        // The source is also stopped, dropped from the processor and disposed, so it must not be used
        // after this call. (Stopped first, as DisposeSource does: the sources' disposal leaves their
        // monitored-source entry before the port is closed.)
        source.Stop();
        eventProcessor.Sources.Remove((ITelegramSource)source);
        ((IDisposable)source).Dispose();
    }

    /// <summary>
    /// Stops a known telegram source, reloads it and starts it again if it is enabled.
    /// </summary>
    public void DisposeSource(ISettingsHolder source)
    {
        // Sources not owned by this manager are ignored.
        if (dataSources.Contains(source))
        {
            // Stop comes before Reload so the source is not running while its settings are reread.
            source.Stop();
            source.Reload();
            if (source.GetSettings().IsEnabled)
            {
                source.Start();
            }
        }
    }

    /// <summary>
    /// Creates the telegram sources from the stored settings.
    /// </summary>
    public void RebuildSources()
    {
        // Existing sources are disposed first; rebuilding without this would leave the old ones
        // running alongside the new.
        foreach (ISettingsHolder source in dataSources)
        {
            ((IDisposable)source).Dispose();
        }
        dataSources.Clear();

        foreach (ConfigSnapshot settings in configurationStorage.GetAll())
        {
            // Order matters: a settings type that derives from a later one must be tested first or
            // it would match the broader branch. Settings of none of these types produce no
            // source.
            if (settings is FrameDecoderSettings)
            {
                dataSources.Add(new MonitoredSourceItem(this, (FrameDecoderSettings)settings));
            }
            else if (settings is FileSetting)
            {
                dataSources.Add(new MonitoredTelegramSource(this, (FileSetting)settings));
            }
            else if (settings is SerialSettings)
            {
                dataSources.Add(new PelneNorSource(this, (SerialSettings)settings));
            }
            else if (settings is BasicSettings)
            {
                dataSources.Add(new TelegramSource(this, (BasicSettings)settings));
            }
            else if (settings is DecoderSettings)
            {
                dataSources.Add(new TelegramSourceAdapter(this, (DecoderSettings)settings));
            }
        }
    }

    /// <summary>
    /// Starts all enabled telegram sources.
    /// </summary>
    public void StartAll()
    {
        // The running flag makes a repeated StartAll a no-op until StopAll is called.
        if (!running)
        {
            running = true;
            foreach (ISettingsHolder source in dataSources)
            {
                // A failing source is logged and skipped so the remaining sources still start.
                try
                {
                    source.Reload();
                    if (source.GetSettings().IsEnabled)
                    {
                        source.Start();
                    }
                }
                catch (Exception ex)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, "", "", "" + ex.Message + "" + ex.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Stops all telegram sources.
    /// </summary>
    public void StopAll()
    {
        // Stopping only when running keeps a second StopAll or Close from stopping sources twice.
        if (running)
        {
            running = false;
            foreach (ISettingsHolder source in dataSources)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Adds event providers.
    /// </summary>
    private void addEventProviders()
    {
        eventProcessor.Provider.Add(telegramSerialInputProvider);
        eventProcessor.Provider.Add(replayInputProvider);
        eventProcessor.Provider.Add(telegramTestInputProvider);
        eventProcessor.Provider.Add(statusProvider);
        eventProcessor.Provider.Add(outputProvider);
    }

    /// <summary>
    /// Adds the plugin as telegram extensions.
    /// </summary>
    private void addTelegramExtensions()
    {
        ITelegramExtensionManager extensionManager = TelegramExtensionManager.GetInstance();
        extensionManager.Add(extensionProvider);
    }

    /// <summary>
    /// Removes event providers.
    /// </summary>
    private void removeEventProviders()
    {
        // Removal order differs from adding order; each provider is removed by reference, so order
        // has no effect here.
        eventProcessor.Provider.Remove(telegramTestInputProvider);
        eventProcessor.Provider.Remove(telegramSerialInputProvider);
        eventProcessor.Provider.Remove(replayInputProvider);
        eventProcessor.Provider.Remove(statusProvider);
        eventProcessor.Provider.Remove(outputProvider);
    }

    /// <summary>
    /// Stops the sources and removes the event providers.
    /// </summary>
    public void Close()
    {
        this.Close(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes Close idempotent; a second call neither stops sources nor removes
    /// providers again.
    /// </summary>
    private void Close(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                StopAll();
                removeEventProviders();
            }
            // Set even when disposing is false so later calls do nothing.
            disposed = true;
        }
    }

    #endregion
}
