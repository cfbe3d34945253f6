/*
 * Parses TX_GRANTED responses into a sequence number, a continue mode and a permission mode, read
 * in that order from the first three fields.
 */
using TetraInput.Models;

internal sealed class StatusResponse : BaseMessageHandler
{
    private int sequenceNumber;
    private TX_CONTINUE continueMode;
    private TX_RQ_PERMISSION permissionMode;
    public override string GetResponsePrefix()
    {
            return "TX_GRANTED";
        }

    protected override string GetQueryCommand()
    {
            return "TX_GRANTED";
        }
    public int GetSequenceNumber()
    {
        return sequenceNumber;
    }
    private void SetSequenceNumber(int value)
    {
        sequenceNumber = value;
    }
    public TX_CONTINUE GetContinueMode()
    {
        return continueMode;
    }
    private void SetContinueMode(TX_CONTINUE value)
    {
        continueMode = value;
    }
    public TX_RQ_PERMISSION GetPermissionMode()
    {
        return permissionMode;
    }
    private void SetPermissionMode(TX_RQ_PERMISSION value)
    {
        permissionMode = value;
    }
    protected override OperationStatus ParseText(string response)
    {
        string[] fields = AtResponseBase.SplitTrimmed(response);
        // With fewer than three fields, the earlier values stay and FinishWith is passed true.
        // Fields beyond the third are ignored.
        if (fields.Length < 3) return FinishWith(true);
        int index = 0;
        SetSequenceNumber(int.Parse(fields[index++]));
        // The enum casts accept any integer, so an undefined code is stored as it arrives. A
        // non-numeric field makes int.Parse throw.
        SetContinueMode((TX_CONTINUE)int.Parse(fields[index++]));
        SetPermissionMode((TX_RQ_PERMISSION)int.Parse(fields[index++]));
        return FinishWith(false);
    }
}
