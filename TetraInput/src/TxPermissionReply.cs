/*
 * Parses a reply that carries a timing advance and a permission-to-send value. The timing advance
 * is exposed through GetSessionId and the permission as a TX_RQ_PERMISSION.
 */
using BosMon.Exceptions;
using TetraInput.Models;

internal sealed class TxPermissionReply : BaseMessageHandler
{
    private int timing_advance;
    private TX_RQ_PERMISSION permission;

    public override string GetResponsePrefix() => "Timing Advance, Permission to Send";

    protected override string GetQueryCommand() => "Permission to Send";

    public int GetSessionId() => timing_advance;
    private void SetSessionId(int value) => timing_advance = value;

    public TX_RQ_PERMISSION GetPermission() => permission;
    private void SetPermission(TX_RQ_PERMISSION value) => permission = value;

    protected override OperationStatus ParseText(string fullStr)
    {
        string[] parts = AtResponseBase.SplitTrimmed(fullStr);
        // A reply with fewer than two fields is passed to FinishWith(true) and leaves both values
        // unchanged.
        if (parts.Length < 2) return FinishWith(true);

        int i = 0;
        SetSessionId(int.Parse(parts[i++]));
        // The second field is cast straight to the enum, and in C# that cast also accepts numbers
        // with no named member. Fields after the second are ignored, and non-numeric fields make
        // int.Parse throw.
        SetPermission((TX_RQ_PERMISSION)int.Parse(parts[i++]));

        return FinishWith(false);
    }
}
