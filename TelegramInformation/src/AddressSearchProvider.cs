/*
 * Turns address parts or coordinates into a normalised query and resolves it to a Location, either
 * from a store chosen by the configured source kind or from a remote service that answers with
 * XML. SearchAddressAsync builds the query with BuildQuery and tries the current ILocationStore
 * with the query string as the key. On a miss it calls FetchXmlAsync, fills a new Location through
 * ParseLocation and writes the result back to the store. ResetProvider must run after the settings
 * change, and Start and EditSettings both call it, because the store it picks depends on
 * sourceKind, cacheSize and databaseId. The settings share their keys across the setters,
 * ReadConfiguration, WriteConfiguration and the default tables.
 */
using BosMon;
using BosMon.Data.Location;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;
using BosMon.Xml;
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

internal sealed partial class AddressSearchProvider : PluginBase, TelegramInformation.Location.SearchProvider.ILocationSearchProvider, TelegramInformation.ISearchProvider
{
	private int databaseId;

	private string apiAddress;

	private SourceKind sourceKind;

	private int cacheSize;

	private bool useCache;

	private ILocationStore provider;

	private int failureCount;

	private string serial;

	private bool hasUserLicense;

	/// <summary>
	/// Static, so every instance shares one handler and client; the handler checks server
	/// certificates with BosMon.Utils.Net.BosMonServerCertificateValidation.
	/// </summary>
	private static readonly HttpClientHandler handler;

	private static readonly HttpClient client;

	public AddressSearchProvider(IBosMonConfigurationStorage storage)
		: base(ComputeProviderId(), storage)
	{
		// The serial and licence flag are read once here and sent as request headers by every
		// later FetchXmlAsync call.
		serial = BosMon.Instance.Host.GetRegistrationData().Serial;
		hasUserLicense = BosMon.Instance.Host.GetRegistrationData().HasUserLicense;
	}

	static AddressSearchProvider()
	{
		HttpClientHandler httpClientHandler = (handler = new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = BosMon.Utils.Net.BosMonServerCertificateValidation
		});
		client = new HttpClient(httpClientHandler);
	}

	public static int ComputeProviderId()
	{
		// Derived from a fixed lookup string, so it returns the same id on every call;
		// ReadConfiguration compares the stored id against it through ModuleId.
		return Misc.CreateUID(StringLookup.GetString(-1907460459));
	}

	public override int ModuleId => ComputeProviderId();

	public ILocationStore GetProvider()
	{
		return provider;
	}

	public override bool EditSettingsAvaiable => true;

	public int GetDatabaseId()
	{
		return databaseId;
	}

	public void SetDatabaseId(int value)
	{
		databaseId = value;
		// Each setter passes the new value to WriteIfNotNull under the same key that
		// ReadConfiguration and WriteConfiguration use for that field.
		WriteIfNotNull(StringLookup.GetString(-1907460480), value);
	}

	public string GetApiAddress()
	{
		return apiAddress;
	}

	public void SetApiAddress(string value)
	{
		apiAddress = value;
		WriteIfNotNull(StringLookup.GetString(-1907460422), value);
	}

	public int GetCacheSize()
	{
		return cacheSize;
	}

	public void SetCacheSize(int value)
	{
		cacheSize = value;
		WriteIfNotNull(StringLookup.GetString(-1907460395), value);
	}

	public SourceKind GetSourceKind()
	{
		return sourceKind;
	}

	public void SetSourceKind(SourceKind value)
	{
		sourceKind = value;
		WriteIfNotNull(StringLookup.GetString(-1907460401), (int)value);
	}

	public bool GetUseCache()
	{
		return useCache;
	}

	public void SetUseCache(bool value)
	{
		useCache = value;
		WriteIfNotNull(StringLookup.GetString(-1907460353), value);
	}

	public int GetFailureCount()
	{
		return failureCount;
	}

	public void SetFailureCount(int value)
	{
		failureCount = value;
		WriteIfNotNull(StringLookup.GetString(-1907460587), value);
	}

	private SourceKind ParseSourceKind(SourceKind fallback, int value)
	{
		// Only 0, 1 and 2 map to enum values; anything else, such as a stored 5 or -1, gives the
		// fallback.
		if (value >= 0 && value < 3)
		{
			return (SourceKind)value;
		}
		return fallback;
	}

	public override void Start()
	{
		ResetProvider();
	}

	public override DialogResult EditSettings()
	{
		DatabaseSelectionForm form = new DatabaseSelectionForm();
		form.SetConfiguration(this);
		if (form.ShowDialog() == DialogResult.OK)
		{
			ResetProvider();
			return DialogResult.OK;
		}
		return DialogResult.Cancel;
	}

	public void ResetProvider()
	{
		// With OurServer an existing LocationCache is kept, so repeated calls keep its entries;
		// any other current store is replaced by a new cache of cacheSize.
		if (sourceKind == SourceKind.OurServer)
		{
			BosMonLog.WriteLine(LogSeverity.Debug, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460597), StringLookup.GetString(-1907460575));
			if (!(provider is LocationCache))
			{
				provider = new LocationCache(cacheSize);
			}
		}
		else if (sourceKind == SourceKind.LocalDatabase)
		{
			BosMonLog.WriteLine(LogSeverity.Debug, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460597), StringLookup.GetString(-1907460515));
			IBosMonDBConfiguration database = BosMon.Instance.Host.GetDatabase(databaseId);
			// A new LocationStorage is built on every call for the database selected by
			// databaseId.
			provider = new LocationStorage(database);
		}
		else
		{
			provider = null;
		}
	}

	private void AppendParameter(StringBuilder builder, string parameter)
	{
		// Puts '&' only between parameters, so "a=1" then "b=2" gives "a=1&b=2" with no leading
		// separator.
		if (builder.Length > 0)
		{
			builder.Append('&');
		}
		builder.Append(parameter);
	}

	private string BuildQuery(GeoCoordinates coordinates, string country, string postalCode, string locality, string subLocality, string street)
	{
		// The text is trimmed and lowercased because the result is also the store key, so "
		// Berlin" and "berlin" share one entry.
		locality = locality.TrimNotNull().ToLower();
		subLocality = subLocality.TrimNotNull().ToLower();
		street = street.TrimNotNull().ToLower();
		// A sub-locality equal to the locality is dropped: locality "Berlin" and sub-locality "
		// berlin " both become "berlin", and only the locality is sent.
		if (subLocality.Length > 0 && locality.Length > 0 && subLocality.Equals(locality, StringComparison.OrdinalIgnoreCase))
		{
			subLocality = string.Empty;
		}
		if (street.Length == 0 && locality.Length == 0)
		{
			// With no street and no locality, the query falls back to coordinates, and empty
			// coordinates give null, which makes SearchAddressAsync return null without a lookup.
			if (coordinates.IsEmpty())
			{
				return null;
			}
			return StringLookup.GetString(-1907460481) + coordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo) + StringLookup.GetString(-1907460508) + coordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo);
		}
		country = country.TrimNotNull().ToLower();
		postalCode = postalCode.TrimNotNull().ToLower();
		StringBuilder stringBuilder = new StringBuilder();
		if (country.Length > 0)
		{
			// Each value is URI-escaped, and only non-empty parts are added, in a fixed order:
			// country, postal code, locality, sub-locality, street.
			AppendParameter(stringBuilder, StringLookup.GetString(-1907460208) + Uri.EscapeDataString(country));
		}
		if (postalCode.Length > 0)
		{
			AppendParameter(stringBuilder, StringLookup.GetString(-1907460223) + Uri.EscapeDataString(postalCode));
		}
		if (locality.Length > 0)
		{
			AppendParameter(stringBuilder, StringLookup.GetString(-1907460212) + Uri.EscapeDataString(locality));
		}
		if (subLocality.Length > 0)
		{
			AppendParameter(stringBuilder, StringLookup.GetString(-1907460164) + Uri.EscapeDataString(subLocality));
		}
		if (street.Length > 0)
		{
			AppendParameter(stringBuilder, StringLookup.GetString(-1907460143) + Uri.EscapeDataString(street));
		}
		return stringBuilder.ToString();
	}

	private async Task<FastXMLDocument> FetchXmlAsync(string query)
	{
		string url = string.Format(StringLookup.GetString(-1907460617), query);
		BosMonLog.WriteLine(LogSeverity.Debug, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460861), StringLookup.GetString(-1907460850) + url);
		// The counter goes up before the request on every attempt, whether it then succeeds or
		// not.
		SetFailureCount(GetFailureCount() + 1);
		try
		{
			using HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, url);
			httpRequestMessage.Headers.Add(StringLookup.GetString(-1907460832), serial);
			httpRequestMessage.Headers.Add(StringLookup.GetString(-1907460778), hasUserLicense.ToString());
			using HttpResponseMessage httpResponseMessage = await client.SendAsync(httpRequestMessage).ConfigureAwait(continueOnCapturedContext: false);
			// A non-success status throws here and ends in the catch block, so the caller sees
			// null for HTTP errors, network errors and unparsable XML alike.
			httpResponseMessage.EnsureSuccessStatusCode();
			string text = await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
			// An empty body also yields null, so the caller stores nothing for it.
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return new FastXMLDocument(text);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteLine(LogSeverity.Error, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907460789), StringLookup.GetString(-1907460743) + ex.Message);
			return null;
		}
	}

	public Task<Location> SearchAddressAsync(GeoCoordinates coordinates, string country, string postalCode, string locality, string subLocality, string street, string houseNumber, string premiseName, string premiseId)
	{
		string text = string.Empty;
		if (!string.IsNullOrWhiteSpace(street))
		{
			// The house number is added only when a street is present; a house number without a
			// street is ignored.
			text = ((!string.IsNullOrWhiteSpace(houseNumber)) ? (street + StringLookup.GetString(-1907468469) + houseNumber) : street);
		}
		return SearchAddressAsync(coordinates, country, postalCode, locality, subLocality, text, premiseName, premiseId);
	}

	public Location ParseLocation(FastXMLDocument document, Location location)
	{
		string latitude = string.Empty;
		string longitude = string.Empty;
		bool flag = false;
		// Only direct children of the root node are read; unknown element names are skipped, and a
		// repeated name overwrites the earlier value.
		foreach (FastXMLNode subNode in document.RootNode.SubNodes)
		{
			flag = true;
			string name = subNode.Name;
			if (!(name == StringLookup.GetString(-1907468287)))
			{
				if (!(name == StringLookup.GetString(-1907468059)))
				{
					if (!(name == StringLookup.GetString(-1907461049)))
					{
						if (!(name == StringLookup.GetString(-1907461043)))
						{
							if (!(name == StringLookup.GetString(-1907468253)))
							{
								if (!(name == StringLookup.GetString(-1907468206)))
								{
									if (!(name == StringLookup.GetString(-1907468095)))
									{
										if (name == StringLookup.GetString(-1907460146))
										{
											location.PostalCode = subNode.Value;
										}
									}
									else
									{
										location.SubLocalityName = subNode.Value;
									}
								}
								else
								{
									location.HouseNumber = subNode.Value;
								}
							}
							else
							{
								location.StreetName = subNode.Value;
							}
						}
						else
						{
							longitude = subNode.Value;
						}
					}
					else
					{
						latitude = subNode.Value;
					}
				}
				else
				{
					location.Country = subNode.Value;
				}
			}
			else
			{
				location.LocalityName = subNode.Value;
			}
		}
		// Coordinates from the response are used only when the passed location has none, so
		// coordinates given by the caller win.
		if (location.Coordinates.IsEmpty() && latitude.Length > 0 && longitude.Length > 0)
		{
			location.Coordinates = GeoCoordinates.FromString(latitude, longitude);
		}
		// A root without child nodes gives null, even though fields of the passed location may
		// already be set by the caller.
		if (!flag)
		{
			return null;
		}
		return location;
	}

	public async Task<Location> SearchAddressAsync(GeoCoordinates coordinates, string country, string postalCode, string locality, string subLocality, string street, string premiseName, string premiseId)
	{
            Location location = null;
		string text = BuildQuery(coordinates, country, postalCode, locality, subLocality, street);
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		// The store is copied to a local, so a ResetProvider call during the await still writes
		// the result to the store that was read.
		ILocationStore store = provider;
		if (store != null && store.TryGetLocation(text, out location))
		{
			// On a hit the premise fields are written onto the object the store returned, not onto
			// a copy made here.
			location.PremiseId = premiseId;
			location.PremiseName = premiseName;
			return location;
		}

		FastXMLDocument fastXMLDocument = await FetchXmlAsync(text).ConfigureAwait(continueOnCapturedContext: false);
		if (fastXMLDocument != null)
		{
			location = new Location();
			location.PremiseName = premiseName;
			location.PremiseId = premiseId;
			if (!coordinates.IsEmpty())
			{
				location.Coordinates = coordinates;
			}
			location = ParseLocation(fastXMLDocument, location);
			// Whatever ParseLocation returned, including null, is written under the query key;
			// without a store the result is only returned.
			store?.SetLocation(text, location);
		}
		return location;
	}

        public string Name => StringLookup.GetString(-1907460097);

        public override string Description => StringLookup.GetString(-1907460097);

        public override void ReadConfiguration()
	{
		// A stored module id that differs from ModuleId throws BosMonFormatException before any
		// field is read.
		if (Storage.ReadInteger(StringLookup.GetString(-1907471979)) != ModuleId)
		{
			throw new BosMonFormatException();
		}
		base.ReadConfiguration();
		failureCount = Storage.ReadInteger(StringLookup.GetString(-1907460587));
		databaseId = Storage.ReadInteger(StringLookup.GetString(-1907460480));
		apiAddress = Storage.ReadString(StringLookup.GetString(-1907460422));
		cacheSize = Storage.ReadInteger(StringLookup.GetString(-1907460395));
		// An out-of-range stored source kind falls back to OurServer through ParseSourceKind.
		sourceKind = ParseSourceKind(SourceKind.OurServer, Storage.ReadInteger(StringLookup.GetString(-1907460401)));
		useCache = Storage.ReadBoolean(StringLookup.GetString(-1907460353));
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		Storage.Write(StringLookup.GetString(-1907460587), failureCount);
		Storage.Write(StringLookup.GetString(-1907460480), databaseId);
		Storage.Write(StringLookup.GetString(-1907460422), apiAddress);
		Storage.Write(StringLookup.GetString(-1907460395), cacheSize);
		Storage.Write(StringLookup.GetString(-1907460401), (int)sourceKind);
		Storage.Write(StringLookup.GetString(-1907460353), useCache);
	}

	/// <summary>
	/// The defaults apply when a key is missing: the cache flag is on, database id -1, cache size
	/// 1000, source kind 2 and failure count 0. They are merged with the base class defaults.
	/// </summary>
	public override TKeyVal<bool>[] BoolVariables => Merge(new TKeyVal<bool>[1]
	{
		new TKeyVal<bool>(StringLookup.GetString(-1907460353), true)
	}, base.BoolVariables);

	public override TKeyVal<int>[] IntVariables => Merge(new TKeyVal<int>[4]
	{
		new TKeyVal<int>(StringLookup.GetString(-1907460480), -1),
		new TKeyVal<int>(StringLookup.GetString(-1907460395), 1000),
		new TKeyVal<int>(StringLookup.GetString(-1907460401), 2),
		new TKeyVal<int>(StringLookup.GetString(-1907460587), 0)
	}, base.IntVariables);

	public override TKeyVal<string>[] StringVariables => Merge(new TKeyVal<string>[1]
	{
		new TKeyVal<string>(StringLookup.GetString(-1907460422), StringLookup.GetString(-1907460118))
	}, base.StringVariables);
}
