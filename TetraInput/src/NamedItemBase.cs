using TetraInput.Models;
using TetraInput.Utils;

/// <summary>
/// A transmission report (grant or ceased): call instance, grant, request permission, end-to-end encryption, then
/// optionally the transmitting party's identity type and identity. Missing trailing fields keep their defaults.
/// </summary>
internal abstract class NamedItemBase : BaseMessageHandler, ITransmissionGrant
{
    public string TPI { get; private set; }

    public int CallConnectInstance { get; private set; }

    public TX_GRANT TxGrant { get; private set; }

    public TX_RQ_PERMISSION TxRequestPermission { get; private set; }

    public END_TO_END_ENCRYPTION EndToEndEncryption { get; private set; }

    public TPI_TYPE? TPIType { get; private set; }

    protected override OperationStatus ParseText(string text)
    {
        string[] fields = AtResponseBase.SplitTrimmed(text);
        CallConnectInstance = int.Parse(fields[0]);
        if (fields.Length > 1 && fields[1].Length > 0) TxGrant = (TX_GRANT)int.Parse(fields[1]);
        if (fields.Length > 2 && fields[2].Length > 0) TxRequestPermission = (TX_RQ_PERMISSION)int.Parse(fields[2]);
        if (fields.Length > 3 && fields[3].Length > 0) EndToEndEncryption = (END_TO_END_ENCRYPTION)int.Parse(fields[3]);
        if (fields.Length > 5)
        {
            TPIType = (TPI_TYPE)int.Parse(fields[4]);
            TPI = TsiUtils.GetSsi(fields[5], TPIType.Value);
        }
        return FinishWith(false);
    }
}
