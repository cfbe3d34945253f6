/// <summary>
/// Stores the received argument text unchanged as its content and shows it prefixed with "Text: ";
/// its query command is empty.
/// </summary>
internal sealed class TextMessage : BaseMessageHandler
{
    private string text;

    public override string GetResponsePrefix() => "BOSMON.TTM_CONTENT";

    protected override string GetQueryCommand() => string.Empty;

    protected override OperationStatus ParseText(string args)
    {
        text = args;

        return FinishWith(false);
    }

    public override string ToString() => "Text: " + text;
}
