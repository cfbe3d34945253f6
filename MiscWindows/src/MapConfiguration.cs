/*
 * Holds the saved settings of a map window: view mode, pane width, caption, location, toolbar
 * flag, column order, account tags and help topic. Getters return the private fields as they are,
 * and setters change a field and also pass the value to WriteIfNotNull. ReadConfiguration lets the
 * base class read first and then fills the fields from Storage, and WriteConfiguration writes them
 * back the same way. The Bool, Int and String variable properties list each key with its default
 * and merge that list with the base class list.
 */
using BosMon.Data.Location;
using BosMon.Prefs;
using BosMon.UserManagement;

/// <summary>
/// Window settings for the map view. Each setter updates its field and then passes the new value to
/// WriteIfNotNull under the same key that ReadConfiguration and WriteConfiguration use, so the keys
/// must stay in step.
/// </summary>
internal sealed class MapConfiguration : BosMonMdiFormConfiguration
{
    /// <summary>
    /// Holds 0 until ReadConfiguration runs, while IntVariables lists -1 as the stored default.
    /// </summary>
    private int m_ViewMode;
    /// <summary>
    /// Null means no saved order. ParseColumnOrder returns null for empty or unparsable text, and
    /// WriteConfiguration writes null as an empty string, so null survives a save and a load.
    /// </summary>
    private int[] m_ColumnOrder;
    private MapConfiguration.TOPIC m_HelpTopic;
    private CategoryInfo[] m_Columns;
    /// <summary>
    /// Saved as its ToString text and read back with GeoCoordinates.TryFromString.
    /// </summary>
    private GeoCoordinates m_Location = GeoCoordinates.Empty;
    private string m_Caption = string.Empty;
    private bool m_ShowToolbar = true;
    /// <summary>
    /// Matches the 150 default in IntVariables.
    /// </summary>
    private int m_PaneWidth = 150;
    /// <summary>
    /// One object carries both the tags and their ids, and the setters for either side write only
    /// the ids, so both persist under one key.
    /// </summary>
    private readonly LazyAccountTagsArray m_AccountTags = new LazyAccountTagsArray();

    public MapConfiguration()
    {
    }

    public MapConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    public int GetViewMode()
    {
        return m_ViewMode;
    }

    public void SetViewMode(int value)
    {
        m_ViewMode = value;
        WriteIfNotNull(StringResources.Resolve(835311945), value);
    }

    public int GetPaneWidth()
    {
        return m_PaneWidth;
    }

    public void SetPaneWidth(int value)
    {
        m_PaneWidth = value;
        WriteIfNotNull(StringResources.Resolve(835311941), value);
    }

    public string GetCaption()
    {
        return m_Caption;
    }

    public void SetCaption(string value)
    {
        m_Caption = value;
        WriteIfNotNull(StringResources.Resolve(835311956), value);
    }

    public override string DefaultWindowTitle
    {
        get { return StringResources.Resolve(835312033); }
    }

    public GeoCoordinates GetLocation()
    {
        return m_Location;
    }

    public void SetLocation(GeoCoordinates value)
    {
        m_Location = value;
        // ToString must produce text that TryFromString in ReadConfiguration accepts, or a saved
        // location reloads as Empty.
        WriteIfNotNull(StringResources.Resolve(835312008), value.ToString());
    }

    public CategoryInfo[] GetColumns()
    {
        return m_Columns;
    }

    /// <summary>
    /// Returns the stored array itself, so changing its elements changes the setting in memory
    /// without writing anything to storage.
    /// </summary>
    public int[] GetColumnOrder()
    {
        return m_ColumnOrder;
    }

    public void SetColumnOrder(int[] value)
    {
        m_ColumnOrder = value;
        // The order is stored as one string, built by joining the values with a resolved
        // separator.
        WriteIfNotNull(StringResources.Resolve(835312028), BosMon.Utils.ArrayEx.Concat(StringResources.Resolve(835309123), value));
    }

    public bool GetShowToolbar()
    {
        return m_ShowToolbar;
    }

    public void SetShowToolbar(bool value)
    {
        m_ShowToolbar = value;
        WriteIfNotNull(StringResources.Resolve(835312105), value);
    }

    public AccountTag[] GetAccountTags()
    {
        return m_AccountTags.Values;
    }

    /// <summary>
    /// Only the tag ids are persisted, under the same key that SetAccountTagIds writes.
    /// </summary>
    public void SetAccountTags(AccountTag[] value)
    {
        m_AccountTags.Values = value;
        // Ids is read after Values is assigned, so the ids written belong to the tags just set.
        WriteIfNotNull(StringResources.Resolve(835312127), m_AccountTags.Ids);
    }

    public int[] GetAccountTagIds()
    {
        return m_AccountTags.Ids;
    }

    public void SetAccountTagIds(int[] value)
    {
        m_AccountTags.Ids = value;
        WriteIfNotNull(StringResources.Resolve(835312127), m_AccountTags.Ids);
    }

    public MapConfiguration.TOPIC GetHelpTopic()
    {
        return m_HelpTopic;
    }

    public void SetHelpTopic(MapConfiguration.TOPIC value)
    {
        m_HelpTopic = value;
        // The enum is stored as its int, so renumbering TOPIC changes the meaning of saved
        // settings.
        WriteIfNotNull(StringResources.Resolve(835312072), (int)value);
    }

    public override void ReadConfiguration()
    {
        // Base settings are read before the map keys, matching the order in WriteConfiguration.
        base.ReadConfiguration();
        m_ViewMode = Storage.ReadInteger(StringResources.Resolve(835311945));
        // A missing or unparsable location falls back to GeoCoordinates.Empty instead of failing
        // the read.
        if (!GeoCoordinates.TryFromString(Storage.ReadString(StringResources.Resolve(835312008)), out m_Location))
        {
            m_Location = GeoCoordinates.Empty;
        }
        m_Caption = Storage.ReadString(StringResources.Resolve(835311956));
        m_ShowToolbar = Storage.ReadBoolean(StringResources.Resolve(835312105));
        m_PaneWidth = Storage.ReadInteger(StringResources.Resolve(835311941));
        m_AccountTags.Ids = Storage.ReadIntegerArray(StringResources.Resolve(835312127));
        // The column order is kept as one joined string rather than an int array, so it has to be
        // parsed here.
        m_ColumnOrder = ParseColumnOrder(Storage.ReadString(StringResources.Resolve(835312028)));
        // Address is the fallback when the stored value cannot be used.
        m_HelpTopic = Storage.ReadEnum<MapConfiguration.TOPIC>(StringResources.Resolve(835312072), MapConfiguration.TOPIC.Address);
    }

    public override void WriteConfiguration()
    {
        // The base class writes its keys first, and the map keys follow.
        base.WriteConfiguration();
        Storage.Write(StringResources.Resolve(835311945), m_ViewMode);
        Storage.Write(StringResources.Resolve(835311956), m_Caption);
        Storage.Write(StringResources.Resolve(835312008), m_Location.ToString());
        Storage.Write(StringResources.Resolve(835312105), m_ShowToolbar);
        Storage.Write(StringResources.Resolve(835311941), m_PaneWidth);
        Storage.Write(StringResources.Resolve(835312127), m_AccountTags.Ids);
        Storage.Write(StringResources.Resolve(835312072), (int)m_HelpTopic);
        // A null order is written as an empty string, which ParseColumnOrder turns back into null.
        Storage.Write(StringResources.Resolve(835312028), m_ColumnOrder == null ? string.Empty : BosMon.Utils.ArrayEx.Concat(StringResources.Resolve(835309123), m_ColumnOrder));
    }

    /// <summary>
    /// Splits on the same resolved separator that SetColumnOrder joins with, drops empty entries
    /// and trims each part, so stray separators or spaces do no harm. For parts "3", " 1" and "2"
    /// the result is {3, 1, 2}. A single part that is not an int, as in "3" and "a", makes the
    /// whole result null instead of a partial array.
    /// </summary>
    private static int[] ParseColumnOrder(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        string[] parts = text.Split(new string[] { StringResources.Resolve(835309123) }, System.StringSplitOptions.RemoveEmptyEntries);
        // Sized after empty entries are removed, so when the loop completes, every slot has been
        // filled.
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // TryParse writes straight into the result slot. A failed part returns early, so the
            // half-filled array is never handed out.
            if (!int.TryParse(parts[i].Trim(), out result[i]))
            {
                return null;
            }
        }
        return result;
    }

    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            TKeyVal<bool>[] values = new TKeyVal<bool>[]
            {
                new TKeyVal<bool>(StringResources.Resolve(835312105), true)
            };
            // The toolbar default of true matches the initializer of m_ShowToolbar.
            return Merge(values, base.BoolVariables);
        }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // The defaults are view mode -1, pane width 150 and help topic 0, which is
            // TOPIC.Address.
            TKeyVal<int>[] values = new TKeyVal<int>[]
            {
                new TKeyVal<int>(StringResources.Resolve(835311945), -1),
                new TKeyVal<int>(StringResources.Resolve(835311941), 150),
                new TKeyVal<int>(StringResources.Resolve(835312072), 0)
            };
            return Merge(values, base.IntVariables);
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            TKeyVal<string>[] values = new TKeyVal<string>[]
            {
                new TKeyVal<string>(StringResources.Resolve(835312008), StringResources.Resolve(835312068)),
                new TKeyVal<string>(StringResources.Resolve(835311956), string.Empty),
                new TKeyVal<string>(StringResources.Resolve(835312127), string.Empty),
                new TKeyVal<string>(StringResources.Resolve(835312028), string.Empty)
            };
            // The location default is a resolved string, while the caption, account tags and
            // column order default to empty strings. An empty column order parses to null.
            return Merge(values, base.StringVariables);
        }
    }

    /// <summary>
    /// Persisted as int; the values must stay stable.
    /// </summary>
    public enum TOPIC : int
    {
        /// <summary>
        /// 0 is both the IntVariables default for the help topic key and the fallback passed to
        /// ReadEnum.
        /// </summary>
        Address = 0,
        Short = 1,
        Long = 2,
    }
}
