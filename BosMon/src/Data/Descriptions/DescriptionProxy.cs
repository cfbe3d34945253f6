/*
 * A read-only description that stands for an address and forwards its texts, location and
 * serialization to a parent description, which may be null. Setting Parent moves the subscription
 * to the parent's ItemModified under a lock. Any parent change or parent modification is raised
 * again as this proxy's ItemModified, followed by OnModified. Writes to the descriptions throw,
 * and with no parent every text reads as empty.
 */
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using System;

namespace BosMon.Data.Descriptions
{
    public abstract class DescriptionProxy<T> : IDescriptionWithParent<T>, IDescriptionProxy where T : class, IDescription
    {
        /// <summary>
        /// Volatile so that readers copy it into a local once and test that copy without taking the
        /// lock.
        /// </summary>
        volatile T m_parent;
        readonly object m_parentLock = new object();
        String m_address;

        public event EventHandler<DescriptionItemModifiedEventArgs> ItemModified;

        /// <summary>
        /// Raised together with ItemModified, for subscribers that take plain EventArgs.
        /// </summary>
        public event EventHandler<EventArgs> OnModified;

        public DescriptionProxy(String address)
        {
            m_address = address;
        }

        public virtual T Parent
        {
            get { return m_parent; }
            set
            {
                if (InternalUpdateParent(value))
                    OnItemModified();
            }
        }

        /// <summary>
        /// Returns true only when the reference changes. Moving the handler from the old to the new
        /// parent inside the lock keeps exactly one subscription, on the current parent. Callers
        /// raise the event after the lock is released.
        /// </summary>
        protected bool InternalUpdateParent(T parent)
        {
            lock (m_parentLock)
            {
                var oldParent = m_parent;
                if (parent == oldParent)
                    return false;

                if (oldParent != null)
                    oldParent.ItemModified -= OnParentModified;

                if (parent != null)
                    parent.ItemModified += OnParentModified;
                m_parent = parent;
                return true;
            }
        }

        IDescription IDescriptionWithParent.Parent
        {
            get { return Parent; }
            // The cast throws InvalidCastException when value is not null and not a T.
            set { Parent = (T)value; }
        }


        public String Address
        {
            get { return m_address; }
        }

        /// <summary>
        /// Example: null gives "" and " B1 " gives "B1".
        /// </summary>
        public static String GenNonNullTrimmedString(String s)
        {
            return s == null ? "" : s.Trim();
        }

        public static String GenNonNullString(String s)
        {
            return s == null ? "" : s;
        }

        /// <summary>
        /// ItemModified is raised before OnModified, and each only if it has subscribers.
        /// </summary>
        protected void OnItemModified()  // not virtual for simplicity
        {
            if (ItemModified != null)
                ItemModified(this, new DescriptionItemModifiedEventArgs(this));
            OnModified?.Invoke(this, EventArgs.Empty);
        }

        public String LongDescription
        {
            get
            {
                var parent = m_parent;
                return parent != null ? parent.LongDescription : String.Empty;
            }
            set
            {
                throw new NotSupportedException("A proxy description is read-only.");
            }
        }

        public String ShortDescription
        {
            get
            {
                var parent = m_parent;
                return parent != null ? parent.ShortDescription : String.Empty;
            }
            set
            {
                throw new NotSupportedException("A proxy description is read-only.");
            }
        }


        public String Location
        {
            get
            {
                var parent = m_parent;
                return parent != null ? parent.Location : String.Empty;
            }
        }

        /// <summary>
        /// Always false, whatever the parent.
        /// </summary>
        public bool StoreInStorage
        {
            get { return false; }
        }

        public String ExtensionName
        {
            get { return "Description"; }
        }

        void OnParentModified(object sender, DescriptionItemModifiedEventArgs e)
        {
            OnItemModified();
        }

        public virtual String GetFormattedAddress()
        {
            return Address;
        }

        /// <summary>
        /// IsEmpty is also true when a parent is set but is itself empty, so such a parent stays
        /// attached and no event is raised.
        /// </summary>
        public void Clear()
        {
            if (!IsEmpty())
            {
                InternalClear();
                OnItemModified();
            }
        }

        protected virtual void InternalClear()
        {
            InternalUpdateParent(null);
        }

        public virtual bool IsEmpty()
        {
            var parent = m_parent;
            return parent == null || parent.IsEmpty();
        }

        /// <summary>
        /// Only checks that the addresses match, throwing if they do not, and reports no change.
        /// Subclasses that hold their own data can override it to copy that data and return true.
        /// </summary>
        protected virtual bool InternalReplaceBy(IDescription description)
        {
            if (Address != description.Address)
                throw new BosMonInternalException("Cannot replace content, adress not equal");

            return false;
        }

        public bool ReplaceBy(IDescription description)  // not virtual, as also we rely non-virtual code
        {
            if (InternalReplaceBy(description))
            {
                OnItemModified();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Falls back from the long description to the short one and then to the address, so a
        /// proxy without a parent prints its address.
        /// </summary>
        public override String ToString()
        {
            String s = LongDescription;
            if (!String.IsNullOrEmpty(s))
                return s;

            s = ShortDescription;
            if (!String.IsNullOrEmpty(s))
                return s;

            return Address;
        }

        /// <summary>
        /// Without a parent nothing is written, and GetSerializedObjectName returns null.
        /// </summary>
        public virtual void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            var parent = m_parent;
            if (parent != null)
                parent.GetSerializedData(writer, additionalInfo);
        }
        public virtual String GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            var parent = m_parent;
            if (parent != null)
                return parent.GetSerializedObjectName(additionalInfo);
            return null;
        }
    }
}
