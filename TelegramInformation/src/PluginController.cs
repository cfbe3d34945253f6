/*
 * Hooks the plugin into the host and adds a location and alarm keywords to incoming telegrams in
 * the telegram pre-event. The constructor publishes the instance through a static field and
 * registers two telegram extensions, keeping their slot indices. It also adds two variable
 * factories and registers three location providers and one keyword provider. RegisterConfigPage
 * subscribes the handler and selects the active providers through ReloadProviders, and
 * UnregisterConfigPage unsubscribes it. For each telegram, the handler either reverse-looks-up
 * coordinates of location telegrams or matches POCSAG or FMS text against the configured sections,
 * filling only the slots still empty.
 */
using System;
using System.Threading.Tasks;
using BosMon;
using BosMon.Data;
using BosMon.Data.Keyword;
using BosMon.Data.Location;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Log;
using TelegramInformation;
using TelegramInformation.Location.SearchProvider;

internal sealed class PluginController
{
    /// <summary>
    /// Set by the constructor. GetInstance returns the most recently constructed controller, or
    /// null before any.
    /// </summary>
    private static PluginController _instance = null;
    private TelegramInformationPlugin _telegramInformationPlugin = null;
    /// <summary>
    /// Makes RegisterConfigPage and UnregisterConfigPage act only on a state change, so the page
    /// and the event handler are never added twice.
    /// </summary>
    private bool _configPageAdded = false;
    private PrefsConfiguration _configuration = null;
    /// <summary>
    /// Chosen by ReloadProviders. Either may be null, and the handler then skips the work that
    /// needs it.
    /// </summary>
    private ILocationSearchProvider _locSearchProvider = null;
    private IKeywordSearchProvider _keySearchProvider = null;
    private ITelegramExtensionManager _telegramExtensionManager = null;
    private ITelegramEventProcessor _telegramEventProcessor = null;
    private LocationSettingsControl _telegramInformationConfigurationPage = null;

    public PluginController(TelegramInformationPlugin telegramInformationPlugin)
    {
        // Rejected before any registration, so a null argument leaves the host unchanged.
        if (telegramInformationPlugin == null)
        {
            throw new BosMonArgumentNullException();
        }

        _telegramInformationPlugin = telegramInformationPlugin;
        // Set first, so GetInstance returns this controller even if a later step in this
        // constructor throws.
        _instance = this;
        _configuration = new PrefsConfiguration(telegramInformationPlugin.ConfigurationStorage);
        _telegramEventProcessor = Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
        _telegramExtensionManager = _telegramInformationPlugin.PluginHost.Get<ITelegramExtensionManager>("TelegramExtensionManager");
        // Add returns the slot each extension takes in a telegram's Extensions. The stored indices
        // are what the handler and LocationVariablesCollection use to read and write those slots.
        TelegramInformationPlugin.SetTelegramLocationIndex(_telegramExtensionManager.Add(new LocationExtensionProvider()));
        TelegramInformationPlugin.SetTelegramKeywordsIndex(_telegramExtensionManager.Add(new TelegramKeywordsProvider()));
        VariablesCollectionManager.GetInstance().Add(new LocationVariablesFactory());
        VariablesCollectionManager.GetInstance().Add(new TelegramVariablesFactory());
        // Providers are only registered here. They are started by ReloadProviders once the config
        // page is registered.
        RegisterDataSources();
        RegisterKeywordDataSources();
    }

    public ILocationSearchProvider GetLocationSearchProvider()
    {
        return _locSearchProvider;
    }

    public PrefsConfiguration GetSettingsStore()
    {
        return _configuration;
    }

    public TelegramInformationPlugin GetPlugin()
    {
        return _telegramInformationPlugin;
    }

    public static PluginController GetInstance()
    {
        return _instance;
    }

    public void RegisterConfigPage()
    {
        if (!_configPageAdded)
        {
            _telegramInformationConfigurationPage = new LocationSettingsControl();
            _telegramInformationPlugin.PluginHost.RegisterConfigPage(StringLookup.GetString(-1907460086), StringLookup.GetString(-1907460039), _telegramInformationConfigurationPage);
            _configPageAdded = true;
            // The handler is subscribed before the reload. A telegram arriving in between uses the
            // providers from an earlier reload, or none on the first call.
            AddEvents();
            ReloadProviders();
        }
    }

    public void UnregisterConfigPage()
    {
        if (_configPageAdded)
        {
            // Only the page and the handler are removed; the providers selected by the last reload
            // are not stopped here.
            _telegramInformationPlugin.PluginHost.UnRegisterConfigPage(_telegramInformationConfigurationPage);
            _configPageAdded = false;
            RemoveEvents();
        }
    }

    public void ReloadProviders()
    {
        // The current selection is stopped before the lookups overwrite the fields.
        if (_locSearchProvider != null)
        {
            StopLocationProvider(_locSearchProvider);
        }
        if (_keySearchProvider != null)
        {
            StopKeywordProvider(_keySearchProvider);
        }
        // TryFindProvider writes null when no registered provider has the selected id, which turns
        // location lookup off.
        LocationProviderRegistry.TryFindProvider(_configuration.GetSelectedIndex(), out _locSearchProvider);
        ItemRegistry.TryFindById(KeywordSearchPlugin.ComputeUid(), out _keySearchProvider);
        if (_locSearchProvider != null)
        {
            StartLocationProvider(_locSearchProvider);
        }
        if (_keySearchProvider != null)
        {
            StartKeywordProvider(_keySearchProvider);
        }
    }

    private void RegisterDataSources()
    {
        // Registration order fixes the order in which FindProvider and GetAllProviders see these
        // providers.
        LocationProviderRegistry.RegisterProvider(new GeocodingSearchProvider(_configuration.FindOrAddSection(GeocodingSearchProvider.ComputeProviderId())));
        LocationProviderRegistry.RegisterProvider(new AddressSearchProvider(_configuration.FindOrAddSection(AddressSearchProvider.ComputeProviderId())));
        LocationProviderRegistry.RegisterProvider(new LocationSearchProvider(_configuration.FindOrAddSection(LocationSearchProvider.ComputeProviderId())));
    }

    private void StartLocationProvider(ILocationSearchProvider locationSearchProvider)
    {
        locationSearchProvider.Start();
    }

    private void StopLocationProvider(ILocationSearchProvider locationSearchProvider)
    {
        locationSearchProvider.Stop();
    }

    private void StopKeywordProvider(IKeywordSearchProvider keywordSearchProvider)
    {
        keywordSearchProvider.Stop();
    }

    private void StartKeywordProvider(IKeywordSearchProvider keywordSearchProvider)
    {
        keywordSearchProvider.Start();
    }

    private void RegisterKeywordDataSources()
    {
        ItemRegistry.Register(new KeywordSearchPlugin(_configuration.FindOrAddSection(KeywordSearchPlugin.ComputeUid())));
    }

    private void AddEvents()
    {
        _telegramEventProcessor.TelegramPreEvent += OnTelegramEventProcessorTelegramPreEvent;
    }

    private void RemoveEvents()
    {
        _telegramEventProcessor.TelegramPreEvent -= OnTelegramEventProcessorTelegramPreEvent;
    }

    private GeoCoordinates GetGeoCoordinatesFromItemToSearch(ConfigurationSetting.MatchResult match)
    {
        // A non-empty start group is parsed on its own. Otherwise both target and step groups must
        // be non-empty to be parsed as a pair. Anything else gives Empty, which the caller treats
        // as no coordinates.
        if (match.GetStartGroup().Length > 0)
        {
            return GeoCoordinates.FromString(match.GetStartGroup());
        }
        if (match.GetTargetGroup().Length > 0 && match.GetStepGroup().Length > 0)
        {
            return GeoCoordinates.FromString(match.GetTargetGroup(), match.GetStepGroup());
        }
        return GeoCoordinates.Empty;
    }

    private Task<Location> GetLocationSearchTelegramExtensionFromItemToSearch(ILocationSearchProvider locationSearchProvider, GeoCoordinates locationFound, ConfigurationSetting.MatchResult match, ConfigurationSetting itemToSearch)
    {
        // With a non-empty value group, the eight-argument search gets the value in place of the
        // separator and key groups. Otherwise separator and key are passed. Either way, the
        // coordinates known so far go first, even when Empty.
        if (match.GetValueGroup().Length > 0)
        {
            return locationSearchProvider.SearchAddressAsync(locationFound,
                                                             match.GetWrapperGroup(),
                                                             match.GetQuantifierGroup(),
                                                             match.GetDelimiterGroup(),
                                                             match.GetPrefixGroup(),
                                                             match.GetValueGroup(),
                                                             match.GetAnchorGroup(),
                                                             match.GetFlagsGroup());
        }
        return locationSearchProvider.SearchAddressAsync(locationFound,
                                                         match.GetWrapperGroup(),
                                                         match.GetQuantifierGroup(),
                                                         match.GetDelimiterGroup(),
                                                         match.GetPrefixGroup(),
                                                         match.GetSeparatorGroup(),
                                                         match.GetKeyGroup(),
                                                         match.GetAnchorGroup(),
                                                         match.GetFlagsGroup());
    }

    private IAlarmKeywords GetKeywordTelegramExtensionFromItemToSearch(IKeywordSearchProvider alarmKeywordSearchProvider, ConfigurationSetting.MatchResult match)
    {
        // If the provider knows no keywords for the escape and negation groups, a new set is built
        // from all four groups. Otherwise the returned object has Text and IncidentNumber
        // overwritten with the finish and fallback groups.
        IAlarmKeywords alarmKeywords = alarmKeywordSearchProvider.FindKeywords(match.GetEscapeGroup(), match.GetNegationGroup());
        if (alarmKeywords == null)
        {
            alarmKeywords = new TelegramAlarmKeywords(match.GetEscapeGroup(), match.GetNegationGroup(), match.GetFinishGroup(), match.GetFallbackGroup());
        }
        else
        {
            alarmKeywords.Text = match.GetFinishGroup();
            alarmKeywords.IncidentNumber = match.GetFallbackGroup();
        }
        return alarmKeywords;
    }

    private void OnTelegramEventProcessorTelegramPreEvent(object sender, TelegramEventArgs e)
    {
        try
        {
            // With this setting on, only telegrams whose SourceId is in the pinned list go on, and
            // a null list stops every telegram. With it off, all sources are processed.
            if (_configuration.IsEnabled() == true)
            {
                Int32[] workOnlyOnList = _configuration.GetPinnedIds();
                if (workOnlyOnList == null)
                {
                    return;
                }
                if (Array.IndexOf(workOnlyOnList, e.Telegram.SourceId) < 0)
                {
                    return;
                }
            }
            ConfigurationSetting[] itemToSearchList = _configuration.GetSections();
            if (itemToSearchList == null)
            {
                return;
            }
            if (itemToSearchList.Length == 0)
            {
                return;
            }
            // Filled slots decide the remaining work. A location with non-empty coordinates plus
            // keywords leaves nothing to add.
            Boolean existsLocation = e.Telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex] != null;
            Boolean existsKeywords = e.Telegram.Extensions[TelegramInformationPlugin.TelegramKeywordsIndex] != null;
            GeoCoordinates locationFound = existsLocation == true ? ((Location)e.Telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex]).Coordinates : GeoCoordinates.Empty;
            Boolean coordinatesFound = existsLocation && !locationFound.IsEmpty();
            if (existsLocation == true && existsKeywords == true && coordinatesFound == true)
            {
                return;
            }
            // Read once into locals, so the rest of this call uses one pair even if
            // ReloadProviders replaces the fields meanwhile.
            ILocationSearchProvider locationSearchProvider = _locSearchProvider;
            IKeywordSearchProvider alarmKeywordSearchProvider = _keySearchProvider;
            if (locationSearchProvider == null && alarmKeywordSearchProvider == null)
            {
                return;
            }
            // With keywords present, only location work remains, and it needs a location provider.
            // Likewise, a located telegram with coordinates leaves only keyword work.
            if (existsKeywords == true && locationSearchProvider == null)
            {
                return;
            }
            if (existsLocation == true && coordinatesFound == true && alarmKeywordSearchProvider == null)
            {
                return;
            }
            // Location and SDS location telegrams carry coordinates. The address is
            // reverse-looked-up with every text group null, and the result overwrites the location
            // slot. No text matching follows. GetResult blocks the event until the search ends.
            LocationTelegram locationTelegram = e.Telegram as LocationTelegram;
            if (locationTelegram != null)
            {
                e.Telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex] = locationSearchProvider.SearchAddressAsync(locationTelegram.Coordinates, null, null, null, null, null, null, null).GetAwaiter().GetResult();
                return;
            }
            SdsLocationTelegram sdsLocationTelegram = e.Telegram as SdsLocationTelegram;
            if (sdsLocationTelegram != null)
            {
                e.Telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex] = locationSearchProvider.SearchAddressAsync(sdsLocationTelegram.Coordinates, null, null, null, null, null, null, null).GetAwaiter().GetResult();
                return;
            }
            // Only POCSAG and FMS messages supply text. Other telegram types, or an empty message,
            // end processing.
            String textToSearch = null;
            PocsagTelegram telegramPocsag = e.Telegram as PocsagTelegram;
            if (telegramPocsag == null)
            {
                FmsTelegram telegramFms = e.Telegram as FmsTelegram;
                if (telegramFms != null)
                {
                    textToSearch = telegramFms.Message;
                }
            }
            else
            {
                textToSearch = telegramPocsag.Message;
            }
            if (String.IsNullOrEmpty(textToSearch) == true)
            {
                return;
            }
            Boolean alarmWithCoordinatesFound = false;
            // Sections are tried in order, and every path through a successful match breaks. So
            // only the first matching section is used.
            foreach (ConfigurationSetting itemToSearch in _configuration.GetSections())
            {
                ConfigurationSetting.MatchResult match = itemToSearch.Match(textToSearch);
                if (match.GetSuccess() == true)
                {
                    // Coordinates already on the telegram take precedence over those parsed from
                    // the match.
                    if (coordinatesFound == false)
                    {
                        locationFound = GetGeoCoordinatesFromItemToSearch(match);
                        coordinatesFound = !locationFound.IsEmpty();
                    }
                    // A location is searched only into an empty slot. The flag then records that
                    // the location came from this match, whether or not coordinates were found,
                    // which keeps the step below from running for it.
                    if (existsLocation == false && locationSearchProvider != null)
                    {
                        e.Telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex] = GetLocationSearchTelegramExtensionFromItemToSearch(locationSearchProvider, locationFound, match, itemToSearch).GetAwaiter().GetResult();
                        existsLocation = e.Telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex] != null;
                        alarmWithCoordinatesFound = true;
                    }
                    // Keywords already present are kept.
                    if (existsKeywords == true || alarmKeywordSearchProvider == null)
                    {
                        break;
                    }
                    e.Telegram.Extensions[TelegramInformationPlugin.TelegramKeywordsIndex] = GetKeywordTelegramExtensionFromItemToSearch(alarmKeywordSearchProvider, match);
                    existsKeywords = e.Telegram.Extensions[TelegramInformationPlugin.TelegramKeywordsIndex] != null;
                    break;
                }
            }
            // This covers a location attached before this handler that has no coordinates. Only an
            // enabled GeocodingSearchProvider fills them, by geocoding the address fields and
            // writing the result into that location object.
            if (existsLocation == true && coordinatesFound == false && alarmWithCoordinatesFound == false)
            {
                GeocodingSearchProvider alarmSearchProviderHome = locationSearchProvider as GeocodingSearchProvider;
                if (alarmSearchProviderHome != null && alarmSearchProviderHome.GetIsEnabled() == true)
                {
                    ILocation alarmLocation = (ILocation)e.Telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex];
                    alarmLocation.Coordinates = alarmSearchProviderHome.GetCoordinatesAsync(alarmLocation.Country, alarmLocation.LocalityName, alarmLocation.SubLocalityName, alarmLocation.StreetName, alarmLocation.HouseNumber, alarmLocation.PremiseName, alarmLocation.PremiseId).GetAwaiter().GetResult();
                    locationFound = alarmLocation.Coordinates;
                    coordinatesFound = !locationFound.IsEmpty();
                }
            }
        }
        catch (Exception exception)
        {
            // Every exception is logged and swallowed, so the telegram goes on with whatever slots
            // were filled before the failure.
            BosMonLog.WriteException(LogSeverity.Error, "TelegramInformation", StringLookup.GetString(-1907460010), StringLookup.GetString(-1907460030) + exception.Message, exception);
        }
    }
}
