/// <summary>
/// Holds a label and an untyped Value that the constructor leaves unset; ToString returns Label.
/// </summary>
sealed class LabelValue
{
    public string        Label;
    public object        Value;

    public LabelValue( string label )
    {
        this.Label   = label;
    }

    public override string ToString() { return this.Label; }
}
