/// <summary>
/// Holds SpeechAnnouncement items and plays them one at a time. Add ignores duplicate sequence ids
/// and hooks the started and finished handlers. It announces the new item at once if nothing is
/// playing and its createdTicks has been reached. The started handler records the active
/// announcement and calls BeginBusy. The finished handler clears it, calls EndBusy and runs
/// GetLimit. When idle, GetLimit removes completed items and announces the earliest-created item
/// that is due. Clear runs whenever the settings presenter is activated.
/// </summary>
internal sealed class DeviceAccountCache : SynchronizedList<SpeechAnnouncement>
{
    private SpeechActionProvider viewSource;
    private SpeechAnnouncement activeAnnouncement;
    private bool isClearing;

    public DeviceAccountCache(SpeechActionProvider pViewSource)
    {
        viewSource = pViewSource;
        // Registering here means every activation of the settings presenter empties the cache.
        TelegramsPluginController.GetCurrent().GetSettingsPresenter().AddActivatedHandler(changedSoundPlayParams);
        return;
    }

    private void changedSoundPlayParams(object pSender, System.EventArgs pEventArgs)
    {
        Clear();
    }

    public override void Clear()
    {
        lock (items)
        {
            // If cancelling raises the finished handler, this flag stops it from calling GetLimit
            // while the list is being emptied.
            isClearing = true;
            try
            {
                if (activeAnnouncement != null)
                    activeAnnouncement.Cancel();

                // Handlers are detached so that events from removed announcements no longer reach
                // this cache.
                foreach (SpeechAnnouncement c in items)
                {
                    c.RemoveStarted(disabledSoundPlayTelegramArrivedEvent);
                    c.RemoveFinished(onAnnouncementFinished);
                }
                base.Clear();
            }
            finally
            {
                isClearing = false;
            }
        } // lock

        return;
    }

    public override void Add(SpeechAnnouncement pTelegramArrivedEvent)
    {
        lock (items)
        {
            // A second item with an existing sequenceId is dropped with no handlers attached.
            if (ContainsId(pTelegramArrivedEvent.sequenceId))
                return;

            base.Add(pTelegramArrivedEvent);
            pTelegramArrivedEvent.AddStarted(disabledSoundPlayTelegramArrivedEvent);
            pTelegramArrivedEvent.AddFinished(onAnnouncementFinished);

            // An item whose createdTicks lies in the future is not started here; a later GetLimit
            // pass picks it up.
            if (activeAnnouncement == null)
                if (System.DateTime.Now.Ticks >= pTelegramArrivedEvent.createdTicks)
                    pTelegramArrivedEvent.Announce();
        } // lock

        return;
    }

    private void onAnnouncementFinished(object pSender, System.EventArgs pEventArgs)
    {
        activeAnnouncement = null;
        TelegramsPluginController.GetCurrent().GetSettingsPresenter().EndBusy();
        if (!isClearing)
            GetLimit();
        return;
    }

    private void disabledSoundPlayTelegramArrivedEvent(object pSender, System.EventArgs pEventArgs)
    {
        activeAnnouncement = (SpeechAnnouncement)pSender;
        TelegramsPluginController.GetCurrent().GetSettingsPresenter().BeginBusy();
        return;
    }

    public override int GetLimit()
    {
        // Each item is compared against this single timestamp.
        long t = System.DateTime.Now.Ticks;

        SpeechAnnouncement tMainEvent;
        int n, res;
        SpeechAnnouncement nextTelegramEventForPlaySound;

        lock (items)
        {
            if (activeAnnouncement == null) // no sound playing process
            {
                bool playSound = TelegramsPluginController.GetCurrent().GetAlarmSettingsStore().GetIsActive();

                nextTelegramEventForPlaySound = null;
                for (n = 0; n < items.Count; ++n)
                {
                    tMainEvent = items[n];

                    // Among idle, due items the earliest-created wins: with t = 120 and items
                    // created at 100 and 50, the one at 50 is chosen.
                    if (!playSound && 
                        !tMainEvent.IsAnnouncing() && // skip postponed arrived telegrams
                        t >= tMainEvent.createdTicks) // check TIME !
                        if (nextTelegramEventForPlaySound == null
                            || (tMainEvent.createdTicks < nextTelegramEventForPlaySound.createdTicks))
                            nextTelegramEventForPlaySound = tMainEvent;

                    if (tMainEvent.IsCompleted())
                    {
                        tMainEvent.RemoveStarted(disabledSoundPlayTelegramArrivedEvent);
                        tMainEvent.RemoveFinished(onAnnouncementFinished);
                        // The decrement makes the next iteration check the item that shifted into
                        // this index.
                        items.RemoveAt(n--);
                    }
                } // for

                // At most one announcement is started per call, after completed items have been
                // removed.
                if (nextTelegramEventForPlaySound != null)
                    nextTelegramEventForPlaySound.Announce(); // enabled sound play (and "telegram play" !)
            } // if

            // The count includes items still waiting to play.
            res = items.Count;
        } // lock

        return res;
    }
}
