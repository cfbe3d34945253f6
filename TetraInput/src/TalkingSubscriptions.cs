/*
 * Records audio for each talk by attaching a WavRecorder to the wave dispatcher when a talk starts
 * and detaching it when the talk ends. SubscribeTalkingEvents must be called before any recording
 * happens; UnsubscribeTalkingEvents removes the handlers again using new delegates that compare
 * equal to the added ones. The recorder field holds the one recorder this instance has attached.
 */
using System;

internal sealed class TalkingSubscriptions
{
    private readonly TetraSource source;
    private readonly WaveDispatcher waveDispatcher;
    private WavRecorder recorder = null;

    public TalkingSubscriptions(WaveDispatcher waveDispatcher, BosMonSettings settings, TetraSource source)
    {
        if (waveDispatcher == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString2(444650384));
        }

        this.waveDispatcher = waveDispatcher;

        if (source == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString2(444650471));
        }

        this.source = source;
    }

    public void SubscribeTalkingEvents()
    {
        TalkingTracker tracker = source.GetTalkingMonitor();
        tracker.AddTalkStarted(new EventHandler<BosMon.Data.TalkingEventArgs>(OnTalkStarted));
        source.GetTalkingMonitor().AddTalkEnded(new EventHandler<BosMon.Data.TalkingEventArgs>(OnTalkEnded));
        source.GetTalkingMonitor().AddTalkUpdated(new EventHandler<BosMon.Data.TalkingEventArgs>(OnTalkUpdated));
    }

    /// <summary>
    /// Updates need no action; the handler is registered so that subscribe and unsubscribe stay
    /// symmetric.
    /// </summary>
    private void OnTalkUpdated(object sender, BosMon.Data.TalkingEventArgs e)
    {
    }

    private void OnTalkEnded(object sender, BosMon.Data.TalkingEventArgs e)
    {
        // A talk end with no recorder attached is ignored.
        if (recorder != null)
        {
            waveDispatcher.Detach(recorder);
            recorder = null;
        }
    }

    private void OnTalkStarted(object sender, BosMon.Data.TalkingEventArgs e)
    {
        // Detaching first means a missed talk end never leaves two recorders from this instance
        // attached.
        if (recorder != null)
        {
            waveDispatcher.Detach(recorder);
            recorder = null;
        }

        // Retry count and label come from the source's settings at each talk start, so settings
        // changes apply to the next talk.
        WavRecorder newRecorder = new WavRecorder(source.GetSettings().GetRetryCount(), source.GetSettings().GetLabel(), null);
        recorder = newRecorder;
        waveDispatcher.Attach(newRecorder);
    }

    public void UnsubscribeTalkingEvents()
    {
        TalkingTracker tracker = source.GetTalkingMonitor();
        tracker.RemoveTalkStarted(new EventHandler<BosMon.Data.TalkingEventArgs>(OnTalkStarted));
        source.GetTalkingMonitor().RemoveTalkEnded(new EventHandler<BosMon.Data.TalkingEventArgs>(OnTalkEnded));
        source.GetTalkingMonitor().RemoveTalkUpdated(new EventHandler<BosMon.Data.TalkingEventArgs>(OnTalkUpdated));
    }
}
