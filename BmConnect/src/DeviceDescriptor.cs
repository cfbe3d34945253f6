/// <summary>
/// A relay request or notification: Id, Label (the command), Payload and Context.
/// </summary>
internal interface DeviceDescriptor
{
    int Id { get; }

    string Label { get; }

    object Payload { get; }

    object Context { get; }
}
