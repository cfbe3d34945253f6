/*
 * Pauses an IRunnable for the span of a using block. With acquire true, the constructor calls Stop
 * and the first Dispose calls Start. With acquire false, no target is kept, so Dispose does
 * nothing.
 */
using System;

internal sealed class SharedResourceGuard : IDisposable
{
    private readonly IRunnable target;
    private bool disposed = false;

    public SharedResourceGuard(IRunnable runnable, bool acquire)
    {
        if (acquire)
        {
            runnable.Stop();
            target = runnable;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (target != null)
                {
                    target.Start();
                }
            }

            // Set after the restart, so a second Dispose does not call Start again.
            disposed = true;
        }
    }

}
