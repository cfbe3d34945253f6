/*
 * A located description that also follows a parent of type U and raises the parent's ItemModified
 * again as its own. Parent changes move the event subscription under a lock, and clearing detaches
 * the parent along with the base fields.
 */
using System;

namespace BosMon.Data.Descriptions
{
    public abstract class DescriptionWithLocationAndParent<T, U> : DescriptionWithLocation<T>, IDescriptionWithParent<U>
        where T : DescriptionWithLocation<T> where U : class, IDescriptionWithLocation
    {
        volatile U m_parent;
        readonly object m_parentLock = new object();

        public DescriptionWithLocationAndParent(String address, String location, String shortDesc, String longDescr, U parent)
            : base(address, location, shortDesc, longDescr)
        {
            // Assigned through the property, so a non-null parent is subscribed to from
            // construction on.
            Parent = parent;
        }

        public virtual U Parent
        {
            get { return m_parent; }
            set
            {
                if (InternalUpdateParent(value))
                    OnItemModified();
            }
        }
        /// <summary>
        /// True only when the reference changes. The handler is moved from the old parent to the
        /// new one inside the lock.
        /// </summary>
        protected bool InternalUpdateParent(U parent)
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
            // Throws InvalidCastException when value is non-null and not a U.
            set { Parent = (U)value; }
        }

        protected override bool InternalClear()
        {
            bool mod = base.InternalClear();
            mod |= InternalUpdateParent(null);
            return mod;
        }

        public override bool IsEmpty()
        {
            // Unlike a proxy, this counts as non-empty whenever a parent is attached, even an
            // empty one.
            return m_parent == null && base.IsEmpty();
        }

        void OnParentModified(object sender, DescriptionItemModifiedEventArgs e)
        {
            OnItemModified();
        }
    }
}
