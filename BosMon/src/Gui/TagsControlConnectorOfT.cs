using System;
using System.Collections.Generic;
using System.Linq;
using BosMon.Exceptions;

namespace BosMon.Gui
{
	/// <summary>
	/// Shows values of any type as tags of a TagsControl (each by its ToString text); like
	/// TagsControlConnector, a tag closed by the user is removed and reported by TagsRemoved.
	/// </summary>
	public class TagsControlConnector<T> where T : class
	{
		private readonly TagsControl m_tagsControl;
		private readonly List<KeyValuePair<T, TagControlItem>> m_items = new List<KeyValuePair<T, TagControlItem>>();

		public TagsControlConnector(TagsControl tagsControl)
		{
			m_tagsControl = tagsControl ?? throw new BosMonArgumentNullException();
		}

		public event EventHandler<TagsControlEventArgs<T>> TagsRemoved;
		public event EventHandler<TagsControlEventArgs<T>> TagsAdded;

		/// <summary>
		/// Assigning raises TagsRemoved for the old values, then TagsAdded for the new ones (if any).
		/// </summary>
		public T[] Items
		{
			get => m_items.Select(x => x.Key).ToArray();
			set
			{
				T[] removed = this.Items;
				foreach (var pair in m_items)
					pair.Value.CloseClick -= OnItemCloseClick;
				m_items.Clear();
				m_tagsControl.Clear();
				TagsRemoved?.Invoke(this, new TagsControlEventArgs<T>(removed));

				if (value != null)
				{
					foreach (T tag in value)
					{
						var item = new TagControlItem(tag.ToString()) { Tag = tag };
						item.CloseClick += OnItemCloseClick;
						m_tagsControl.Add(item);
						m_items.Add(new KeyValuePair<T, TagControlItem>(tag, item));
					}
					TagsAdded?.Invoke(this, new TagsControlEventArgs<T>(value));
				}
			}
		}

		private void OnItemCloseClick(object sender, EventArgs e)
		{
			var item = (TagControlItem)sender;
			int index = m_items.FindIndex(x => x.Value == item);
			T tag = m_items[index].Key;
			item.CloseClick -= OnItemCloseClick;
			m_items.RemoveAt(index);
			m_tagsControl.Remove(item);

			TagsRemoved?.Invoke(this, new TagsControlEventArgs<T>(new T[] { tag }));
		}
	}
}
