/*
 * Immutable record of four strings fixed at construction; the constructor takes tertiary before
 * quaternary, unlike the field declaration order.
 */
using System;

internal class ChannelData : RecordBase{
    public readonly String Primary;
    public readonly String Secondary;
    public readonly String Quaternary;
    public readonly String Tertiary;

    public ChannelData(String primary, String secondary, String tertiary, String quaternary) : base()
    {
        this.Primary = primary;
        this.Secondary = secondary;
        this.Tertiary = tertiary;
        this.Quaternary = quaternary;
    }
}
