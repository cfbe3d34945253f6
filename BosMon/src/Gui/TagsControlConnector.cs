/*
 * Keeps a TagsControl in step with a set of account tags. Each tag maps to one TagControlItem
 * shown in the control. TagsAdded and TagsRemoved report each change, whether it comes from the
 * public methods or from clicking an item's close button. The Internal methods change the
 * dictionary and the control without raising events, so each public method raises exactly one
 * event per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BosMon.UserManagement;
using BosMon.Exceptions;

namespace BosMon.Gui
{
    public class TagsControlEventArgs : EventArgs
    {
        public readonly IAccountTag[] Tags;

        public TagsControlEventArgs(IAccountTag[] tags)
        {
            Tags = tags;
        }
    }

    public class TagsControlConnector
    {
        // what we're connecting:
        private readonly TagsControl m_tagsControl;
        /// <summary>
        /// Keyed by tag, so finding the tag for a closed item means a linear search over the
        /// entries.
        /// </summary>
        private readonly Dictionary<IAccountTag, TagControlItem> m_accountTags = new Dictionary<IAccountTag, TagControlItem>();

        public TagsControlConnector(TagsControl tagsControl)
        {
            m_tagsControl = tagsControl ?? throw new BosMonArgumentNullException();
        }

        public IAccountTag[] Tags
        {
            get
            {
                return m_accountTags.Keys.ToArray();
            }

            set
            {
                // Setting replaces all tags, raising TagsRemoved for the old ones and then
                // TagsAdded for the new ones.
                Clear();
                AddRange(value);
            }
        }

        public event EventHandler<TagsControlEventArgs> TagsRemoved;
        public event EventHandler<TagsControlEventArgs> TagsAdded;

        // adds internally
        protected void InternalAdd(IAccountTag tag)
        {
            // A duplicate throws before any item is created, leaving the control unchanged.
            if (m_accountTags.ContainsKey(tag))
                throw new BosMonArgumentException("tag already exists");

            TagControlItem item = new TagControlItem(tag.Name);
            item.CloseClick += OnItemCloseClick;

            m_tagsControl.Add(item);
            m_accountTags.Add(tag, item);
        }

        protected void InternalRemove(IAccountTag tag)
        {
            // The indexer throws KeyNotFoundException for a tag that isn't in the set.
            TagControlItem item = m_accountTags[tag];
            item.CloseClick -= OnItemCloseClick;

            m_tagsControl.Remove(item);
            m_accountTags.Remove(tag);
        }

        public void Add(IAccountTag tag)
        {
            InternalAdd(tag);
            TagsAdded?.Invoke(this, new TagsControlEventArgs(new IAccountTag[] { tag }));
        }

        public void Remove(IAccountTag tag)
        {
            InternalRemove(tag);
            TagsRemoved?.Invoke(this, new TagsControlEventArgs(new IAccountTag[] { tag }));
        }

        public void AddRange(IAccountTag[] tags)
        {
            if (tags != null)
            {
                foreach (IAccountTag tag in tags)
                {
                    // A duplicate throws midway, which keeps the tags added so far but raises no
                    // event.
                    InternalAdd(tag);
                }

                TagsAdded?.Invoke(this, new TagsControlEventArgs(tags));
            }
        }

        public void Clear()
        {
            IAccountTag[] tags = m_accountTags.Keys.ToArray();

            m_tagsControl.Clear();
            m_accountTags.Clear();

            // Raised even when there were no tags, in which case the array is empty.
            TagsRemoved?.Invoke(this, new TagsControlEventArgs(tags));
        }

        private void OnItemCloseClick(object sender, EventArgs e)
        {
            TagControlItem item = (TagControlItem)sender;
            IAccountTag tag = m_accountTags.FirstOrDefault(x => x.Value == item).Key;
            InternalRemove(tag);

            TagsRemoved?.Invoke(this, new TagsControlEventArgs(new IAccountTag[] { tag }));
        }
    }
}
