using BosMon.Collections;

namespace TelegramsEvents
{
    /// <summary>
    /// One run of one alarm action: its id, the alarm's description and the activities the action reports on it.
    /// </summary>
    public class AlarmEvent
    {
        public AlarmEvent(int id, string description)
        {
            Id = id;
            Description = description;
        }

        public int Id { get; }

        public string Description { get; }

        public LockedObservableList<AlarmEventActivity> Items { get; } = new LockedObservableList<AlarmEventActivity>();
    }

    /// <summary>
    /// Something an action did for an alarm event (its id, kind and description).
    /// </summary>
    public class AlarmEventActivity
    {
        public AlarmEventActivity(int id, int type, AlarmEvent alarmEvent, string description)
        {
            Id = id;
            Type = type;
            AlarmEvent = alarmEvent;
            Description = description;
        }

        public int Id { get; }

        public int Type { get; }

        public AlarmEvent AlarmEvent { get; }

        public string Description { get; }
    }
}
