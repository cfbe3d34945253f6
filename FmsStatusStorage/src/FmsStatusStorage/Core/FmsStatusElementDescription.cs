/*
 * Bundles four description objects (Bos, Lkz, Okz and Fzg) and republishes their change
 * notifications through one OnModified event. Each description setter moves the private
 * OnModifiedHandler subscription from the old object to the new one. As a result, a change raised
 * by any currently held description reaches this object's subscribers. Subscribers live in
 * mOnModified, which starts as a no-op delegate and is updated by compare-and-swap loops called
 * from the event accessors. The three text properties read only from the Fzg description.
 */
using System;
using BosMon.Data.Descriptions;

namespace FmsStatusStorage.Core
{
    public sealed class FmsStatusElementDescription
    {
        private EventHandler<EventArgs> mOnModified;
        private FmsFzgDescription mFzgDescription;
        private FmsOkzDescription mOkzDescription;
        private FmsLkzDescription mLkzDescription;
        private FmsBosDescription mBosDescription;

        public FmsStatusElementDescription(FmsBosDescription bosDescription, FmsLkzDescription lkzDescription, 
            FmsOkzDescription okzDescrption, FmsFzgDescription fzgDescription)
        {
            // Starting with a no-op delegate keeps mOnModified non-null, so OnModifiedHandler can
            // invoke it without a null check and the event accessors never pass null to
            // Monitor.Enter. Subscribers hold no reference to this no-op, so they cannot remove
            // it.
            mOnModified = ((object sender, EventArgs e) => { });

            // Assigning through the properties rather than the fields attaches OnModifiedHandler
            // to each non-null argument; a null argument just leaves that slot empty and
            // unsubscribed.
            BosDescription = bosDescription;
            LkzDescription = lkzDescription;
            OkzDescription = okzDescrption;
            FzgDescription = fzgDescription;
        }

        /// <summary>
        /// Delegate.Combine builds a new delegate from the observed list plus handler, and
        /// CompareExchange stores it only if mOnModified still equals that observed value.
        /// Otherwise the loop retries with the value another thread wrote, so a concurrent addition
        /// is not overwritten.
        /// </summary>
        private void AddCallback(EventHandler<EventArgs> handler)
        {
            EventHandler<EventArgs> expected;
            EventHandler<EventArgs> eventHandler = mOnModified;
            do
            {
                expected = eventHandler;
                EventHandler<EventArgs> value = (EventHandler<EventArgs>)System.Delegate.Combine(expected, handler);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref mOnModified, value, expected);
            } while (eventHandler != expected);
        }

        /// <summary>
        /// Same retry loop as AddCallback, but Delegate.Remove drops the last matching occurrence
        /// of handler and returns the list unchanged if handler is absent, so removing an unknown
        /// handler changes nothing.
        /// </summary>
        private void RemoveCallback(EventHandler<EventArgs> handler)
        {
            EventHandler<EventArgs> eventHandler = mOnModified;
            EventHandler<EventArgs> expected;
            do
            {
                expected = eventHandler;
                var value = (EventHandler<EventArgs>)System.Delegate.Remove(expected, handler);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref mOnModified, value, expected);
            } while (eventHandler != expected);
        }

        public event EventHandler<EventArgs> OnModified
        {
            add
            {
                // The monitor is taken on the delegate instance current at entry; lockTaken
                // together with the finally block ensures Exit runs only if Enter actually
                // acquired it.
                EventHandler<EventArgs> lockObject = mOnModified;
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                    AddCallback(value);
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(lockObject);
                }
            }
            remove
            {
                EventHandler<EventArgs> lockObject = mOnModified;
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                    RemoveCallback(value);
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Single handler attached to every held description; it passes the sender and arguments
        /// through unchanged, so subscribers receive the inner description's sender rather than
        /// this object.
        /// </summary>
        private void OnModifiedHandler(object sender, EventArgs e)
        {
            mOnModified(sender, e);
        }

        /// <summary>
        ///  Sets Mon-config element description. 
        /// </summary>
        public FmsBosDescription BosDescription
        {
            get
            {
                return mBosDescription;
            }

            set
            {
                // Unsubscribing before subscribing means a replaced description stops forwarding
                // changes, and reassigning the same instance still leaves exactly one
                // subscription. The swap itself does not raise OnModified.
                if (mBosDescription != null)
                    mBosDescription.OnModified -= OnModifiedHandler;

                if (value != null)
                    value.OnModified += OnModifiedHandler;

                mBosDescription = value;
            }
        }

        /// <summary>
        ///  Sets Mon-config element description. 
        /// </summary>
        public FmsFzgDescription FzgDescription 
        {
            get
            {
                return mFzgDescription;
            }

            set
            {
                // Same unsubscribe-then-subscribe order as BosDescription.
                if (mFzgDescription != null)
                    mFzgDescription.OnModified -= OnModifiedHandler;

                if (value != null)
                    value.OnModified += OnModifiedHandler;

                mFzgDescription = value;
            }
        }

        /// <summary>
        ///  Sets Mon-config element description. 
        /// </summary>
        public FmsLkzDescription LkzDescription 
        {
            get
            {
                return mLkzDescription;
            }

            set
            {
                if (mLkzDescription != null)
                    mLkzDescription.OnModified -= OnModifiedHandler;

                if (value != null)
                    value.OnModified += OnModifiedHandler;

                mLkzDescription = value;
            }
        }

        /// <summary>
        ///  Sets Mon-config element description. 
        /// </summary>
        public FmsOkzDescription OkzDescription
        {
            get
            {
                return mOkzDescription;
            }

            set
            {
                if (mOkzDescription != null)
                    mOkzDescription.OnModified -= OnModifiedHandler;

                if (value != null)
                    value.OnModified += OnModifiedHandler;

                mOkzDescription = value;
            }
        }

        public string LongDescription
        {
            get
            {
                // Reads through to whatever Fzg description is held now, so later FzgDescription
                // assignments are reflected; empty string when none is set.
                return (mFzgDescription != null) ? mFzgDescription.LongDescription : string.Empty;
            }
            // Assigned values are discarded, so writing this property has no effect.
            set
            {
                // read-only
            }
        }
        
        public string ShortDescription
        {
            get
            {
                // Same read-through and empty-string fallback as LongDescription.
                return (mFzgDescription != null) ? mFzgDescription.ShortDescription : string.Empty;
            }
            set
            {
                // read-only
            }
        }
        
        public string Location
        {
            get
            {
                // Same read-through and empty-string fallback as LongDescription.
                return (mFzgDescription != null) ? mFzgDescription.Location : string.Empty;
            }
            set
            {
                // read-only
            }
        }
    }
}
