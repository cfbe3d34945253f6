using System;
using System.Threading;

/// <summary>
/// Takes a read or write lock of a <see cref="ReaderWriterLockSlim"/> until the returned object is
/// disposed.
/// </summary>
internal static class LockExtensions
{
    public static IDisposable ReaderLock(this ReaderWriterLockSlim rwLock)
    {
        rwLock.EnterReadLock();
        return new Releaser(rwLock.ExitReadLock);
    }

    public static IDisposable WriterLock(this ReaderWriterLockSlim rwLock)
    {
        rwLock.EnterWriteLock();
        return new Releaser(rwLock.ExitWriteLock);
    }

    private sealed class Releaser : IDisposable
    {
        private Action release;

        public Releaser(Action release)
        {
            this.release = release;
        }

        public void Dispose()
        {
            release?.Invoke();
            release = null;
        }
    }
}
