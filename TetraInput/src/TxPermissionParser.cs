/*
 * Parses a two-field reply into a request id and a transmit permission, following the
 * BaseMessageHandler line protocol.
 */
using System;
using TetraInput;
using TetraInput.Models;

//+CTXD:  70, 0
internal sealed class TxPermissionParser : BaseMessageHandler
{

    Int32 requestId;
    TX_RQ_PERMISSION permission;


    #region -- Methods - Public --

    public override string GetResponsePrefix()
    {
        return "+CTXD:";
    }

    public Int32 GetRequestId()
    {
        return requestId;
    }

    private void SetRequestId(Int32 value)
    {
        requestId = value;
    }

    public TX_RQ_PERMISSION GetPermission()
    {
        return permission;
    }

    private void SetPermission(TX_RQ_PERMISSION value)
    {
        permission = value;
    }

    #endregion



    #region -- Methods - Protected --

    protected override string GetQueryCommand()
    {
        return StringTable.GetString2(444647654);
    }

    protected override OperationStatus ParseText(string text)
    {
        string[] parts;
        parts = AtResponseBase.SplitTrimmed(text);
        // Fewer than two fields marks the handler faulted, so the closing empty line yields Fail.
        // For "70, 0" the request id is 70 and the permission 0; any further fields are ignored.
        if (parts.Length < 2)
        {
            return FinishWith(true);
        }
        int index = 0;

        SetRequestId(Int32.Parse(parts[index++]));
        SetPermission(((TX_RQ_PERMISSION)Int32.Parse(parts[index++])));
        return FinishWith(false);
    }

    #endregion

}
