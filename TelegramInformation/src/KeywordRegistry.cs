using System.Collections.Generic;
using BosMon.Data.Keyword;

//
/// <summary>
/// Verzeichnis von Stichworten mit Kurz- und Langbezeichnung.
/// </summary>
internal class KeywordRegistry
{
    //--------------------------------------------------------------------------
    #region Private Memberdaten

    //! Stichwortpaare
    private List<StringPair> m_Keywords = new List<StringPair>();

    #endregion
    //--------------------------------------------------------------------------
    #region Konstruktion / Destruktion

    //
    /// <summary>
    /// Erzeuge einen Behälter zum Halten von Stichwortpaaren.
    /// </summary>
    public KeywordRegistry()
	{

	}

	#endregion
    //--------------------------------------------------------------------------
    #region Geschützte Methoden

    //
    /// <summary>
    /// Stichwortbehälter.
    /// </summary>
    protected List<StringPair> GetKeywords()
    {
        return this.m_Keywords;
    }

	#endregion
    //--------------------------------------------------------------------------
    #region Öffentliche Methoden

    //
    /// <summary>
    /// Anzahl der Stichwortpaare.
    /// </summary>
    public int GetKeywordCount()
	{
		return this.m_Keywords.Count;
	}

	//
	/// <summary>
	/// Stichwortbehälter leeren.
	/// </summary>
	public void ClearKeywords()
	{
		this.m_Keywords.Clear();
	}

	#endregion
	//--------------------------------------------------------------------------
	#region Implementierung

	//
	/// <summary>
	/// Versucht ein Stichwort auf die alternative Bezeichnung umzusetzen
	/// </summary>
	/// <param name="strKeyShort"></param>
	/// <param name="strKeyLong"></param>
	public IAlarmKeywords FindKeywords(
		string strKeyShort,
		string strKeyLong)
	{
		// Whitespace-only keys count as missing. If both are missing, the result is null.
		if (strKeyShort != null)
			strKeyShort = strKeyShort.Trim();
		if ((strKeyShort != null) && (strKeyShort.Length == 0))
			strKeyShort = null;
		if (strKeyLong != null)
			strKeyLong = strKeyLong.Trim();
		if ((strKeyLong != null) && (strKeyLong.Length == 0))
			strKeyLong = null;

		if ((strKeyShort == null) && (strKeyLong == null))
			return null;

		TelegramAlarmKeywords kwrdsTelAlarm = new TelegramAlarmKeywords();
		// When both keys are given they are returned as they are, without checking the registry.
		if ((strKeyShort != null) && (strKeyLong != null))
		{
			//	Beide Schlüsselinformationen sind vorhanden.
			kwrdsTelAlarm.KeyShort = strKeyShort;
			kwrdsTelAlarm.KeyLong = strKeyLong;
			return kwrdsTelAlarm;
		}
		else if (strKeyShort != null)
		{
			kwrdsTelAlarm.KeyShort = strKeyShort;
			foreach (StringPair kwrd in this.m_Keywords)
			{
			//	Suche den langen Schlüssel zur Kurzform des Schlüsselworts.
				if(kwrd.Key.Equals(strKeyShort, System.StringComparison.OrdinalIgnoreCase))
				{
					kwrdsTelAlarm.KeyLong = kwrd.Value;
					return kwrdsTelAlarm;
				}
			}
		}
		else
		{
			kwrdsTelAlarm.KeyLong = strKeyLong;
			foreach (StringPair kwrd in this.m_Keywords)
			{
				// Suche die Kurzform zur Langbezeichnung des Schlüsselworts.
				if (kwrd.Value.Equals(strKeyLong, System.StringComparison.OrdinalIgnoreCase))
				{
					kwrdsTelAlarm.KeyShort = kwrd.Key;
					return kwrdsTelAlarm;
				}
			}
		}

		// The search direction found no pair, so null is returned even though one key was given.
		return null;
	}

	//
	/// <summary>
	/// Füge ein neues Stichwortpaar hinzu.
	/// </summary>
	/// <param name="keyword"></param>
	protected void AddKeyword(StringPair keyword)
	{
		// Null pairs are never stored, so the loops in FindKeywords can read Key and Value of
		// every pair. Duplicate pairs are kept, and only the first one can match.
		if(null != keyword)
			GetKeywords().Add(keyword);
	}

	#endregion
}
