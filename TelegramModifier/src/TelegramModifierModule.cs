using System;
using System.Windows.Forms;
using BosMon.Data.Processors;
using BosMon.Log;
using BosMon.Data;
using TelegramModifier;

/// <summary>
/// This class contains this application logic
/// </summary>
internal sealed class TelegramModifierModule {

    // The plugin class for this class
    private TelegramModifierPlugin PluginContainer;

    // Event processor for telegram pre post events
    private ITelegramEventProcessor EventProcessor = null;

    // The filter list
    private FilterSectionStore ConfigurationTemplate;

    // The dialog for administering filters
    private FilterEditorForm EditorForm;

    // The list of filters for telegrams
    private FilterConfiguration[] Modifiers = null;

    /// <summary>
    /// The menu item added to drop-down menu
    /// </summary>
    private ToolStripMenuItem MenuItem = new ToolStripMenuItem(TextResources.GetText(-1281527018));

    /// <summary>
    /// Initializes this object
    /// </summary>
    /// <param name="pluginContainer">plugin container for this plugin</param>
    public TelegramModifierModule(TelegramModifierPlugin pluginContainer) {

        // The plugin container is always valid
        if (pluginContainer == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        this.PluginContainer = pluginContainer;

        // Create filter list for telegram messages
        this.ConfigurationTemplate = new FilterSectionStore(
            PluginContainer.ConfigurationStorage);
    }

    /// <summary>
    /// Returns the plugin container
    /// </summary>
    /// <returns>plugin container</returns>
    public TelegramModifierPlugin GetPlugin() {
        return PluginContainer;
    }

    /// <summary>
    /// Returns the store holding the filter settings
    /// </summary>
    /// <returns>the filter settings store</returns>
    public FilterSectionStore GetSettings() {
        return ConfigurationTemplate;
    }

    /// <summary>
    /// Takes this handler up
    /// </summary>
    public void Start() {

        MenuItem.Click += new EventHandler(MenuItem_Click);
        PluginContainer.PluginHost.RegisterMenuItem(
            BosMon.Gui.MenuItemLocation.ToolsMenu, MenuItem);

        // Modifiers is filled before the telegram event is subscribed, so the first telegram
        // already sees the stored filters.
        RefreshFilters(); // Get modifiers

        // Get event processor for telegram pre post events
        // from SDK instance for this client instance
        EventProcessor = BosMon.Instance.Host.GetEventProcessor
            <ITelegramEventProcessor>(TextResources.GetText(-1281526921));

        // and register to listen any incoming messages
        EventProcessor.TelegramPreEvent +=
            new TelegramEventHandler(EventProcessorTelegramPreEvent);
    }

    /// <summary>
    /// Takes this handler down
    /// </summary>
    public void Stop() {
        // Removing a new delegate instance works because delegates compare equal when target and
        // method match.
        MenuItem.Click -= new EventHandler(MenuItem_Click);
        PluginContainer.PluginHost.UnregisterMenuItem(MenuItem);

        if (EventProcessor != null) {
            EventProcessor.TelegramPreEvent -= new TelegramEventHandler(EventProcessorTelegramPreEvent);
            EventProcessor = null;
        }
    }

    /// <summary>
    /// Handles incoming event processor event
    /// </summary>
    /// <param name="sender">event processor passing this event</param>
    /// <param name="e">the event classs containing the incoming telegram</param>
    void EventProcessorTelegramPreEvent(object sender, TelegramEventArgs e) {
        try {
            // The array reference is read once, so a RefreshFilters call during this pass cannot
            // swap the set halfway. Filters run in list order, each on the text left by the
            // previous one.
            FilterConfiguration[] m = Modifiers;
            if (m != null) {
                // Apply every filter to the incoming telegram
                foreach (FilterConfiguration m_ in m)
                    m_.OnTelegram(e.Telegram);
            }
        } catch (Exception ex) {
            // Exceptions are logged here and not passed to the host, and the filters after the
            // failing one are skipped for this telegram.
            BosMonLog.WriteLine(LogSeverity.Critical, TextResources.GetText(-1281526960),
                TextResources.GetText(-1281527125),
                TextResources.GetText(-1281527168) + ex.Message + TextResources.GetText(-1281527145) + ex.StackTrace);
        }
    }

    /// <summary>
    /// Handles menu item Click -event and opens the filter maintance dialog to the user
    /// </summary>
    /// <param name="sender">Menu item calling this event</param>
    /// <param name="e">the event parameters</param>
    void MenuItem_Click(object sender, EventArgs e) {
        // A new dialog is created on each click and shown modally over the host's main window.
        EditorForm = new FilterEditorForm(this);
        EditorForm.ShowDialog(PluginContainer.PluginHost.GetMainFrm());
    }

    /// <summary>
    /// Takes the current filter collection into use
    /// </summary>
    public void RefreshFilters() {
        // This takes a snapshot, and edits to the filter list reach incoming telegrams only after
        // this is called again.
        Modifiers = ConfigurationTemplate.GetFilters().ToArray();
    }

} /* TelegramModifierModule */
