/*
 * Frame made of an 8-bit kind and a body. One constructor wraps given parts; the other decodes a
 * byte array by reading the kind and choosing the body type from it. Kinds 2 and 9 hold named
 * text, kind 10 holds an envelope, and kinds 130, 137 and 138 hold an inner PDU chosen by a
 * further 4-bit type. Write emits the kind and then the body's own bits.
 */
using BosMon.Log;

internal sealed class MessageFrame : IMessageSink
{
    public readonly byte Kind;
    public readonly IDataReceiver Body;

    public MessageFrame(byte kind, IDataReceiver body)
    {
        Kind = kind;
        Body = body;
    }

    public MessageFrame(byte[] data)
    {
        BitStream decodedData = new BitStream(data, true);
        Kind = decodedData.ReadByte(8);
        // Kinds 11, 12, 139 and 140, and any unlisted value, leave Body null. Kinds 12 and 140 are
        // also logged as reserved.
        switch (Kind)
        {
            case 2:
            case 9:
                Body = new NamedText(decodedData);
                break;
            case 10:
                Body = new MessageEnvelope(decodedData);
                break;
            case 130:
            case 137:
                {
                    Body = DownLinkInnerMessageCreator(decodedData, down: false);
                    break;
                }
            case 12:
            case 140:
                BosMonLog.WriteLine(LogSeverity.Undefined, "Core", "DefragReceivedMessageEx", string.Format("{0:x} Reserved", Kind));
                break;
            case 138:
                {
                    Body = DownLinkInnerMessageCreator(decodedData, down: true);
                    break;
                }
            case 11:
            case 139:
                break;
        }
    }

    private IDataReceiver DownLinkInnerMessageCreator(BitStream decodedData, bool down)
    {
        // Only 4-bit types 0, 1 and 2 produce a body. Type 0 depends on direction: it gives
        // ExtendedResponse for kinds 130 and 137, and ExtensionBlock for kind 138.
        byte pduType = decodedData.ReadByte(4);
        switch (pduType)
        {
            case 1:
                return new SerializedHeader(decodedData);
            case 2:
                return new PrefixedFrame(decodedData);
            case 0:
                if (!down)
                {
                    return new ExtendedResponse(pduType, decodedData);
                }

                return new ExtensionBlock(pduType, decodedData);
            default:
                return null;
        }
    }

    /// <summary>
    /// Body must be non-null here.
    /// </summary>
    public void Write(BitStream bitStream)
    {
        bitStream.WriteBits(Kind, 8);
        Body.Write(bitStream);
    }
}
