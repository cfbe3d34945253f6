/*
 * Keeps the plugin's layout settings in a configuration storage: a numeric limit, two click-action
 * modes and a list of per-window settings, each held in its own section named "FormConfiguration"
 * plus an index. The constructor hands itself to the storage as a template and then loads, so the
 * template's keys and section list are applied before any value is read. Setters update the field
 * and write to storage at once. AddWindow, RemoveWindow and ClearWindows keep the stored
 * FormConfigurationCount equal to the list's length, and the Sections property derives the section
 * template from that stored count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BosMon;
using BosMon.Log;
using BosMon.Prefs;

// Plugin configuration
internal sealed class LayoutSettings : IBosMonConfigurationTemplate
{
    private IBosMonConfigurationStorage storage;

    private int formConfigurationCount;
    private int limit;
    private ClickAction primaryMode;
    private ClickAction secondaryMode;

    /// <summary>
    /// Kept in the same order as the FormConfiguration sections. Load adds entries by rising index,
    /// and AddWindow appends the next index.
    /// </summary>
    private List<MdiFormSettings> formConfigurations = new List<MdiFormSettings>();

    public LayoutSettings(IBosMonConfigurationStorage aStorage)
    {
        if (aStorage is null)
        {
            throw new ArgumentNullException();
        }

        this.storage = aStorage;
        // The template must be applied before load(), because load reads keys and sections that
        // the template declares.
        this.storage.ApplyTemplate(this);
        this.load();
    }

    public ClickAction GetPrimaryMode()
    {
        return this.primaryMode;
    }

    public void SetPrimaryMode(ClickAction mode)
    {
        this.primaryMode = mode;
        // The primary mode is stored as its integer value under the TypeCorrectMessages key, which
        // load() reads back.
        this.storage.Write("TypeCorrectMessages", (int)mode);
    }

    public ClickAction GetSecondaryMode()
    {
        return this.secondaryMode;
    }

    public void SetSecondaryMode(ClickAction mode)
    {
        this.secondaryMode = mode;
        this.storage.Write("TypeIncorrectMessages", (int)mode);
    }

    /// <summary>
    /// Returns a copy of the list, so callers cannot add or remove windows through it. The
    /// MdiFormSettings objects themselves are shared.
    /// </summary>
    public MdiFormSettings[] GetWindowConfigurations()
    {
        return this.formConfigurations.ToArray();
    }

    public int GetLimit()
    {
        return this.limit;
    }

    public void SetLimit(int value)
    {
        this.limit = value;
        this.storage.Write("PreferredLayout", value);
    }

    public MdiFormSettings AddWindow()
    {
        // The name comes from the current count, so with three windows the new section is
        // FormConfiguration3. Any leftover section with that name is removed first, so the new
        // window starts from a fresh section.
        string sectionName = "FormConfiguration" + this.formConfigurations.Count.ToString();
        if (this.storage.SectionExists(sectionName))
        {
            this.storage.RemoveSection(sectionName);
        }

        MdiFormSettings result = new MdiFormSettings(this.storage.AddSection(sectionName));

        this.formConfigurations.Add(result);

        this.storage.Write("FormConfigurationCount", this.formConfigurations.Count);

        return result;
    }

    public void RemoveWindow(MdiFormSettings stg)
    {
        if (stg is null)
        {
            throw new ArgumentNullException();
        }

        // The section is removed by the name its settings object holds. sectionCleanup then
        // renames the remaining sections so their indices close the gap.
        this.storage.RemoveSection(stg.Storage.Name);
        this.formConfigurations.Remove(stg);
        this.storage.Write("FormConfigurationCount", this.formConfigurations.Count);
        this.sectionCleanup();
    }

    public void ClearWindows()
    {
        this.formConfigurations.Clear();

        this.storage.ClearSections();

        this.storage.Write("FormConfigurationCount", 0);
    }

    private void load()
    {
        // Uses the template default of 0 when no count is stored.
        int count = this.storage.ReadInteger("FormConfigurationCount");

        // Counts only the windows that loaded without an exception.
        int sectIndex = 0;

        for (int i = 0; i < count; i++)
        {
            if (this.storage.SectionExists("FormConfiguration" + i.ToString()))
            {
                IBosMonConfigurationStorage formStg = this.storage.GetSection("FormConfiguration" + i.ToString());

                try
                {
                    MdiFormSettings formCfg = new MdiFormSettings(formStg);

                    this.formConfigurations.Add(formCfg);
                    sectIndex++;
                }
                catch (Exception ex)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, "VehiclesWindow.Config", "Error while loading configuration for new vehicles window", "Reason: " + ex.Message);
                    // A section that fails to load is removed, so it is not tried again on the
                    // next start.
                    this.storage.RemoveSection(formStg);
                }
            }
        }

        // Renumbering runs only when some sections were missing or failed. For example, count 3
        // with FormConfiguration1 failing leaves sectIndex 2, so the first two entries of Sections
        // are renamed FormConfiguration0 and FormConfiguration1, and 2 is written as the new
        // count.
        if (count != sectIndex)
        {
            for (int i = 0; i < sectIndex; i++)
            {
                this.storage.Sections[i].Name = "FormConfiguration" + i.ToString();
            }

            for (int i = sectIndex; i < count; i++)
            {
                this.storage.RemoveSection("FormConfiguration" + i.ToString());
            }

            this.storage.Write("FormConfigurationCount", sectIndex);
        }

        this.limit = this.storage.ReadInteger("PreferredLayout");

        this.primaryMode = this.storage.ReadEnum<ClickAction>("TypeCorrectMessages", 2);
        this.secondaryMode = this.storage.ReadEnum<ClickAction>("TypeIncorrectMessages", 1);
    }

    /// <summary>
    /// Renames in two passes. The first gives every section a temporary name, so the second pass
    /// never sets a name that another section still holds. For example, sections named 0 and 2
    /// become temporary names, then 0 and 1. Null entries are skipped, and the stored count becomes
    /// the length of Sections.
    /// </summary>
    private void sectionCleanup(int offset)
    {
        IBosMonConfigurationStorage config = this.storage;
        for (int i = offset; i < config.Sections.Length; ++i)
        {
            if (config.Sections[i] != null)
            {
                config.Sections[i].Name = "$$$$section" + i.ToString();
            }
        }

        for (int i = offset; i < config.Sections.Length; ++i)
        {
            if (config.Sections[i] != null)
            {
                config.Sections[i].Name = "FormConfiguration" + i.ToString();
            }
        }

        this.storage.Write("FormConfigurationCount", config.Sections.Length);
    }

    private void sectionCleanup()
    {
        this.sectionCleanup(0);
    }

    // Implementácia IBosMonConfigurationTemplate
    #region Interface IBosMonConfigurationTemplate implementation

    public TKeyVal<bool>[] BoolVariables
    {
        get { return null; }
    }

    public TKeyVal<int>[] IntVariables
    {
        get
        {
            // Defaults used when storage holds no value: no windows, and 150 for the limit.
            return new[]
            {
                new TKeyVal<int>("FormConfigurationCount", 0),
                new TKeyVal<int>("PreferredLayout", 150),
                new TKeyVal<int>("TypeCorrectMessages", 1),
                new TKeyVal<int>("TypeIncorrectMessages", 2)
            };
        }
    }

    public TKeyVal<long>[] LongVariables
    {
        get { return null; }
    }

    public TKeyVal<string>[] StringVariables
    {
        get { return null; }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            // Built from the count already in storage, so the declared sections match the
            // FormConfiguration0..count-1 names that load() reads.
            int count = this.storage.ReadInteger("FormConfigurationCount", 0);

            TKeyVal<bool>[] formConfigs = new TKeyVal<bool>[count];

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    formConfigs[i] = new TKeyVal<bool>("FormConfiguration" + i.ToString(), false);
                }

                return formConfigs;
            }

            // When the count is zero this returns null, not an empty array.
            return null;
        }
    }
    #endregion
}
