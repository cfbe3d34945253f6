/*
 * Coordinates readers and writers on one monitor object. The locks field counts active readers or
 * marks a writer, while readlocks and writelocks count threads still waiting to enter. Writers
 * wait on the SignalLock until no reader or writer holds the gate; readers wait on the monitor
 * while a writer holds it. AcquireReadLock and AcquireWriteLock wrap EnterRead and EnterWrite in
 * disposable objects so a using block pairs each Enter with its Exit. TryEnterRead and
 * TryEnterWrite only report the current state and acquire nothing.
 */
using AddTelegramDescriptions;
using System;

sealed class ReadWriteGate
{
    /// <summary>
    /// Positive: number of active readers; -1: a writer holds the gate; 0: free.
    /// </summary>
    int locks;
    int readlocks;
    int writelocks;
    SignalLock unlocker;
    
    readonly object Lock = new object();
    
    public ReadWriteGate()
    {
        unlocker = new SignalLock( Lock );
    }

    public bool TryEnterRead()
    {
        lock( Lock )
        {
            return locks > 0;
        }
    }

    public bool TryEnterWrite()
    {
        lock( Lock )
        {
            return locks < 0;
        }
    }

    public IDisposable AcquireWriteLock()
    {
        return new WriteLock(this);
    }

    public IDisposable AcquireReadLock()
    {
        return new ReadLock(this);
    }

    public void EnterWrite()
    {
        lock( Lock )
        {
            ++writelocks;
            // Loops because a signal can arrive while readers still hold the gate; writelocks
            // stays raised during the wait so arriving readers see a waiting writer.
            while (locks != 0)
                unlocker.WaitForSignal();
            --writelocks;
            locks = -1;
        }
    }

    public void EnterRead()
    {
        lock( Lock )
        {
            ++readlocks;
            // With a writer waiting, the reader signals one waiter and waits once on the monitor
            // before checking whether a writer holds the gate.
            if (writelocks > 0)
            {
                unlocker.SignalOne();
                System.Threading.Monitor.Wait(Lock);
            }
            while (locks < 0)
                System.Threading.Monitor.Wait(Lock);
            --readlocks;
            ++locks;
        }           
    }

    public void ExitWrite()
    {
        bool pulse = false;
        lock( Lock )
        {
            // Clears the writer mark; waiting readers are woken with PulseAll, otherwise one
            // waiter is signalled after the monitor is released.
            locks = 0;
            if( readlocks > 0 )
                System.Threading.Monitor.PulseAll(Lock);
            else
                pulse = true;
        }
        if (pulse)
            unlocker.SignalOne();
    }

    public void ExitRead()
    {
        bool pulse = false;
        lock( Lock )
        {
            --locks;
            // The last reader to leave signals one waiting writer outside the monitor.
            if( locks == 0 ) 
                pulse = true;
        }
        if (pulse)
            unlocker.SignalOne();
    }

    protected sealed class ReadLock : IDisposable
    {
        ReadWriteGate discr;
        bool disposed;

        public ReadLock(ReadWriteGate discr)
        {
            this.discr = discr;
            this.discr.EnterRead();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // The disposed flag keeps a second Dispose from calling ExitRead again.
            if (disposed == false)
            {
                if (disposing == true)
                {
                    discr.ExitRead();
                }
                disposed = true;
            }
        }
    }

    protected sealed class WriteLock : IDisposable
    {
        ReadWriteGate discr;
        bool disposed;

        public WriteLock(ReadWriteGate discr)
        {
            this.discr = discr;
            this.discr.EnterWrite();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // The disposed flag keeps a second Dispose from calling ExitWrite again.
            if (disposed == false)
            {
                if (disposing == true)
                {
                    discr.ExitWrite();
                }
                disposed = true;
            }
        }
    }
}
