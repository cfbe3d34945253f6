/*
 * Exposes talk begin, update and end events, each as a pre and a main event. Each Raise method
 * invokes the pre handlers and then the main handlers with the same sender and arguments, so pre
 * subscribers see every event first. All six events use the same lock-free compare-exchange
 * accessors over their own delegate field. Sources hands out one collection created with the
 * instance, and Dispose does nothing.
 */
using System;
using BosMon.Data;
using BosMon.Data.Processors;

internal sealed class TalkingEventProcessor : ITetraEventProcessor, IEventProcessor, IDisposable
{
    public string Name { get { return StringTable.GetString2(444658541); } }
    /// <summary>
    /// A null field means the event has no subscribers; each of the six fields backs exactly one
    /// event below.
    /// </summary>
    private EventHandler<TalkingEventArgs> talkingPreBegin;
    private EventHandler<TalkingEventArgs> talkingBegin;
    private EventHandler<TalkingEventArgs> talkingUpdate = null;
    private EventHandler<TalkingEventArgs> talkingPreUpdate = null;
    private EventHandler<TalkingEventArgs> talkingEnd = null;
    private EventHandler<TalkingEventArgs> talkingPreEnd = null;

    public event EventHandler<TalkingEventArgs> TalkingPreBeginEvent
    {
        add
        {
            // Snapshot of the current list; the loop builds on it and retries if another thread
            // changes the field first.
            EventHandler<TalkingEventArgs> attempt = talkingPreBegin;

            while (true)
            {
                var orig = attempt;
                var combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(orig, value);
                // CompareExchange stores the new list only if the field still equals orig and
                // always returns the value it found, so a mismatch means a concurrent change and
                // another pass with that value.
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingPreBegin, combined, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }

        remove
        {
            EventHandler<TalkingEventArgs> attempt = talkingPreBegin;

            while (true)
            {
                var orig = attempt;
                // Delegate.Remove returns the list unchanged if value was not subscribed, and null
                // once the last handler is removed.
                var reduced = (EventHandler<TalkingEventArgs>)Delegate.Remove(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingPreBegin, reduced, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }
    }

    /// <summary>
    /// Same compare-exchange pattern as TalkingPreBeginEvent, over talkingBegin; these handlers run
    /// after the pre-begin ones.
    /// </summary>
    public event EventHandler<TalkingEventArgs> TalkingBeginEvent
    {
        add
        {
            EventHandler<TalkingEventArgs> attempt = talkingBegin;
            while (true)
            {
                var orig = attempt;
                var combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingBegin, combined, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }

        remove
        {
            EventHandler<TalkingEventArgs> attempt = talkingBegin;
            while (true)
            {
                var orig = attempt;
                var reduced = (EventHandler<TalkingEventArgs>)Delegate.Remove(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingBegin, reduced, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }
    }

    /// <summary>
    /// Main update event over talkingUpdate, invoked after TalkingPreUpdateEvent handlers.
    /// </summary>
    public event EventHandler<TalkingEventArgs> TalkingUpdateEvent
    {
        add
        {
            EventHandler<TalkingEventArgs> attempt = talkingUpdate;

            while (true)
            {
                var orig = attempt;
                var combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingUpdate, combined, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }

        remove
        {
            EventHandler<TalkingEventArgs> attempt = talkingUpdate;

            while (true)
            {
                var orig = attempt;
                var reduced = (EventHandler<TalkingEventArgs>)Delegate.Remove(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingUpdate, reduced, orig);

                if ((object)attempt == (object)orig)
                    break;
            }
        }
    }

    /// <summary>
    /// Pre-update event over talkingPreUpdate, invoked first by RaiseTalkingUpdate.
    /// </summary>
    public event EventHandler<TalkingEventArgs> TalkingPreUpdateEvent
    {
        add
        {
            EventHandler<TalkingEventArgs> attempt = talkingPreUpdate;

            while (true)
            {
                var orig = attempt;
                var combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingPreUpdate, combined, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }

        remove
        {
            EventHandler<TalkingEventArgs> attempt = talkingPreUpdate;

            while (true)
            {
                var orig = attempt;
                var reduced = (EventHandler<TalkingEventArgs>)Delegate.Remove(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingPreUpdate, reduced, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }
    }

    /// <summary>
    /// Main end event over talkingEnd, invoked after TalkingPreEndEvent handlers.
    /// </summary>
    public event EventHandler<TalkingEventArgs> TalkingEndEvent
    {
        add
        {
            EventHandler<TalkingEventArgs> attempt = talkingEnd;

            while (true)
            {
                var orig = attempt;
                var combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingEnd, combined, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }

        remove
        {
            EventHandler<TalkingEventArgs> attempt = talkingEnd;

            while (true)
            {
                var orig = attempt;
                var reduced = (EventHandler<TalkingEventArgs>)Delegate.Remove(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingEnd, reduced, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }
    }

    /// <summary>
    /// Pre-end event over talkingPreEnd, invoked first by RaiseTalkingEnd.
    /// </summary>
    public event EventHandler<TalkingEventArgs> TalkingPreEndEvent
    {
        add
        {
            EventHandler<TalkingEventArgs> attempt = talkingPreEnd;
            while (true)
            {
                var orig = attempt;
                var combined = (EventHandler<TalkingEventArgs>)Delegate.Combine(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingPreEnd, combined, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }

        remove
        {
            EventHandler<TalkingEventArgs> attempt = talkingPreEnd;

            while (true)
            {
                var orig = attempt;
                var reduced = (EventHandler<TalkingEventArgs>)Delegate.Remove(orig, value);
                attempt = System.Threading.Interlocked.CompareExchange(ref talkingPreEnd, reduced, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the same collection instance on every call, typed as the interface.
    /// </summary>
    public ITetraSourceCollection Sources
    {
        get
        {
            return sources;
        }
    }

    /// <summary>
    /// Created with the processor and never reassigned by this class.
    /// </summary>
    private TetraSourceCollection sources = new TetraSourceCollection();

    public void RaiseTalkingBegin(object sender, TalkingEventArgs e)
    {
        // Each ?.Invoke reads its field once, so a concurrent removal cannot turn it null between
        // the check and the call. If a pre handler throws, the main handlers are not invoked.
        talkingPreBegin?.Invoke(sender, e);
        talkingBegin?.Invoke(sender, e);
    }

    public void RaiseTalkingUpdate(object sender, TalkingEventArgs e)
    {
        // Same pre-then-main order as RaiseTalkingBegin, over the update pair.
        talkingPreUpdate?.Invoke(sender, e);
        talkingUpdate?.Invoke(sender, e);
    }

    public void RaiseTalkingEnd(object sender, TalkingEventArgs e)
    {
        // Same pre-then-main order, over the end pair.
        talkingPreEnd?.Invoke(sender, e);
        talkingEnd?.Invoke(sender, e);
    }

    /// <summary>
    /// Holds no resources: subscribers and sources stay in place after Dispose.
    /// </summary>
    public void Dispose()
    {
    }
}
