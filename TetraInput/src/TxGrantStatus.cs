/*
 * Parses a grant reply into an id, a TX_GRANT value and an optional label, each exposed through a
 * getter. ParseText splits the text into trimmed fields with a limit of three. When all parsing
 * succeeds, it finishes with false.
 */
using TetraInput.Models;

internal sealed class TxGrantStatus : BaseMessageHandler
{
    private int grantId;
    private TX_GRANT grant;
    private string grantLabel;
    public override string GetResponsePrefix()
    {
        return "U-TRANSMISSION CEASED";
    }

    protected override string GetQueryCommand()
    {
        return StringTable.GetString2(444647471);
    }

    /// <summary>Fields: grant id, grant (TX_GRANT number), then an optional label.</summary>
    protected override OperationStatus ParseText(string text)
    {
        string[] fields = AtResponseBase.SplitTrimmed(text, 3);
        // int.Parse throws on a non-numeric field, and fields[1] is read unconditionally, so a
        // reply needs at least two fields.
        AcceptGrantId(int.Parse(fields[0]));
        AcceptGrant(AtResponseBase.ToEnum<TX_GRANT>(int.Parse(fields[1])));
        // When only two fields are present, the label is set to null.
        AcceptGrantLabel(fields.Length > 2 ? fields[2] : null);
        return FinishWith(false);
    }

    public int GetGrantId()
    {
        return grantId;
    }

    private void AcceptGrantId(int id)
    {
        grantId = id;
    }

    public TX_GRANT GetGrant()
    {
        return grant;
    }

    private void AcceptGrant(TX_GRANT element)
    {
        grant = element;
    }

    public string GetGrantLabel()
    {
        return grantLabel;
    }

    private void AcceptGrantLabel(string label)
    {
        grantLabel = label;
    }
}
