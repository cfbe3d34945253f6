/// <summary>
/// The feed the plug-in uses and the region editor it offers (mode 0 reads region names from the location table).
/// </summary>
internal enum ServiceMode
{
	Production = 0,
	Development = 1,
	Testing = 2,
	CertainRegion = 3,
	AnyRegion = 4,
}
