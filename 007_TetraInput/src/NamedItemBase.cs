/// <summary>
/// A report that carries nothing beyond its name: every line after its prefix is taken as it is.
/// </summary>
internal abstract class NamedItemBase : BaseMessageHandler
{
    protected override OperationStatus ParseText(string text) => FinishWith(false);
}
