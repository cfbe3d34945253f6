using BosMon.Prefs;

/// <summary>
/// The rest of MdiFormConfiguration, written from its callers: the constructors and the key of the child bounds.
/// </summary>
internal sealed partial class MdiFormConfiguration
{
	private const string MdiChildClientBoundsName = "mdiChildClientBounds";

	public MdiFormConfiguration() { }

	public MdiFormConfiguration(IBosMonConfigurationStorage storage) : base(storage) { }
}
