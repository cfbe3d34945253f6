using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;


namespace BosMon.Collections
{
    /// <summary>
    /// A thread-safe enumerator that acquires a lock before iteration and releases it on disposal.
    /// </summary>
    /// <typeparam name="T">The type of elements in the enumerator.</typeparam>
    public class SafeEnumerator<T>: IEnumerator<T>
    {
        /// <summary>
        /// The inner enumerator being wrapped.
        /// </summary>
        private readonly IEnumerator<T> m_inner;

        /// <summary>
        /// The lock object used to synchronize access.
        /// </summary>
        private readonly object m_lock;

        /// <summary>
        /// Tracks whether the enumerator has been disposed.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>Initializes a new instance of the <see cref="SafeEnumerator{T}"/> class wrapping an existing enumerator.
        /// </summary>
        /// <param name="inner">The inner enumerator to wrap.</param>
        /// <param name="lock">The lock object to acquire.</param>
        public SafeEnumerator(IEnumerator<T> inner, object @lock)
        {
            m_inner = inner;
            m_lock = @lock;

            // The lock is held from construction until Dispose, and writers using the same lock
            // block that whole time; foreach calls Dispose on exit.
            Monitor.Enter(m_lock);  // Блокируем потокобезопасный доступ
        }

        /// <summary>
        /// Initializes a new instance of the SafeEnumerator class, acquiring a lock and creating the inner enumerator.
        /// </summary>
        /// <param name="lock">The lock object to acquire.</param>
        /// <param name="createInner">A function that creates the inner enumerator.</param>
        public SafeEnumerator(object @lock, Func<IEnumerator<T>> createInner)
        {
            m_lock = @lock;

            Monitor.Enter(m_lock);  // Блокируем потокобезопасный доступ

            try
            {
                // The inner enumerator is created while the lock is held, so writers that take the
                // same lock cannot change the collection between creation and the first MoveNext.
                m_inner = createInner();
            }
            catch
            {
                // No instance reaches the caller when createInner throws, so nothing could call
                // Dispose; the lock is released here or it stays held by this thread for good.
                Monitor.Exit(m_lock);
                throw;
            }
        }

        /// <summary>
        /// Releases the lock and disposes of the enumerator.
        /// </summary>
        public void Dispose()
        {
            // Without this guard a second Dispose would call Monitor.Exit again, either throwing
            // SynchronizationLockException or releasing an outer hold the same thread took on this
            // lock.
            if (m_isDisposed)
                return;

            // Monitor ownership is per thread, so Dispose must run on the thread that built this
            // instance.
            Monitor.Exit(m_lock);   // Разблокируем потокобезопасный доступ

            // This is set only after Exit succeeds, so if Exit throws the instance still counts as
            // undisposed.
            m_isDisposed = true;
        }

        /// <summary>
        /// Gets the current element in the enumeration.
        /// </summary>
        public T Current => m_inner.Current;

        /// <summary>
        /// Gets the current element in the enumeration as an object.
        /// </summary>
        object IEnumerator.Current => Current;

        /// <summary>
        /// Advances the enumerator to the next element in the collection.
        /// </summary>
        /// <returns>True if the enumerator was successfully advanced to the next element; false if it has reached the end of the collection.</returns>
        public bool MoveNext()  => m_inner.MoveNext();

        /// <summary>
        /// Resets the enumerator to its initial position before the first element.
        /// </summary>
        public void Reset()     => m_inner.Reset();
    }
}
