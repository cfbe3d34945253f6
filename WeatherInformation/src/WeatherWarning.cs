/*
 * Models one weather warning, filled either from a parsed XML feed node or, through the protected
 * constructor and setters, by a subclass. FillData walks the node's children once and sends each
 * known element to a setter. Along the way, the Parse helpers turn the time, severity and group
 * text into DateTime and enum values. Equality and hashing rest only on NodeHash, so two instances
 * match when their stored hash values are equal. GetGroup and GetSeverity turn the enums back into
 * text, GetCellName resolves CellId through the controller's location table, and GetSerializedData
 * writes a fixed subset of fields to a serialization writer.
 */
using BosMon.Data.Serialization;
using System;
using BosMon.Xml;
using WeatherInformation;

class WeatherWarning : IWeatherWarning, IBosMonSerializable
{
	/// <summary>
	/// Identity value for GetHashCode and IsSameAs, set from the source node in FillData or from
	/// the object's identity hash in the protected constructor.
	/// </summary>
	protected int NodeHash = 0;
	string m_strHeadline;
	string m_strDescription;
	string m_strAreaDescription;
	DateTime m_dtTimestamp;
	DateTime m_dtOnset;
	DateTime m_dtExpires;
	string m_strSender;
	string m_strEventName;
	string m_strCellId;
	string m_strStatusText;
	string m_strKind;
	string m_strInstruction;
	string m_strUrgency;
	WeatherWarningSeverity m_eSeverity;
	WeatherWarningGroup m_eGroup;

	/// <summary>
	/// Any field whose element is missing among the node's children keeps its default: null for
	/// strings, DateTime.MinValue for times, and the default enum value.
	/// </summary>
	public WeatherWarning(BosMon.Xml.FastXMLNode pData)
	{
		FillData(pData);
	}

	/// <summary>
	/// For warnings made in code (WeatherWarningRecord), not read from the feed: each is a warning of its own.
	/// </summary>
	protected WeatherWarning()
	{
		// RuntimeHelpers.GetHashCode ignores overrides and returns the object's identity hash, so
		// it does not call back into this class's GetHashCode, which would only return the
		// still-zero NodeHash.
		NodeHash = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
	}

	/// <summary>
	/// Each field has a public read accessor and a protected setter, so only FillData and
	/// subclasses can change a warning after construction.
	/// </summary>
	public string Headline { get { return m_strHeadline; } }
	protected void SetHeadline(string strHeadline) { m_strHeadline = strHeadline; }

	public string Description { get { return m_strDescription; } }
	protected void SetDescription(string strDescription) { m_strDescription = strDescription; }

	public string AreaDescription { get { return m_strAreaDescription; } }
	protected void SetAreaDescription(string strAreaDescription) { m_strAreaDescription = strAreaDescription; }

	public DateTime GetTimestamp() { return m_dtTimestamp; }
	protected void SetTimestamp(DateTime dtTimestamp) { m_dtTimestamp = dtTimestamp; }

	public DateTime UtcOnset { get { return m_dtOnset; } }
	protected void SetUtcOnset(DateTime dtOnset) { m_dtOnset = dtOnset; }

	public DateTime UtcExpires { get { return m_dtExpires; } }
	protected void SetUtcExpires(DateTime dtExpires) { m_dtExpires = dtExpires; }

	public string GetSender() { return m_strSender; }
	protected void SetSender(string strSender) { m_strSender = strSender; }

	public string GetEventName() { return m_strEventName; }
	protected void SetEventName(string strEventName) { m_strEventName = strEventName; }

	public string CellId { get { return m_strCellId; } }
	protected void SetCellId(string strCellId) { m_strCellId = strCellId; }

	public string GetStatusText() { return m_strStatusText; }
	protected void SetStatusText(string strStatusText) { m_strStatusText = strStatusText; }

	public string GetKind() { return m_strKind; }
	protected void SetKind(string strKind) { m_strKind = strKind; }

	public string GetInstruction() { return m_strInstruction; }
	protected void SetInstruction(string strInstruction) { m_strInstruction = strInstruction; }

	public string Urgency { get { return m_strUrgency; } }
	protected void SetUrgency(string strUrgency) { m_strUrgency = strUrgency; }

	public WeatherWarningSeverity Severity { get { return m_eSeverity; } }
	protected void SetSeverity(WeatherWarningSeverity eSeverity) { m_eSeverity = eSeverity; }

	public WeatherWarningGroup Group { get { return m_eGroup; } }
	protected void SetGroup(WeatherWarningGroup eGroup) { m_eGroup = eGroup; }

	public override int GetHashCode()
	{
		// NodeHash must stay fixed while the warning sits in a hash-based collection; nothing in
		// this class changes it after construction.
		return NodeHash;
	}

	public override bool Equals(Object other)
	{
		return IsSameAs(other as WeatherWarning);
	}

	/// <summary>
	/// Null, or a non-WeatherWarning passed through Equals' as-cast, gives false; otherwise only
	/// the stored hash values are compared, never the field contents.
	/// </summary>
	public bool IsSameAs(WeatherWarning other)
	{
		return other != null
			&& (other.GetHashCode() == GetHashCode())
			;
	}

	public bool IsActive()
	{
		DateTime dtNow = DateTime.UtcNow;
		// Onset is inclusive and expiry exclusive: with onset 10:00 and expiry 12:00 UTC, 11:59
		// counts as active and 12:00 does not. A missing expires element leaves DateTime.MinValue,
		// so such a warning is never active.
		return (dtNow >= UtcOnset) && (dtNow < UtcExpires);
	}

	public string GetCellName()
	{
		// Looks the cell up by CellId in the controller's shared location table; a null result
		// gives an empty name instead of null.
		CellInfo oCellInfo = WeatherMonitorController.GetInstance().GetLocationTable()[CellId];
		
		if (oCellInfo != null)
		{
			return oCellInfo.Name;
		}

		return string.Empty;
	}

	protected DateTime ParseUtcTime(string strDateTime, bool bIsQuickFix)
	{
		// DateTime.Parse throws on null or unparseable text, and nothing here catches it, so it
		// surfaces from FillData and the constructor.
		DateTime dtDateTime = System.DateTime.Parse(strDateTime);
		// Values of local or unspecified kind are treated as local time and shifted to UTC; values
		// already of UTC kind are left unchanged.
		DateTime dtUtcDateTime = dtDateTime.ToUniversalTime();

		if (bIsQuickFix)
		{
			return dtUtcDateTime.ToUniversalTime();
		}

		return dtUtcDateTime;
	}

	protected WeatherWarningGroup ParseGroup(string strEvent)
	{
		if (strEvent != null)
		{
			// The switch on length, then on one character, narrows the choice to a single
			// candidate, so only one string is compared in full; null, an unlisted length or a
			// failed compare all give None.
			switch (strEvent.Length)
			{
				case 4:
					{
						switch (strEvent[3])
						{
							case 'D': if (strEvent == StringTable.GetString(549078077)) { return WeatherWarningGroup.Wind; } break;
							case 'L': if (strEvent == StringTable.GetString(549078023)) { return WeatherWarningGroup.Hail; } break;
							case 'N': if (strEvent == StringTable.GetString(549078024)) { return WeatherWarningGroup.Rain; } break;
							case 'T': if (strEvent == StringTable.GetString(549078121)) { return WeatherWarningGroup.Heat; } break;
							case 'W': if (strEvent == StringTable.GetString(549078034)) { return WeatherWarningGroup.Thaw; } break;
						}
					}
					break;

				case 5:
					{
						switch (strEvent[0])
						{
							case 'F': if (strEvent == StringTable.GetString(549078191)) { return WeatherWarningGroup.Frost; } break;
							case 'G': if (strEvent == StringTable.GetString(549078203)) { return WeatherWarningGroup.Glaze; } break;
						}
					}
					break;

				case 12:
					if (strEvent == StringTable.GetString(549078062)) { return WeatherWarningGroup.Thunderstorm; }
					break;

				case 7:
					if (strEvent == StringTable.GetString(549078116)) { return WeatherWarningGroup.Tornado; }
					break;

				case 8:
					if (strEvent == StringTable.GetString(549078134)) { return WeatherWarningGroup.Snowfall; }
					break;

				case 9:
					if (strEvent == StringTable.GetString(549078081)) { return WeatherWarningGroup.Snowdrift; }
					break;

				case 3:
					if (strEvent == StringTable.GetString(549078097)) { return WeatherWarningGroup.Fog; }
					break;
			}
		}

		return WeatherWarningGroup.None;
	}

	protected WeatherWarningSeverity ParseSeverity(string strSeverity)
	{
		// These are exact, case-sensitive comparisons against four table strings; any other value,
		// including null, gives None.
		if (strSeverity == StringTable.GetString(549078199)) return WeatherWarningSeverity.Minor;
		if (strSeverity == StringTable.GetString(549078147)) return WeatherWarningSeverity.Moderate;
		if (strSeverity == StringTable.GetString(549078162)) return WeatherWarningSeverity.Severe;
		if (strSeverity == StringTable.GetString(549078255)) return WeatherWarningSeverity.Extreme;
		return WeatherWarningSeverity.None;
	}

	private string AppendGroup(string strBase, string strAppend)
	{
		// The separator goes only between entries: from an empty base, appending A gives A, and
		// appending B after that gives A, separator, B.
		if (strBase.Length > 0)
		{
			return strBase + StringTable.GetString(549078265) + strAppend;
		}
		else
		{
			return strAppend;
		}
	}

	public string GetGroup()
	{
		string strWeatherInformation = string.Empty;
		// Group is tested as a set of flags, so a warning holding several groups lists each of
		// them in this fixed order, not the order the feed gave. No flag set gives an empty
		// string.
		if ((Group & WeatherWarningGroup.Thunderstorm) == WeatherWarningGroup.Thunderstorm) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078262));
		if ((Group & WeatherWarningGroup.Wind) == WeatherWarningGroup.Wind) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078209));
		if ((Group & WeatherWarningGroup.Tornado) == WeatherWarningGroup.Tornado) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078236));
		if ((Group & WeatherWarningGroup.Rain) == WeatherWarningGroup.Rain) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078318));
		if ((Group & WeatherWarningGroup.Hail) == WeatherWarningGroup.Hail) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078330));
		if ((Group & WeatherWarningGroup.Snowfall) == WeatherWarningGroup.Snowfall) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078326));
		if ((Group & WeatherWarningGroup.Snowdrift) == WeatherWarningGroup.Snowdrift) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078279));
		if ((Group & WeatherWarningGroup.Fog) == WeatherWarningGroup.Fog) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078383));
		if ((Group & WeatherWarningGroup.Frost) == WeatherWarningGroup.Frost) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078395));
		if ((Group & WeatherWarningGroup.Glaze) == WeatherWarningGroup.Glaze) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078391));
		if ((Group & WeatherWarningGroup.Thaw) == WeatherWarningGroup.Thaw) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078336));
		if ((Group & WeatherWarningGroup.Heat) == WeatherWarningGroup.Heat) strWeatherInformation = AppendGroup(strWeatherInformation, StringTable.GetString(549078352));

		return strWeatherInformation;
	}
	
	public string GetSeverity()
	{
		// None, or any value not listed, falls through to an empty string.
		switch (Severity)
		{
			case WeatherWarningSeverity.Minor: return StringTable.GetString(549078444);
			case WeatherWarningSeverity.Moderate: return StringTable.GetString(549078448);
			case WeatherWarningSeverity.Severe: return StringTable.GetString(549078429);
			case WeatherWarningSeverity.Extreme: return StringTable.GetString(549078503);
		}
		return string.Empty;
	}

	private void FillData(BosMon.Xml.FastXMLNode pData)
	{
		// The source node's hash becomes this warning's identity for Equals and GetHashCode.
		NodeHash = pData.GetHashCode();
		if (pData != null)
		{
			string strName = null;
			BosMon.Xml.FastXMLNode pSubData = null;
			// Children are read in document order, and a later duplicate of an element overwrites
			// the earlier value.
			foreach (BosMon.Xml.FastXMLNode pSub in pData.SubNodes)
			{
				pSubData = pSub;
				strName = pSubData.Name;
				// Unnamed children are skipped, and names whose length or first letter is not
				// listed below are ignored.
				if (strName == null) continue;

				int nLen = strName.Length;
				switch (nLen)
				{
					case 8:
						{
							switch (strName[0])
							{
								case 'h': if (strName == StringTable.GetString(549078465)) { SetHeadline(pSubData.Value); } break;
								case 'a': if (strName == StringTable.GetString(549078480)) { SetAreaDescription(pSubData.Value); } break;
								case 's': if (strName == StringTable.GetString(549078563)) { SetSeverity(ParseSeverity(pSubData.Value)); } break;
								case 'c': if (strName == StringTable.GetString(549078578)) { SetStatusText(pSubData.Value); } break;
							}
						}
						break;

					case 5:
						{
							switch (strName[0])
							{
								case 'o': if (strName == StringTable.GetString(549078627)) { SetUtcOnset(ParseUtcTime(pSubData.Value, true)); } break;
								case 'i': if (strName == StringTable.GetString(549078655)) { SetEventName(pSubData.Value); } break;
								case 'e': if (strName == StringTable.GetString(549078603)) { SetKind(pSubData.Value); } break;
								// This starts from the current Group, so each group element adds
								// its flag instead of replacing earlier ones; an unrecognised
								// event adds None.
								case 'g': if (strName == StringTable.GetString(549078599)) { SetGroup(Group | ParseGroup(pSubData.Value)); } break;
							}
						}
						break;

					case 7:
						{
							switch (strName[0])
							{
								case 'e': if (strName == StringTable.GetString(549078611)) { SetUtcExpires(ParseUtcTime(pSubData.Value, true)); } break;
								case 'u': if (strName == StringTable.GetString(549078701)) { SetUrgency(pSubData.Value); } break;
							}
						}
						break;

					case 11: if (strName == StringTable.GetString(549078541)) { SetDescription(pSubData.Value); } break;
					case 9: if (strName == StringTable.GetString(549078547)) { SetTimestamp(ParseUtcTime(pSubData.Value, true)); } break;
					case 2: if (strName == StringTable.GetString(549078719)) { SetSender(pSubData.Value); } break;
					case 6: if (strName == StringTable.GetString(549078708)) { SetCellId(pSubData.Value); } break;
					case 12: if (strName == StringTable.GetString(549078657)) { SetInstruction(pSubData.Value); } break;
				}
			}
		}
	}

	public override string ToString()
	{
		// Returns Description unchanged, so a warning whose node had no description element yields
		// null.
		return Description;
	}

	/// <summary>
	/// Property form of GetTimestamp, read by GetSerializedData.
	/// </summary>
	public DateTime UtcTimestamp
	{
		get
		{
			return GetTimestamp();
		}
	}

	public void GetSerializedData(IBosMonSerializationWriter pWriter, IBosMonSerializationAdditionalInfo pAdditionalInfo)
	{
		// Writes ten named values between Begin and End. The three times become Unix milliseconds,
		// severity and group become their lower-cased enum names, and a null urgency stays null
		// rather than failing on ToLower. Several keys reuse the table strings that FillData
		// matches elements against.
		pWriter.Begin();
		pWriter.Write(StringTable.GetString(549078676), Headline);
		pWriter.Write(StringTable.GetString(549078541), Description);
		pWriter.Write(StringTable.GetString(549078752), BosMon.Utils.Misc.ConvertToUnixTimestampMilli(UtcTimestamp, true));
		pWriter.Write(StringTable.GetString(549078563), Severity.ToString().ToLower());
		pWriter.Write(StringTable.GetString(549078599), Group.ToString().ToLower());
		pWriter.Write(StringTable.GetString(549078701), Urgency == null ? null : Urgency.ToLower());
		pWriter.Write(StringTable.GetString(549078768), BosMon.Utils.Misc.ConvertToUnixTimestampMilli(UtcOnset, true));
		pWriter.Write(StringTable.GetString(549078732), BosMon.Utils.Misc.ConvertToUnixTimestampMilli(UtcExpires, true));
		pWriter.Write(StringTable.GetString(549078746), AreaDescription);
		pWriter.Write(StringTable.GetString(549078708), CellId);
		pWriter.End();
	}

	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo pAdditionalInfo)
	{
		// Returns one fixed table string as the serialized object name, whatever additional info
		// is passed.
		return StringTable.GetString(549078741);
	}
}
