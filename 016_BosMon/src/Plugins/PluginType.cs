namespace BosMon.Plugins {
	/// <summary>
	/// No explicit values are given, so Database is 0 and Empty is 4. Reordering the members
	/// changes any stored numbers.
	/// </summary>
	public enum PluginType {
		Database,
		Processor,
		Generator,
		Client,
		Empty,
		BrowserControl
	};
}
