using BosMon.Prefs;

/// <summary>
/// Settings of a web-browser window (missing in the source; written from its callers, the window and its settings
/// dialog WindowPreferencesDialog2): the start address (the dialog's path box), the timed reload (enabled, seconds),
/// script errors suppressed (the dialog's check box) and whether the page keeps its panel's fixed size.
/// </summary>
internal sealed class BrowserConfiguration : BosMonMdiFormConfiguration
{
	private const string CFG_URL = "url";
	private const string CFG_RELOAD = "reload";
	private const string CFG_RELOAD_SECONDS = "reloadSeconds";
	private const string CFG_SCRIPT_ERRORS_SUPPRESSED = "scriptErrorsSuppressed";
	private const string CFG_FIXED_SIZE = "fixedSize";

	private string url = string.Empty;
	private bool reload;
	private int reloadSeconds = 60;
	private bool scriptErrorsSuppressed = true;
	private bool fixedSize;

	public BrowserConfiguration(IBosMonConfigurationStorage storage) : base(storage)
	{
	}

	public string GetUrl() => url;

	public void SetUrl(string value)
	{
		url = value;
		WriteIfNotNull(CFG_URL, value);
	}

	public bool GetReload() => reload;

	public void SetReload(bool value)
	{
		reload = value;
		WriteIfNotNull(CFG_RELOAD, value);
	}

	public int GetReloadSeconds() => reloadSeconds;

	public void SetReloadSeconds(int value)
	{
		reloadSeconds = value;
		WriteIfNotNull(CFG_RELOAD_SECONDS, value);
	}

	public bool GetScriptErrorsSuppressed() => scriptErrorsSuppressed;

	public void SetScriptErrorsSuppressed(bool value)
	{
		scriptErrorsSuppressed = value;
		WriteIfNotNull(CFG_SCRIPT_ERRORS_SUPPRESSED, value);
	}

	public bool GetFixedSize() => fixedSize;

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		url = Storage.ReadString(CFG_URL);
		reload = Storage.ReadBoolean(CFG_RELOAD);
		reloadSeconds = Storage.ReadInteger(CFG_RELOAD_SECONDS);
		scriptErrorsSuppressed = Storage.ReadBoolean(CFG_SCRIPT_ERRORS_SUPPRESSED);
		fixedSize = Storage.ReadBoolean(CFG_FIXED_SIZE);
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		Storage.Write(CFG_URL, url);
		Storage.Write(CFG_RELOAD, reload);
		Storage.Write(CFG_RELOAD_SECONDS, reloadSeconds);
		Storage.Write(CFG_SCRIPT_ERRORS_SUPPRESSED, scriptErrorsSuppressed);
		Storage.Write(CFG_FIXED_SIZE, fixedSize);
	}

	public override TKeyVal<string>[] StringVariables => Merge(base.StringVariables, new[] { new TKeyVal<string>(CFG_URL, string.Empty) });

	public override TKeyVal<bool>[] BoolVariables => Merge(base.BoolVariables, new[] {
		new TKeyVal<bool>(CFG_RELOAD, false), new TKeyVal<bool>(CFG_SCRIPT_ERRORS_SUPPRESSED, true), new TKeyVal<bool>(CFG_FIXED_SIZE, false) });

	public override TKeyVal<int>[] IntVariables => Merge(base.IntVariables, new[] { new TKeyVal<int>(CFG_RELOAD_SECONDS, 60) });
}
