/*
 * Resolves address fields or a coordinate pair to a location by querying an HTTP geocoding service
 * that answers in XML, checking and filling a location store around each network lookup. Settings
 * live in fields: each setter saves its value at once, and ReadConfiguration and
 * WriteConfiguration load and save the whole set under the same keys. ApplyProvider runs on Start
 * and after the settings dialog is confirmed, and it picks the store from the provider mode. A
 * search builds a normalized query string and returns a stored entry if there is one. Otherwise it
 * fetches and evaluates the XML in a bounded retry loop and stores a successful result under that
 * same query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BosMon;

using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.Globalization;

using BosMon.Utils;
using BosMon.Log;
using BosMon.Data.Location;
using BosMon.DBManagement;
using TelegramInformation.Location.SearchProvider;

using System.Threading.Tasks;
using System.Net.Http;
using BosMon.Prefs;

internal sealed class GeocodingSearchProvider : PluginBase, ILocationSearchProvider, TelegramInformation.ISearchProvider
{
    /// <summary>
    /// The numeric values are what gets saved under the mode key. LinkRaw and LinkEntities share
    /// the values 1 and 2 with Database and Cache, so a comparison against either name of a pair
    /// gives the same result.
    /// </summary>
    public enum ProviderMode2
    {
        None = 0,
        Database = 1,
        Cache = 2,
        LinkRaw = Database, // the settings dialog's names
        LinkEntities = Cache
    }

    /// <summary>
    /// Only Success gives the caller a location. Retry makes SearchAddressAsync wait and send the
    /// query again. Failed and Invalid both end the loop and lead to a null result.
    /// </summary>
    private enum LookupOutcome
    {
        Retry = 0,
        Success = 1,
        Failed = 2,
        Invalid = 3
    }

    /// <summary>
    /// Passed to the host's GetDatabase when the mode is Database; its default from IntVariables is
    /// -1.
    /// </summary>
    private int DatabaseId;
    private string ServiceUrl;
    private ProviderMode2 ProviderMode;
    /// <summary>
    /// Used as the capacity only when a new LocationCache is created, so a changed size does not
    /// affect a cache that ApplyProvider keeps.
    /// </summary>
    private int CacheSize;
    private bool IsEnabled;
    /// <summary>
    /// Null when the mode is None. A search reads it once into a local, so a concurrent
    /// ApplyProvider does not switch stores in the middle of that search.
    /// </summary>
    private ILocationStore ActiveStore;
    /// <summary>
    /// Raised by one before every HTTP request and saved each time, so it is a running count of
    /// requests sent, not a limit.
    /// </summary>
    private int RetryCount;
    /// <summary>
    /// Raised to at least 1 where it is used in SearchAddressAsync.
    /// </summary>
    private int MaxAttempts;
    /// <summary>
    /// Raised to at least 1000 milliseconds where it is used in SearchAddressAsync.
    /// </summary>
    private int RetryDelayMs;
    private string ApiKey = string.Empty;

    public GeocodingSearchProvider(BosMon.Prefs.IBosMonConfigurationStorage Storage)
        : base(GeocodingSearchProvider.ComputeProviderId(), Storage)
    {
    }

    #region HTTP
    /// <summary>
    /// One client shared by every instance and every request, so connections are reused instead of
    /// opened per lookup.
    /// </summary>
    private static readonly HttpClient HttpClient = new HttpClient();

    #endregion HTTP

    /// <summary>
    /// The same id backs ModuleId and is compared with the stored id in ReadConfiguration, so both
    /// must come from this one call.
    /// </summary>
    public static int ComputeProviderId()
    {
        return BosMon.Utils.Misc.CreateUID("Information_Processing");
    }

    public override int ModuleId
    {
        get { return GeocodingSearchProvider.ComputeProviderId(); }
    }

    public ILocationStore GetActiveStore()
    {
        return ActiveStore;
    }

    public override bool EditSettingsAvaiable
    {
        get
        {
            return true;
        }
    }

    public int GetDatabaseId()
    {
        return this.DatabaseId;
    }

    /// <summary>
    /// Each setter updates the field and then saves it through WriteIfNotNull under the key that
    /// ReadConfiguration and WriteConfiguration also use. A key changed in only one of these places
    /// would split the setting.
    /// </summary>
    public void SetDatabaseId(int value)
    {
        this.DatabaseId = value;
        WriteIfNotNull("ADDRESS_SEARCH_TYPE", value);
    }

    public string GetServiceUrl()
    {
        return ServiceUrl;
    }

    public void SetServiceUrl(string value)
    {
        this.ServiceUrl = value;
        WriteIfNotNull("YANDEXGEOCODER_ENV", value);
    }

    public int GetCacheSize()
    {
        return this.CacheSize;
    }

    public void SetCacheSize(int value)
    {
        this.CacheSize = value;
        WriteIfNotNull("SEARCH_DEPTH", value);
    }

    public ProviderMode2 GetProviderMode()
    {
        return ProviderMode;
    }

    /// <summary>
    /// Only saves the mode; the store changes only when ApplyProvider runs next.
    /// </summary>
    public void SetProviderMode(ProviderMode2 value)
    {
        ProviderMode = value;
        WriteIfNotNull("DECODE_TYPE", (int)value);
    }

    public bool GetIsEnabled()
    {
        return this.IsEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        this.IsEnabled = value;
        WriteIfNotNull("USE_MAX", value);
    }

    public int GetRetryCount()
    {
        return this.RetryCount;
    }

    /// <summary>
    /// Called by FetchXmlAsync on every request, so every request also writes the configuration.
    /// </summary>
    public void SetRetryCount(int value)
    {
        this.RetryCount = value;
        WriteIfNotNull("S4_TELEGRAM_USER_TYPE_INDEX", value);
    }

    public string GetApiKey()
    {
        return ApiKey;
    }

    public void SetApiKey(string value)
    {
        this.ApiKey = value;
        WriteIfNotNull("API_KEY", value);
    }

    public int GetMaxAttempts()
    {
        return this.MaxAttempts;
    }

    public void SetMaxAttempts(int value)
    {
        this.MaxAttempts = value;
        WriteIfNotNull("SEARCH_RETRIES", value);
    }

    public int GetRetryDelayMs()
    {
        return this.RetryDelayMs;
    }

    public void SetRetryDelayMs(int value)
    {
        this.RetryDelayMs = value;
        WriteIfNotNull("SEARCH_RETRY_INTERVAL", value);
    }

    /// <summary>
    /// Returns false with a null Result when the parent is null or the XPath finds nothing.
    /// </summary>
    private bool XmlNodeFind(System.Xml.XmlNode Parrent, string XPath, out System.Xml.XmlNode Result)
    {
        if (Parrent != null)
        {
            Result = Parrent.SelectSingleNode(XPath);
            if (Result != null) return true;
        }
        Result = null;
        return false;
    }

    /// <summary>
    /// Returns the text of the first match whose text differs from Exclude, compared
    /// case-sensitively. Returns an empty string if no node matches.
    /// </summary>
    private string XmlNodeInnerText(System.Xml.XmlNode parrent, string XPath, string Exclude)
    {
        if (parrent != null)
        {
            System.Xml.XmlNodeList Found = parrent.SelectNodes(XPath);
            if (Found != null)
            {
                foreach (System.Xml.XmlNode Node in Found)
                {
                    if (Node.InnerText.Equals(Exclude)) continue;
                    return Node.InnerText;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Lowercases each node's text before checking it against Allowed, so only lowercase entries in
    /// Allowed can ever match. The text returned keeps the node's own casing, and an empty string
    /// comes back when nothing is allowed.
    /// </summary>
    private string XmlNodeInnerText(System.Xml.XmlNode parrent, string XPath, ICollection<string> Allowed)
    {
        if (parrent != null)
        {
            System.Xml.XmlNodeList Found = parrent.SelectNodes(XPath);
            if (Found != null)
            {
                foreach (System.Xml.XmlNode Node in Found)
                {
                    if (!Allowed.Contains(Node.InnerText.ToLower())) continue;
                    return Node.InnerText;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Text of the first match, or an empty string when the parent is null or nothing matches.
    /// </summary>
    private string XmlNodeInnerText(System.Xml.XmlNode parrent, string XPath)
    {
        if (parrent != null)
        {
            System.Xml.XmlNode Found = parrent.SelectSingleNode(XPath);
            if (Found != null) return Found.InnerText;
        }
        return string.Empty;
    }

    /// <summary>
    /// Only 0, 1 and 2 are cast to the enum; anything else gives Default. For example, a stored 5
    /// or -1 becomes Cache when ReadConfiguration calls this.
    /// </summary>
    private ProviderMode2 LimitProviderMode(ProviderMode2 Default, int Value)
    {
        if (Value < 0) return Default;
        if (Value >= 3) return Default;
        return (ProviderMode2)Value;
    }

    public override void Start()
    {
        ApplyProvider();
    }

    /// <summary>
    /// On OK the store is rebuilt by ApplyProvider, so mode or database changes apply to the next
    /// search. Any other dialog result returns Cancel and leaves the current store in place.
    /// </summary>
    public override DialogResult EditSettings()
    {
        SettingsDialog Dialog = new SettingsDialog();
        Dialog.SetSettingsModel(this);
        if (Dialog.ShowDialog() == DialogResult.OK)
        {
            ApplyProvider();
            return DialogResult.OK;
        }
        return DialogResult.Cancel;
    }

    /// <summary>
    /// In Cache mode an existing LocationCache is kept together with its entries. Database mode
    /// builds a new LocationStorage on every call from the configured database id. Any other mode
    /// clears the store, so every search goes to the network.
    /// </summary>
    public void ApplyProvider()
    {
        if (ProviderMode == ProviderMode2.Cache)
        {
            BosMonLog.WriteLine(LogSeverity.Debug, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460597), StringLookup.GetString(-1907460575));
            if (!(ActiveStore is LocationCache))
            {
                ActiveStore = new LocationCache(CacheSize);
            }
        }
        else if (ProviderMode == ProviderMode2.Database)
        {
            BosMonLog.WriteLine(LogSeverity.Debug, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460597), StringLookup.GetString(-1907460515));
            IBosMonDBConfiguration Configuration = BosMon.Instance.Host.GetDatabase(DatabaseId);
            ActiveStore = new LocationStorage(Configuration);
        }
        else
        {
            ActiveStore = null;
        }
    }

    private async Task<XmlDocument> FetchXmlAsync(string Query)
    {
        // Chooses the URL template by whether an API key is set. The query and the key are both
        // escaped as URI data.
        string Url = string.IsNullOrEmpty(ApiKey)
            ? string.Format(StringLookup.GetString(-1907460252), Uri.EscapeDataString(Query))
            : string.Format(StringLookup.GetString(-1907460352), Uri.EscapeDataString(Query), Uri.EscapeDataString(ApiKey));
        // The escaped key is replaced by asterisks in the logged copy, so the key does not show up
        // in the log.
        string LoggedUrl = string.IsNullOrEmpty(ApiKey) ? Url : Url.Replace(Uri.EscapeDataString(ApiKey), "***");
        BosMonLog.WriteLine(LogSeverity.Debug, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460861), StringLookup.GetString(-1907460850) + LoggedUrl);
        // Counted before sending, so requests that fail still add to the counter.
        SetRetryCount(GetRetryCount() + 1);
        try
        {
            using (HttpRequestMessage Request = new HttpRequestMessage(HttpMethod.Get, Url))
            using (HttpResponseMessage Response = await HttpClient.SendAsync(Request).ConfigureAwait(false))
            {
                // A non-success status throws here; the catch below logs it and returns null.
                Response.EnsureSuccessStatusCode();
                string Content = await Response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // An empty body gives null, which ends the caller's retry loop just as an error
                // does.
                if (string.IsNullOrEmpty(Content)) return null;
                XmlDocument Document = new XmlDocument();
                // With no resolver, external entities and DTDs in the response are not fetched
                // while the XML loads.
                Document.XmlResolver = null;
                Document.LoadXml(Content);
                return Document;
            }
        }
        catch (Exception ex)
        {
            // Any failure, including malformed XML, is logged with its message and turned into
            // null. Callers never see the exception.
            BosMonLog.WriteLine(LogSeverity.Error, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460789), StringLookup.GetString(-1907460743) + ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Passes empty coordinates so the query is built from the address fields. Returns empty
    /// coordinates when nothing is found.
    /// </summary>
    public async Task<GeoCoordinates> GetCoordinatesAsync(string Street, string City, string Town, string Area, string AddressLine, string PremiseName, string PremiseId)
    {
        ILocation Found = await SearchAddressAsync(GeoCoordinates.Empty, Street, City, Town, Area, AddressLine, PremiseName, PremiseId).ConfigureAwait(false);
        if (Found == null) return GeoCoordinates.Empty;
        return Found.Coordinates;
    }

    /// <summary>
    /// Goes through the suffix-joining overload below before the search itself.
    /// </summary>
    public async Task<GeoCoordinates> GetCoordinatesAsync(string Street, string City, string Town, string Area, string AddressLine, string AddressSuffix, string PremiseName, string PremiseId)
    {
        ILocation Found = await SearchAddressAsync(GeoCoordinates.Empty, Street, City, Town, Area, AddressLine, AddressSuffix, PremiseName, PremiseId).ConfigureAwait(false);
        if (Found == null) return GeoCoordinates.Empty;
        return Found.Coordinates;
    }

    /// <summary>
    /// The suffix is joined to AddressLine with a separator only when both are non-blank. A suffix
    /// without an address line is dropped.
    /// </summary>
    public Task<BosMon.Data.Location.Location> SearchAddressAsync(GeoCoordinates Coordinates, string Street, string City, string Town, string Area, string AddressLine, string AddressSuffix, string PremiseName, string PremiseId)
    {
        string Address = string.Empty;
        if (!StringEx.IsNullOrWhiteSpace(AddressLine))
        {
            if (!StringEx.IsNullOrWhiteSpace(AddressSuffix))
            {
                Address = AddressLine + StringLookup.GetString(-1907468469) + AddressSuffix;
            }
            else
            {
                Address = AddressLine;
            }
        }
        return SearchAddressAsync(Coordinates, Street, City, Town, Area, Address, PremiseName, PremiseId);
    }

    /// <summary>
    /// Trims and lowercases the fields, so the query is also a normalized cache key. Two calls that
    /// differ only in case or surrounding whitespace share one store entry. PremiseId never enters
    /// the query.
    /// </summary>
    private string BuildQuery(GeoCoordinates Coordinates, string Street, string City, string Town, string Area, string AddressLine, string PremiseName, string PremiseId)
    {
        Town = StringEx.TrimNotNull(Town).ToLower();
        Area = StringEx.TrimNotNull(Area).ToLower();
        AddressLine = StringEx.TrimNotNull(AddressLine).ToLower();
        if (Area.Length > 0)
        {
            // Drops Area when it only repeats Town, so the same name is not sent twice.
            if (Town.Length > 0 && Area.Equals(Town, StringComparison.OrdinalIgnoreCase))
            {
                Area = string.Empty;
            }
        }
        string Query;
        // Only AddressLine and Town decide the mode; Street or City alone still lead to a
        // coordinate query. With empty coordinates as well, null is returned and no request is
        // made.
        if (AddressLine.Length == 0 && Town.Length == 0)
        {
            if (Coordinates.IsEmpty()) return null;
            // Uses the invariant culture, so latitude 52.5 and longitude 13.4 always print as
            // "52.5" and "13.4", whatever the system locale.
            Query = Coordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo) + StringLookup.GetString(-1907462115) + Coordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo);
        }
        else
        {
            Street = StringEx.TrimNotNull(Street).ToLower();
            City = StringEx.TrimNotNull(City).ToLower();
            PremiseName = StringEx.TrimNotNull(PremiseName).ToLower();
            Query = ArrayEx.Concat(StringLookup.GetString(-1907462115), new string[] { Street, City, Town, Area, AddressLine, PremiseName }, true);
        }
        return Query;
    }

    /// <summary>
    /// Fills Target in place and reports how the response should be treated; Target's fields matter
    /// only when Success is returned.
    /// </summary>
    private LookupOutcome EvaluateResponse(XmlDocument Document, ILocation Target)
    {
        string[] AddressTypes = new string[]
        {
            StringLookup.GetString(-1907462139),
            StringLookup.GetString(-1907468287),
            StringLookup.GetString(-1907462095),
            StringLookup.GetString(-1907462097),
            StringLookup.GetString(-1907462075),
            StringLookup.GetString(-1907462045),
            StringLookup.GetString(-1907461735),
            StringLookup.GetString(-1907468095),
            StringLookup.GetString(-1907468059),
            StringLookup.GetString(-1907461705),
            StringLookup.GetString(-1907461723),
            StringLookup.GetString(-1907461671),
            StringLookup.GetString(-1907461683)
        };
        string Status = XmlNodeInnerText(Document, StringLookup.GetString(-1907461633));
        BosMonLog.WriteLine(LogSeverity.Debug, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460861), StringLookup.GetString(-1907461863) + Status);
        // One status value means try again. Any status other than the success value counts as
        // Failed, including a missing status, which reads as an empty string.
        if (Status == StringLookup.GetString(-1907461878)) return LookupOutcome.Retry;
        if (Status != StringLookup.GetString(-1907469181)) return LookupOutcome.Failed;

        // A success status without a result node or its component list is Invalid and ends the
        // search.
        XmlNode ResultNode = Document.SelectSingleNode(StringLookup.GetString(-1907461853));
        if (ResultNode == null) return LookupOutcome.Invalid;
        XmlNodeList Components = ResultNode.SelectNodes(StringLookup.GetString(-1907461795));
        if (Components == null) return LookupOutcome.Invalid;

        // Collects five levels of sub-locality candidates, which are resolved after the loop.
        string Level1 = string.Empty;
        string Level2 = string.Empty;
        string Level3 = string.Empty;
        string Level4 = string.Empty;
        string Level5 = string.Empty;
        foreach (XmlNode Component in Components)
        {
            string Value = XmlNodeInnerText(Component, StringLookup.GetString(-1907461771));
            // Components whose type is not in AddressTypes give an empty string, match no entry
            // below, and are skipped.
            string ComponentType = XmlNodeInnerText(Component, StringLookup.GetString(-1907461787), AddressTypes);
            if (ComponentType == null) continue;
            // If a type appears more than once, the last component of that type wins, because each
            // match overwrites the field.
            if (ComponentType == AddressTypes[0]) Target.StreetName = Value;
            else if (ComponentType == AddressTypes[1]) Target.LocalityName = Value;
            else if (ComponentType == AddressTypes[2]) Level1 = Value;
            else if (ComponentType == AddressTypes[3]) Level2 = Value;
            else if (ComponentType == AddressTypes[4]) Level3 = Value;
            else if (ComponentType == AddressTypes[5]) Level4 = Value;
            else if (ComponentType == AddressTypes[6]) Level5 = Value;
            else if (ComponentType == AddressTypes[7]) Target.SubLocalityName = Value;
            else if (ComponentType == AddressTypes[8]) Target.Country = Value;
            else if (ComponentType == AddressTypes[9]) Target.PostalCode = Value;
            else if (ComponentType == AddressTypes[10]) Target.HouseNumber = Value;
            else if (ComponentType == AddressTypes[11] || ComponentType == AddressTypes[12]) Target.PremiseName = Value;
        }

        // The deepest non-empty level wins and overrides any direct sub-locality component. For
        // example, Level2 "X" with Level4 "Y" sets "Y".
        if (Level5.Length > 0) Target.SubLocalityName = Level5;
        else if (Level4.Length > 0) Target.SubLocalityName = Level4;
        else if (Level3.Length > 0) Target.SubLocalityName = Level3;
        else if (Level2.Length > 0) Target.SubLocalityName = Level2;
        else if (Level1.Length > 0) Target.SubLocalityName = Level1;

        // A matching flag text on the result marks the location as a partial match.
        if (XmlNodeInnerText(ResultNode, StringLookup.GetString(-1907461486)) == StringLookup.GetString(-1907461498))
        {
            Target.SetFlag(LOCATION_FLAGS.PARTIAL_MATCH);
        }

        XmlNode Geometry = ResultNode.SelectSingleNode(StringLookup.GetString(-1907461453));
        if (Geometry == null) return LookupOutcome.Invalid;

        // Coordinates are read from the response only when Target has none, that is, for address
        // queries. A coordinate query keeps the coordinates it was given and gets no precision
        // flag.
        if (Target.Coordinates.IsEmpty())
        {
            XmlNode LocationNode = Geometry.SelectSingleNode(StringLookup.GetString(-1907461112));
            if (LocationNode == null) return LookupOutcome.Invalid;
            string Latitude = XmlNodeInnerText(LocationNode, StringLookup.GetString(-1907461049));
            string Longitude = XmlNodeInnerText(LocationNode, StringLookup.GetString(-1907461043));
            Target.Coordinates = GeoCoordinates.FromString(Latitude, Longitude, false);
            // The geometry's type text chooses between the exact and the approximate flag.
            if (Geometry.SelectSingleNode(StringLookup.GetString(-1907461444)).InnerText == StringLookup.GetString(-1907461424))
            {
                Target.SetFlag(LOCATION_FLAGS.EXACT_MATCH);
            }
            else
            {
                Target.SetFlag(LOCATION_FLAGS.APPROXIMATE);
            }
        }
        return LookupOutcome.Success;
    }

    public async Task<BosMon.Data.Location.Location> SearchAddressAsync(GeoCoordinates Coordinates, string Street, string City, string Town, string Area, string AddressLine, string PremiseName, string PremiseId)
    {
        BosMon.Data.Location.Location Result = null;
        LookupOutcome Outcome = LookupOutcome.Failed;
        string Query = BuildQuery(Coordinates, Street, City, Town, Area, AddressLine, PremiseName, PremiseId);
        // Returns null without a request when BuildQuery finds nothing to search for.
        if (Query == null) return null;

        ILocationStore Store = ActiveStore;
        // A store hit returns at once, with no request and no change to the counter.
        if (Store != null && Store.TryGetLocation(Query, out Result)) return Result;

        // Example: MaxAttempts 0 gives one attempt, and RetryDelayMs 500 gives a 1000 ms wait.
        int Attempts = MaxAttempts < 1 ? 1 : MaxAttempts;
        int Delay = RetryDelayMs < 1000 ? 1000 : RetryDelayMs;
        for (int Attempt = 0; Attempt < Attempts; Attempt++)
        {
            // A fresh Location for each attempt, so fields from a retried response do not carry
            // into the next one.
            Result = new BosMon.Data.Location.Location();
            Result.PremiseName = PremiseName;
            Result.PremiseId = PremiseId;
            Result.Coordinates = Coordinates;
            XmlDocument Document = await FetchXmlAsync(Query).ConfigureAwait(false);
            // A failed fetch ends the loop and leaves Outcome at its last value: Failed if no
            // response was evaluated yet, otherwise the outcome of the previous attempt.
            if (Document == null) break;
            Outcome = EvaluateResponse(Document, Result);
            if (Outcome != LookupOutcome.Retry) break;
            // Waits Delay milliseconds before the next attempt.
            System.Threading.Thread.Sleep(Delay);
        }

        // Running out of attempts on Retry leaves Outcome at Retry, so the search returns null.
        if (Outcome == LookupOutcome.Success)
        {
            // Coordinates the caller passed take priority over those from the response.
            if (!Coordinates.IsEmpty())
            {
                Result.Coordinates = Coordinates;
            }
            if (Store != null && Result != null)
            {
                // Stored under the same query string that the lookup above uses, so the next
                // identical search is a store hit.
                Store.SetLocation(Query, Result);
            }
            return Result;
        }
        return null;
    }

    /// <summary>
    /// Name and Description return the same text.
    /// </summary>
    public string Name
    {
        get { return StringLookup.GetString(-1907461438); }
    }

    public override string Description
    {
        get { return StringLookup.GetString(-1907461438); }
    }

    public override void ReadConfiguration()
    {
        // Throws before reading any field if the stored module id does not match this provider's
        // id.
        if (Storage.ReadInteger(StringLookup.GetString(-1907471979)) != ModuleId) throw new BosMon.Exceptions.BosMonFormatException();
        base.ReadConfiguration();
        RetryCount = Storage.ReadInteger("S4_TELEGRAM_USER_TYPE_INDEX");
        ApiKey = Storage.ReadString("API_KEY");
        DatabaseId = Storage.ReadInteger("ADDRESS_SEARCH_TYPE");
        ServiceUrl = Storage.ReadString("YANDEXGEOCODER_ENV");
        CacheSize = Storage.ReadInteger("SEARCH_DEPTH");
        // A stored mode outside 0 to 2 falls back to Cache.
        ProviderMode = LimitProviderMode(ProviderMode2.Cache, Storage.ReadInteger("DECODE_TYPE"));
        IsEnabled = Storage.ReadBoolean("USE_MAX");
        MaxAttempts = Storage.ReadInteger("SEARCH_RETRIES");
        RetryDelayMs = Storage.ReadInteger("SEARCH_RETRY_INTERVAL");
    }

    /// <summary>
    /// Writes every setting under the same key its setter uses.
    /// </summary>
    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Storage.Write("S4_TELEGRAM_USER_TYPE_INDEX", RetryCount);
        Storage.Write("API_KEY", ApiKey);
        Storage.Write("ADDRESS_SEARCH_TYPE", DatabaseId);
        Storage.Write("YANDEXGEOCODER_ENV", ServiceUrl);
        Storage.Write("SEARCH_DEPTH", CacheSize);
        Storage.Write("DECODE_TYPE", (int)ProviderMode);
        Storage.Write("USE_MAX", IsEnabled);
        Storage.Write("SEARCH_RETRIES", MaxAttempts);
        Storage.Write("SEARCH_RETRY_INTERVAL", RetryDelayMs);
    }

    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            // The enabled flag defaults to true and is merged with the base class's variables.
            return base.Merge(new TKeyVal<bool>[]{
                new TKeyVal<bool>("USE_MAX", true)
            }, base.BoolVariables);
        }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // Defaults: database -1, cache size 1000, Cache mode, counter 0, three attempts and a
            // 2000 ms delay.
            return base.Merge(new TKeyVal<int>[]{
                new TKeyVal<int>("ADDRESS_SEARCH_TYPE", -1),
                new TKeyVal<int>("SEARCH_DEPTH", 1000),
                new TKeyVal<int>("DECODE_TYPE", (int)ProviderMode2.Cache),
                new TKeyVal<int>("S4_TELEGRAM_USER_TYPE_INDEX", 0),
                new TKeyVal<int>("SEARCH_RETRIES", 3),
                new TKeyVal<int>("SEARCH_RETRY_INTERVAL", 2000)
            }, base.IntVariables);
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            // Defaults for the service setting and an empty API key. With an empty key,
            // FetchXmlAsync uses its keyless URL template.
            return base.Merge(new TKeyVal<string>[]
            {
                new TKeyVal<string>("YANDEXGEOCODER_ENV", "EN"),
                new TKeyVal<string>("API_KEY", string.Empty)
            }, base.StringVariables);
        }
    }
}
