/*
 * Holds the plugin's settings in fields and mirrors them into an IBosMonConfigurationStorage. The
 * constructor hands this object to the storage as its template, whose properties declare keys,
 * defaults and section flags, and then Load fills the fields: profile id, display line settings,
 * filter flag and a list of ids. Each setter updates its field and writes to storage at once. Two
 * families of numbered subsections are kept, each with its own count key. Line sections are found
 * or appended by a stored index through FindOrAddSection. Display line sections are deleted and
 * rewritten as a whole by SaveLines.
 */
using System.Collections.Generic;
using BosMon.Prefs;

//
/// <summary>
/// Konfigurationsprofil für die TelegramInformation.
/// </summary>
sealed class PrefsConfiguration : IBosMonConfigurationTemplate
{
	//--------------------------------------------------------------------------
	#region Private Memberdaten

	//! Konfigurations-Speicher
	private IBosMonConfigurationStorage m_Storage = null;

	//! Ausgewählter Eintrag
	private int	m_nDisplayProfileId = 0;
	//! Zeilen
	private ConfigurationSetting[] m_Lines = null;

	//! Filter aktiviert
	private bool m_bFilterEnabled = false;
	//! Gefilterte IDs
	private int[] m_dwIdSite = null;

	#endregion
	
    //--------------------------------------------------------------------------
    #region Konstruktion / Destruktion

    /// <summary>
    /// Erzeuge eine neue Instanz der Klasse.
    /// </summary>
    /// <param name="storage"></param>
    public PrefsConfiguration(IBosMonConfigurationStorage storage)
    {
        m_Storage = storage;
        // m_Storage must be set before ApplyTemplate, because the template's Sections getter reads
        // counts from it. Load runs after the template is applied.
        m_Storage.ApplyTemplate(this);

        Load();
    }

	#endregion
	//--------------------------------------------------------------------------
	#region Öffentliche Methoden

	//
	/// <summary>
	/// Ausgewählter Eintrag.
	/// </summary>
	public int GetSelectedIndex()
	{
		return this.m_nDisplayProfileId;
	}

	//
	/// <summary>
	/// Setze den ausgewählten Eintrag.
	/// </summary>
	public void SetSelectedIndex(int value)
	{ 
		this.m_nDisplayProfileId = value;
		// The field and the stored value change together. SetSections, SetEnabled and SetPinnedIds
		// follow the same pattern.
		m_Storage.Write(PrefsConfiguration.DISPLAY_PROFILE_ID, value);
	}

	//
	/// <summary>
	/// Zeilen.
	/// </summary>
	public ConfigurationSetting[] GetSections()
	{
		return this.m_Lines;
	}

	//
	/// <summary>
	/// Setze die Zeilen.
	/// </summary>
	public void SetSections(ConfigurationSetting[] value)
	{ 
		this.m_Lines = value;
		// SaveLines replaces all stored display line sections and binds each setting to its new
		// subsection. Passing null removes them all and stores a count of 0.
		SaveLines(value);
	}

	//
	/// <summary>
	/// Filter aktiviert.
	/// </summary>
	public bool IsEnabled()
	{
		return this.m_bFilterEnabled;
	}

	//
	/// <summary>
	/// Filter aktivieren.
	/// </summary>
	public void SetEnabled(bool value)
	{ 
		this.m_bFilterEnabled = value;
		m_Storage.Write(PrefsConfiguration.FILTER_ENABLED, value);
	}

	//
	/// <summary>
	/// Filter: IDs.
	/// </summary>
	public int[] GetPinnedIds()
	{
		return this.m_dwIdSite;
	}

	//
	/// <summary>
	/// Filter: IDs setzen.
	/// </summary>
	public void SetPinnedIds(int[] value)
	{ 
		this.m_dwIdSite = value;
		// The ids are stored as one string built by BuildIdList; Load reads them back through
		// ParseIdList.
		m_Storage.Write(PrefsConfiguration.FILTER_SITES, BuildIdList(value));
	}

    public IBosMonConfigurationStorage FindOrAddSection(int lineIndex)
    {
        // The scan checks sections named LINE_SECTION plus 0 up to count minus 1, skipping
        // suffixes that do not exist. It returns the first section whose LINEIDX, read with -1 as
        // default, equals lineIndex.
        int lineCount = m_Storage.ReadInteger(LINES_COUNT);
        for (int i = 0; i < lineCount; i++)
        {
            if (m_Storage.SectionExists(LINE_SECTION + i.ToString()))
            {
                IBosMonConfigurationStorage current = m_Storage.GetSection(LINE_SECTION + i.ToString());
                if (current.ReadInteger(LINEIDX, -1) == lineIndex)
                    return current;
            }
        }

        // With no match, a new section is appended using the current count as its suffix. Example:
        // if the count is 2 and lineIndex 5 is not found, a section with suffix 2 gets LINEIDX 5
        // and the count becomes 3, so later scans include it.
        IBosMonConfigurationStorage add = m_Storage.AddSection(LINE_SECTION + lineCount.ToString());
        add.Write(LINEIDX, lineIndex);
        lineCount++;
        m_Storage.Write(LINES_COUNT, lineCount);

        return add;
    }

	#endregion
	//--------------------------------------------------------------------------
	#region Interne Methoden

	//
	/// <summary>
	/// Speichere die Zeilen.
	/// </summary>
	private void SaveLines(ConfigurationSetting[] lines)
	{
		// Anzahl der bisher gespeicherten Zeilen
		int nCount = m_Storage.ReadInteger(PrefsConfiguration.DISPLAY_LINES);
		// nCount becomes the larger of the stored count and the new length, so every old section
		// is removed. Example: 5 stored and 3 new means suffixes 0 to 4 are removed, 0 to 2 are
		// re-added, and 3 is written as the count.
		if (lines != null)
		{
			// Überschreibe die eh schon gesicherten Zeilen
			if (nCount < lines.Length)
				nCount = lines.Length;
		}

		// Alle Zeilenabschnitte löschen
		for (int i=0; i<nCount; i++)
		{
			if (m_Storage.SectionExists(PrefsConfiguration.DISPLAY_LINE + i.ToString()))
				m_Storage.RemoveSection(PrefsConfiguration.DISPLAY_LINE + i.ToString());
		}

		// Vorhandene Zeilen schreiben
		nCount = (lines != null) ? lines.Length : 0;
		for (int i=0; i<nCount; i++)
		{
			IBosMonConfigurationStorage Storage = 
				m_Storage.AddSection(PrefsConfiguration.DISPLAY_LINE + i.ToString());

			// Each setting is bound to its fresh, empty subsection through its Storage property. A
			// null element in lines throws here, after the old sections have already been removed.
			lines[i].Storage = Storage;
		}

		// Anzahl der gespeicherten Zeilen
		m_Storage.Write(PrefsConfiguration.DISPLAY_LINES, nCount);
	}

	//
	/// <summary>
	/// Lade die Zeilen.
	/// </summary>
	private ConfigurationSetting[] LoadLines()
	{
		int nCount = m_Storage.ReadInteger(PrefsConfiguration.DISPLAY_LINES);
		// A negative stored count makes this List constructor throw.
		List<ConfigurationSetting> Lines = new List<ConfigurationSetting>(nCount);

		// Sections that are missing, or whose ConfigurationSetting constructor throws, are
		// skipped. The result can therefore be shorter than the stored count, and array positions
		// need not match suffixes. Example: with a count of 3 and section 1 failing, the result
		// holds sections 0 and 2 at positions 0 and 1.
		for (int i=0; i<nCount; i++)
		{
			if (m_Storage.SectionExists(PrefsConfiguration.DISPLAY_LINE + i.ToString()))
			{
				IBosMonConfigurationStorage Storage =
					m_Storage.GetSection(PrefsConfiguration.DISPLAY_LINE + i.ToString());

				try
				{
					ConfigurationSetting Line = new ConfigurationSetting(Storage);
                    Lines.Add(Line);
                }
				catch (System.Exception e)
				{
                    // The failure is logged with the exception message and not rethrown, so one
                    // bad section does not stop the rest from loading.
                    BosMon.Log.BosMonLog.WriteLine(
                        BosMon.Log.LogSeverity.ERROR, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907461357),
                        StringLookup.GetString(-1907461370) + e.Message);
                    continue;
                }
			}
		}

        return Lines.ToArray();
	}

	//
	/// <summary>
	/// Erzeuge eine Zeichenkette von Integerwerten mit Trennzeichen.
	/// </summary>
	private string BuildIdList(int[] idLine)
	{
		string strIdLine = string.Empty;

		if (idLine != null)
		{
			foreach (int dwId in idLine)
			{
				// The looked-up separator goes only between numbers. Null or empty input yields an
				// empty string. Example: {4, 9} yields "4", then the separator, then "9".
				if (strIdLine.Length > 0)
					strIdLine += StringLookup.GetString(-1907462115) + dwId.ToString();
				else
					strIdLine = dwId.ToString();
			}
		}

		return strIdLine;
	}

	//
	/// <summary>
	/// Konvertiere die kommaseparierten Zahlen in ein Integerfeld.
	/// </summary>
	private int[] ParseIdList(string strIdLine)
	{
			// The string is split on commas, and empty parts and any part int.TryParse rejects are
			// dropped. Example: "1,,x, 2" yields {1, 2}, because TryParse accepts surrounding
			// spaces. A null argument throws at Split.
			List<int> lstIds = null;
            // Zerlege die kommaseparierten IDs
            string[] arr = strIdLine.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

			// Erzeuge eine typisierte Liste für die Ganzzahlen
			List<int> lst = new List<int>(arr.Length);
			lstIds = lst;

			// Versuche alle Eingaben in Ganzzahlen zu konvertieren.
			foreach (string str in arr)
			{
				int dwId = 0;
				if (int.TryParse(str, out dwId))
					lstIds.Add(dwId);
			}

		// Ganzzahlen in einer Feldvariablen speichern
		return lstIds.ToArray();
	}

	#endregion
    //--------------------------------------------------------------------------
    #region Interne Vereinbarungen

    //! Ausgewählter Eintrag
    private static string DISPLAY_PROFILE_ID { get { return StringLookup.GetString(-1907461226); } }
    //! Filter aktiviert
    private static string FILTER_ENABLED { get { return StringLookup.GetString(-1907461233); } }
    //! Gefilterte IDs
    private static string FILTER_SITES { get { return StringLookup.GetString(-1907461211); } }
    //! Anzahl der Abschnitte
    private static string LINES_COUNT { get { return StringLookup.GetString(-1907461162); } }
    //! Präfix der Abschnitte
    private static string LINE_SECTION { get { return StringLookup.GetString(-1907461180); } }
    //! Index eines Abschnitts
    private static string LINEIDX { get { return StringLookup.GetString(-1907471979); } }
    //! Anzahl der Zeilen
    private static string DISPLAY_LINES { get { return StringLookup.GetString(-1907461131); } }
    //! Präfix der Zeilenabschnitte
    private static string DISPLAY_LINE { get { return StringLookup.GetString(-1907461146); } }
    
    //
    public void Load()
    {
		// All four fields are overwritten from storage and nothing is written back, so calling
		// Load again discards unsaved field values.
		m_nDisplayProfileId = m_Storage.ReadInteger(DISPLAY_PROFILE_ID);
		m_Lines = LoadLines();

		m_bFilterEnabled = m_Storage.ReadBoolean(FILTER_ENABLED);

		string strIds = m_Storage.ReadString(FILTER_SITES);
		m_dwIdSite = ParseIdList(strIds);
	}

	#endregion
	//--------------------------------------------------------------------------
	#region IBosMonConfigurationTemplate Members
	//

	/// <summary>
	/// Konfigurationsvariablen.
	/// </summary>
	public TKeyVal<bool>[] BoolVariables
	{
		// Each read builds a new array; the other variable getters do the same.
		get 
		{
			TKeyVal<bool>[] Vars = 
			{
				new TKeyVal<bool>(PrefsConfiguration.FILTER_ENABLED, false)
			};

			return Vars; 
		}
	}

	//
	/// <summary>
	/// Ganzzahlige Konfigurationsvariablen.
	/// </summary>
	public TKeyVal<int>[] IntVariables
	{
		get 
		{ 
			// The profile id default comes from a call made each time this getter runs, not from a
			// fixed number.
			TKeyVal<int>[] Vars =
			{
				new TKeyVal<int>(LINES_COUNT, 0),
				new TKeyVal<int>(PrefsConfiguration.DISPLAY_PROFILE_ID, GeocodingSearchProvider.ComputeProviderId()),
				new TKeyVal<int>(PrefsConfiguration.DISPLAY_LINES, 0)
			};

			return Vars; 
		}
	}

	/// <summary>
	/// 64-Bit ganzzahlige Konfigurationsvariablen.
	/// </summary>
	public TKeyVal<long>[] LongVariables
	{
		// No 64-bit variables are declared; null is returned, not an empty array.
		get { return null; }
	}

	/// <summary>
	/// Zeichenkettenvariablen.
	/// </summary>
	public TKeyVal<string>[] StringVariables
	{
		get 
		{ 
			TKeyVal<string>[] Vars =
			{
				new TKeyVal<string>(PrefsConfiguration.FILTER_SITES, string.Empty)
			};

			return Vars; 
		}
	}
	
	/// <summary>
	/// Konfigurationsbereiche.
	/// </summary>
	public TKeyVal<bool>[] Sections
	{
		get 
		{
			// The list is built from the counts currently in storage, so it grows as
			// FindOrAddSection and SaveLines add sections. Line sections get the flag false and
			// display line sections true. Example: counts of 2 and 3 give five entries, the first
			// two false.
			int nLines = this.m_Storage.ReadInteger(LINES_COUNT, 0);
			int nTelegrams = this.m_Storage.ReadInteger(PrefsConfiguration.DISPLAY_LINES, 0);
			List<TKeyVal<bool>> Sections = new List<TKeyVal<bool>>(nLines + nTelegrams);

			for (int i=0; i<nLines; i++)
				Sections.Add(new TKeyVal<bool>(LINE_SECTION + i.ToString(), false));
			for (int i=0; i<nTelegrams; i++)
				Sections.Add(new TKeyVal<bool>(PrefsConfiguration.DISPLAY_LINE + i.ToString(), true));

			return Sections.ToArray();
		}
	}

	#endregion
}
