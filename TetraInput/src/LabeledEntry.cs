/*
 * Log record that adds a label to NumberPair's time and type, and appends it after the base fields
 * in ToStringList.
 */
using System.Collections.Generic;

internal class LabeledEntry : NumberPair
{
    public readonly string Label;

    public LabeledEntry(long time, int type, string label)
        : base(time, type)
    {
        Label = label;
    }

    public override List<string> ToStringList()
    {
        List<string> list = base.ToStringList();
        list.Add(Label);
        return list;
    }
}
