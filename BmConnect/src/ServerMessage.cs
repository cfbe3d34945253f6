/// <summary>
/// A text frame from the relay server: a reply when ReplyTo is set, otherwise a notification.
/// </summary>
internal sealed class ServerMessage : Command, DeviceDescriptor
{
    public string Label { get; set; }

    public object Context { get; set; }

    public bool IsValid()
    {
        return ReplyTo != null || Label != null;
    }

    public bool IsResponse()
    {
        return ReplyTo != null;
    }

    public bool IsLogin()
    {
        return ReplyTo == null && Label != null;
    }
}
