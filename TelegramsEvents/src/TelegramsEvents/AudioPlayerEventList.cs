/*
 * Holds the audio playbacks of a sound action and drives their lifecycle. Add stores an item and
 * starts it at once if its start time has passed. RecheckStatus, called repeatedly, starts items
 * that have become due and drops items that report stopped. Every removal path goes through
 * DisposeItem, which disposes the item and raises the stop event only if the item had started.
 * StartItem raises the start event after a successful start. All list changes, and so all event
 * raising, happen while the inner list's lock is held.
 */
using BosMon.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelegramsEvents
{
    namespace Actions
    {
        /// <summary>
        /// Carries the item id and its ToString text to start and stop listeners; Cancel can be
        /// set, but nothing in this list reads it.
        /// </summary>
        internal class AudioPlayerEventArgs : EventArgs
        {
            public readonly int id;
            public readonly string filename;
            public bool Cancel;

            public AudioPlayerEventArgs(int id, string filename)
                : this(id, filename, false)
            {
            }

            public AudioPlayerEventArgs(int id, string filename, bool cancel)
            {
                this.id = id;
                this.filename = filename;
                this.Cancel = cancel;
            }
        }

        internal class AudioPlayerEventList : AlarmEventList<AudioPlayerItem>
        {
            /// <summary>
            /// Both events start with an empty handler, so raising them cannot fail for lack of
            /// subscribers.
            /// </summary>
            public event AudioPlaybackStartEventHandler AudioPlaybackStartEvent = (a, e) => { };
            public event AudioPlaybackStopEventHandler AudioPlaybackStopEvent = (a, e) => { };

            private PlaySoundActionProvider m_parent;

            public AudioPlayerEventList(PlaySoundActionProvider parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// Starts the item, then notifies listeners; Add and RecheckStatus call it with the
            /// list lock held.
            /// </summary>
            private void StartItem(AudioPlayerItem item)
            {
                try
                {
                    item.Start();
                }
                catch
                {
                    // A play that failed to start had no start event, so it is removed here
                    // without the stop event.
                    m_innerList.Remove(item);
                    item.Dispose();
                    // Rethrown so that Add or RecheckStatus passes the failure on to its caller.
                    throw;
                }
                if (AudioPlaybackStartEvent != null)
                {
                    // A listener's exception is only logged, so a bad handler cannot undo a
                    // playback that has already started.
                    try
                    {
                        var aea = new AudioPlayerEventArgs(item.Id, item.ToString());
                        AudioPlaybackStartEvent(this, aea);
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "StartItem", "Error executing StartEvent: " + ex.Message);
                    }
                }
            }

            private void DisposeItem(AudioPlayerItem item)
            {
                // Captured before Dispose, so the check does not depend on the item's state after
                // disposal.
                bool stopEvent = item.IsStarted;
                item.Dispose();
                if (stopEvent)
                {
                    try
                    {
                        var aea = new AudioPlayerEventArgs(item.Id, item.ToString());
                        AudioPlaybackStopEvent(this, aea);
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "DisposeItem", "Error executing StopEvent: " + ex.Message);
                    }
                }
            }

            public override void Clear()
            {
                lock (m_innerList)
                {
                    for (int i = 0; i < m_innerList.Count; i++)
                    {
                        var item = m_innerList[i];
                        // RemoveAt(i--) keeps i at 0, so each pass takes the current first item.
                        // With three items, for example, there are three passes at index 0 and
                        // then the list is empty.
                        m_innerList.RemoveAt(i--);

                        DisposeItem(item);
                    }
                }
            }
            public override void Remove(int id)
            {
                lock (m_innerList)
                {
                    for (int i = 0; i < m_innerList.Count; i++)
                    {
                        // Unlike the base version, this removes every item with the id, not just
                        // the first; i-- makes the loop look again at the slot the next item slid
                        // into.
                        if (m_innerList[i].Id == id)
                        {
                            var item = m_innerList[i];
                            m_innerList.RemoveAt(i--);

                            DisposeItem(item);
                        }
                    }
                }
            }
            public override void Remove(AudioPlayerItem item)
            {
                lock (m_innerList)
                {
                    // Items that are not in the list are ignored, so they are neither disposed nor
                    // reported.
                    if (m_innerList.Contains(item))
                    {
                        DisposeItem(item);
                        m_innerList.Remove(item);
                    }
                }
            }
            public override void Add(AudioPlayerItem item)
            {
                lock (m_innerList)
                {
                    // Unless the item allows concurrent play, an item whose id is already present
                    // is dropped without a message. Exists takes the same lock again, which
                    // Monitor allows on the same thread.
                    if (!item.PlayConcurrent && Exists(item.Id))
                    {
                        System.Diagnostics.Debug.WriteLine("ExecAlarmEventList::Add() Not adding because one item of same ID already present.");
                        return;
                    }

                    base.Add(item);

                    // StartTime is in DateTime ticks. A start time of 0 or in the past starts
                    // playback now; a future one waits for RecheckStatus.
                    if (DateTime.Now.Ticks >= item.StartTime)
                        StartItem(item);
                }
            }

            public override bool Exists(int id)
            {
                lock (m_innerList)
                {
                    foreach (var i in m_innerList)
                    {
                        if ((i != null) && (i.Id == id))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            public override int RecheckStatus()
            {
                // One timestamp serves the whole pass, so every item is judged against the same
                // instant.
                long curTime = DateTime.Now.Ticks;

                int c = 0;
                    
                lock (m_innerList)
                {
                    for(int i = 0; i < m_innerList.Count; i++)
                    {
                        var item = m_innerList[i];

                        // Start unstarted items
                        if (!item.IsStarted && (curTime >= item.StartTime))
                        {
                            StartItem(item);
                        }

                        // Remove stopped items
                        if (item.IsStopped)
                        {
                            // The item is removed before DisposeItem runs, and i-- keeps the loop
                            // on the element that slid into this index. An item that reports
                            // stopped right after starting in this pass is removed in the same
                            // pass.
                            m_innerList.RemoveAt(i--);
                            DisposeItem(item);
                        }
                    }

                    // The count is read under the lock, so the value returned matches the list
                    // after this pass.
                    c = m_innerList.Count;
                }

                return c;
            }
        }
    }
}
