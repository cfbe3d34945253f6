/// <summary>
/// Base of the device discovery services.
/// </summary>
internal abstract class DiscoveryServiceBase
{
}
