/*
 * Extends a NumberPair row with four columns from the device request: its response prefix, its
 * result, its own text and its status code formatted as an id.
 */
using System.Collections.Generic;

internal sealed class ListingRecord : NumberPair
{
    public readonly IDeviceRequest detailRecord;

    public ListingRecord(long time, int type, IDeviceRequest request) : base(time, type)
    {
        // Not null-checked here, so a null request makes ToStringList throw.
        detailRecord = request;
    }

    public override List<string> ToStringList()
    {
        List<string> entries = base.ToStringList();
        entries.Add(detailRecord.GetResponsePrefix());
        entries.Add(detailRecord.GetResult().ToString());
        entries.Add(detailRecord.ToString());
        entries.Add(NumberPair.FormatId(detailRecord.GetStatusCode()));

        return entries;
    }
}
