/*
 * Holds a read lock on the given ReaderWriterLockSlim from construction until Dispose, so writers
 * wait for the whole enumeration while other readers may proceed; all enumeration members forward
 * to the inner enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;



namespace BosMon.Collections
{
    public class ThreadSafeEnumeratorReaderWriterLockSlim<T> : IEnumerator<T>
        {
        private readonly IEnumerator<T> m_inner;
        private readonly ReaderWriterLockSlim m_readerWriterLockSlim;
       
        public ThreadSafeEnumeratorReaderWriterLockSlim(
            IEnumerator<T> inner,
            ReaderWriterLockSlim readerWriterLockSlim
        )
            {
            m_inner = inner;
            m_readerWriterLockSlim = readerWriterLockSlim;
            // The lock is entered here, so each instance must be disposed once, on the thread that
            // created it, to release it.
            m_readerWriterLockSlim.EnterReadLock();
            }

        public void Dispose()
        {
            m_readerWriterLockSlim.ExitReadLock();
            }

        public T Current
        {
            get { return m_inner.Current; }
        }

        Object IEnumerator.Current
        {
            get { return Current; }
        }
            
        public bool MoveNext()
        {
            return m_inner.MoveNext();
            }

        public void Reset()
        {
            m_inner.Reset();
            }
        }
    }
