// XPTable stand-in (see README, "XPTable"): no copy holds Cell or CellCollection; written from their callers, with only
// the members they use.
using System;
using System.Collections;
using System.Drawing;
using XPTable.Events;

namespace XPTable.Models
{
	/// <summary>A cell of a row: its text, its value (Data), its check state and its look.</summary>
	public class Cell
	{
		private string text;
		private object data;
		private bool check;
		private Font font;
		private Color backColor = Color.Transparent;
		private Color foreColor = Color.Empty;
		private int contentWidth;

		public Cell() : this(null, null) { }
		public Cell(string text) : this(text, null) { }
		public Cell(object data) : this(null, data) { }
		public Cell(string text, object data)
		{
			this.text = text;
			this.data = data;
		}
		public Cell(string text, bool check) : this(text, null)
		{
			this.check = check;
		}

		public string Text { get => text; set { if (text != value) { string old = text; text = value; Changed(CellEventType.TextChanged, old); } } }
		public object Data { get => data; set { if (!Equals(data, value)) { object old = data; data = value; Changed(CellEventType.DataChanged, old); } } }
		public bool Checked { get => check; set { if (check != value) { check = value; Changed(CellEventType.CheckStateChanged, !value); } } }
		public bool Enabled { get; set; } = true;
		public bool Editable { get; set; } = true;
		public object Tag { get; set; }
		public string ToolTipText { get; set; }
		/// <summary>What the renderer keeps for the cell (a button's state).</summary>
		public object RendererData { get; set; }
		public CellStyle Style { get; set; }
		public Font Font { get => font ?? Style?.Font ?? Row?.Font ?? Row?.TableModel?.Table?.Font ?? System.Windows.Forms.Control.DefaultFont; set => font = value; }
		public Color BackColor { get => Style != null && Style.IsBackColorModified() ? Style.BackColor : backColor; set { backColor = value; Changed(CellEventType.StyleChanged, null); } }
		public Color ForeColor
		{
			get => Style != null && Style.IsForeColorModified() ? Style.ForeColor : !foreColor.IsEmpty ? foreColor : Row?.ForeColor ?? Color.Black;
			set { foreColor = value; Changed(CellEventType.StyleChanged, null); }
		}
		public CellPadding Padding { get => Style?.Padding ?? CellPadding.Empty; }
		public bool WordWrap => Style != null && Style.WordWrap;
		/// <summary>Whether the text renderer has yet to measure the text's width (<see cref="ContentWidth"/>).</summary>
		public bool WidthNotSet { get; private set; } = true;
		public int ContentWidth { get => contentWidth; set { contentWidth = value; WidthNotSet = false; } }
		/// <summary>Whether the text was clipped when last drawn.</summary>
		public bool IsTextTrimmed { get; set; }
		public Row Row { get; internal set; }
		public int Index { get; internal set; } = -1;

		private void Changed(CellEventType kind, object oldValue)
		{
			WidthNotSet = true;
			Row?.OnCellPropertyChanged(this, kind, oldValue);
		}
	}

	/// <summary>The cells of a row.</summary>
	public sealed class CellCollection : CollectionBase
	{
		private readonly Row owner;

		public CellCollection(Row owner)
		{
			this.owner = owner;
		}

		public Cell this[int index] => index >= 0 && index < Count ? (Cell)List[index] : null;

		public int Add(Cell cell)
		{
			cell.Row = owner;
			cell.Index = List.Count;
			int index = List.Add(cell);
			owner.OnCellsChanged();
			return index;
		}

		public void AddRange(Cell[] cells)
		{
			foreach (Cell cell in cells)
				Add(cell);
		}

		public int IndexOf(Cell cell) => List.IndexOf(cell);

		protected override void OnClearComplete() => owner.OnCellsChanged();
	}
}
