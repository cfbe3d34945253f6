/*
 * Reads a 2-bit type tag from a bit stream and hands the rest of the stream to the matching inner
 * message. Type 0 goes to PacketHeader; type 1 followed by a 4-bit format of 3 goes to
 * PrimaryFrame. Write emits the same tags before the inner message, so encoding mirrors decoding.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;

internal sealed class MessageEnvelope : IDataReceiver
{
    public readonly IDataReceiver Inner;

    public MessageEnvelope(BitStream reader)
    {
        var type = reader.ReadByte(2);

        // Unknown tags are only logged and leave Inner null, so a later Write on that envelope
        // throws.
        switch (type)
        {
            case 0:
                Inner = new PacketHeader(reader);
                break;
            case 1:
                var format = reader.ReadUInt(4);
                switch (format)
                {
                    case 3:
                        Inner = new PrimaryFrame(reader);
                        break;
                    default:
                        BosMonLog.WriteLine(LogSeverity.Error, "Tetra",
                                            "NpiFormatB",
                                            string.Format("Unsupported NPI format B detected ({0}).", format));
                        break;
                }
                break;
            default:
                BosMonLog.WriteLine(LogSeverity.Error, "Tetra",
                                    "NpiFormatB",
                                    string.Format("Unknown NPI format detected ({0}).", type));
                break;
        }
    }

    public void Write(BitStream dataWriter)
    {
        // The tags are chosen from the inner object's runtime type rather than stored, so they
        // must match the constructor's switch.
        if (Inner is PacketHeader)
        {
            dataWriter.WriteBits(0, 2); // type NPI format A
            Inner.Write(dataWriter);
        }
        else if (Inner is PrimaryFrame)
        {
            dataWriter.WriteBits(1, 2); // type NPI format B
            dataWriter.WriteBits(3, 4); // internal NPI format (binary: 0011)
            Inner.Write(dataWriter);
        }
        else
        {
            throw new BosMonFormatException("Unknown NPI format detected.");
        }
    }
}
