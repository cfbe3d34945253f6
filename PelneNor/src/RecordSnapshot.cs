/*
 * Holds a kind byte, a mask and a timestamp; Clone returns a new instance with the same three
 * values.
 */
using BosMon.Utils;

internal sealed class RecordSnapshot
{
    public byte kind;
    public uint mask;
    public long timestamp;

    public RecordSnapshot(byte a_kind, uint a_mask, long a_timestamp)
    {
        kind = a_kind;
        mask = a_mask;
        timestamp = a_timestamp;
    }

    public object Clone()
    {
        return new RecordSnapshot(kind, mask, timestamp);
    }
}
