using BosMon.Data.Serialization;
using BosMon.UserManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TelegramsEvents;

/// <summary>
/// Buffer for received alarm events. New events are added at the top; the oldest events are removed
/// when the number of stored events exceeds the capacity.
/// </summary>
sealed class DatabaseFailure : IAlarmEventSender
{

    #region Data members

    /// <summary>
    /// Maximum number of stored telegrams.
    /// </summary>
    private int capacity;
    /// <summary>
    /// Stored telegrams.
    /// </summary>
    private LinkedList<EventRecord> listOfTelegrams = new LinkedList<EventRecord>();
    #endregion

    #region Constructors
    /// <summary>
    /// Creates instance of the buffer.
    /// </summary>
    /// <param name="_capacity">Capacity of buffer.</param>
    public DatabaseFailure(int _capacity)
    {
        // A capacity of 0 keeps the buffer empty, because each added record is removed at once.
        capacity = _capacity;
    }
    #endregion

    #region Functions
    public int GetCount()
    {
        // The lock keeps the count consistent with concurrent adds and scans.
        lock (listOfTelegrams)
        {
            return listOfTelegrams.Count;
        }
    }

    #endregion

    #region Async manageling.

    /// <summary>
    /// Adds telegram at the top and removes oldest telegrams while the buffer holds more than its capacity.
    /// </summary>
    /// <param name="time">Epoch when telegram was received.</param>
    /// <param name="events">Alarm event activities of the telegram.</param>
    /// <param name="evt">Serializable telegram.</param>
    /// <param name="ct">Cancellation token.</param>
    public async Task SendAlarmEvents(long time, IEnumerable<AlarmEventActivity> events, IBosMonSerializable evt, CancellationToken ct)
    {
        lock (listOfTelegrams)
        {
            // The newest record goes first, so the list always runs from newest to oldest.
            listOfTelegrams.AddFirst(new EventRecord(time, events, evt));

            // For example, with capacity 3 and 3 records stored, adding a fourth puts it first and
            // drops the oldest from the end.
            while (listOfTelegrams.Count > capacity)
            {
                listOfTelegrams.RemoveLast();
            }
        }
    }

    private sealed class EventRecord
    {
        public readonly IEnumerable<AlarmEventActivity> Activities;

        public readonly IBosMonSerializable Payload;

        public readonly long Timestamp;

        public EventRecord(long time, IEnumerable<AlarmEventActivity> events, IBosMonSerializable evt)
        {
            this.Timestamp = time;
            this.Activities = events;
            this.Payload = evt;
        }
    }

    public async Task SendRecords(
        string loginName,
        long minEpoch,
        ChannelSession session,
        SerializableFilterAsync filter,
        CancellationToken ct)
    {
        // Matches are copied out under the lock, so the awaited sends below run without holding it
        // and do not block new adds.
        LinkedList<EventRecord> resultList = new LinkedList<EventRecord>();

        {
            lock (listOfTelegrams)
            {
                for (LinkedListNode<EventRecord> node = listOfTelegrams.First; node != null; node = node.Next)
                {
                    // The scan stops at the first record older than minEpoch. This relies on
                    // records having been added in non-decreasing time order.
                    if (node.Value.Timestamp >= minEpoch)
                    {
                        if (Match(loginName, node.Value.Activities))
                        {
                            resultList.AddLast(node.Value);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        await DispatchAsync(resultList, session, filter, ct).ConfigureAwait(false);
    }

    public async Task SendRecords(string loginName, int maximumRecords, ChannelSession session, SerializableFilterAsync filter, CancellationToken ct)
    {
        // Collects at most maximumRecords matches, newest first. A value of 0 or less yields none.
        LinkedList<EventRecord> resultList = new LinkedList<EventRecord>();
        {
            // Lock the interator which ensures no changes between getting iterator and MoveNext() call.
            lock (listOfTelegrams)
            {
                // Iterate over telegrams.
                for (LinkedListNode<EventRecord> node = listOfTelegrams.First; resultList.Count < maximumRecords && node != null; node = node.Next)
                {
                    if (Match(loginName, node.Value.Activities))
                    {
                        resultList.AddLast(node.Value);
                    }
                }
            }
        }

        await DispatchAsync(resultList, session, filter, ct).ConfigureAwait(false);
    }

    async Task DispatchAsync(LinkedList<EventRecord> resultList, ChannelSession session, SerializableFilterAsync filter, CancellationToken ct)
    {
        // With a session, payloads are sent in list order, newest first. Without one they go from
        // the end, oldest first. Each send is awaited before the next, which keeps that order.
        if (session != default(ChannelSession))
        {
            // Oldest-first order is newest-last in the list.
            LinkedListNode<EventRecord> node = resultList.First;
            while (node != null)
            {
                await filter(node.Value.Payload, ct).ConfigureAwait(false);

                node = node.Next;
            }
        }
        else
        {
            LinkedListNode<EventRecord> lln = resultList.Last;

            while (lln != null)
            {
                await filter(lln.Value.Payload, ct).ConfigureAwait(false);

                lln = lln.Previous;
            }
        }
    }

    bool Match(
        string loginName,
        IEnumerable<AlarmEventActivity> events
        )
    {
        // A null list or a null login name matches nothing.
        if (events == null || loginName == null)
        {
            return false;
        }

        bool matchName = false;
        foreach (var ctx in events)
        {
            var ctx2 = ctx as AccountAlarmActivity;
            if (ctx2 == null)
            {
                continue;
            }

            IUserName user = ctx2.GetAccountSettings();
            if (user.LoginName.Equals(loginName, StringComparison.OrdinalIgnoreCase))
            {
                matchName = true;
                break;
            }
            // An empty login name matches the root account, compared case-insensitively like other
            // names.
            if (loginName.Length == 0 && user.LoginName.Equals("root", StringComparison.OrdinalIgnoreCase))
            {
                matchName = true;
                break;
            }
        }

        if (matchName)
        {
            return true;
        }

        return false;
    }

    #endregion
}
