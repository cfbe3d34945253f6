/// <summary>
/// Overrides NamedItemBase to supply its response prefix and its query command, both taken from
/// StringTable.
/// </summary>
internal sealed class ResourceLabel : NamedItemBase
{
	public override string GetResponsePrefix()
    {
			return StringTable.GetString2(444648506);
		}

	protected override string GetQueryCommand()
    {
			return StringTable.GetString2(444647572);
		}
}
