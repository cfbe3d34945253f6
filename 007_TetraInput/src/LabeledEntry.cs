using System.Collections.Generic;

internal class LabeledEntry : NumberPair
{
    public readonly string Label;

    public LabeledEntry(long sqid, int retryCount, string label)
        : base(sqid, retryCount)
    {
        Label = label;
    }

    /// <summary>
    /// Appends the label after the base fields.
    /// </summary>
    public override List<string> ToStringList()
    {
        List<string> list = base.ToStringList();
        list.Add(Label);
        return list;
    }
}
