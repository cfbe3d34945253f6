/*
 * Holds the plugin's settings in an IBosMonConfigurationStorage. The constructor hands this
 * template to the store, then loads every value into a private field. Each property getter returns
 * its cached field, and each setter updates the field and writes it straight back to the store
 * under the same resource key that ReadVariables reads. Account tags are stored as a list of ids
 * and are turned into tag objects only when first requested.
 */
using System;
using BosMon;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

/// <summary>
/// Manager for application settings.
/// </summary>
internal sealed partial class ConfigurationTemplate : IBosMonConfigurationTemplate
{
	/// <summary>
	/// OnlyCurrent and Recursive have the same values as Ascending and Descending, so a stored 0 or
	/// 1 matches both names and comparisons cannot tell them apart.
	/// </summary>
	public enum SortOrder2
	{
		Ascending = 0,
		Descending = 1,
		None = 2,
		Alternative = 3,
		// the crawl modes of the preferences dialog
		OnlyCurrent = Ascending,
		Recursive = Descending,
	}

	/// <summary>
	/// None equals Compact (0) and UnknownOnly equals Standard (1), so reading back a stored mode
	/// yields whichever name the comparison uses.
	/// </summary>
	public enum DisplayMode
	{
		Compact = 0,
		Standard = 1,
		// the apply modes of the preferences dialog (None: TETRA ISSI descriptions are not applied)
		None = Compact,
		UnknownOnly = Standard,
		KnownAndUnknown = 2,
		AccountTags = 3,
	}

	/// <summary>
	/// Container with configuration variables.
	/// </summary>
	private IBosMonConfigurationStorage store;

	private int scanPriority;

	private int timeoutSeconds;

	private SortOrder2 order;

	private string label;

	private IAccountTag[] accountTags;

	private int[] accountTagIds;

	private bool isEnabled = true;

	private DisplayMode mode = DisplayMode.Standard;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage"></param>
	/// <exception cref="ArgumentNullException"/>
	public ConfigurationTemplate(IBosMonConfigurationStorage storage)
	{
		// This is checked first because the constructor uses the store straight away.
		if (storage == null)
			throw new ArgumentNullException();

		store = storage;
		// The template is passed to the store before any value is read.
		store.ApplyTemplate(this);
		// This assigns fields directly rather than through the setters, so loading writes nothing
		// back except a corrected timeout.
		ReadVariables();
	}

	#region Lables

	/// <summary>
	/// Each key accessor looks up its resource string on every call; nothing is cached.
	/// </summary>
	public string KeyAlias() => ResourceStrings.GetString(401557370);

	public string KeyBand() => ResourceStrings.GetString(401557267);

	public string KeyColor() => ResourceStrings.GetString(401557262);

	public string KeyDisplayName() => ResourceStrings.GetString(401557286);

	public string KeyFilter() => ResourceStrings.GetString(401557465);

	public string KeyGroup() => ResourceStrings.GetString(401557488);

	public string KeyHost() => ResourceStrings.GetString(401557484);

	public string KeyIssi() => ResourceStrings.GetString(401557400);

	public string KeyLocation() => ResourceStrings.GetString(401557428);

	public string KeyOpta() => ResourceStrings.GetString(401557422);

	public string KeyPort() => ResourceStrings.GetString(401555527);

	public string KeyRegion() => ResourceStrings.GetString(401555571);

	public string KeyServer() => ResourceStrings.GetString(401555560);

	public string KeyTable() => ResourceStrings.GetString(401555463);

	public string KeyUser() => ResourceStrings.GetString(401555507);

	public string KeyVersion() => ResourceStrings.GetString(401555501);

	public string KeyZone() => ResourceStrings.GetString(401555673);
	#endregion

	public int ScanPriority
	{
		get => scanPriority;
		set
		{
			scanPriority = value;
			store.Write(ResourceStrings.GetString(401555709), value);
		}
	}

	public DisplayMode Mode
	{
		get => mode;
		set
		{
			mode = value;
			// Enums are stored as their int values, and ReadVariables turns them back with
			// ReadEnum.
			store.Write(ResourceStrings.GetString(401555692), (int)value);
		}
	}

	public SortOrder2 Order
	{
		get => order;
		set
		{
			order = value;
			store.Write(ResourceStrings.GetString(401555590), (int)value);
		}
	}

	public string Label
	{
		get => label;
		set
		{
			label = value;
			store.Write(ResourceStrings.GetString(401555646), value);
		}
	}

	public IAccountTag[] AccountTags
	{
		get
		{
			// The null check means the ids are resolved once; after that, even an empty result
			// stays cached until the setter replaces it.
			if (accountTags == null)
				accountTags = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<IAccountTag>(Instance.Host.GetAccessManager().AccountTags.Get(accountTagIds)));

			return accountTags;
		}
		set
		{
			accountTags = value;
			// OfType<AccountTag> keeps only concrete AccountTag instances, so other IAccountTag
			// implementations get no id.
			accountTagIds = Instance.Host.GetAccessManager().AccountTags.GetIds(System.Linq.Enumerable.OfType<AccountTag>(accountTags));
			// The ids are joined with a separator string, and ReadVariables splits the stored text
			// on ',' to recover them.
			store.Write(ResourceStrings.GetString(401555794), ArrayEx.Concat(ResourceStrings.GetString(401563007), accountTagIds));
		}
	}

	public int TimeoutSeconds
	{
		get => timeoutSeconds;
		set
		{
			timeoutSeconds = value;
			store.Write(ResourceStrings.GetString(401555785), value);
		}
	}

	public bool IsEnabled
	{
		get => isEnabled;
		set
		{
			isEnabled = value;
			store.Write(ResourceStrings.GetString(401555815), value);
		}
	}

	public bool IsLocked
	{
		// This reports true whatever is assigned, because the setter discards the value.
		get => true;
		set { }
	}

	/// <summary>
	/// Loads configuration variables.
	/// </summary>
	private void ReadVariables()
	{
		isEnabled = store.ReadBoolean(ResourceStrings.GetString(401555815));
		scanPriority = store.ReadInteger(ResourceStrings.GetString(401555709));
		mode = store.ReadEnum<DisplayMode>(ResourceStrings.GetString(401555692), DisplayMode.Standard);
		order = store.ReadEnum<SortOrder2>(ResourceStrings.GetString(401555590), SortOrder2.Ascending);
		label = store.ReadString(ResourceStrings.GetString(401555646));
		// Only the ids are loaded here; the AccountTags getter resolves them to tag objects later.
		accountTagIds = ArrayEx.ExplodeInt(',', store.ReadString(ResourceStrings.GetString(401555794)));
		timeoutSeconds = store.ReadInteger(ResourceStrings.GetString(401555785));

		// Any stored timeout below 60 is reset to 0 through the property, so the new value is also
		// written back. For example, a stored 30 becomes 0, while 90 is kept.
		if (timeoutSeconds < 60)
			TimeoutSeconds = 0;
	}

	/// <summary>
	/// Boolean configuration variables.
	/// </summary>
	public TKeyVal<bool>[] BoolVariables => new TKeyVal<bool>[] { new TKeyVal<bool>(ResourceStrings.GetString(401555815), true) };

	/// <summary>
	/// Integer configuration variables.
	/// </summary>
	public TKeyVal<int>[] IntVariables => new TKeyVal<int>[] { new TKeyVal<int>(ResourceStrings.GetString(401555709), 0), new TKeyVal<int>(ResourceStrings.GetString(401555785), 0),
																			new TKeyVal<int>(ResourceStrings.GetString(401555692), (int)DisplayMode.Standard) };

	/// <summary>
	/// Long integer configuration variables.
	/// </summary>
	public TKeyVal<long>[] LongVariables => null;

	/// <summary>
	/// String configuration variables.
	/// </summary>
	public TKeyVal<string>[] StringVariables => new TKeyVal<string>[]
																{
																	new TKeyVal<string>(ResourceStrings.GetString(401555646), string.Empty),
																	new TKeyVal<string>(ResourceStrings.GetString(401555794), string.Empty),
																};

	/// <summary>
	/// Configuration sections variables.
	/// </summary>
	public TKeyVal<bool>[] Sections => null;
}
