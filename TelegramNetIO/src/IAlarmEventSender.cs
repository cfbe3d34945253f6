/// <summary>
/// Asynchronous sending contract. SendAlarmEvents takes an id, alarm activities and serializable
/// content. SendRecords takes a name, a position, a ChannelSession and a SerializableFilterAsync.
/// Each method takes a CancellationToken and returns a Task.
/// </summary>
internal interface IAlarmEventSender
{
    global::System.Threading.Tasks.Task SendAlarmEvents(long id, global::System.Collections.Generic.IEnumerable<global::TelegramsEvents.AlarmEventActivity> activities, global::BosMon.Data.Serialization.IBosMonSerializable content, global::System.Threading.CancellationToken cancellationToken);
    global::System.Threading.Tasks.Task SendRecords(string name, long position, global::ChannelSession session, global::SerializableFilterAsync filter, global::System.Threading.CancellationToken cancellationToken);
    /// <summary>
    /// Same as the previous overload, except that the position is an int instead of a long.
    /// </summary>
    global::System.Threading.Tasks.Task SendRecords(string name, int position, global::ChannelSession session, global::SerializableFilterAsync filter, global::System.Threading.CancellationToken cancellationToken);
}
