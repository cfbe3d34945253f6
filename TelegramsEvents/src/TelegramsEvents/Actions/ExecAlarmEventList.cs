/*
 * Queue of ExecItem objects that starts each item once its start time is reached and drops items
 * reporting IsStopped. All access to m_innerList happens under a lock on the list itself, so Add
 * and RecheckStatus can be called from different threads.
 */
using System;
using System.Diagnostics;

using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Log;
using BosMon.Utils;

using TelegramsEvents.Utils;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Actions
{
    class ExecAlarmEventList : AlarmEventList<ExecItem>
    {
        private ExecActionProvider m_parent;

		public ExecAlarmEventList(ExecActionProvider parent)
		{
			m_parent = parent;
		}
		
        public override void Add(ExecItem item)
        {
            lock (m_innerList)
            {
                // A non-concurrent item is rejected while any item with the same Id is still
                // listed. This includes one that already finished but was not yet pruned by
                // RecheckStatus.
                if (!item.ExecConcurrent && Exists(item.Id))
                {
                    Debug.WriteLine("ExecAlarmEventList::Add() Not adding because one item of same ID already present.");
                    return;
                }

                base.Add(item);

                // Items without delay start here, inside the lock; delayed ones wait for
                // RecheckStatus.
                if (DateTime.Now.Ticks >= item.StartTime)
					item.Start();
            }
        }

        public override bool Exists(int id)
        {
            // Monitor locks are reentrant, so the call from Add, which already holds this lock,
            // does not block.
            lock (m_innerList)
            {
                foreach (ExecItem item in m_innerList)
                {
                    if (item != null && item.Id == id)
                        return true;
                }

                return false;
            }
        }

		public override int RecheckStatus()
        {
            Int64 currentTicks = DateTime.Now.Ticks;

            lock (m_innerList)
            {
                for (int i = 0; i < m_innerList.Count; ++i)
                {
                    ExecItem item = m_innerList[i];

                    if (!item.IsStarted && currentTicks >= item.StartTime)
                    {
                        item.Start();
                    }

                    if (item.IsStopped)
                    {
						// Decrementing i re-examines the slot the next element moves into. With
						// [A, B] and A stopped at i = 0, i goes to -1 and then 0, so B is checked
						// next.
						m_innerList.RemoveAt(i--);
                    }
                }

                return m_innerList.Count;
            }
        }
    }
}
