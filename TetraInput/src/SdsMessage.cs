/*
 * Sends a serialized message to a recipient through AT+CMGS and reads the +CTSDSR reply to record
 * the message reference. GetVersion builds the command text. ExecuteCommand receives each reply
 * body and either takes the reference, or marks the line as not its own when it reports a
 * different SDS status.
 */
using BosMon.Utils;
using TetraInput.Models;

internal sealed class SdsMessage : CommandProcessorBase
{
    public readonly string Recipient;

    public readonly IMessageSink Message;

    private int? messageReference;

    public SdsMessage(string recipient, IMessageSink message)
        : base(false)
    {
        Recipient = recipient;
        Message = message;
        SetAlternateMode(true);
    }

    public int? GetMessageReference()
    {
        return messageReference;
    }

    private void SetMessageReference(int? value)
    {
        messageReference = value;
    }

    public override string GetName()
    {
        return "AT+CTSDSR=";
    }

    protected override string GetRequiredPrefix()
    {
        return "+CTSDSR: ";
    }

    public override string GetVersion()
    {
        // The message is written into a fresh bit stream. The command carries the stream's final
        // position as the length, then a carriage return, then the stream's bytes as hex.
        BitStream decodedData = new BitStream(2048);
        Message.Write(decodedData);
        string text = Converter.ToHexString(decodedData.ToByteArray());
        int length = decodedData.GetPosition();
        return $"AT+CMGS={Recipient},{length}\r" + text;
    }

    protected override OperationStatus ExecuteCommand(string cmdEcho)
    {
        string[] array = SplitTrimmed(cmdEcho);
        if (array.Length < 1)
        {
            return AccumulateErrorAndContinue(true);
        }

        // A missing or empty second field means no status, which is accepted like
        // OUTGOING_MESSAGE_STORED_AND_UNSENT. For example, "12" stores reference 12 and marks the
        // line processed.
        SDS_STATUS? sdsStatus = null;
        if (array.Length > 1 && !string.IsNullOrEmpty(array[1]))
        {

            sdsStatus = (SDS_STATUS)int.Parse(array[1]);
        }

        if (sdsStatus.HasValue && sdsStatus.Value != SDS_STATUS.OUTGOING_MESSAGE_STORED_AND_UNSENT)
        {
            return MarkNotForMe();
        }

        SetMessageReference(int.Parse(array[0]));
        return MarkProcessed();
    }
}
