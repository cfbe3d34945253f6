using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Log;
using BosMon.Utils;
using PelneNor.RepeatitionHandling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/**
 * Handler class to filter unwanted repeatitions of pocsag telegrams.
 */
sealed class PocsagRepeatFilter : IPocsagRepeatitionHandler
{
    #region Instance fields
    /// <summary>
    /// Holds back repeated POCSAG telegrams per address+func key. All state below is guarded by
    /// m_instanceLock.
    /// </summary>
    private bool m_flushScheduled = false;
    private readonly WaveDemodController m_config;
    private readonly BackgroundWorker m_backgroundWorker;
    private readonly Func<long> m_HighResolutionTimerCallback;
    /// <summary>
    /// When these are null, the configured values are read on every use.
    /// </summary>
    private readonly REPEATITION_MODE? m_mode;
    private readonly long? m_timeoutMs;

    // <key, RepeatState>
    private readonly Dictionary<string, PocsagRepeatFilter.RepeatState> m_repeatitionCache
        = new Dictionary<string, PocsagRepeatFilter.RepeatState>();

    // <time, PocsagTelegram>
    private readonly List<PocsagRepeatFilter.PendingTelegram> m_oldestTelegramsCache = new List<PocsagRepeatFilter.PendingTelegram>();

    private readonly object m_instanceLock = new object();
    #endregion Instance fields

    #region Events (1)

    /**
     * Events for filtered POCSAG telegrams.
     * */
    public event TelegramEventHandler TelegramEvent = delegate { };
    #endregion Events

    #region Properties (3)

    /**
     * Returns the actual repetition mode (value is either actively set or defaulted from configuration)
     * */
    private REPEATITION_MODE Mode { get { return this.m_mode ?? m_config.GetSourceRegistry().GetRepeatitionMode(); } }

    /**
     * Returns the actual timeout (value is either actively set or defaulted from configuration) converted to ticks.
     * */
    private long TimeoutMs { get { return (this.m_timeoutMs ?? m_config.GetSourceRegistry().GetRepeatitionTimeoutMilliseconds()) * 10000L; } }

    /**
     * Returns a background worker instance.
     * */
    private BackgroundWorker BackgroundWorker { get { return this.m_backgroundWorker ?? this.m_config.GetWorker(); } }
    #endregion Properties

    #region Constructors (3)

    /**
     * Constructor.
     * Supplied callback is to allow for testing. By default the resident callback to 
     * retrieve a high-resolution timer is used
     * */
    public PocsagRepeatFilter()
    {
        // m_backgroundWorker stays null here, so the configured worker is used.
        m_config = WaveDemodController.GetInstance();
        m_HighResolutionTimerCallback = () => { return (Clock.ElapsedTicks()); };
    }

    /**
     * Constructor. Supplied mode and timeout as ctor parameter will override
     * configured settings.
     * */
    public PocsagRepeatFilter(REPEATITION_MODE repeatitionMode, long timeoutMs)
        : this()
    {
        this.m_mode = repeatitionMode;
        this.m_timeoutMs = timeoutMs;
    }

    /**
     * For unit testing
     * */
    internal PocsagRepeatFilter(REPEATITION_MODE repeatitionMode, long timeoutMs, BackgroundWorker backgroundWorker, Func<long> HighResolutionTimerCallback)
    {
        this.m_mode = repeatitionMode;
        this.m_timeoutMs = timeoutMs;
        this.m_backgroundWorker = backgroundWorker;
        this.m_HighResolutionTimerCallback = HighResolutionTimerCallback;
    }
    #endregion Constructors

    #region [Rest of] Methods

    /**
     * Handles a telegram received just now.
     * */
    public void AddTelegram(PocsagTelegram telegram)
    {
        QueueTelegram(telegram, 0L);
    }

    /**
     * Handles a telegram that was received the given number of ticks ago.
     * The age is limited to twice the timeout.
     * */
    internal void QueueTelegram(PocsagTelegram telegram, long ageTicks)
    {
        REPEATITION_MODE repeatitionMode = this.Mode;
        List<PocsagTelegram> telegramsToFire = new List<PocsagTelegram>();
        lock (this.m_instanceLock)
        {
            // The age is clamped to the range 0 to 2×timeout. With a 5000 ms timeout (50,000,000
            // ticks), an age of 200,000,000 counts as 100,000,000, and a negative age counts as 0.
            long currentTime = this.m_HighResolutionTimerCallback() - Math.Max(0L, Math.Min(ageTicks, 2L * this.TimeoutMs));
            PocsagRepeatFilter.RepeatState def;
            bool telegramIsARepeat = HandleRepeatitions(telegram, currentTime, repeatitionMode, out def);
            // In BestTelegram mode without the request hint, the telegram is held in the pending
            // cache until it times out. Otherwise it is emitted at once, and in BestTelegram mode
            // it also releases the pending telegrams with the same key.
            if (repeatitionMode == REPEATITION_MODE.BestTelegram
                && !telegram.IsFlagSet((uint)TelegramFlags.RepeatRequestHint))
            {
                if (telegramIsARepeat)
                {
                    telegram.SetFlag((uint)TelegramFlags.Forwarded);
                }
                AddTelegramIntoOldestCache(telegram, currentTime);
            }
            else
            {
                // A repeat is flagged Forwarded only if an earlier telegram for this key was
                // already emitted.
                if (telegramIsARepeat && def.emitted)
                {
                    telegram.SetFlag((uint)TelegramFlags.Forwarded);
                }
                def.emitted = true;
                telegramsToFire.Add(telegram);
                if (repeatitionMode == REPEATITION_MODE.BestTelegram)
                {
                    telegramsToFire.AddRange(GetTelegramFromCache(telegram));
                }
            }
        }
        // Events are fired outside the lock, so handlers may call back into this filter.
        FireTelegramEvents(telegramsToFire);
    }

    /**
     * Removes cache entries for telegrams that have exceeded the configured timeout
     * and fires an event for them.
     *
     * Periodic checks are necessary to process telegrams 
     * when no new telegrams are decoded on the source and thus no telegram is
     * handled at all.
     * */
    internal void FlushExpired()
    {
        List<PocsagTelegram> telegramsToAddToQueue = new List<PocsagTelegram>();
        lock (this.m_instanceLock)
        {
            // Pending telegrams queued before now minus the timeout are released.
            long time = this.m_HighResolutionTimerCallback() - this.TimeoutMs;
            for (int idx = 0; idx < m_oldestTelegramsCache.Count; idx++)
            {
                PocsagRepeatFilter.PendingTelegram e = m_oldestTelegramsCache[idx];
                if (e.queuedTicks >= time)
                {
                    continue;
                }
                PocsagTelegram telegram = e.telegram;
                PocsagRepeatFilter.RepeatState def;
                // An unforwarded released telegram marks its key as emitted, so later repeats get
                // flagged Forwarded.
                if (!telegram.IsFlagSet((uint)TelegramFlags.Forwarded)
                    && this.m_repeatitionCache.TryGetValue(telegram.Address + telegram.Func, out def))
                {
                    def.emitted = true;
                }
                telegramsToAddToQueue.Add(telegram);
                this.m_oldestTelegramsCache.RemoveAt(idx);
                // Step back after RemoveAt so the next entry is not skipped.
                idx--;
            }
            // The flag is cleared before rescheduling so that ScheduleFlushTimeout can set it
            // again.
            m_flushScheduled = false;
            if (this.m_oldestTelegramsCache.Count > 0)
            {
                ScheduleFlushTimeout();
            }
        }
        FireTelegramEvents(telegramsToAddToQueue);
    }

    /**
     * Does the actual event firing for queued telegrams.
     * */
    private void FireTelegramEvents(List<PocsagTelegram> list)
    {
        foreach (PocsagTelegram e in list)
        {
            TelegramEvent(this, new TelegramEventArgs(e));
        }
    }

    /**
     * Logic to actually determine whether a telegram is a repetition.
     * */
    private bool HandleRepeatitions(PocsagTelegram telegram, long currentTime, REPEATITION_MODE repeatitionMode, out PocsagRepeatFilter.RepeatState def)
    {
        // The key is the address concatenated with the func value.
        string address = telegram.Address + telegram.Func;
        string message = telegram.Message.Trim();
        bool requestHintIsSet = telegram.IsFlagSet((uint)TelegramFlags.RepeatRequestHint);
        bool repeatHintIsSet = telegram.IsFlagSet((uint)TelegramFlags.Repeat);
        // A cached state counts as expired when it was last seen at or before now minus the
        // timeout.
        long inactivityTime = currentTime - this.TimeoutMs;
        bool telegramIsARepeat = false;

        // Inspect and handle the telegram
        if (!this.m_repeatitionCache.TryGetValue(address, out def) || def.lastSeenTicks <= inactivityTime)
        {
            // No repeatition definition found or expired
            def = new PocsagRepeatFilter.RepeatState();
            def.Update(message, requestHintIsSet, repeatHintIsSet);
            this.m_repeatitionCache[address] = def;
        }
        else
        {
            // A message counts as a sub-message when it is equal to the stored one or a shorter
            // prefix of it; for example "FIRE" against "FIRE AT".
            bool messageIsSubMessage = ((message == def.message)
                || ((message.Length < def.message.Length) && def.message.StartsWith(message)));
            switch (repeatitionMode)
            {
                case REPEATITION_MODE.RicEqual:
                    telegramIsARepeat = true;
                    break;
                case REPEATITION_MODE.RicEqualMessageLessOrEqual:
                    telegramIsARepeat = messageIsSubMessage;
                    break;
                case REPEATITION_MODE.BestTelegram:
                    telegramIsARepeat = (messageIsSubMessage) || ((def.sawFlagOne && !requestHintIsSet));
                    break;
            }

            // Keep the previous definition unless the new message supersedes it.
            bool keepDefinition;
            // The longer stored message is kept when a repeat hint arrives first, or when a
            // shorter hinted or repeated message arrives; otherwise the state takes the new
            // message.
            if (!def.sawFlagTwo && repeatHintIsSet)
            {
                keepDefinition = true;
            }
            else if (def.sawFlagTwo && repeatHintIsSet && message.Length < def.message.Length)
            {
                keepDefinition = true;
            }
            else if (telegramIsARepeat && message.Length < def.message.Length)
            {
                keepDefinition = repeatHintIsSet || !def.sawFlagTwo;
            }
            else
            {
                keepDefinition = false;
            }
            if (!keepDefinition)
            {
                def.Update(message, requestHintIsSet, repeatHintIsSet);
            }

        }
        // Max keeps back-dated telegrams from moving lastSeenTicks backwards.
        def.lastSeenTicks = Math.Max(def.lastSeenTicks, currentTime);

        CleanupCache(inactivityTime);
        return (telegramIsARepeat);
    }

    /**
     * Called regularily to drop inactive cached telegram info.
     * */
    private void CleanupCache(long inactivityTime)
    {
        // The sweep runs only above 100 cached keys, so smaller caches keep their expired entries.
        if (m_repeatitionCache.Count <= 100)
        {
            return;
        }
        KeyValuePair<string, RepeatState> e;
        List<string> keysToRemove = new List<string>();
        foreach (KeyValuePair<string, RepeatState> repeatitionDefinition in m_repeatitionCache)
        {
            e = repeatitionDefinition;
            if (e.Value.lastSeenTicks >= inactivityTime)
            {
                continue;
            }
            keysToRemove.Add(e.Key);
        }
        foreach (string key in keysToRemove)
        {
            m_repeatitionCache.Remove(key);
        }
    }
    private static bool AddressAndFuncEqual(PocsagTelegram telegram1, PocsagTelegram telegram2)
    {
        if (telegram1.Address == telegram2.Address)
            return telegram1.Func == telegram2.Func;

        return false;
    }

    private void AddTelegramIntoOldestCache(PocsagTelegram telegram, long currentTime)
    {
        // Of the telegrams for the same receiver/func combination
        // only the one with the longest message stays unflagged.
        foreach (PocsagRepeatFilter.PendingTelegram e in this.m_oldestTelegramsCache)
        {
            if (!AddressAndFuncEqual(e.telegram, telegram))
            {
                continue;
            }
            // On equal length, the new telegram is flagged and the earlier one stays unflagged.
            if (e.telegram.Message.Length < telegram.Message.Length)
            {
                e.telegram.SetFlag((uint)TelegramFlags.Forwarded);
            }
            else
            {
                telegram.SetFlag((uint)TelegramFlags.Forwarded);
            }
        }

        this.m_oldestTelegramsCache.Add(new PocsagRepeatFilter.PendingTelegram(telegram, currentTime));
        if (!m_flushScheduled)
        {
            this.ScheduleFlushTimeout();
        }
    }

    /**
     * Schedules a timeout for calling FlushExpired()
     * in case no telegram is handled for a certain timeout.
     * */
    private void ScheduleFlushTimeout()
    {
        try
        {
            // Asks for a callback after 1000 ms. If scheduling throws, the flag stays false and
            // the next pending telegram tries again.
            this.BackgroundWorker.Wait(1000, WorkerCallback, null);
            m_flushScheduled = true;
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), "Failed to schedule flush timeout", ex);
        }
    }

    /**
     * Worker callback.
     * */
    private void WorkerCallback(bool timeout, object state)
    {
        FlushExpired();
    }

    /**
     * Returns a copy of all telegrams with the same address/func in the telegram cache.
     * The matching telegrams are removed from the old telegrams cache.
     * */
    private List<PocsagTelegram> GetTelegramFromCache(PocsagTelegram telegram)
    {
        List<PocsagTelegram> cachedTelegrams = new List<PocsagTelegram>();
        for (int idx = 0; idx < m_oldestTelegramsCache.Count; idx++)
        {
            PocsagTelegram currentTelegram = m_oldestTelegramsCache[idx].telegram;
            // Is this the telegram's address?
            if (!AddressAndFuncEqual(currentTelegram, telegram))
            {
                continue;
            }

            // Add to output callection
            currentTelegram.SetFlag((uint)TelegramFlags.Forwarded);
            cachedTelegrams.Add(currentTelegram);
            // Remove from cache
            this.m_oldestTelegramsCache.RemoveAt(idx);
            // Step back after RemoveAt so the next entry is not skipped.
            idx--;
        }
        return (cachedTelegrams);
    }
    #endregion [Rest of] Methods

    #region Nested Types (2)

    /// <summary>
    /// Per-key state: the last time the key was seen, the reference message, the hint flags from
    /// that message, and whether a telegram was emitted.
    /// </summary>
    private sealed class RepeatState
    {
        #region Instance fields (5)

        public long lastSeenTicks;
        public string message;
        public bool sawFlagOne;
        public bool sawFlagTwo;
        public bool emitted;

        #endregion Instance fields
        #region Methods (1)

        public void Update(string message, bool requestHintIsSet, bool repeatHintIsSet)
        {
            this.message = message;
            this.sawFlagOne = requestHintIsSet;
            this.sawFlagTwo = repeatHintIsSet;
        }
        #endregion Methods
    }

    private sealed class PendingTelegram
    {
        #region Constructors (1)

        public PendingTelegram(PocsagTelegram telegram, long queuedTicks)
        {
            this.telegram = telegram;
            this.queuedTicks = queuedTicks;
        }

        #endregion Constructors
        #region Instance fields (2)

        public readonly PocsagTelegram telegram;
        public readonly long queuedTicks;

        #endregion Instance fields
    }
    #endregion Nested Types
}
