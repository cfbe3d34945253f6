/*
 * Keeps four description objects (Bos, Lkz, Okz and Fzg) and forwards every change notification
 * they raise through its own OnModified event. Each description setter detaches OnModifiedHandler
 * from the previous object and attaches it to the new one. The subscriber list mOnModified begins
 * as a no-op delegate and is changed only by compare-and-swap loops inside the event accessors.
 * LongDescription, ShortDescription and Location read through to the Fzg description. Unlike
 * FmsStatusElementDescription, the class is not sealed.
 */
using System;
using BosMon.Data.Descriptions;

namespace FmsStatusStorage.Core
{
    public class FmsStatusItemDescription
    {
        private EventHandler<EventArgs> mOnModified;
        private FmsFzgDescription mFzgDescription;
        private FmsOkzDescription mOkzDescription;
        private FmsLkzDescription mLkzDescription;
        private FmsBosDescription mBosDescription;

        public FmsStatusItemDescription(FmsBosDescription bosDescription, FmsLkzDescription lkzDescription,
            FmsOkzDescription okzDescrption, FmsFzgDescription fzgDescription)
        {
            // The no-op initial delegate keeps mOnModified non-null, so OnModifiedHandler can call
            // it directly and Monitor.Enter in the accessors always receives an object.
            mOnModified = ((object sender, EventArgs e) => { });

            // Going through the property setters subscribes to each non-null description; passing
            // null leaves that slot empty.
            BosDescription = bosDescription;
            LkzDescription = lkzDescription;
            OkzDescription = okzDescrption;
            FzgDescription = fzgDescription;
        }

        /// <summary>
        /// Combines the observed delegate with handler and publishes the result with
        /// CompareExchange only if the field is unchanged. If another thread wrote first, the loop
        /// retries with that newer value so neither addition is lost.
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
        /// Mirrors AddCallback using Delegate.Remove, which removes the last matching occurrence
        /// and leaves the list as it was when handler is not present.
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
                // The lock object is the delegate instance read at entry; lockTaken and the
                // finally block make sure Exit is called only after a successful Enter.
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
        /// Shared by all four held descriptions; it forwards the original sender and arguments
        /// unchanged, so subscribers cannot tell from this call which slot changed except by the
        /// sender.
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
                // Detaching before attaching stops the old description from forwarding and keeps a
                // single subscription when the same instance is assigned again. No OnModified is
                // raised for the swap itself.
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
                // Same detach-then-attach order as BosDescription.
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
                // Reads the current Fzg description on each access, and falls back to an empty
                // string when none is held.
                return (mFzgDescription != null) ? mFzgDescription.LongDescription : string.Empty;
            }
            // Writes are ignored; nothing is stored.
            set
            {
                // read-only
            }
        }

        public string ShortDescription
        {
            get
            {
                // Same read-through and empty fallback as LongDescription.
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
                // Same read-through and empty fallback as LongDescription.
                return (mFzgDescription != null) ? mFzgDescription.Location : string.Empty;
            }
            set
            {
                // read-only
            }
        }
    }
}
