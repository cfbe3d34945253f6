/*
 * Base record for a scheduled alarm action: an integer id, a start time and two flags. Start and
 * Stop only ever set their flag to true, and nothing here resets them, so an item goes from
 * unstarted to started and then to stopped. Subclasses may override the flags, the start time and
 * both transitions.
 */
namespace TelegramsEvents
{
    namespace Actions
    {
        internal class AlarmEventItem
        {
            private bool m_isStarted = false;
            private bool m_isStopped = false;

            /// <summary>
            /// Protected so subclasses can set it directly; AudioPlayerEventList compares it with
            /// DateTime.Now.Ticks, so it holds ticks.
            /// </summary>
            protected long m_startTime = 0;

            protected int m_id = 0;
            public int Id
            {
                get
                {
                    return m_id;
                }
            }

            public AlarmEventItem()
            {
            }

            public virtual bool IsStarted
            {
                get
                {
                    return m_isStarted;
                }
            }
            public virtual bool IsStopped
            {
                get
                {
                    return m_isStopped;
                }
            }

            public virtual long StartTime
            {
                get
                {
                    return m_startTime;
                }
                set
                {
                    m_startTime = value;
                }
            }

            public virtual void Start()
            {
                m_isStarted = true;
            }
            public virtual void Stop()
            {
                m_isStopped = true;
            }
        }
    }
}
