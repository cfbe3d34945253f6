using System;
using System.Linq;
using BosMon.Collections;
using BosMon.Prefs;

/// <summary>
/// Contains the template for this application to store settings into configuration file
/// </summary>
internal sealed class FilterSectionStore :
    IBosMonConfigurationTemplate {

    // Prefix of the sections holding one filter each
    private static readonly string FILTER_COLLECTION_STORAGE_PREFIX = TextResources.GetText(-1281526888);

    // Key holding the number of filter sections
    private static readonly string FILTER_COLLECTION_SIZE_KEY = TextResources.GetText(-1281526807);

    // The configuration storage where to actually save the settings
    private IBosMonConfigurationStorage ConfigurationStorage;

    // The filter list
    private ObservableList<FilterConfiguration> FilterList = new ObservableList<FilterConfiguration>();

    /// <summary>
    /// Initialises this configuration template
    /// </summary>
    /// <param name="storage">the storage where to actually save the settings</param>
    public FilterSectionStore(IBosMonConfigurationStorage storage) {

        // The storage is set before InitializeFilterList reads from it. The handler is attached
        // only afterwards, so the Clear and Add calls made while loading do not save back.
        this.ConfigurationStorage = storage;

        // Get initial list from the configuration storage
        InitializeFilterList();

        // and listen any changes
        this.FilterList.OnModified +=
            new NotifyListChangedEventHandler<FilterConfiguration>
            (FilterList_OnModified);
    }

    /// <summary>
    /// Returns the current filter collection
    /// </summary>
    /// <returns>filter collection</returns>
    public ObservableList<FilterConfiguration> GetFilters() {
        return FilterList;
    }

    /// <summary>
    /// Saves the filter list to the configuration storage
    /// </summary>
    private void SaveFilterList() {

        // Suspend save until all done
        ConfigurationStorage.SuspendSave();

        // The finally block resumes saving even if a step throws.
        try {
            // Detach all filters from their current sections
            foreach (FilterConfiguration f in FilterList)
                f.SetStorage(null);

            // Then remove unused sections
            foreach (IBosMonConfigurationStorage section in ConfigurationStorage.Sections) {
                // Every section with the prefix is removed, including sections of filters still in
                // the list; they are re-created below. The filters were detached first, so none
                // keeps a reference to a removed section.
                if (section.Name.StartsWith(FILTER_COLLECTION_STORAGE_PREFIX))
                    ConfigurationStorage.RemoveSection(section);
            }

            int c = 0;
            foreach (FilterConfiguration f in FilterList) {
                // Sections are renumbered from 0 in list order, which keeps the indexes contiguous
                // as InitializeFilterList requires. Attaching a storage makes the filter write all
                // its settings into the new section.
                f.SetStorage(ConfigurationStorage.AddSection(FILTER_COLLECTION_STORAGE_PREFIX + (c++)));
            }

            // Number of sections saved
            ConfigurationStorage.Write(FILTER_COLLECTION_SIZE_KEY, c);
        } finally {
            // Resume and write all changes
            ConfigurationStorage.ResumeSave();
        }
    }

    /// <summary>
    /// Handles any modifications to the internal filter list and
    /// converts them to configuration
    /// </summary>
    /// <param name="sender">the object calling the event</param>
    /// <param name="args">the parameters for this event</param>
    private void FilterList_OnModified(object sender, NotifyListChangedEventArgs<FilterConfiguration> args) {
        switch (args.Action) {
            case NotifyListChangedAction.Add:
            case NotifyListChangedAction.Clear:
            case NotifyListChangedAction.Remove:
            case NotifyListChangedAction.Set:
            case NotifyListChangedAction.EndBatch:
            // the names ObservableList raises for AddRange, Clear and the indexer's set
            case NotifyListChangedAction.AddRange:
            case NotifyListChangedAction.Reset:
            case NotifyListChangedAction.Replace:
                SaveFilterList();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Initializes the internal list from the configuration storage
    /// </summary>
    private void InitializeFilterList() {
        // Applying the template first makes sure the size key exists, defaulting to 0, before it
        // is read.
        ConfigurationStorage.ApplyTemplate(this);
        int size = ConfigurationStorage.ReadInteger(FILTER_COLLECTION_SIZE_KEY);

        FilterList.Clear();

        for (int c = 0; c < size; c++) {
            // Loading stops at the first missing index, so sections after a gap are ignored.
            if (!ConfigurationStorage.SectionExists(FILTER_COLLECTION_STORAGE_PREFIX + c))
                break;

            try {
                FilterList.Add(new FilterConfiguration(
                    ConfigurationStorage.GetSection(FILTER_COLLECTION_STORAGE_PREFIX + c)));
            } catch (Exception e) {
                // A filter that fails to load is logged and skipped, and the remaining ones still
                // load.
                BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Critical,
                    TextResources.GetText(-1281526846),
                    TextResources.GetText(-1281526825),
                    TextResources.GetText(-1281526993) + e.Message);
            }
        }

        // Now check that if there was any errors in configuration we have valid
        // size numbers after the initializing
        if (FilterList.Count != size) {
            // The stored size is corrected to the number of filters loaded, and the template is
            // reapplied so Sections follows it. Example: size 5 with section 2 missing loads 2
            // filters and writes 2.
            ConfigurationStorage.Write(FILTER_COLLECTION_SIZE_KEY, FilterList.Count);
            ConfigurationStorage.ApplyTemplate(this);
        }
    }

    /// <summary>
    /// Gets all BOOL class variables and their default values
    /// </summary>
    public TKeyVal<bool>[] BoolVariables {
        get {
            return null;
        }
    }

    /// <summary>
    /// Gets all INT class variables and their default values
    /// </summary>
    public TKeyVal<int>[] IntVariables {
        get {
            return new TKeyVal<int>[] {
                new TKeyVal<int>(FILTER_COLLECTION_SIZE_KEY, 0)
            };
        }
    }

    /// <summary>
    /// Gets all LONG class variables and their default values
    /// </summary>
    public TKeyVal<long>[] LongVariables {
        get {
            return null;
        }
    }

    /// <summary>
    /// Gets all STRING class variables and their default values
    /// </summary>
    public TKeyVal<string>[] StringVariables {
        get {
            return null;
        }
    }

    /// <summary>
    /// Gets all sections of this template
    /// </summary>
    public TKeyVal<bool>[] Sections {
        get {
            int size = ConfigurationStorage.ReadInteger(FILTER_COLLECTION_SIZE_KEY);
            // A size of zero or less yields no sections.
            if (size > 0) {
                TKeyVal<bool>[] sections = new TKeyVal<bool>[size];
                for (int i = 0; i < size; i++)
                    sections[i] = new TKeyVal<bool>(FILTER_COLLECTION_STORAGE_PREFIX + i, false);
                return sections;
            } else
                return null;
        }
    }

} /* FilterSectionStore */
