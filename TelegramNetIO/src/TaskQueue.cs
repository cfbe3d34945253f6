/// <summary>The batch sender's queue of pending sends; the sender holds one and calls none of its members.</summary>
internal sealed class TaskQueue
{
}
