/*
 * Holds a set of items that may be known only by id, resolving the ids lazily through the
 * subclass's GetAvailableValues. The result is cached until GetRevision reports a different
 * revision. All data lives in one immutable State that each operation reads once and replaces
 * whole, so a reader never mixes ids and values from different updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BosMon.Data.Serialization;

namespace BosMon.UserManagement
{
    public abstract class LazyIdsArray<T> where T : IId
    {
        protected abstract int GetRevision();

        protected abstract IEnumerable<T> GetAvailableValues();

        private State m_state = State.Empty;

        public LazyIdsArray() { }

        public LazyIdsArray(int[] ids)
        {
            m_state = new State(ids, null, null);
        }

        public LazyIdsArray(T[] value)
        {
            m_state = CreateState(value);
        }
        /// <summary>
        /// Null or empty arrays, and arrays with an Id of 0, are stored as values only and returned
        /// unchanged. Otherwise the ids are kept too, and the null revision forces one
        /// re-resolution on first read.
        /// </summary>
        private static State CreateState(T[] value)
        {
            if (value == null || value.Length == 0 || value.Any(x => x.Id == 0))
            {
                return new State(null, value, null);
            }
            return new State(value.Select(x => x.Id).ToArray(), value, null);
        }
        public LazyIdsArray(LazyIdsArray<T> array)
        {
            m_state = array.m_state;
        }

        /// <summary>
        /// Order follows the available values and unmatched ids are dropped; for example, ids {7,
        /// 3} against items 3, 5, 7 give 3, 7.
        /// </summary>
        private T[] GetValues(int[] ids)
        {
            if (ids != null)
            {
                var values = GetAvailableValues();
                if (values != null)
                {
                    return values.Where(x => ids.Contains(x.Id)).ToArray();
                }
            }
            return null;
        }

        public T[] ToArray()
        {
            return Values;
        }

        public T[] Values
        {
            get
            {
                var state = m_state;
                if (state.Ids == null)
                {
                    return state.Values; // null or empty
                }
                var revision = GetRevision();
                if (state.Values == null || state.Revision != revision)
                {
                    var values = GetValues(state.Ids);
                    // Installs the cache only if no other write replaced the state meanwhile; the
                    // resolved values are returned either way.
                    Interlocked.CompareExchange(ref m_state, new State(state.Ids, values, revision), state);
                    return values;
                }
                return state.Values;
            }
            set
            {
                m_state = CreateState(value);
            }
        }

        public int[] Ids
        {
            get
            {
                var state = m_state;
                // The copy keeps callers from changing the stored ids; without ids, they are
                // derived from the values.
                var ids = (int[])state.Ids?.Clone();
                if (ids == null)
                {
                    var values = state.Values;
                    if (values == null)
                    {
                        return null;
                    }
                    ids = values.Select(x => x.Id).ToArray();
                }
                return ids;
            }
            set
            {
                // Drops the resolved values, so the next Values read resolves these ids.
                m_state = new State(value, null, null);
            }
        }

        public void Clear()
        {
            m_state = State.Empty;
        }

        public bool IsEmpty()
        {
            var state = m_state;
            return (state.Ids == null || state.Ids.Length == 0) && (state.Values == null || state.Values.Length == 0);
        }

        /// <summary>
        /// Shares the other array's state and arrays, whereas CopyFrom copies both arrays.
        /// </summary>
        public void Import(LazyIdsArray<T> array)
        {
            this.m_state = array.m_state;
        }

        internal void CopyFrom(LazyIdsArray<T> array)
        {
            var sourceState = array.m_state;
            this.m_state = new State(sourceState.Ids?.ToArray(), sourceState.Values?.ToArray(), sourceState.Revision);
        }

        private sealed class State
        {
            public static readonly State Empty = new State(null, null, null);

            public readonly int[] Ids;
            public readonly T[] Values;
            /// <summary>
            /// Null means the values were never resolved against a revision.
            /// </summary>
            public readonly int? Revision;

            public State(int[] ids, T[] values, int? revision)
            {
                Ids = ids;
                Values = values;
                Revision = revision;
            }
        }
    }
}
