/// <summary>
/// A relay reply: the Id of the request it answers, ReplyTo its label, and a payload.
/// </summary>
internal class Command
{
    public int Id { get; set; }

    public string ReplyTo { get; set; }

    public object Payload { get; set; }
}
