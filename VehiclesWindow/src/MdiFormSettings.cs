/*
 * Holds the settings of a vehicle list window and mirrors them to a configuration storage section.
 * Each setter updates its field, and most also write a matching key at once. ReadConfiguration
 * loads everything back in a fixed order after the base class has read its own values, and values
 * that cannot be parsed or are out of range fall back to defaults. Two groups of sub-sections are
 * managed: fifteen fixed channel colour templates plus one highlight template, and a variable list
 * of bookmark entries kept in numbered sections whose count is stored under BOOKMARK_COUNT_KEY.
 * Any change to the entry list rewrites all of those numbered sections, and the Variables and
 * Sections overrides declare the keys, defaults and sections this class adds to the base set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using BosMon.Log;
using BosMon.Collections;
using BosMon.Prefs;
using BosMon.UI;
using BosMon.Exceptions;
using BosMon.Utils;

using System.Windows.Forms;

sealed partial class MdiFormSettings : BosMonMdiFormConfiguration
{
    /// <summary>
    /// Prefix for the fixed colour template sections; UpdateBookmarkConfigration and Sections
    /// append indexes 0 to 14, one per m_Bookmarks slot.
    /// </summary>
    const string CHANNEL_SECTION_PREFIX = "Channel";

    /// <summary>
    /// Fallback used when the stored DTFormat fails IsValidDateTimeFormat, and also the declared
    /// default for that key.
    /// </summary>
    readonly string DEFAULT_DT_FORMAT = "MM/dd/yyyy H:mm:ss";

    /// <summary>
    /// Bookmark entries loaded from the numbered bookmark sections; the constructor hooks
    /// OnModified so that changes to this list are written back through SaveBookmarks.
    /// </summary>
    NotifyingList m_Entries = new NotifyingList();

    bool m_AutoScrollToEnd = true;
    int m_AutoScrollDelay;
    int m_AutoScrollPauseTime;

    System.Drawing.Font m_Font = Control.DefaultFont;
    System.Windows.Forms.FlowDirection m_FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
    bool m_ShowHeaders = true;
    bool m_ShowTelegramDetails;

    Size m_Size;

    ROWS m_Col1;
    ROWS m_Col2;
    /// <summary>
    /// Packed 2-bit values, one per index, read through GetPackedValue and stored under the Sizes
    /// key.
    /// </summary>
    int m_ColSizes;

    string m_DTFormat;

    System.Drawing.Color m_CellBackColor = System.Drawing.Color.FromKnownColor(KnownColor.Control);
    System.Drawing.Color m_CellTextColor = System.Drawing.Color.FromKnownColor(KnownColor.White);

    /// <summary>
    /// Fifteen channel colour templates, each bound to its own section by
    /// UpdateBookmarkConfigration; the array length also decides how many channel sections Sections
    /// lists.
    /// </summary>
    ColorTemplate[] m_Bookmarks = new ColorTemplate[15];
    ColorTemplate m_HighlightBookmark;

    /// <summary>
    /// Stored as its integer value; None is 12, which matches the Col2 default in IntVariables, and
    /// only the secondary row may hold it.
    /// </summary>
    public enum ROWS
    {
        Address,
        Last4OfAddress,
        Last5OfAddress,
        Location,
        Site,
        ShortDescription,
        Description,
        Status,
        ShortStatus,
        DateTime,
        VehicleType,
        ExternalId,
        None = 12
    }

    public MdiFormSettings(IBosMonConfigurationStorage storage) : base(storage)
    {
        m_Entries.OnModified += new NotifyListChangedEventHandler<VersionedSettings>(OnFmtBookmarksChanged);
    }

    public ColorTemplate[] GetChannelSections()
    {
        return m_Bookmarks;
    }

    public bool GetShowToolbar()
    {
        return m_ShowHeaders;
    }

    public void SetShowToolbar(bool value)
    {
        m_ShowHeaders = value;
    }

    public bool GetAutoScroll()
    {
        return m_AutoScrollToEnd;
    }

    public void SetAutoScroll(bool value)
    {
        m_AutoScrollToEnd = value;

        Storage.Write("AutoScroll", value);
    }

    public string GetTimeFormat()
    {
        return m_DTFormat;
    }

    public void SetTimeFormat(string value)
    {
        if (!IsValidDateTimeFormat(value))
            throw new BosMonFormatException("Invalid DateTime Format");

        m_DTFormat = value;

        Storage.Write("DTFormat", value);
    }

    public FlowDirection GetFlowDirection()
    {
        return m_FlowDirection;
    }

    public void SetFlowDirection(FlowDirection value)
    {
        m_FlowDirection = value;

        Storage.Write("FlowDirection", (int)value);
    }

    public ROWS GetPrimaryRow()
    {
        return m_Col1;
    }

    public void SetPrimaryRow(ROWS value)
    {
        // Rejects None so that the primary row always names a field; SetSecondaryRow has no such
        // check.
        if (value == ROWS.None)
            throw new BosMonArgumentException();

        m_Col1 = value;
        Storage.Write("Col1", (int)value);
    }

    public ROWS GetSecondaryRow()
    {
        return m_Col2;
    }

    public void SetSecondaryRow(ROWS value)
    {
        m_Col2 = value;
        Storage.Write("Col2", (int)value);
    }

    public Color GetBackColor()
    {
        return m_CellBackColor;
    }

    public void SetBackColor(Color value)
    {
        m_CellBackColor = value;
        // The colour is stored as its position in ColorNameTable, so only known colours
        // round-trip; ReadWindowConfig maps the index back with GetKnownColorAt.
        Storage.Write("AlertBackColor", ColorNameTable.GetIndexOfColor(value.ToKnownColor()));
    }

    public Color GetForeColor()
    {
        return m_CellTextColor;
    }

    public void SetForeColor(Color value)
    {
        m_CellTextColor = value;
        Storage.Write("TextColor", ColorNameTable.GetIndexOfColor(value.ToKnownColor()));
    }

    public Font GetFont()
    {
        return m_Font;
    }

    public void SetFont(Font value)
    {
        m_Font = value;

        // Each font part is written as "-" when it equals the matching part of
        // Control.DefaultFont; ReadApplicationConfig passes these three strings with the default
        // font to BosMonConfigurationTools.GetFont.
        Storage.Write("FontFamily",
            (m_Font.FontFamily == Control.DefaultFont.FontFamily) ? "-" : m_Font.FontFamily.Name
        );

        Storage.Write("FontSize",
            (m_Font.Size == Control.DefaultFont.Size) ? "-" : m_Font.SizeInPoints.ToString()
        );

        Storage.Write("FontStyle",
            (m_Font.Style == Control.DefaultFont.Style) ? "-" : m_Font.Style.ToString()
        );
    }

    /// <summary>
    /// Backed by the ScrollDelay key; on load, a stored value that is not positive is replaced by
    /// 25.
    /// </summary>
    public int GetMaxRows()
    {
        return m_AutoScrollDelay;
    }

    public void SetMaxRows(int value)
    {
        m_AutoScrollDelay = value;
        Storage.Write("ScrollDelay", m_AutoScrollDelay);
    }

    /// <summary>
    /// Backed by the ScrollPause key; on load, a stored value that is not positive is replaced by
    /// 50.
    /// </summary>
    public int GetMaxPages()
    {
        return m_AutoScrollPauseTime;
    }

    public void SetMaxPages(int value)
    {
        m_AutoScrollPauseTime = value;
        Storage.Write("ScrollPause", m_AutoScrollPauseTime);
    }

    public int GetFlags()
    {
        return m_ColSizes;
    }

    public void SetFlags(int value)
    {
        m_ColSizes = value;
        // Stores the whole packed word; GetPackedValue reads single 2-bit fields out of it.
        Storage.Write("Sizes", value);
    }

    public ColorTemplate GetHighlightSection()
    {
        return m_HighlightBookmark;
    }

    public NotifyingList GetEntries()
    {
        return m_Entries;
    }

    public bool GetStartMaximized()
    {
        return m_ShowTelegramDetails;
    }

    public void SetStartMaximized(bool value)
    {
        m_ShowTelegramDetails = value;
        // Backed by the ShowDetailsInAlert key, which ReadWindowConfig reads back.
        Storage.Write("ShowDetailsInAlert", value);
    }

    public Size GetWindowSize()
    {
        return m_Size;
    }

    public void SetWindowSize(Size value)
    {
        // This checks the new value, so a non-positive value is rejected by this check.
        if (value.Height <= 0 || value.Width <= 0)
            throw new BosMonArgumentException();

        m_Size = value;
        Storage.Write("Height", m_Size.Height);
        Storage.Write("Width", m_Size.Width);
    }

    public int GetPackedValue(int index)
    {
        // Shift binds looser than multiplication and tighter than &, so this is (m_ColSizes >>
        // (index * 2)) & 3, a value from 0 to 3; for m_ColSizes 13 (binary 1101), index 0 gives 1
        // and index 1 gives 3.
        return m_ColSizes >> index * 2 & 3;
    }

    public override void ReadConfiguration()
    {
        // Base values are read first, and the channel templates are built before the bookmark
        // entries are loaded.
        base.ReadConfiguration();

        ReadWindowConfig();
        ReadApplicationConfig();
        UpdateBookmarkConfigration();
        ReadBookmarkConfiguration();
    }

    /// <summary>
    /// Accepts a format only if formatting a default DateTime with it does not throw. Null or empty
    /// is rejected before the attempt, and a single letter that is not a standard specifier, such
    /// as "Q", throws FormatException and is rejected.
    /// </summary>
    bool IsValidDateTimeFormat(string format)
    {
        if (string.IsNullOrEmpty(format)) return false;
        
        try
        {
            DateTime dt = new DateTime();
            dt.ToString(format);
            return true;
        }
        catch (Exception) { return false; }
    }

    /// <summary>
    /// Rebuilds the bookmark sections from m_Entries so that their numbers follow list order with
    /// no gaps. Saving stays suspended during the rewrite, and ResumeSave runs in finally even if a
    /// step throws.
    /// </summary>
    void SaveBookmarks()
    {
        Storage.SuspendSave();

        try
        {
            // Entries are detached from their old sections before every section whose name starts
            // with the prefix is removed.
            foreach (VersionedSettings b in m_Entries)
                b.SetStorage(null);

            foreach (IBosMonConfigurationStorage s in Storage.Sections)
                if (s.Name.StartsWith(BOOKMARK_SECTION_PREFIX))
                    Storage.RemoveSection(s);

            int sectionIndex = 0;
            // Each entry then gets a new section numbered from 0 in list order, and the final
            // counter becomes the stored count.
            foreach (VersionedSettings b in m_Entries)
                b.SetStorage(Storage.AddSection(BOOKMARK_SECTION_PREFIX + sectionIndex++));

            Storage.Write(BOOKMARK_COUNT_KEY, sectionIndex);
        }
        finally { Storage.ResumeSave(); }
    }

    void OnFmtBookmarksChanged(object sender, NotifyListChangedEventArgs<VersionedSettings> args)
    {
        // Clearing, inserting, removing, replacing or changing an entry all rewrite every bookmark
        // section; any other action is ignored.
        switch (args.Action)
        {
            case NotifyListChangedAction.Clear:
            case NotifyListChangedAction.ItemInserted:
            case NotifyListChangedAction.ItemRemoved:
            case NotifyListChangedAction.ItemReplaced:
            case NotifyListChangedAction.ItemChanged:
                SaveBookmarks();
                break;
        }
    }

    void ReadWindowConfig()
    {
        // Read window size defined in config
        int width = Storage.ReadInteger("Width");
        int height = Storage.ReadInteger("Height");

        // Only a negative stored dimension falls back to base.WindowSize; a zero is kept here,
        // whereas SetWindowSize rejects it.
        if (width < 0 || height < 0) m_Size = base.WindowSize;
        else m_Size = new Size(width, height);

        m_ShowTelegramDetails = Storage.ReadBoolean("ShowDetailsInAlert");

        try
        {
            // An index that GetKnownColorAt cannot map, or any failed read, falls back to
            // KnownColor.Control.
            m_CellBackColor = Color.FromKnownColor(ColorNameTable.GetKnownColorAt(Storage.ReadInteger("AlertBackColor")));
        }
        catch (Exception)
        {
            m_CellBackColor = Color.FromKnownColor(KnownColor.Control);
        }
    }

    void ReadApplicationConfig()
    {
        m_AutoScrollToEnd = Storage.ReadBoolean("AutoScroll");
        m_AutoScrollDelay = Storage.ReadInteger("ScrollDelay");

        if (m_AutoScrollDelay <= 0) m_AutoScrollDelay = 25;

        m_AutoScrollPauseTime = Storage.ReadInteger("ScrollPause");

        if (m_AutoScrollPauseTime <= 0) m_AutoScrollPauseTime = 50;

        string fFamily = Storage.ReadString("FontFamily");
        string fSize = Storage.ReadString("FontSize");
        string fStyle = Storage.ReadString("FontStyle");

        m_Font = BosMonConfigurationTools.GetFont(Control.DefaultFont, fFamily, fStyle, fSize);

        // A Col1 that cannot be parsed, or that parses to None, becomes Address, which is the same
        // rule SetPrimaryRow enforces.
        if (!EnumEx.TryParse(Storage.ReadString("Col1"), out m_Col1))
        {
            m_Col1 = ROWS.Address;
        }
        else if (m_Col1 == ROWS.None)
        {
            m_Col1 = ROWS.Address;
        }

        // Col2 falls back to None when it cannot be parsed; None itself is kept.
        if (!EnumEx.TryParse(Storage.ReadString("Col2"), out m_Col2))
        {
            m_Col2 = ROWS.None;
        }

        if (!EnumEx.TryParse(Storage.ReadString("FlowDirection"), out m_FlowDirection))
        {
            m_FlowDirection = FlowDirection.TopDown;
        }

        m_DTFormat = Storage.ReadString("DTFormat");

        if (!IsValidDateTimeFormat(m_DTFormat))
        {
            m_DTFormat = DEFAULT_DT_FORMAT;
        }

        // Read as stored with no range check; every 2-bit field is taken as is.
        m_ColSizes = Storage.ReadInteger("Sizes");

        try
        {
            m_CellTextColor = Color.FromKnownColor(ColorNameTable.GetKnownColorAt(Storage.ReadInteger("TextColor")));
        }
        catch (Exception)
        {
            m_CellTextColor = Color.FromKnownColor(KnownColor.White);
        }
    }

    /// <summary>
    /// Loads entries from the sections numbered 0 to count-1. Missing sections are skipped, and an
    /// entry whose load throws is logged and skipped. If the number loaded differs from the stored
    /// count, SaveBookmarks renumbers what remains; with a count of 3 and section 1 absent, two
    /// entries load and are rewritten to sections 0 and 1 with a count of 2.
    /// </summary>
    void ReadBookmarkConfiguration()
    {
        int bookmarks = Storage.ReadInteger(BOOKMARK_COUNT_KEY);

        m_Entries.Clear();

        for (int index = 0; index < bookmarks; index++)
        {
            if (!Storage.SectionExists(BOOKMARK_SECTION_PREFIX + index.ToString()))
            {
                continue;
            }

            try
            {
                IBosMonConfigurationStorage save = Storage.GetSection(BOOKMARK_SECTION_PREFIX + index.ToString());

                // A section without the type key reads as -1.
                int type = save.ReadInteger(VersionedSettings.TYPE_KEY, -1);

                switch (type)
                {
                    case (int)VersionedSettings.TYPE.Drag:
                        VersionedSettings t = new VersionedSettings(save);
                        m_Entries.Add(t);
                        break;
                    // An untyped section is loaded as a telegram entry, and its type is written
                    // back so that later loads take the Telegram branch.
                    case -1:
                        save.Write(VersionedSettings.TYPE_KEY, (int)VersionedSettings.TYPE.Telegram);
                        AlertSettings t2 = new AlertSettings(save);
                        m_Entries.Add(t2);
                        break;
                    case (int)VersionedSettings.TYPE.Telegram:
                        AlertSettings t3 = new AlertSettings(save);
                        m_Entries.Add(t3);
                        break;
                    // A section with an unknown type is not loaded, so the count check below
                    // triggers a rewrite that leaves it out.
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                BosMonLog.WriteLine(LogSeverity.Error, CONFIGURATION_LOG_NAME, LOG_SOURCE, FAIL_LOAD_BOOKMARKS + e.Message);
            }
            
        }

        if (m_Entries.Count != bookmarks) SaveBookmarks();
    }
    /// <summary>
    /// Binds each channel template slot to its section, creating new objects on every read; the
    /// highlight template gets its own section, with KnownColor.Black and KnownColor.Yellow passed
    /// as its colours.
    /// </summary>
    void UpdateBookmarkConfigration()
    {
        for (int index = 0; index < m_Bookmarks.Length; index++)
        {
            IBosMonConfigurationStorage sec = Storage.GetSection(CHANNEL_SECTION_PREFIX + index.ToString());
            m_Bookmarks[index] = new ColorTemplate(sec);
        }

        m_HighlightBookmark = new ColorTemplate(Storage.GetSection("HighlightBookmarkStorage"), KnownColor.Black, KnownColor.Yellow);
    }

    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return Merge(base.BoolVariables, new TKeyVal<bool>[] 
            {
                new TKeyVal<bool>("AutoScroll", true),
                new TKeyVal<bool>("ShowDetailsInAlert", false)
            });
        }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // Col2 defaults to 12, which is ROWS.None. The ScrollDelay and ScrollPause defaults
            // here are separate from the 25 and 50 that ReadApplicationConfig substitutes for
            // stored values that are not positive.
            return Merge(base.IntVariables, new TKeyVal<int>[]
            {
                new TKeyVal<int>(BOOKMARK_COUNT_KEY,        0),
                new TKeyVal<int>("ScrollDelay",             40),
                new TKeyVal<int>("ScrollPause",             140),
                new TKeyVal<int>("Col1",                    0),
                new TKeyVal<int>("Col2",                    12),
                new TKeyVal<int>("FlowDirection",           (int)System.Windows.Forms.FlowDirection.TopDown),
                new TKeyVal<int>("Sizes",                   0),
                new TKeyVal<int>("AlertBackColor",          ColorNameTable.GetIndexOfColor(KnownColor.Control)),
                new TKeyVal<int>("TextColor",               ColorNameTable.GetIndexOfColor(KnownColor.White)),
                new TKeyVal<int>("Height",                  DEFAULT_FRM_SIZE.Height),
                new TKeyVal<int>("Width",                   DEFAULT_FRM_SIZE.Width)
            });
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            return Merge(base.StringVariables, new TKeyVal<string>[]
            {
                new TKeyVal<string>("FontFamily",           "-"), 
                new TKeyVal<string>("FontStyle",            "-"), 
                new TKeyVal<string>("FontSize",             "-"), 
                new TKeyVal<string>("DTFormat",             DEFAULT_DT_FORMAT)
            });
        }
    }

    public override TKeyVal<bool>[] Sections
    {
        get
        {
            // The bookmark count comes from storage, not from m_Entries, so this lists the
            // sections as last saved; channel and highlight sections are flagged true and bookmark
            // sections false.
            int bookmarks = Storage.ReadInteger(BOOKMARK_COUNT_KEY, 0);

            List<TKeyVal<bool>> list = new List<TKeyVal<bool>>();

            for (int i = 0; i < m_Bookmarks.Length; i++)
                list.Add(new TKeyVal<bool>(CHANNEL_SECTION_PREFIX + i.ToString(), true));

            for (int i = 0; i < bookmarks; i++)
                list.Add(new TKeyVal<bool>(BOOKMARK_SECTION_PREFIX + i.ToString(), false));

            list.Add(new TKeyVal<bool>("HighlightBookmarkStorage", true));

            return Merge(base.Sections, list.ToArray());
        }
    }
}
