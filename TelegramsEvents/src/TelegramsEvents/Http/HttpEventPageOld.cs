/*
 * Keeps a list of listeners, each with its own filter, description mode, text queue and wake
 * event, all guarded by one lock. EnqueueAction walks the list under the lock and skips listeners
 * whose filter rejects the telegram. For each remaining listener it serializes the telegram to XML
 * in that listener's description mode, queues the text and signals the listener's event. CancelAll
 * marks every listener disconnected and signals it, so a thread waiting on the event wakes and can
 * see the flag. AddListener and RemoveListener change the list under the same lock.
 */
using AddTelegramDescriptions;
using BosMon.Collections;
using BosMon.Communication.Reiley.AlarmManager;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Web;
using BosMon.Web.Request;
using HttpServer;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using TelegramFilter.Filter;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Http
{
    internal class HttpEventPageOld : IHttpPage
    {
        /// <summary>
        /// Per-client state shared between the thread that queues telegrams and the thread that
        /// waits on WakeupEvent; the lock-free queue lets the two exchange text without taking the
        /// list lock.
        /// </summary>
        class Listener
        {
            FilterList m_filterList;

            bool m_disconnected = false;
            LockFreeQueue<string> m_queue = new LockFreeQueue<string>();
            /// <summary>
            /// Auto-reset, so several Set calls before a wait count as one wakeup; the waiter
            /// should therefore drain the whole queue after each wake.
            /// </summary>
            AutoResetEvent m_wakeupEvent = new AutoResetEvent(false);
            /// <summary>
            /// Starts as NO, which means no description fields, but the constructor always
            /// overwrites it with the caller's value.
            /// </summary>
            Telegram.XML_DESCRIPTION m_withDescription = Telegram.XML_DESCRIPTION.NO;
            bool m_numericTags = false;

            public LockFreeQueue<string> Queue
            {
                get
                {
                    return m_queue;
                }
            }

            public AutoResetEvent WakeupEvent
            {
                get
                {
                    return m_wakeupEvent;
                }
            }

            public bool Disconnected
            {
                get
                {
                    return m_disconnected;
                }
            }

            public Telegram.XML_DESCRIPTION WithDescription
            {
                get
                {
                    return m_withDescription;
                }
            }

            public bool NumericTags
            {
                get
                {
                    return m_numericTags;
                }

                set
                {
                    m_numericTags = value;
                }
            }

            public FilterList FilterList
            {
                get
                {
                    return m_filterList;
                }
            }

            /// <summary>
            /// The flag is set before the signal so a waiter woken by it already reads Disconnected
            /// as true.
            /// </summary>
            public void Disconnect()
            {
                m_disconnected = true;
                m_wakeupEvent.Set();
            }

            public Listener(FilterList filterList, Telegram.XML_DESCRIPTION withDescription, bool numericTags)
            {
                m_filterList = filterList;
                m_numericTags = numericTags;
                m_withDescription = withDescription;
            }
        }

        string m_pageName;

        /// <summary>
        /// Also serves as the lock object for every access to the list, so adding, removing and
        /// iterating never overlap.
        /// </summary>
        List<Listener> m_listeners = new List<Listener>();

        public HttpEventPageOld(string pageName)
        {
            m_pageName = pageName;
        }

        public string[] RelativePaths
        {
            get
            {
                return new string[] { m_pageName };
            }
        }

        const string XML_HELLO = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n";

        /// <summary>
        /// The id, description and settings arguments do not shape the output; only the telegram,
        /// each listener's filter and each listener's description mode do.
        /// </summary>
        public void EnqueueAction(int id, string description, WebserverSettings settings, ITelegram telegram)
        {
            lock (m_listeners)
            {
                foreach (Listener l in m_listeners)
                {
                    if (ShouldISendTelegram(telegram, l.FilterList))
                    {
                        // Serialized once per matching listener because listeners may ask for
                        // different description modes; a listener without a filter list gets every
                        // telegram.
                        string txt = CreateXmlTelegram(telegram, l.WithDescription);
                        l.Queue.Enqueue(txt);
                        // Signalled after Enqueue so the woken listener already finds the text in
                        // its queue.
                        l.WakeupEvent.Set();
                    }
                }
            }
        }

        public void CancelAll()
        {
            lock (m_listeners)
            {
                foreach (var listener in m_listeners) listener.Disconnect();
            }
        }

        /// <summary>
        /// Example: with SHORT, the additional info names only the short-description index, and
        /// both the writer and GetSerializedObjectName receive that same info; with NO, the info
        /// stays null.
        /// </summary>
        private string CreateXmlTelegram(ITelegram telegram, Telegram.XML_DESCRIPTION withDescription)
        {
            // A fresh writer is made on every call, so concurrent calls share no writer state;
            // EMPTY_TAGS selects how the writer outputs elements without content.
            var serializer = new BosMon.Data.Serialization.BosMonXmlSerializationWriter(
                BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.EMPTY_TAGS);

            TelegramSerializationAdditionalInfo additionalInfo = null;

            // Any enum value not listed here leaves additionalInfo null and is therefore handled
            // like NO.
            switch (withDescription)
            {
                case Telegram.XML_DESCRIPTION.NO:
                    break;
                case Telegram.XML_DESCRIPTION.ALL:
                    additionalInfo = new TelegramSerializationAdditionalInfo(new int[] { AddTelegramDescriptionsPlugin.TelegramDescriptionIndex });
                    break;
                case Telegram.XML_DESCRIPTION.SHORT:
                    additionalInfo = new TelegramSerializationAdditionalInfo(new int[] { AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex });
                    break;
            }

            return serializer.Serialize(telegram, telegram.GetSerializedObjectName(additionalInfo), additionalInfo);
        }
        
        private void AddListener(Listener listener)
        {
            lock (m_listeners)
            {
                m_listeners.Add(listener);
            }
        }
        private void RemoveListener(Listener listener)
        {
            lock (m_listeners)
            {
                m_listeners.Remove(listener);
            }
        }

        /// <summary>
        /// A null filter list lets every telegram through; otherwise only the results MATCHED,
        /// ALL_MATCHED and AT_LEAST_ONE_MATCHED pass, and every other result returns false.
        /// </summary>
        bool ShouldISendTelegram(ITelegram telegram, FilterList filterList)
        {
            if (filterList != null)
            {
                FilterList.MATCH m = filterList.Matching(telegram);

                if (m != FilterList.MATCH.MATCHED &&
                    m != FilterList.MATCH.ALL_MATCHED
                    && m != FilterList.MATCH.AT_LEAST_ONE_MATCHED
                    )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Answers every request to this page with status OK, whatever the file name or extension.
        /// </summary>
        public HttpStatusCode Respond(IBosMonHttpListenerContext context, string fileName, string fileExt)
        {
            return HttpStatusCode.OK;
        }
    }
}
