namespace TelegramsEvents.Events.VariablesTasks.Classes
{
    /// <summary>
    /// Fixed texts the part's helpers use (not in the source): each returns its own name.
    /// </summary>
    internal static class HardCoded
    {
        internal const string MethodNotImplemented = "MethodNotImplemented";
        internal const string MethodNotSupportedException = "MethodNotSupportedException";
    }
}
