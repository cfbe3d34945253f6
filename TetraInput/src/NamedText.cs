/// <summary>
/// Reads and writes a text element laid out as one leading bit (ignored on read, written as 0),
/// then a 7-bit code, then the remaining bytes. The bytes are decoded or encoded through Gsm7Text
/// according to that code.
/// </summary>
internal sealed class NamedText : IDataReceiver
{
    public readonly byte Code;
    public readonly string Text;

    public NamedText(BitStream reader)
    {
        reader.ReadBool();
        Code = reader.ReadByte(7);
        Text = Gsm7Text.DecodeText(Code, reader.ReadAllBytes());
    }

    public NamedText(byte code, string text)
    {
        Gsm7Text.ValidateAsciiText(code, text);
        Code = code;
        Text = text;
    }

    public void Write(BitStream writer)
    {
        writer.WriteBits(false);
        writer.WriteBits(Code, 7);
        byte[] bytes = Gsm7Text.GetEncodingFor(Code).GetBytes(Text);
        writer.WriteBits(bytes);
    }
}
