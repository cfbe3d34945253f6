/*
 * Guarded list that the action lists build on. Every member that changes or searches the list
 * locks the inner list itself. Subclasses that take the same lock can still call these members,
 * because the lock is re-entrant for the same thread. Lookups by id only match elements that are
 * AlarmEventItem instances; other elements are skipped, so for an unrelated T they never find
 * anything.
 */
using BosMon.Log;
using System;
using System.Collections.Generic;

namespace TelegramsEvents
{
    namespace Actions
    {
        internal class AlarmEventList<T>
        {
            /// <summary>
            /// Protected so subclasses can both use it as the lock object and edit it directly.
            /// </summary>
            protected List<T> m_innerList;

            public AlarmEventList()
            {
                m_innerList = new List<T>();
            }

            public int Count
            {
                get
                {
                    return m_innerList.Count;
                }
            }

            public virtual void Add(T t)
            {
                // Null is rejected before locking, so Add never puts a null element into the list.
                if (t == null)
                    throw new ArgumentNullException();

                lock (m_innerList)
                {
                    m_innerList.Add(t);
                }
            }
            public virtual void Clear()
            {
                lock (m_innerList)
                {
                    m_innerList.Clear();
                }
            }
            public virtual void Remove(T t)
            {
                lock (m_innerList)
                {
                    m_innerList.Remove(t);
                }
            }
            /// <summary>
            /// Removes only the first element with this id; a second element with the same id stays
            /// in the list.
            /// </summary>
            public virtual void Remove(int id)
            {
                T item = default(T);

                lock (m_innerList)
                {
                    foreach (T i in m_innerList)
                    {
                        AlarmEventItem aei = i as AlarmEventItem;
                        if (aei != null)
                        {
                            if (aei.Id == id)
                            {
                                item = i;
                                break;
                            }
                        }
                    }
                    // Removal happens after the loop, because removing inside the foreach would
                    // invalidate the enumerator.
                    if (item != null)
                        m_innerList.Remove(item);
                }
            }

            public virtual bool Exists(int id)
            {
                bool result = false;
                lock (m_innerList)
                {
                    foreach (T i in m_innerList)
                    {
                        AlarmEventItem aei = i as AlarmEventItem;
                        if (aei != null)
                        {
                            if (aei.Id == id)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                    return result;
                }
            }

            /// <summary>
            /// On a miss it returns false and leaves val as default(T).
            /// </summary>
            public virtual bool TryGetValue(int id, out T val)
            {
                bool result = false;
                val = default(T);
                lock (m_innerList)
                {
                    foreach (T i in m_innerList)
                    {
                        AlarmEventItem aei = i as AlarmEventItem;
                        if (aei != null)
                        {
                            if (aei.Id == id)
                            {
                                result = true;
                                val = i;
                                break;
                            }
                        }
                    }
                    return result;
                }
            }

            /// <summary>
            /// The base list has no scheduling, so it reports zero; subclasses return the count of
            /// items that remain.
            /// </summary>
            public virtual int RecheckStatus()
            {
                return 0;
            }
        }
    }
}
