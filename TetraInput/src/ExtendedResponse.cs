/// <summary>
/// A text SDS carried in a transfer with a message reference (SDS-TL): the record's header, then the text.
/// </summary>
internal sealed class ExtendedResponse : TextRecord
{
    public ExtendedResponse(byte type, BitStream stream) : base(type, stream)
    {
        ReadText(stream);
    }

    public ExtendedResponse(byte code, string text, byte kind, uint? count) : base(code, text, kind, count)
    {
    }

    public override void Write(BitStream stream)
    {
        base.Write(stream);
        WriteText(stream);
    }
}
