/*
 * Holds a parsed registration status reply: a status value plus nullable pending and active
 * counts. ParseText hands the telegram to AtResponseBase.ParseRegistrationStatus and stores the
 * three values only when it succeeds. FinishWith gets true on failure and false on success.
 * ToString shows only the prefix and the status.
 */
using TetraInput.Models;

internal sealed class RegistrationStatusReport : BaseMessageHandler
{
    private REG_STAT status;

    private int? pendingCount;

    private int? activeCount;

    public REG_STAT GetStatus()
    {
        return status;
    }

    private void AcceptStatus(REG_STAT bits)
    {
        status = bits;
    }

    public int? GetPendingCount()
    {
        return pendingCount;
    }

    private void AcceptPendingCount(int? count)
    {
        pendingCount = count;
    }

    public int? GetActiveCount()
    {
        return activeCount;
    }

    private void AcceptActiveCount(int? count)
    {
        activeCount = count;
    }

    public override string GetResponsePrefix()
    {
        return "D-MM STATUS";
    }

    protected override string GetQueryCommand()
    {
        return "09:0B:0C:0D:0E:0F:10:11:0F:12:09:0D:0E:0C:0B";
    }

    protected override OperationStatus ParseText(string telegram)
    {
        if (false == AtResponseBase.ParseRegistrationStatus(telegram, out var bits, out var pending, out var active))
        {
            // On failure, the values from an earlier successful parse stay in place.
            return FinishWith(true);
        }

        AcceptStatus(bits);
        AcceptPendingCount(pending);
        AcceptActiveCount(active);

        return FinishWith(false);
    }

    public override string ToString()
    {
        string baseString = GetResponsePrefix();
        string snipped = ": ";
        // The counts are left out, giving text such as "D-MM STATUS: " followed by the status
        // name.
        REG_STAT bits = GetStatus();
        return baseString + snipped + bits.ToString();
    }
}
