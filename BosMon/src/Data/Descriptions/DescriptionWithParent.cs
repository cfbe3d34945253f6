/*
 * A description without a location that follows a parent of type U and raises the parent's
 * ItemModified again as its own. Setting or clearing the parent moves that subscription under a
 * lock.
 */
using System;

namespace BosMon.Data.Descriptions
{
    public abstract class DescriptionWithParent<T, U> : Description<T>, IDescriptionWithParent<U>
        where T : Description<T> where U : class, IDescription
    {
        volatile U m_parent;
        readonly object m_parentLock = new object();

        public DescriptionWithParent(String address, String shortDesc, String longDescr, U parent)
            : base(address, shortDesc, longDescr)
        {
            // Assigned through the property, so the parent's events are subscribed to from the
            // start.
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
        /// Returns true only on a new reference, and only then does the Parent setter raise
        /// ItemModified.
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
            set { Parent = (U)value; }
        }

        /// <summary>
        /// Reports a change if the base fields were cleared or a parent was detached.
        /// </summary>
        protected override bool InternalClear()
        {
            bool mod = base.InternalClear();
            mod |= InternalUpdateParent(null);
            return mod;
        }

        public override bool IsEmpty()
        {
            // Any attached parent, even an empty one, makes this non-empty.
            return m_parent == null && base.IsEmpty();
        }

        void OnParentModified(object sender, DescriptionItemModifiedEventArgs e)
        {
            OnItemModified();
        }
    }
}
