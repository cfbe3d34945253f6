/// <summary>
/// A command sent as the given text (e.g. the bare "AT" that wakes the terminal up).
/// </summary>
internal sealed class StringRequest : OperationBase
{
    private readonly string text;

    public StringRequest(string text) : base(false)
    {
        this.text = text;
    }

    public override string GetName() => text;

    public override string GetVersion() => text;
}
