/*
 * Keeps four lists of sub-configurations, each persisted as numbered storage sections (prefix + 0,
 * prefix + 1, …) plus an integer key holding their count. Each Load method reads the count and
 * wraps every section that exists. A section that fails to load is logged and RemoveSection is
 * called on its storage. If fewer sections loaded than the count claims, the survivors are
 * renumbered to close the gaps and the count is rewritten. Add methods append a section at the
 * next number and store the new count. Remove methods delete the section, renumber and store the
 * count. ReadConfiguration runs the four loads after the base read, and Sections reports every
 * expected section name so the base can merge them.
 */
using System;
using System.Collections.Generic;
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;

internal sealed class CollectionConfiguration : BosMonConfiguration
{
	/// <summary>
	/// List position i matches section number prefix + i once the sections have been renumbered
	/// without gaps.
	/// </summary>
	private List<AppPreferences> _columns = new List<AppPreferences>();
	private List<BrowserConfiguration> _views = new List<BrowserConfiguration>();
	private List<MapConfiguration> _logDisplays = new List<MapConfiguration>();
	private List<MdiFormSettings> _summaries = new List<MdiFormSettings>();

	public CollectionConfiguration(IBosMonConfigurationStorage storage)
        : base(storage)
	{
	}

    public AppPreferences[] GetSections()
    {
        return _columns.ToArray();
    }

    public void LoadSections()
    {
        // Numbers from 0 to count - 1 are probed; missing sections are skipped without logging.
        int count = Storage.ReadInteger(StringResources.GetString(835312163));
        for (int i = 0; i < count; i++)
        {
            IBosMonConfigurationStorage columnStorage;
            if (Storage.TryGetSection(StringResources.GetString(835312129) + i, out columnStorage))
            {
                try
                {
                    AppPreferences newColumn = new AppPreferences(columnStorage);
                    _columns.Add(newColumn);
                }
                catch (Exception e)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, StringResources.GetString(835306736), StringResources.GetString(835312239), StringResources.GetString(835312247) + e.Message);
                    columnStorage.RemoveSection(columnStorage);
                }
            }
        }
        // Example: count 3 with section 1 missing loads 2 objects; the rewrite renames section 2
        // to 1 and stores count 2.
        if (_columns.Count != count)
            RewriteColumns();
    }

    public AppPreferences AddSection()
    {
        // The list length is the next free number because numbering is kept contiguous.
        string key = StringResources.GetString(835312129) + _columns.Count;

        string sectionkey = key;
        // A leftover section with the same name is deleted first, so the new column starts from an
        // empty section.
        if (Storage.SectionExists(sectionkey))
            Storage.RemoveSection(sectionkey);

        var column = new AppPreferences(Storage.AddSection(sectionkey));

        _columns.Add(column);
        Storage.Write(StringResources.GetString(835312163), _columns.Count);
        return column;
    }


    /// <summary>
    /// Removing leaves a gap in the numbering, so the rest are renamed to close it (scanning the
    /// old count) and the new count is written.
    /// </summary>
    public void RemoveSection(AppPreferences column)
    {
        if ((object)column == null)
            throw new ArgumentNullException();
        Storage.RemoveSection(column.Storage.Name);
        _columns.Remove(column);
        // RewriteColumns still sees the old stored count, so it scans past the gap; with sections
        // 0, 1, 2 and 1 removed, it renames 2 to 1 and stores 2.
        RewriteColumns();
        Storage.Write(StringResources.GetString(835312163), _columns.Count);
    }

    private void RewriteColumns()
    {
        // The second argument of RenameSections has no effect on the result; the stored count
        // bounds the scan.
        int index = RenameSections(Storage, 0, Storage.ReadInteger(StringResources.GetString(835312163)), StringResources.GetString(835312129));
        Storage.Write(StringResources.GetString(835312163), index);
    }

    public BrowserConfiguration AddEntry()
    {
        // Numbered after the current list length, and the count is written at once so the stored
        // count matches the list.
        string sectionkey = StringResources.GetString(835312193) + _views.Count;

        var view = new BrowserConfiguration(Storage.AddSection(sectionkey));

        _views.Add(view);
        Storage.Write(StringResources.GetString(835312298), _views.Count);
        return view;
    }

    public void LoadEntries()
    {
        // Same load, log and renumber pattern as LoadSections, using the view prefix and count
        // key.
        int count = Storage.ReadInteger(StringResources.GetString(835312298));
        for (int i = 0; i < count; i++)
            if (Storage.TryGetSection(StringResources.GetString(835312193) + i, out var viewStorage))
            {
                try
                {
                    BrowserConfiguration newView = new BrowserConfiguration(viewStorage);
                    _views.Add(newView);
                }
                catch (Exception e)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, StringResources.GetString(835308974), StringResources.GetString(835312239), StringResources.GetString(835312247) + e.Message);
                    viewStorage.RemoveSection(viewStorage);
                }
            }

        if (_views.Count != count)
            RewriteViews();
    }

    private void RewriteViews()
    {
        int index = RenameSections(Storage, 0, Storage.ReadInteger(StringResources.GetString(835312298)), StringResources.GetString(835312193));
        Storage.Write(StringResources.GetString(835312298), index);
    }

    public void RemoveEntry(BrowserConfiguration view)
    {
        if ((object)view == null)
            throw new ArgumentNullException();
        Storage.RemoveSection(view.Storage.Name);
        _views.Remove(view);
        RewriteViews();
        Storage.Write(StringResources.GetString(835312298), _views.Count);
    }

    public BrowserConfiguration[] GetEntries()
    {
        return  _views.ToArray();
    }

    public MapConfiguration AddLink()
    {
        // New link sections follow the same numbering as views, with their own prefix and count
        // key.
        string sectionkey = StringResources.GetString(835312307) + _logDisplays.Count;

        var logDisplay = new MapConfiguration(Storage.AddSection(sectionkey));

        _logDisplays.Add(logDisplay);
        Storage.Write(StringResources.GetString(835312258), _logDisplays.Count);
        return logDisplay;
    }

    public void LoadLinks()
    {
        // Same load pattern as the other lists, applied to the link sections.
        int count = Storage.ReadInteger(StringResources.GetString(835312258));
        for (int i = 0; i < count; i++)
        {
            if (Storage.TryGetSection(StringResources.GetString(835312307) + i, out var logDisplayStorage))
            {
                try
                {
                    MapConfiguration newLogDisplay = new MapConfiguration(logDisplayStorage);
                    _logDisplays.Add(newLogDisplay);
                }
                catch (Exception e)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, StringResources.GetString(835308974), StringResources.GetString(835312239), StringResources.GetString(835312247) + e.Message);
                    logDisplayStorage.RemoveSection(logDisplayStorage);
                }
            }
        }
        if (_logDisplays.Count != count)
            RewriteLogDisplays();
    }

    public void RemoveLink(MapConfiguration logDisplay)
    {
        if ((object)logDisplay == null)
            throw new ArgumentNullException();
        Storage.RemoveSection(logDisplay.Storage.Name);
        _logDisplays.Remove(logDisplay);
        RewriteLogDisplays();
        Storage.Write(StringResources.GetString(835312258), _logDisplays.Count);
    }

    public MapConfiguration[] GetLinks()
    {
        return _logDisplays.ToArray();
    }

    private void RewriteLogDisplays()
    {
        int index = RenameSections(Storage, 0, Storage.ReadInteger(StringResources.GetString(835312258)), StringResources.GetString(835312307));
        Storage.Write(StringResources.GetString(835312258), index);
    }

    public MdiFormSettings[] GetSchedules()
    {
        return _summaries.ToArray();
    }

    public MdiFormSettings AddSchedule()
    {
        int index = _summaries.Count;

        string sectionkey = StringResources.GetString(835312376) + index;
        // As in AddSection, any stale section at the target name is cleared before the new one is
        // added.
        if (Storage.SectionExists(sectionkey))
            Storage.RemoveSection(sectionkey);

        var n = new MdiFormSettings(Storage.AddSection(sectionkey));
        // A newly added schedule gets a default window title from the string resources.
        n.WindowTitle = StringResources.GetString(835311734);

        _summaries.Add(n);
        Storage.Write(StringResources.GetString(835312273), _summaries.Count);
        return n;
    }


    public void LoadSchedules()
    {
        // Same load pattern as the other lists, applied to the schedule sections.
        int num = Storage.ReadInteger(StringResources.GetString(835312273));
        for (int i = 0; i < num; i++)
        {
            if (Storage.TryGetSection(StringResources.GetString(835312376) + i, out var argumentStorage))
            {
                try
                {
                    MdiFormSettings newConfiguration = new MdiFormSettings(argumentStorage);
                    _summaries.Add(newConfiguration);
                }
                catch (Exception e)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, StringResources.GetString(835308974), StringResources.GetString(835312239), StringResources.GetString(835312247) + e.Message);
                    argumentStorage.RemoveSection(argumentStorage);
                }
            }
        }
        if (_summaries.Count != num)
            RewriteSummary();
    }

    public void RemoveSchedule(MdiFormSettings configuration)
    {
        if ((object)configuration == null)
            throw new ArgumentNullException();

        Storage.RemoveSection(configuration.Storage.Name);
        _summaries.Remove(configuration);

        RewriteSummary();
        Storage.Write(StringResources.GetString(835312273), _summaries.Count);
    }

    private void RewriteSummary()
    {
        int index = RenameSections(Storage, 0, Storage.ReadInteger(StringResources.GetString(835312273)), StringResources.GetString(835312376));
        Storage.Write(StringResources.GetString(835312273), index);
    }

    /// <summary>
    /// Scans numbers 0 to count - 1 and moves each existing section down to the next contiguous
    /// number, returning how many were found. Example: sections x0, x2 and x3 with count 4 leave x0
    /// in place, rename x2 to x1 and x3 to x2, and return 3. A rename never collides, because every
    /// earlier section has already moved to a number below the current index.
    /// </summary>
    private static int RenameSections(IBosMonConfigurationStorage storage, int reserved, int count, string prefix)
    {
        int index = 0;
        for (int i = 0; i < count; i++)
        {
            IBosMonConfigurationStorage sectionStorage;
            if (storage.TryGetSection(prefix + i, out sectionStorage))
            {
                if (i != index)
                    sectionStorage.Name = prefix + index;
                index++;
            }
        }
        return index;
    }

	public override void ReadConfiguration()
	{
		// The base settings are read before the four lists.
		base.ReadConfiguration();
		LoadSections();
		LoadEntries();
		LoadSchedules();
		LoadLinks();
	}

    /// <summary>
    /// Declares the four count keys with a default of 0, so a fresh storage loads empty lists.
    /// </summary>
    public override TKeyVal<int>[] IntVariables
    {
        get{
            return  new TKeyVal<int>[] { 
                new TKeyVal<int>(StringResources.GetString(835312273), 0),
                new TKeyVal<int>(StringResources.GetString(835312163), 0),
                new TKeyVal<int>(StringResources.GetString(835312298), 0),
                new TKeyVal<int>(StringResources.GetString(835312258), 0)
                };
        }
    }

	public override TKeyVal<bool>[] Sections
	{
		get{
            // Counts are read from storage rather than from the in-memory lists, so the names
            // reflect what is persisted.
            int viewcount = Storage.ReadInteger(StringResources.GetString(835312298), 0);
            int summarycount = Storage.ReadInteger(StringResources.GetString(835312273), 0);
			int columncount  = Storage.ReadInteger(StringResources.GetString(835312163), 0);
            int linkcount = Storage.ReadInteger(StringResources.GetString(835312258), 0);

			List<TKeyVal<bool>> items = new List<TKeyVal<bool>>(viewcount + summarycount + columncount + linkcount);
			for (int i = 0; i < summarycount; i++)
				items.Add(new TKeyVal<bool>(StringResources.GetString(835312376) + i, true));
			for (int i = 0; i < columncount; i++)
				items.Add(new TKeyVal<bool>(StringResources.GetString(835312129) + i, true));
			for (int i = 0; i < viewcount; i++)
				items.Add(new TKeyVal<bool>(StringResources.GetString(835312193) + i, true));
			for (int i = 0; i < linkcount; i++)
				items.Add(new TKeyVal<bool>(StringResources.GetString(835312307) + i, true));
			// The generated names for schedules, columns, views and links are combined with the
			// base class's own sections.
			return Merge(items.ToArray(), base.Sections);
		}
	}
}
