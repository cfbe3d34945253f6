/*
 * Holds the telegrams window settings on top of a storage object and keeps them in step with it.
 * ReadConfiguration fills the fields from storage in a fixed order: filters, columns, stored
 * settings, variables, then filter formats. Most setters update the field and write the new value
 * to storage at once. SaveFilterSettings is a separate step that stores the secondary filter
 * colours. Every key name comes from ResourceStrings by number. The Bool, Int and String variable
 * properties and Sections add this class's keys and defaults to the base lists through Merge.
 */
using BosMon.Exceptions;
using BosMon.Prefs;
using System;
using System.Drawing;
using System.Windows.Forms;
using TelegramFilter.Filter;

internal sealed partial class MainFormConfiguration : BosMonMdiFormConfiguration
{
    /// <summary>
    /// The base constructor has already received storage by the time this null check runs.
    /// </summary>
    public MainFormConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
        if (storage == null)
            throw new BosMonArgumentNullException();
    }

    /// <summary>
    /// Built from its own storage section in ReadFilters. SetPrimaryFilters replaces it without
    /// writing anything to storage.
    /// </summary>
    private IFilterList primaryFilters;

    /// <summary>
    /// Built in ReadFilterFormats. Each entry's Tag may carry a DataGridViewCellStyle, whose
    /// colours SaveFilterSettings stores under that entry's index.
    /// </summary>
    private IFilterList secondaryFilters;

    /// <summary>
    /// Holds one entry per TelegramsForm.ColumnDefs item, in the same order, and stays null until
    /// ReadColumns runs.
    /// </summary>
    private StationConfiguration[] channelViews;

    /// <summary>
    /// Used when the stored date format is empty or rejected, and offered as the default in
    /// StringVariables.
    /// </summary>
    private readonly string defaultDateFormat = ResourceStrings.GetString(-2076586045);

    /// <summary>
    /// Stays the control default font until ReadStoredSettings or SetPrintFont replaces it.
    /// </summary>
    private Font printFont = Control.DefaultFont;

    private DisplayMode displayMode;

    private bool hasSavedLayout;

    private bool showTimestamps;

    private bool autoRefresh;

    private bool useCustomFont;

    private bool wrapLines;

    private bool printHeader;

    private bool printFooter;

    private bool showFilteredOnly;

    private string dateFormat;

    /// <summary>
    /// Its default in IntVariables is 30.
    /// </summary>
    private int maxTelegramCount;

    /// <summary>
    /// Stored as a count key plus one numbered key per entry; reading keeps only the values above
    /// zero.
    /// </summary>
    private int[] pageNumbers;


    public IFilterList GetPrimaryFilters()
    {
        return this.primaryFilters;
    }

    public void SetPrimaryFilters(IFilterList filters)
    {
        this.primaryFilters = filters;
    }

    public IFilterList GetSecondaryFilters()
    {
        return this.secondaryFilters;
    }

    public void SetSecondaryFilters(IFilterList filters)
    {
        this.secondaryFilters = filters;
    }

    public StationConfiguration[] GetChannelViews()
    {
        return this.channelViews;
    }

    public bool GetHasSavedLayout()
    {
        return this.hasSavedLayout;
    }

    public void SetHasSavedLayout(bool value)
    {
        this.hasSavedLayout = value;
        // This setter, like most here, writes through to storage immediately, so these values need
        // no separate save call.
        this.Storage.Write(ResourceStrings.GetString(-2076586023), this.hasSavedLayout);
    }

    public bool GetShowTimestamps()
    {
        return this.showTimestamps;
    }

    public void SetShowTimestamps(bool value)
    {
        this.showTimestamps = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586000), this.showTimestamps);
    }

    public bool GetAutoRefresh()
    {
        return this.autoRefresh;
    }

    public void SetAutoRefresh(bool value)
    {
        this.autoRefresh = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586990), this.autoRefresh);
    }

    public DisplayMode GetDisplayMode()
    {
        return this.displayMode;
    }

    public void SetDisplayMode(DisplayMode value)
    {
        this.displayMode = value;
        // Stored as its integer value; ToDisplayMode maps it back on reading and refuses anything
        // outside 0 to 2.
        this.Storage.Write(ResourceStrings.GetString(-2076586953), (int)value);
    }

    public bool GetWrapLines()
    {
        return this.wrapLines;
    }

    public void SetWrapLines(bool value)
    {
        this.wrapLines = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586938), value);
    }

    public bool GetPrintHeader()
    {
        return this.printHeader;
    }

    public void SetPrintHeader(bool value)
    {
        this.printHeader = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586924), value);
    }

    public bool GetPrintFooter()
    {
        return this.printFooter;
    }

    public void SetPrintFooter(bool value)
    {
        this.printFooter = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586899), value);
    }

    public int GetMaxTelegramCount()
    {
        return this.maxTelegramCount;
    }

    public void SetMaxTelegramCount(int value)
    {
        this.maxTelegramCount = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586873), value);
    }

    public bool GetShowFilteredOnly()
    {
        return this.showFilteredOnly;
    }

    public void SetShowFilteredOnly(bool value)
    {
        this.showFilteredOnly = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586861), value);
    }

    public int[] GetPageNumbers()
    {
        return this.pageNumbers;
    }

    /// <summary>
    /// Replaces the stored list as a whole: the old numbered keys are deleted using the old stored
    /// count, then the new count and entries are written. Example: saving {3, 5} over a stored
    /// count of 4 deletes keys 0 to 3, writes count 2, then writes keys 0 and 1. A null array
    /// stores a count of 0.
    /// </summary>
    public void SetPageNumbers(int[] value)
    {
        // Nejdrive vymazeme
        for (int index = 0; index < this.Storage.ReadInteger(ResourceStrings.GetString(-2076586810), 0); index++)
        {
            this.Storage.DeleteKey(ResourceStrings.GetString(-2076586825) + index.ToString());
        }

        this.pageNumbers = value;
        if (this.pageNumbers != null)
        {
            this.Storage.Write(ResourceStrings.GetString(-2076586810), this.pageNumbers.Length);
            for (int index = 0; index < this.pageNumbers.Length; index++)
            {
                this.Storage.Write(ResourceStrings.GetString(-2076586825) + index.ToString(), this.pageNumbers[index]);
            }
        }
        else
        {
            this.Storage.Write(ResourceStrings.GetString(-2076586810), 0);
        }
    }

    public bool GetUseCustomFont()
    {
        return this.useCustomFont;
    }

    public void SetUseCustomFont(bool value)
    {
        this.useCustomFont = value;
        this.Storage.Write(ResourceStrings.GetString(-2076586795), this.useCustomFont);
    }

    public Font GetPrintFont()
    {
        return this.printFont;
    }

    public void SetPrintFont(Font value)
    {
        this.printFont = value;

        // Each font part that equals the control default is stored as the same resource string
        // that StringVariables uses as its default, so only the differing parts hold real values.
        // ReadStoredSettings later resolves all three strings through GetFont.
        this.Storage.Write(ResourceStrings.GetString(-2076586776), this.printFont.FontFamily == Control.DefaultFont.FontFamily ? ResourceStrings.GetString(-2076586753) : this.printFont.FontFamily.Name);
        this.Storage.Write(ResourceStrings.GetString(-2076586751), this.printFont.Size == Control.DefaultFont.Size ? ResourceStrings.GetString(-2076586753) : BosMonConfigurationTools.FontSizeToString(this.printFont.SizeInPoints));
        this.Storage.Write(ResourceStrings.GetString(-2076586736), this.printFont.Style == Control.DefaultFont.Style ? ResourceStrings.GetString(-2076586753) : this.printFont.Style.ToString());
    }

    public string GetDateFormat()
    {
        return this.dateFormat;
    }

    /// <summary>
    /// When IsValidDateFormat fails, this throws BosMonFormatException and leaves both the field
    /// and storage unchanged.
    /// </summary>
    public void SetDateFormat(string value)
    {
        if (IsValidDateFormat(value))
        {
            this.dateFormat = value;
            this.Storage.Write(ResourceStrings.GetString(-2076586460), value);
        }
        else
        {
            throw new BosMonFormatException(ResourceStrings.GetString(-2076586720));
        }
    }

    /// <summary>Kontrola formátu Data/času</summary>
    private bool IsValidDateFormat(string format)
    {
        // Null or empty is refused outright. Otherwise the format is tried on a default DateTime;
        // the result is discarded, and any exception from ToString marks the format invalid.
        if (!string.IsNullOrEmpty(format))
        {
            try
            {
                new DateTime().ToString(format);
                return true;
            }
            catch
            {
            }
        }

        return false;
    }

    /// <summary>Načtení konfigurace</summary>
    public override void ReadConfiguration()
    {
        // Must run before the getters are used, since the filter lists and channel views stay null
        // until it does.
        base.ReadConfiguration();

        this.ReadFilters();
        this.ReadColumns();
        this.ReadStoredSettings();
        this.ReadVariables();
        this.ReadFilterFormats();
    }

    /// <summary>Zápis konfigurace</summary>
    public void SaveFilterSettings()
    {
        // Writes the flag and the filter count, then one colour section per secondary filter.
        this.Storage.Write(ResourceStrings.GetString(-2076586861), this.showFilteredOnly);

        // This count tells ReadFilterFormats and Sections how many numbered colour sections to
        // visit.
        this.Storage.Write(ResourceStrings.GetString(-2076586684), this.secondaryFilters.Count);
        for (int index = 0; index < this.secondaryFilters.Count; index++)
        {
            IBosMonConfigurationStorage section;

            // An existing section is reused, so a section is created only the first time its index
            // is saved.
            if (this.Storage.SectionExists(ResourceStrings.GetString(-2076586669) + index.ToString()))
            {
                section = this.Storage.GetSection(ResourceStrings.GetString(-2076586669) + index.ToString());
            }
            else
            {
                section = this.Storage.AddSection(ResourceStrings.GetString(-2076586669) + index.ToString());
            }

            var settings = new DisplaySettings(section);

            // A null Tag, or a Tag of another type, skips the colour write and leaves the section
            // as it was.
            if (this.secondaryFilters[index].Tag != null)
            {
                if (this.secondaryFilters[index].Tag is DataGridViewCellStyle style)
                {
                    settings.SetBackgroundColor(style.BackColor);
                    settings.SetForegroundColor(style.ForeColor);
                }
            }
        }
    }

    private void ReadFilters()
    {
        // Primary filters live in their own storage section, apart from the secondary ones.
        this.primaryFilters = new FilterList(this.Storage.GetSection(ResourceStrings.GetString(-2076586654)));
    }

    /// <summary>Načtení konfigurace sloupců</summary>
    private void ReadColumns()
    {
        // Section i pairs with ColumnDefs[i], so the storage layout follows the column order.
        int index = 0;
        this.channelViews = new StationConfiguration[TelegramsForm.ColumnDefs.Length];
        foreach (ColumnDefinition column in TelegramsForm.ColumnDefs)
        {
            IBosMonConfigurationStorage section = this.Storage.GetSection(ResourceStrings.GetString(-2076586628) + index.ToString());
            this.channelViews[index] = new StationConfiguration(section, column);

            index++;
        }

        // Whatever the section held, the first column's secondary value is then set from its
        // definition default. ColumnDefs must hold at least one entry for this index.
        this.channelViews[0].SetSecondaryValue(TelegramsForm.ColumnDefs[0].DefaultSecondaryValue);
    }

    /// <summary>Načtení proměnných</summary>
    private void ReadVariables()
    {
        this.hasSavedLayout = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586023));
        this.wrapLines = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586938));
        this.printHeader = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586924));

        int count = this.Storage.ReadInteger(ResourceStrings.GetString(-2076586810));
        System.Collections.Generic.List<int> numbers = new System.Collections.Generic.List<int>();
        for (int index = 0; index < count; index++)
        {
            int number = this.Storage.ReadInteger(ResourceStrings.GetString(-2076586825) + index.ToString());
            // Zero and negative entries are dropped, so the array can be shorter than the stored
            // count. For example, stored 4, 0, 7 yields {4, 7}.
            if (number > 0)
            {
                numbers.Add(number);
            }
        }
        this.pageNumbers = numbers.ToArray();
    }

    private void ReadStoredSettings()
    {
        this.showTimestamps = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586000));
        this.autoRefresh = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586990));
        this.useCustomFont = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586795));
        // A stored number outside the accepted range falls back to the enum's default value.
        this.displayMode = ToDisplayMode(this.Storage.ReadInteger(ResourceStrings.GetString(-2076586953)), default(DisplayMode));
        this.printFooter = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586899));
        this.maxTelegramCount = this.Storage.ReadInteger(ResourceStrings.GetString(-2076586873));

        string fontName = this.Storage.ReadString(ResourceStrings.GetString(-2076586776));
        string fontSize = this.Storage.ReadString(ResourceStrings.GetString(-2076586751));
        string fontStyle = this.Storage.ReadString(ResourceStrings.GetString(-2076586736));
        // Name, size and style strings are resolved by GetFont against the control default font.
        this.printFont = BosMonConfigurationTools.GetFont(Control.DefaultFont, fontName, fontStyle, fontSize);

        this.dateFormat = this.Storage.ReadString(ResourceStrings.GetString(-2076586460));
        // A missing or invalid stored format is quietly replaced by the default rather than
        // raising, as SetDateFormat would.
        if (!IsValidDateFormat(this.dateFormat))
        {
            this.dateFormat = this.defaultDateFormat;
        }
    }

    /// <summary>Získat hodnotu výčtu z čísla</summary>
    public static DisplayMode ToDisplayMode(int value, DisplayMode fallback)
    {
        // Accepts only 0, 1 and 2; for example, 5 or -1 returns the fallback.
        if (value >= 0 && value <= 2)
        {
            return (DisplayMode)value;
        }
        else
        {
            return fallback;
        }
    }

    private void ReadFilterFormats()
    {
        this.showFilteredOnly = this.Storage.ReadBoolean(ResourceStrings.GetString(-2076586861));

        int index;

        IBosMonConfigurationStorage filterSection = this.Storage.GetSection(ResourceStrings.GetString(-2076586622));
        // Colours are applied only below both the stored count and the number of loaded filters.
        // For example, a stored count of 3 with 2 filters styles filters 0 and 1.
        this.secondaryFilters = new FilterList(filterSection);
        {
            var withBlock = this.secondaryFilters;
            int count = this.Storage.ReadInteger(ResourceStrings.GetString(-2076586684));
            index = 0;

            for (; index < count && index < this.secondaryFilters.Count; index++)
            {
                IBosMonConfigurationStorage section = this.Storage.GetSection(ResourceStrings.GetString(-2076586669) + index.ToString());
                var settings = new DisplaySettings(section);

                var style = new DataGridViewCellStyle();
                {
                    var withBlock1 = style;
                    withBlock1.BackColor = settings.GetBackgroundColor();
                    withBlock1.ForeColor = settings.GetForegroundColor();
                }

                // The style travels in the filter's Tag, where SaveFilterSettings looks for it.
                withBlock[index].Tag = style;
            }
        }
    }

    /// <summary>Bool mapa</summary>
    public override BosMon.Prefs.TKeyVal<bool>[] BoolVariables
    {
        get
        {
            // These defaults follow the key order used by the setters: the saved layout, custom
            // font, wrap lines and filtered-only keys default to true, and the rest to false.
            BosMon.Prefs.TKeyVal<bool>[] values = new[] {
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586000),false),
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586990),false),
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586023),true),
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586795),true),
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586938),true),
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586924),false),
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586899),false),
                new TKeyVal<bool>(ResourceStrings.GetString(-2076586861),true)
            };

            return base.Merge(base.BoolVariables, values);
        }
    }

    /// <summary>Integer mapa</summary>
    public override BosMon.Prefs.TKeyVal<int>[] IntVariables
    {
        get
        {
            var values = new System.Collections.Generic.List<BosMon.Prefs.TKeyVal<int>>();
            values.Add(new TKeyVal<int>(ResourceStrings.GetString(-2076586873), 30));
            values.Add(new TKeyVal<int>(ResourceStrings.GetString(-2076586810), 0));
            values.Add(new TKeyVal<int>(ResourceStrings.GetString(-2076586684), 0));
            values.Add(new TKeyVal<int>(ResourceStrings.GetString(-2076586953), 0));

            // Adds one zero default per stored page-number key, using the count currently in
            // storage, so the list grows with what SetPageNumbers last wrote.
            int count = this.Storage.ReadInteger(ResourceStrings.GetString(-2076586810), 0);
            for (int index = 0; index < count; index++)
            {
                values.Add(new TKeyVal<int>(ResourceStrings.GetString(-2076586825) + index.ToString(), 0));
            }

            return base.Merge(base.IntVariables, values.ToArray());
        }
    }

    /// <summary>String mapa</summary>
    public override BosMon.Prefs.TKeyVal<string>[] StringVariables
    {
        get
        {
            // The three font parts default to the same resource string that SetPrintFont writes
            // for parts equal to the default font.
            BosMon.Prefs.TKeyVal<string>[] values = new[] {
                new TKeyVal<string>(ResourceStrings.GetString(-2076586776),ResourceStrings.GetString(-2076586753)),
                new TKeyVal<string>(ResourceStrings.GetString(-2076586736),ResourceStrings.GetString(-2076586753)),
                new TKeyVal<string>(ResourceStrings.GetString(-2076586751),ResourceStrings.GetString(-2076586753)),
                new TKeyVal<string>(ResourceStrings.GetString(-2076586460),this.defaultDateFormat),
            };

            return base.Merge(base.StringVariables, values);
        }
    }

    /// <summary>Sekce</summary>
    public override BosMon.Prefs.TKeyVal<bool>[] Sections
    {
        get
        {
            var values = new System.Collections.Generic.List<TKeyVal<bool>>();

            // Pro jistotu doplnime vsechny sloupce
            int count;
            for (count = 0; count < TelegramsForm.ColumnDefs.Length; count++)
            {
                values.Add(new TKeyVal<bool>(ResourceStrings.GetString(-2076586628) + count.ToString(), true));
            }

            // Colour sections are listed up to the stored filter count, matching the numbered
            // sections that SaveFilterSettings creates.
            count = this.Storage.ReadInteger(ResourceStrings.GetString(-2076586684), 0);
            for (int index = 0; index < count; index++)
            {
                values.Add(new TKeyVal<bool>(ResourceStrings.GetString(-2076586669) + index.ToString(), true));
            }
            // The secondary and primary filter list sections are listed on every call.
            values.Add(new TKeyVal<bool>(ResourceStrings.GetString(-2076586622), true));
            values.Add(new TKeyVal<bool>(ResourceStrings.GetString(-2076586654), true));

            return base.Merge(base.Sections, values.ToArray());
        }
    }
}
