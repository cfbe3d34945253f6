/*
 * Holds page-layout preferences for a window: header, footer and title texts, top and bottom
 * margins, a ThemeMode alignment and fore and back colors, on top of whatever its base
 * configuration keeps. Each setter updates its field and hands the value to WriteIfNotNull under
 * the same resource key that ReadConfiguration, WriteConfiguration and the variable lists use, so
 * a key changed in one place must change in all four. Colors are stored as a KnownColorTable index
 * rather than as Color values, and are rebuilt from that index when read. ReadConfiguration
 * repairs invalid margins and ignores out-of-range alignment numbers instead of failing.
 */
using BosMon.Prefs;
using System.Drawing;


internal sealed partial class AppPreferences : BosMonMdiFormConfiguration
{
	public AppPreferences(IBosMonConfigurationStorage a) : base(a)
	{
	}

	public AppPreferences()
	{
	}

	public override string DefaultWindowTitle
	{
		get
		{
			// The title comes from the string resource table, not from stored configuration, so it
			// cannot be changed through storage.
			return StringResources.Resolve(835312335);
		}
	}

	public int GetTopMargin()
	{
		return topMargin;
	}

	public void SetTopMargin(int a)
	{
		topMargin = a;
		WriteIfNotNull(StringResources.Resolve(835312339), a);
	}

	public int GetBottomMargin()
	{
		return bottomMargin;
	}

	public void SetBottomMargin(int a)
	{
		bottomMargin = a;
		WriteIfNotNull(StringResources.Resolve(835312417), a);
	}

	public string GetHeaderLeft()
	{
		return headerLeft;
	}

	public void SetHeaderLeft(string a)
	{
		headerLeft = a;
		WriteIfNotNull(StringResources.Resolve(835312436), a);
	}

	public string GetHeaderCenter()
	{
		return headerCenter;
	}

	public void SetHeaderCenter(string a)
	{
		headerCenter = a;
		WriteIfNotNull(StringResources.Resolve(835312391), a);
	}

	public string GetHeaderRight()
	{
		return headerRight;
	}

	public void SetHeaderRight(string a)
	{
		headerRight = a;
		WriteIfNotNull(StringResources.Resolve(835312406), a);
	}

	public string GetFooterLeft()
	{
		return footerLeft;
	}

	public void SetFooterLeft(string a)
	{
		footerLeft = a;
		WriteIfNotNull(StringResources.Resolve(835312481), a);
	}

	public string GetFooterCenter()
	{
		return footerCenter;
	}

	public void SetFooterCenter(string a)
	{
		footerCenter = a;
		WriteIfNotNull(StringResources.Resolve(835312499), a);
	}

	public string GetTitleText()
	{
		return titleText;
	}

	public void SetTitleText(string a)
	{
		titleText = a;
		WriteIfNotNull(StringResources.Resolve(835312475), a);
	}

	public string GetFooterRight()
	{
		return footerRight;
	}

	public void SetFooterRight(string a)
	{
		footerRight = a;
		WriteIfNotNull(StringResources.Resolve(835312544), a);
	}

	public Color GetForeColor()
	{
		return foreColor;
	}

	public void SetForeColor(Color a)
	{
		foreColor = a;
		// Only the known-color identity of a is stored, as its KnownColorTable index;
		// Color.ToKnownColor returns 0 for a color built from raw ARGB values, and that 0 is what
		// gets looked up.
		WriteIfNotNull(StringResources.Resolve(835311692), KnownColorTable.GetColorIndex(a.ToKnownColor()));
	}

	public Color GetBackColor()
	{
		return backColor;
	}

	public void SetBackColor(Color a)
	{
		backColor = a;
		WriteIfNotNull(StringResources.Resolve(835311708), KnownColorTable.GetColorIndex(a.ToKnownColor()));
	}

	public ThemeMode GetPageAlignment()
	{
		return pageAlignment;
	}

	public void SetPageAlignment(ThemeMode a)
	{
		pageAlignment = a;
		// Stored as the enum's integer value; ReadConfiguration accepts only 0 to 2 when reading
		// it back.
		WriteIfNotNull(StringResources.Resolve(835311782), (int)pageAlignment);
	}

	public override void ReadConfiguration()
	{
		// The base class reads its own keys first; the keys below are this class's additions.
		base.ReadConfiguration();
		footerLeft = Storage.ReadString(StringResources.Resolve(835312481));
		footerCenter = Storage.ReadString(StringResources.Resolve(835312499));
		headerLeft = Storage.ReadString(StringResources.Resolve(835312436));
		headerCenter = Storage.ReadString(StringResources.Resolve(835312391));
		headerRight = Storage.ReadString(StringResources.Resolve(835312406));
		footerRight = Storage.ReadString(StringResources.Resolve(835312544));
		titleText = Storage.ReadString(StringResources.Resolve(835312475));
		topMargin = Storage.ReadInteger(StringResources.Resolve(835312339));
		bottomMargin = Storage.ReadInteger(StringResources.Resolve(835312417));
		// Margins are checked as a pair: if either is zero or negative, or together they exceed
		// 100, both fall back to 20. For example a stored top of 60 and bottom of 50 sum to 110,
		// so both become 20, while 30 and 40 are kept.
		if (topMargin <= 0 || (bottomMargin <= 0 || topMargin + bottomMargin > 100))
		{
			topMargin = bottomMargin = 20;
		}
		int num = Storage.ReadInteger(StringResources.Resolve(835311782));
		// A number outside 0 to 2 leaves pageAlignment at its current value, which on a fresh
		// instance is the enum's zero value.
		if (num >= 0 && num <= 2)
		{
			pageAlignment = (ThemeMode)num;
		}
		// Reverses the conversion done in the setters and in WriteConfiguration, turning each
		// stored index back into a known color.
		backColor = Color.FromKnownColor(KnownColorTable.ToKnownColor(Storage.ReadInteger(StringResources.Resolve(835311708))));
		foreColor = Color.FromKnownColor(KnownColorTable.ToKnownColor(Storage.ReadInteger(StringResources.Resolve(835311692))));
	}

	public override void WriteConfiguration()
	{
		// Writes every field even if a setter already wrote it, using the same keys and encodings
		// that ReadConfiguration expects.
		base.WriteConfiguration();
		Storage.Write(StringResources.Resolve(835312481), footerLeft);
		Storage.Write(StringResources.Resolve(835312499), footerCenter);
		Storage.Write(StringResources.Resolve(835312436), headerLeft);
		Storage.Write(StringResources.Resolve(835312391), headerCenter);
		Storage.Write(StringResources.Resolve(835312406), headerRight);
		Storage.Write(StringResources.Resolve(835312544), footerRight);
		Storage.Write(StringResources.Resolve(835312475), titleText);
		Storage.Write(StringResources.Resolve(835312339), topMargin);
		Storage.Write(StringResources.Resolve(835312417), bottomMargin);
		Storage.Write(StringResources.Resolve(835311782), (int)pageAlignment);
		Storage.Write(StringResources.Resolve(835311708), KnownColorTable.GetColorIndex(backColor.ToKnownColor()));
		Storage.Write(StringResources.Resolve(835311692), KnownColorTable.GetColorIndex(foreColor.ToKnownColor()));
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			// Declares this class's string keys, each defaulting to empty, and appends them to the
			// base list through Merge.
			TKeyVal<string>[] a = new TKeyVal<string>[]
			{
				new TKeyVal<string>(StringResources.Resolve(835312481), string.Empty),
				new TKeyVal<string>(StringResources.Resolve(835312436), string.Empty),
				new TKeyVal<string>(StringResources.Resolve(835312391), string.Empty),
				new TKeyVal<string>(StringResources.Resolve(835312406), string.Empty),
				new TKeyVal<string>(StringResources.Resolve(835312544), string.Empty),
				new TKeyVal<string>(StringResources.Resolve(835312499), string.Empty),
				new TKeyVal<string>(StringResources.Resolve(835312475), string.Empty)
			};
			
			return Merge(base.StringVariables, a);
		}
	}

	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			// Integer defaults match the field initializers: margins of 20, alignment 0, and the
			// indices of the Control and ControlText colors.
			TKeyVal<int>[] a = new TKeyVal<int>[]
			{
				new TKeyVal<int>(StringResources.Resolve(835312339), 20),
				new TKeyVal<int>(StringResources.Resolve(835312417), 20),
				new TKeyVal<int>(StringResources.Resolve(835311782), 0),
				new TKeyVal<int>(StringResources.Resolve(835311708), KnownColorTable.GetColorIndex(KnownColor.Control)),
				new TKeyVal<int>(StringResources.Resolve(835311692), KnownColorTable.GetColorIndex(KnownColor.ControlText))
			};
			
			return Merge(base.IntVariables, a);
		}
	}

	private ThemeMode pageAlignment;

	/// <summary>
	/// These initial colors equal the IntVariables defaults for the same keys.
	/// </summary>
	private Color backColor = Color.FromKnownColor(KnownColor.Control);

	private Color foreColor = Color.FromKnownColor(KnownColor.ControlText);

	private string headerLeft = string.Empty;

	private string headerCenter = string.Empty;

	private string headerRight = string.Empty;

	private string footerLeft = string.Empty;

	private string footerCenter = string.Empty;

	private string footerRight = string.Empty;

	private string titleText = string.Empty;

	/// <summary>
	/// 20 is also the value ReadConfiguration falls back to when the stored margin pair is invalid.
	/// </summary>
	private int topMargin = 20;

	private int bottomMargin = 20;
}
