/*
 * Extends the NumberPair record with a device session whose name, Connect result, text form and
 * formatted status code are appended, in that order, to the base string list.
 */
using System.Collections.Generic;

internal sealed class DetailedRecord : NumberPair
{
    public readonly IDeviceSession detail;

    public DetailedRecord(long time, int type, IDeviceSession detail)
        : base(time, type)
    {
        this.detail = detail;
    }

    public override List<string> ToStringList()
    {
        List<string> list = base.ToStringList();
        list.Add(detail.GetName());
        // Formatting calls detail.Connect each time the list is built.
        OperationStatus status = detail.Connect();
        list.Add(status.ToString());
        list.Add(detail.ToString());
        list.Add(FormatId(detail.GetStatusCode()));
        return list;
    }
}
