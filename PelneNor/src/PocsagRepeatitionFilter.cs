/*
 * Holds back or marks repeated POCSAG telegrams before passing them on through TelegramEvent.
 * AddTelegram picks the path from the mode. In BestTelegram mode, telegrams without flag 1048576
 * are parked in _telegramList, and RunScheduled releases them once they are older than the
 * repetition window. Those with the flag, and every telegram in the other modes, are raised at
 * once. IsDoubleTelegram compares each telegram with the last one stored in _bestTelegramReq for
 * the same address and function, and repeats get flag 1. Mode and window come from the constructor
 * or, when not given, from the controller's source registry on each call.
 */
using System;
using System.Collections.Generic;
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using BosMon.Prefs;
using PelneNor.RepeatitionHandling;
using System.Threading;

internal sealed class PocsagRepeatitionFilter : IPocsagRepeatitionHandler
{
    private WaveDemodController _controller;
    /// <summary>
    /// True while a RunScheduled run is pending. AddTelegram sets it under the list lock and
    /// RunScheduled clears it when the list empties, so only one schedule chain runs at a time.
    /// </summary>
    private bool _isScheduled;
    /// <summary>
    /// When null, mode and window are read from the source registry on every use, so a settings
    /// change takes effect without recreating the filter.
    /// </summary>
    private REPEATITION_MODE? _repeatitionMode;
    /// <summary>
    /// The window is multiplied by 10000 before being compared with tick timestamps, so it counts
    /// milliseconds.
    /// </summary>
    private long? _repeatitionTimespan;
    private BackgroundWorker _backgroundWorker;
    private AutoResetEvent _resetEvent = new AutoResetEvent(initialState: false);
    /// <summary>
    /// Last telegram seen per Address+Func key, stored as a trimmed clone. IsDoubleTelegram
    /// compares against it and prunes it once it exceeds 100 entries.
    /// </summary>
    private Dictionary<string, PocsagTelegram> _bestTelegramReq = new Dictionary<string, PocsagTelegram>();
    /// <summary>
    /// Telegrams held back in BestTelegram mode until they age past the window.
    /// </summary>
    private SynchronizedTelegramList _telegramList = new SynchronizedTelegramList();
    private Func<long> _getTicks = () => DateTime.Now.Ticks;

    /// <summary>
    /// Leaves mode and window unset, so both come from the registry each time.
    /// </summary>
    public PocsagRepeatitionFilter()
    {
        _controller = WaveDemodController.GetInstance();
    }
    public PocsagRepeatitionFilter(REPEATITION_MODE repeatitionMode, long repeatitionTimespan)
    {
        _resetEvent = new AutoResetEvent(initialState: false);
        _bestTelegramReq = new Dictionary<string, PocsagTelegram>();
        _telegramList = new SynchronizedTelegramList();
        _getTicks = () => DateTime.Now.Ticks;
        this.TelegramEvent += delegate
        {
        };
        _repeatitionMode = repeatitionMode;
        _repeatitionTimespan = repeatitionTimespan;
        _controller = WaveDemodController.GetInstance();
    }
    /// <summary>
    /// Takes the worker and clock from the caller instead of the controller. _controller stays
    /// null, so the worker must not be null, because RunSchedulerTask would otherwise ask the
    /// controller.
    /// </summary>
    internal PocsagRepeatitionFilter(REPEATITION_MODE repeatitionMode, long repeatitionTimespan, BackgroundWorker backgroundWorker, Func<long> getTicks)
    {
        _resetEvent = new AutoResetEvent(initialState: false);
        _bestTelegramReq = new Dictionary<string, PocsagTelegram>();
        _telegramList = new SynchronizedTelegramList();
        _getTicks = () => DateTime.Now.Ticks;
        this.TelegramEvent += delegate
        {
        };
        _repeatitionMode = repeatitionMode;
        _repeatitionTimespan = repeatitionTimespan;
        _backgroundWorker = backgroundWorker;
        _getTicks = getTicks;
    }

    /// <summary>
    /// Starts with an empty handler so raising the event needs no null check.
    /// </summary>
    public event TelegramEventHandler TelegramEvent = delegate
    {
    };

    private BackgroundWorker RunSchedulerTask()
    {
        if (_backgroundWorker != null)
        {
            return _backgroundWorker;
        }
        return _controller.GetWorker();
    }

    /// <summary>
    /// Releases only the held telegrams older than the window, just like a timed run; newer ones
    /// stay held.
    /// </summary>
    internal void Flush()
    {
        RunScheduled(true, null);
    }

    /// <summary>
    /// Removes and returns every held telegram with this address and function, or null when none
    /// match. i is stepped back after RemoveAt so the element shifted into slot i is not skipped.
    /// </summary>
    private List<PocsagTelegram> GetOldTelegrams(string address, string func)
    {
        List<PocsagTelegram> list = null;
        _telegramList.Lock();
        try
        {
            for (int i = 0; i < _telegramList.Count; i++)
            {
                if (_telegramList[i].Address == address && _telegramList[i].Func == func)
                {
                    if (list == null)
                    {
                        list = new List<PocsagTelegram>();
                    }
                    list.Add(_telegramList[i]);
                    _telegramList.RemoveAt(i);
                    i--;
                }
            }
            return list;
        }
        finally
        {
            _telegramList.Unlock();
        }
    }

    /// <summary>
    /// Same removal loop keyed on age: each held telegram stamped before oldestTimestamp is taken
    /// out; the result is null when there are none.
    /// </summary>
    private List<PocsagTelegram> GetOldTelegrams(long oldestTimestamp)
    {
        List<PocsagTelegram> list = null;
        _telegramList.Lock();
        try
        {
            for (int i = 0; i < _telegramList.Count; i++)
            {
                if (_telegramList[i].Timestamp < oldestTimestamp)
                {
                    if (list == null)
                    {
                        list = new List<PocsagTelegram>();
                    }
                    list.Add(_telegramList[i]);
                    _telegramList.RemoveAt(i);
                    i--;
                }
            }
            return list;
        }
        finally
        {
            _telegramList.Unlock();
        }
    }

    /// <summary>
    /// The shorter message counts as the weaker copy. Example: held "ABC", new "ABCDE" sets flag on
    /// the held one; held "ABCDE" or "ABC", new "ABC" marks the new one with flag 1.
    /// </summary>
    private void AddTelegramAndCheckDoubles(PocsagTelegram newTelegram, uint flag)
    {
        _telegramList.Lock();
        try
        {
            for (int i = 0; i < _telegramList.Count; i++)
            {
                PocsagTelegram pocsagTelegram = _telegramList[i];
                if (pocsagTelegram.Address == newTelegram.Address && pocsagTelegram.Func == newTelegram.Func)
                {
                    if (pocsagTelegram.Message.Length < newTelegram.Message.Length)
                    {
                        pocsagTelegram.SetFlag(flag);
                    }
                    else if (!newTelegram.IsFlagSet(1u))
                    {
                        newTelegram.SetFlag(1u);
                    }
                }
            }
            _telegramList.Add(newTelegram);
        }
        finally
        {
            _telegramList.Unlock();
        }
    }

    private void RunScheduled(bool repeatitionRequest, object state)
    {
        // The cutoff is now minus the window in ticks. Example: a window of 5000 gives 50,000,000
        // ticks. At now = 120,000,000, a telegram stamped 60,000,000 is released and one stamped
        // 80,000,000 stays.
        long now = _getTicks();
        long num = ((!_repeatitionTimespan.HasValue) ? _controller.GetSourceRegistry().GetRepeatitionTimespan() : _repeatitionTimespan.Value) * 10000L;
        long oldestTimestamp = now - num;
        List<PocsagTelegram> list = null;
        _telegramList.Lock();
        try
        {
            list = GetOldTelegrams(oldestTimestamp);
            // While anything is still held, RunScheduled is handed back to the worker with
            // _resetEvent and 1000 so the check repeats. Once the list is empty, _isScheduled is
            // cleared so the next held telegram starts a new chain; both happen under the lock.
            if (_telegramList.Count > 0)
            {
                RunSchedulerTask().Wait(_resetEvent, 1000, RunScheduled, this);
            }
            else
            {
                _isScheduled = false;
            }
        }
        finally
        {
            _telegramList.Unlock();
        }
        // Events are raised after the lock is released, so handlers do not run while the list is
        // locked.
        if (list != null)
        {
            foreach (PocsagTelegram item in list)
            {
                this.TelegramEvent(this, new TelegramEventArgs(item));
            }
        }
    }

    public void AddTelegram(PocsagTelegram telegram)
    {
        if ((!_repeatitionMode.HasValue ? _controller.GetSourceRegistry().GetRepeatitionMode() : _repeatitionMode.Value) == REPEATITION_MODE.BestTelegram)
        {
            // A telegram with flag 1048576 ends the wait for its address and function. Held copies
            // are released first, marked as repeats, and then this telegram goes out at once.
            if (telegram.IsFlagSet(1048576u))
            {
                List<PocsagTelegram> oldTelegrams = GetOldTelegrams(telegram.Address, telegram.Func);
                if (oldTelegrams != null)
                {
                    foreach (PocsagTelegram item in oldTelegrams)
                    {
                        item.SetFlag(1u);
                        this.TelegramEvent(this, new TelegramEventArgs(item));
                    }
                }
                if (IsDoubleTelegram(telegram))
                {
                    telegram.SetFlag(1u);
                }
                this.TelegramEvent(this, new TelegramEventArgs(telegram));
            }
            else
            {
                if (IsDoubleTelegram(telegram))
                {
                    telegram.SetFlag(1u);
                }
                // The lock covers both adding and scheduling, so RunScheduled cannot clear
                // _isScheduled in between. AddTelegramAndCheckDoubles takes the same lock again
                // inside.
                _telegramList.Lock();
                try
                {
                    AddTelegramAndCheckDoubles(telegram, 1u);
                    if (!_isScheduled)
                    {
                        RunSchedulerTask().Wait(_resetEvent, 1000, RunScheduled, this);
                        _isScheduled = true;
                    }
                }
                finally
                {
                    _telegramList.Unlock();
                }
            }
        }
        else
        {
            // In the other modes repeats are only marked, and nothing is held.
            if (IsDoubleTelegram(telegram))
            {
                telegram.SetFlag(1u);
            }
            this.TelegramEvent(this, new TelegramEventArgs(telegram));
        }
    }

    /// <summary>
    /// Reports whether telegram repeats the recent stored entry for its address and function, then
    /// stores a trimmed clone of it as the new entry. Only the clone is trimmed or merged; the
    /// caller's telegram is only read.
    /// </summary>
    private bool IsDoubleTelegram(PocsagTelegram telegram)
    {
        telegram = (PocsagTelegram)telegram.Clone();
        telegram.Message = telegram.Message.Trim();
        bool result = false;
        REPEATITION_MODE valueOrDefault = (_repeatitionMode ?? _controller.GetSourceRegistry().GetRepeatitionMode());
        long value = (!_repeatitionTimespan.HasValue) ? _controller.GetSourceRegistry().GetRepeatitionTimespan() : _repeatitionTimespan.Value;
        long num2 = telegram.Timestamp - value * 10000;
        string text = telegram.Address + telegram.Func;
        if (_bestTelegramReq.TryGetValue(text, out var value2))
        {
            if (value2 == null || value2.Timestamp > num2)
            {
                switch (valueOrDefault)
                {
                    // Any recent telegram to the same address and function is a repeat.
                    case REPEATITION_MODE.RicEqual:
                        result = true;
                        break;
                    // A repeat when the message equals the stored one or is a shorter prefix of
                    // it. Example: stored "FIRE MAIN ST", new "FIRE" is a repeat; new "FIRE MAIN
                    // ST 4" is not.
                    case REPEATITION_MODE.RicEqualMessageLessOrEqual:
                        if (telegram.Message == value2.Message || (telegram.Message.Length < value2.Message.Length && value2.Message.StartsWith(telegram.Message)))
                        {
                            result = true;
                        }
                        break;
                    case REPEATITION_MODE.BestTelegram:
                        // When the stored entry has flag 1048576, a new telegram without that flag
                        // is always a repeat; otherwise the equal-or-prefix rule applies.
                        if (value2.IsFlagSet(1048576u))
                        {
                            if (!telegram.IsFlagSet(1048576u) || telegram.Message == value2.Message || (telegram.Message.Length < value2.Message.Length && value2.Message.StartsWith(telegram.Message)))
                            {
                                result = true;
                            }
                        }
                        else if (telegram.Message == value2.Message || (telegram.Message.Length < value2.Message.Length && value2.Message.StartsWith(telegram.Message)))
                        {
                            result = true;
                        }
                        break;
                }
                // The stored clone keeps the earlier message and flags when the new telegram has
                // flag 2097152 and the earlier one did not, or when both have it and the new
                // message is shorter. This affects later comparisons only, not result.
                if ((!value2.IsFlagSet(2097152u) && telegram.IsFlagSet(2097152u)) || (value2.IsFlagSet(2097152u) && telegram.IsFlagSet(2097152u) && telegram.Message.Length < value2.Message.Length))
                {
                    telegram.Flags = value2.Flags;
                    telegram.Message = value2.Message;
                }
            }
        }
        _bestTelegramReq[text] = telegram;
        // Only entries older than this telegram's cutoff are dropped, so the dictionary stays
        // above 100 while all entries are recent.
        if (_bestTelegramReq.Count > 100)
        {
            List<string> list = new List<string>();
            foreach (KeyValuePair<string, PocsagTelegram> item in _bestTelegramReq)
            {
                if (item.Value.Timestamp < num2)
                {
                    list.Add(item.Key);
                }
            }
            foreach (string item2 in list)
            {
                _bestTelegramReq.Remove(item2);
            }
        }
        return result;
    }
}
