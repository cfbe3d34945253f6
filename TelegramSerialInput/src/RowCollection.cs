using System;
using System.Collections;
using XPTable.Events;

namespace XPTable.Models;

/// <summary>
/// Holds either the top-level rows of a table model or the sub-rows of one Row. Exactly
/// one of _editorHost and _parent is set, and that choice decides which notification path runs.
/// </summary>
public sealed class RowCollection : CollectionBase
{
	private TableModel _editorHost;
	private Row _parent;
	private RowEventHandler _changedHandler;
	private int _nestedCount;
	public RowCollection(TableModel provider)
	{
		if (provider == null)
			throw new ArgumentNullException(StringTable.GetString(-1339903662));
		_editorHost = provider;
		// Only the host-level collection creates a change handler. For child collections
		// _changedHandler stays null, yet it is still passed to Add/RemoveChangedHandler.
		_changedHandler = new RowEventHandler(OnItemChanged);
	}
	public RowCollection(Row parent)
	{
		if (parent == null)
			throw new ArgumentNullException(StringTable.GetString(-1339903697));
		_parent = parent;
	}
	public int Add(Row element)
	{
		if (element == null)
			throw new ArgumentNullException(StringTable.GetString(-1339903708));
		int index = List.Add(element);
		if (_editorHost != null)
			NotifyAdded(new TableModelEventArgs(_editorHost, element, index, index));
		else if (_parent != null)
		{
			element.Parent = _parent;
			// The position number is one-based. It equals the new Count, so the third child gets
			// 3.
			element.ChildIndex = List.Count;
			NotifyAdded(new RowEventArgs(element, RowEventType.Added, _parent));
		}
		element.PropertyChanged += _changedHandler;
		return index;
	}
	public int GetNestedCount()
	{
		return _nestedCount;
	}
	internal int CountVisibleRowsBefore(int number)
	{
		int result = 0;
		int skip = 0;
		// Counts the child rows expanded by items before the given index. Here skip steps over the
		// children of the preceding item, and only children of expanded items add to the result.
		// For example, with the first item expanded and having 2 children, number 4 gives 2.
		for (int i = 0; i < number; i++)
		{
			if (skip > 0)
				skip--;
			else if (skip == 0 && !this[i].IsCollapsed)
			{
				skip = this[i].SubRows.Count;
				result += skip;
			}
			else
				skip = this[i].SubRows.Count;
		}
		return result;
	}
	internal int CountVisibleRowsBefore(Row element)
	{
		return this.CountVisibleRowsBefore(IndexOf(element));
	}
	/// <summary>
	/// Expands every item that has children.
	/// </summary>
	public void ExpandAll()
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].SubRows.Count > 0)
				this[i].IsCollapsed = false;
		}
	}
	/// <summary>
	/// Collapses every top-level item and skips over its children.
	/// </summary>
	public void CollapseAll()
	{
		int i = 0;
		while (i < Count)
		{
			if (this[i].Parent == null)
			{
				this[i].IsCollapsed = true;
				// Jumps past this item's children, assuming they sit directly after it in the
				// list.
				i += this[i].SubRows.Count;
			}
			i++;
		}
	}
	private void OnItemChanged(object sender, RowEventArgs e)
	{
		if (e.GetEventType() == RowEventType.NestedCountChanged)
		{
			// When the nested count changes, the total grows on expand and shrinks on collapse by
			// the item's current child count.
			if (!e.GetRow().IsCollapsed)
			{
				_nestedCount += e.GetRow().SubRows.Count;
				return;
			}
			_nestedCount -= e.GetRow().SubRows.Count;
		}
	}
	/// <summary>
	/// Add elements to the collection
	/// </summary>
	/// <param name="element">Array elements to insert</param>
	public void AddRange(Row[] element)
	{
		if (element == null)
			throw new ArgumentNullException(StringTable.GetString(-1339903734));
		for (int i = 0; i < element.Length; i++)
		{
			Add(element[i]);
		}
	}
	/// <summary>
	/// Remove element from the collection
	/// </summary>
	/// <param name="element">Element to remove</param>
	public void Remove(Row element)
	{
		int index = IndexOf(element);
		if (index != -1)
			RemoveAt(index);
	}
	/// <summary>
	/// Remove elements from the collection
	/// </summary>
	/// <param name="element">Array of the elements to remove</param>
	public void RemoveRange(Row[] element)
	{
		if (element == null)
			throw new ArgumentNullException(StringTable.GetString(-1339903734));
		for (int i = 0; i < element.Length; i++)
		{
			Remove(element[i]);
		}
	}
	/// <summary>
	/// Remove element by its index
	/// </summary>
	/// <param name="index">Index of element</param>
	public new void RemoveAt(int index)
	{
		if (index >= 0 && index < Count)
		{
			Row element = this[index];
			RemoveFromTreeView(index);
			List.RemoveAt(index);
			if (_editorHost != null)
				NotifyRemoved(new TableModelEventArgs(_editorHost, element, index, index));
			else if (_parent != null)
				NotifyRemoved(new RowEventArgs(element, RowEventType.Removed, _parent));
			element.PropertyChanged -= _changedHandler;
		}
	}
	private void RemoveFromTreeView(int i)
	{
		for (int k = 0; k < this[i].Cells.Count; k++)
		{
			Cell element = this[i].Cells[k];
			if (element.Data is ControlHolder)
				if ((element.Data as ControlHolder).GetControl() != null)
					element.Row.TableModel.Table.Controls.Remove((element.Data as ControlHolder).GetControl());
		}
	}
	/// <summary>
	/// Remove all elements from the collection.
	/// </summary>
	public new void Clear()
	{
		if (Count == 0)
			return;
		this[0].TableModel?.Table?.ResetView();
		for (int i = 0; i < Count; i++)
		{
			this[i].Parent = null;
		}
		base.Clear();
		// Setting capacity to zero releases the backing array once the collection has been
		// cleared.
		InnerList.Capacity = 0;
		if (_editorHost != null)
		{
			// Host-level clears use a null element and index -1 as the signal for everything
			// removed.
			_editorHost.NotifyRemoved(new TableModelEventArgs(_editorHost, null, -1, -1));
			return;
		}
		if (_parent != null)
			NotifyRemoved(new RowEventArgs(null, RowEventType.Removed, _parent));
	}
	/// <summary>
	/// Inserts an element into the collection.
	/// </summary>
	/// <param name="index">Index where to insert</param>
	/// <param name="element">The element to insert</param>
	public void Insert(int index, Row element)
	{
		if (element == null)
			return;
		// Inserting at or past the end appends instead, and a null element is ignored silently.
		if (index < 0)
			throw new IndexOutOfRangeException();
		if (index >= Count)
		{
			Add(element);
			return;
		}
		List.Insert(index, element);
		if (_editorHost != null)
			_editorHost.NotifyAdded(new TableModelEventArgs(_editorHost, element, index, index));
		else if (_parent != null)
		{
			element.Parent = _parent;
			element.ChildIndex = index + 1;
			RowEventArgs args = new RowEventArgs(element, RowEventType.Added, _parent);
			args.SetIndex(index);
			NotifyAdded(args);
		}
		element.PropertyChanged += _changedHandler;
	}
	/// <summary>
	/// Insert elements into the collection
	/// </summary>
	/// <param name="index">Index where to insert</param>
	/// <param name="element">Array of the elements to insert</param>
	public void InsertRange(int index, Row[] element)
	{
		if (element == null)
			throw new ArgumentNullException(StringTable.GetString(-1339903734));
		if (index < 0)
			throw new IndexOutOfRangeException();
		if (index >= Count)
		{
			AddRange(element);
			return;
		}
		// Elements are inserted in reverse at a fixed index so they end up in their original
		// order.
		for (int i = element.Length - 1; i >= 0; i--)
		{
			Insert(index, element[i]);
		}
	}
	/// <summary>
	/// Gets the index of the element.
	/// </summary>
	/// <param name="element">The element to get the index for</param>
	/// <returns>The index if found, else -1</returns>
	public int IndexOf(Row element)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i] == element)
				return i;
		}
		return -1;
	}
	/// <summary>
	/// Gets the element at the index, or null if the index is out of range.
	/// </summary>
	public Row this[int index]
	{
		get
		{
			// Out-of-range indexes return null instead of throwing, and callers such as
			// CountVisibleRowsBefore depend on that.
			if (index < 0 || index >= Count)
				return null;
			else
				return List[index] as Row;
		}
	}
	internal void SetRow(int index, Row neweve)
	{
		if (index < 0 || index >= Count)
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1339912548));
		if (neweve == null)
			throw new ArgumentNullException(StringTable.GetString(-1339903714));
		List[index] = neweve;
		neweve.Index = index;
	}
	/// <summary>
	/// Announce that an element was added to the collection.
	/// </summary>
	/// <param name="ea">What was the event?</param>
	protected void NotifyAdded(TableModelEventArgs ea)
	{
		_editorHost.NotifyAdded(ea);
	}
	/// <summary>
	/// Announce that an element was removed from the collection.
	/// </summary>
	/// <param name="ea">What was the event?</param>
	protected void NotifyRemoved(TableModelEventArgs ea)
	{
		_editorHost.NotifyRemoved(ea);
	}
	protected void NotifyAdded(RowEventArgs ea)
	{
		_parent.OnChildAdded(ea);
	}
	protected void NotifyRemoved(RowEventArgs ea)
	{
		_parent.OnChildRemoved(ea);
	}
}
