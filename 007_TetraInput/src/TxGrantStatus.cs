using TetraInput.Models;

/// <summary>
/// Only holds the grant values; nothing shown here sets them, so they stay at their defaults.
/// </summary>
internal sealed class TxGrantStatus : CommandBase
{
    private int grantId;
    private TX_GRANT grant;
    private string grantLabel;
    public override string GetMessageName()
    {
        return "U-TRANSMISSION CEASED";
    }

    protected override string GetHexFormatted()
    {
        // The text comes from the string table through a numeric key rather than a literal.
        return StringTable.GetString2(444647471);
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
