// XPTable stand-in (see README, "XPTable"): no copy of the table library holds the abstract Column; written from its
// callers (the linked column classes and the parts' tables), with only the members they use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Renderers;

namespace XPTable.Models
{
	/// <summary>A column of a table: its header text and width, and the renderer, editor and comparer of its cells.</summary>
	[DesignTimeVisible(false), ToolboxItem(false)]
	public abstract class Column : Component
	{
		private string text = string.Empty;
		private int width = 75;
		private bool visible = true;
		private bool editable = true;
		private bool enabled = true;
		private bool sortable = true;
		private ColumnAlignment alignment = ColumnAlignment.Left;
		private ICellRenderer renderer;
		private SortOrder sortOrder = SortOrder.None;

		protected Column() { }
		protected Column(string text) { this.text = text; }
		protected Column(string text, int width) : this(text) { this.width = width; }
		protected Column(string text, int width, bool visible) : this(text, width) { this.visible = visible; }
		protected Column(string text, Image image) : this(text) { Image = image; }
		protected Column(string text, Image image, int width) : this(text, width) { Image = image; }
		protected Column(string text, Image image, int width, bool visible) : this(text, width, visible) { Image = image; }

		/// <summary>The name of the cells' default renderer.</summary>
		public abstract string GetTypeName();
		public abstract ICellRenderer CreateRenderer();
		/// <summary>The name of the cells' default editor.</summary>
		public abstract string GetFormatString();
		public abstract ICellEditor CreateEditor();
		/// <summary>The type of the comparer that sorts the column (an <see cref="Sorting.ComparerBase"/>).</summary>
		public abstract Type GetModelType();

		public event EventHandler<ColumnEventArgs> PropertyChanged;

		protected void OnPropertyChanged(ColumnEventArgs e)
		{
			e.SetColumn(this);
			if (ColumnModel != null)
				e.SetIndex(ColumnModel.Columns.IndexOf(this));
			PropertyChanged?.Invoke(this, e);
			ColumnModel?.OnColumnPropertyChanged(e);
		}

		private void Changed(ColumnEventType kind, object oldValue)
		{
			OnPropertyChanged(new ColumnEventArgs(this, -1, kind, oldValue));
		}

		public string Text { get => text; set { if (text != value) { string old = text; text = value; Changed(ColumnEventType.TextChanged, old); } } }
		public Image Image { get; set; }
		public int Width { get => width; set { if (value >= 0 && width != value) { int old = width; width = value; Changed(ColumnEventType.WidthChanged, old); } } }
		public bool Visible { get => visible; set { if (visible != value) { visible = value; Changed(ColumnEventType.VisibleChanged, !value); } } }
		public virtual bool Editable { get => editable; set => editable = value; }
		/// <summary>Whether a click on the column's cells selects them.</summary>
		public virtual bool Selectable { get; set; } = true;
		public bool Enabled { get => enabled; set { if (enabled != value) { enabled = value; Changed(ColumnEventType.EnabledChanged, !value); } } }
		public bool Sortable { get => sortable; set => sortable = value; }
		/// <summary>Whether the header's text is cut with an ellipsis where it does not fit.</summary>
		public bool IsTextTrimmed { get; set; } = true;
		public virtual ColumnAlignment Alignment { get => alignment; set { if (alignment != value) { alignment = value; Changed(ColumnEventType.AlignmentChanged, null); } } }
		/// <summary>The format string of the cells' text.</summary>
		public string Format { get; set; } = string.Empty;
		public SortOrder SortOrder { get => sortOrder; set => sortOrder = value; }
		/// <summary>The editor of the column's cells; null means the column's default one.</summary>
		public ICellEditor Editor { get; set; }
		/// <summary>The renderer of the column's cells; created from the column's default on first use.</summary>
		public ICellRenderer Renderer { get => renderer ??= CreateRenderer(); set => renderer = value; }
		/// <summary>The comparer sorting the column; null means one of the type <see cref="GetModelType"/>.</summary>
		public Type Comparer { get; set; }
		public ColumnModel ColumnModel { get; internal set; }
		/// <summary>The left edge of the column in the header, kept by the column collection.</summary>
		public int X { get; internal set; }
		public int Right => X + Width;
		public bool IsEditable => editable && enabled && visible;
		public Table Table => ColumnModel?.Table;
	}

	/// <summary>What changed in a column.</summary>
	public enum ColumnEventType
	{
		Unknown = 0,
		TextChanged,
		WidthChanged,
		VisibleChanged,
		EnabledChanged,
		AlignmentChanged,
		RendererChanged,
		EditorChanged,
		ComparerChanged,
	}
}
