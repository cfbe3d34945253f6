using System;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// Defines event arguments for the IDescription.ItemModified item.
    /// </summary>
    public class DescriptionItemModifiedEventArgs : EventArgs
    {
        public readonly IDescription OldItem;
        public readonly IDescription NewItem;

        /// <summary>
        /// Item did not change.
        /// </summary>
        /// <param name="item">Del/Add item.</param>
        public DescriptionItemModifiedEventArgs(IDescription item)
        {
            // Same reference in both fields, which makes IsItemExchanged return false.
            OldItem = NewItem = item;
        }

        /// <summary>
        /// Item did change or delete.
        /// </summary>
        /// <param name="oldItem">Old item.</param>
        /// <param name="newItem">New item (null if deleted).</param>
        public DescriptionItemModifiedEventArgs(IDescription oldItem, IDescription newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        /// <summary>
        /// True if item exchanged or deleted, false if Add/Del.
        /// </summary>
        /// <returns></returns>
        public bool IsItemExchanged()
        {
            // Reference comparison: a distinct but equal item still counts as exchanged.
            return !(OldItem == NewItem);
        }
    }
}
