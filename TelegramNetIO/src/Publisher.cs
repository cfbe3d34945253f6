/*
 * Hands each batch of alarm records to every channel page in turn, then passes the same batch to
 * the optional event sender on a background task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.Exceptions;

internal sealed class Publisher
{
    private readonly AlarmChannelPage[] channelPages;
    private readonly IAlarmEventSender alarmEventSender;

    public Publisher(AlarmChannelPage[] pages, IAlarmEventSender sender)
    {
        // A null pages array is rejected here, so Publish can loop without a check, but the sender
        // may be null.
        this.channelPages = (pages ?? throw new BosMonArgumentNullException());
        this.alarmEventSender = sender;
    }

    public bool CanPublish()
    {
        return true;
    }

    public void Publish(int channel, long sequence, IEnumerable<AccountAlarmActivity> records, IBosMonSerializable payload)
    {
        if (records == null)
        {
            // Null records are dropped quietly, and neither pages nor sender are called.
            return;
        }
        foreach (AlarmChannelPage page in this.channelPages)
        {
            page.SendToSubscribers(records, payload);
        }
        if (this.alarmEventSender != null)
        {
            // Publish neither waits for this send nor sees its errors.
            Task.Run(async delegate { await this.alarmEventSender.SendAlarmEvents(sequence, records, payload, CancellationToken.None).ConfigureAwait(false); });
        }
    }
}
