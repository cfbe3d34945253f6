/*
 * Holds a group of small types for a list-style table control: a chain of three lazily computed
 * integer sequences, and the state, painting, drag-and-drop and event-argument types used around a
 * Pane and its rows. MaskingEnumerator pulls from AccumulatingEnumerator, which pulls from
 * DoublingEnumerator. Each sequence object hands itself out on its first GetEnumerator call from
 * its creating thread and a fresh copy on later calls. DragDropHandler subscribes to a Pane's drag
 * events and moves or copies ListRow objects between panes. TextColumn and TextCellRenderer
 * describe and draw a plain text column.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

internal static partial class Iterators
{
	internal sealed partial class AccumulatingEnumerator : ITypedEnumerable<int>, IEnumeratorSource, ITypedEnumerator<int>, IResettable, IEnumeratorCore
	{
		/// <summary>
		/// Sequence position: -2 means not yet enumerated, 0 means ready to start, 1 means a value
		/// was just yielded, -3 means running while the inner source is held, and -1 means running
		/// or finished.
		/// </summary>
		private int state;

		private int current;

		private int initialThreadId;

		private int remaining;

		/// <summary>
		/// Number of values to produce, copied into remaining by GetEnumerator; a Count of n of at
		/// least 1 yields n values.
		/// </summary>
		public int Count;

		private int previous;

		private int total;

		private ITypedEnumerator<int> source;

		private int sourceValue;

		[DebuggerHidden]
		public AccumulatingEnumerator(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// The first call seeds previous 0 and total 1 and yields 1. Each later call first counts
		/// remaining down and stops at zero, then folds previous, remaining and the last inner
		/// value into total. Because + binds tighter than ^, the new total is (last + previous +
		/// remaining) XOR (the constant + sourceValue).
		/// </summary>
		bool IEnumeratorCore.MoveNext()
		{
			bool result;
			bool finished = false;
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					previous = 0;
					total = 1;
					// The doubling source never ends on its own, so only the remaining countdown
					// ends this sequence.
					source = ((ITypedEnumerable<int>)new DoublingEnumerator(-2)).GetEnumerator();
					state = -3;
					break;
				case 1:
					state = -3;
					remaining--;
					if (remaining == 0)
					{
						result = false;
						DisposeSource();
						finished = true;
						return result;
					}
					int last = total;
					total = last + previous + remaining ^ -1358275320 + sourceValue;
					previous = last;
					break;
				default:
					result = false;
					finished = true;
					return result;
				}
				if (source.MoveNext())
				{
					sourceValue = source.__neae1931751f0b41f1fcc6411();
					current = total;
					state = 1;
					result = true;
					finished = true;
					return result;
				}
				DisposeSource();
				source = null;
				result = false;
				finished = true;
			}
			finally
			{
				// finished is still false only when an exception escapes, so the enumerator resets
				// itself instead of staying mid-run.
				if (!finished)
				{
					((IResettable)this).Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Marks the sequence as finished before releasing the inner source, so a later MoveNext
		/// hits the default branch and returns false.
		/// </summary>
		private void DisposeSource()
		{
			state = -1;
			if (source != null)
			{
				source.Dispose();
			}
		}

		[DebuggerHidden]
		int ITypedEnumerator<int>.__neae1931751f0b41f1fcc6411()
		{
			return current;
		}

		[DebuggerHidden]
		void IEnumeratorCore.__n0e34ee0b3bfad8363b2258f0()
		{
			// Always throws NotSupportedException, so the sequence cannot be rewound; a new one
			// must come from GetEnumerator.
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		object IEnumeratorCore.__neae1931751f0b41f1fcc6411()
		{
			return current;
		}

		[DebuggerHidden]
		ITypedEnumerator<int> ITypedEnumerable<int>.GetEnumerator()
		{
			AccumulatingEnumerator enumerator;
			// Reuses this object only for the first enumeration on the creating thread; any other
			// call gets a fresh instance starting at state 0.
			if (state == -2 && initialThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new AccumulatingEnumerator(0);
			}
			enumerator.remaining = Count;
			return enumerator;
		}

		[DebuggerHidden]
		IEnumeratorCore IEnumeratorSource.GetNonGenericEnumerator()
		{
			return ((ITypedEnumerable<int>)this).GetEnumerator();
		}
	}

	internal sealed class DoublingEnumerator : ITypedEnumerable<int>, IEnumeratorSource, ITypedEnumerator<int>, IResettable, IEnumeratorCore
	{
		private int state;

		private int current;

		private int initialThreadId;

		private int step;

		[DebuggerHidden]
		public DoublingEnumerator(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		[DebuggerHidden]
		void IResettable.Dispose()
		{
			state = -2;
		}

		/// <summary>
		/// Yields 1, 2, 4, 8, 16, 32, then 5 where 64 would come, then keeps doubling: 10, 20, 40,
		/// and so on. Since 5 times a power of two never equals 64, the reset happens only once. It
		/// returns false only after Dispose has set the state to -2.
		/// </summary>
		bool IEnumeratorCore.MoveNext()
		{
			int currentState = state;
			if (currentState == 0)
			{
				state = -1;
				step = 1;
			}
			else if (currentState == 1)
			{
				state = -1;
				step += step;
				if (step == 64)
				{
					step = 5;
				}
			}
			else
			{
				return false;
			}
			current = step;
			state = 1;
			return true;
		}

		[DebuggerHidden]
		int ITypedEnumerator<int>.__neae1931751f0b41f1fcc6411()
		{
			return current;
		}

		[DebuggerHidden]
		void IEnumeratorCore.__n0e34ee0b3bfad8363b2258f0()
		{
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		object IEnumeratorCore.__neae1931751f0b41f1fcc6411()
		{
			return current;
		}

		[DebuggerHidden]
		ITypedEnumerator<int> ITypedEnumerable<int>.GetEnumerator()
		{
			DoublingEnumerator enumerator;
			if (state == -2 && initialThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new DoublingEnumerator(0);
			}
			return enumerator;
		}

		[DebuggerHidden]
		IEnumeratorCore IEnumeratorSource.GetNonGenericEnumerator()
		{
			return ((ITypedEnumerable<int>)this).GetEnumerator();
		}
	}

	internal sealed partial class MaskingEnumerator : ITypedEnumerable<int>, IEnumeratorSource, ITypedEnumerator<int>, IResettable, IEnumeratorCore
	{
		private int state;

		private int current;

		private int initialThreadId;

		/// <summary>
		/// Working copy of the public Offset, taken when GetEnumerator hands out the enumerator.
		/// </summary>
		private int offset;

		public int Offset;

		private int remaining;

		private ITypedEnumerator<int> source;

		[DebuggerHidden]
		public MaskingEnumerator(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// Yields at most 7 values and fewer if the inner sequence ends first. The inner sequence
		/// is created with Count equal to offset, so Offset 3 gives 3 values. Each inner value is
		/// XORed with offset, and then with one constant if its low 2 bits are zero and with a
		/// second constant if its low 4 bits are zero. Example with Offset 3: the first inner value
		/// 1 becomes 1 ^ 3 = 2, which matches neither test, so 2 is yielded.
		/// </summary>
		bool IEnumeratorCore.MoveNext()
		{
			bool result;
			bool finished = false;
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					remaining = 7;
					AccumulatingEnumerator accumulating = new AccumulatingEnumerator(-2);
					accumulating.Count = offset;
					// The inner object was built with state -2 on this thread, so GetEnumerator
					// returns that same object with remaining set from Count.
					source = ((ITypedEnumerable<int>)accumulating).GetEnumerator();
					state = -3;
					break;
				case 1:
					state = -3;
					if (remaining == 0)
					{
						result = false;
						DisposeSource();
						finished = true;
						return result;
					}
					break;
				default:
					result = false;
					finished = true;
					return result;
				}
				if (source.MoveNext())
				{
					int masked = source.__neae1931751f0b41f1fcc6411() ^ offset;
					if ((masked & 3) == 0)
					{
						masked ^= 2005660044;
					}
					remaining--;
					if ((masked & 0xF) == 0)
					{
						masked ^= -1189707964;
					}
					current = masked;
					state = 1;
					result = true;
					finished = true;
					return result;
				}
				DisposeSource();
				source = null;
				result = false;
				finished = true;
			}
			finally
			{
				if (!finished)
				{
					((IResettable)this).Dispose();
				}
			}
			return result;
		}

		private void DisposeSource()
		{
			state = -1;
			if (source != null)
			{
				source.Dispose();
			}
		}

		[DebuggerHidden]
		int ITypedEnumerator<int>.__neae1931751f0b41f1fcc6411()
		{
			return current;
		}

		[DebuggerHidden]
		void IEnumeratorCore.__n0e34ee0b3bfad8363b2258f0()
		{
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		object IEnumeratorCore.__neae1931751f0b41f1fcc6411()
		{
			return current;
		}

		[DebuggerHidden]
		ITypedEnumerator<int> ITypedEnumerable<int>.GetEnumerator()
		{
			MaskingEnumerator enumerator;
			if (state == -2 && initialThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new MaskingEnumerator(0);
			}
			enumerator.offset = Offset;
			return enumerator;
		}

		[DebuggerHidden]
		IEnumeratorCore IEnumeratorSource.GetNonGenericEnumerator()
		{
			return ((ITypedEnumerable<int>)this).GetEnumerator();
		}
	}
}
/// <summary>
/// Tracks the hot and pressed parts of an up/down control and the last mouse point. The point is
/// (-1, -1) until SetLastPoint is called.
/// </summary>
internal sealed class UpDownButtonState
{
	private XPTable.Themes.UpDownState hotState;

	private XPTable.Themes.UpDownState pressedState;

	private int lastX;

	private int lastY;

	public UpDownButtonState()
	{
		hotState = XPTable.Themes.UpDownState.Normal;
		pressedState = XPTable.Themes.UpDownState.Normal;
		lastX = -1;
		lastY = -1;
	}

	public XPTable.Themes.UpDownState GetHotState()
	{
		return hotState;
	}

	public void SetHotState(XPTable.Themes.UpDownState state)
	{
		// Rejects any integer cast to UpDownState that is not a named member, throwing
		// InvalidEnumArgumentException before the field changes.
		if (!Enum.IsDefined(typeof(XPTable.Themes.UpDownState), state))
		{
			throw new InvalidEnumArgumentException(StringResources.Resolve(835317055), (int)state, typeof(XPTable.Themes.UpDownState));
		}
		hotState = state;
	}

	public XPTable.Themes.UpDownState GetPressedState()
	{
		return pressedState;
	}

	public void SetPressedState(XPTable.Themes.UpDownState state)
	{
		if (!Enum.IsDefined(typeof(XPTable.Themes.UpDownState), state))
		{
			throw new InvalidEnumArgumentException(StringResources.Resolve(835317055), (int)state, typeof(XPTable.Themes.UpDownState));
		}
		pressedState = state;
	}

	public Point GetLastPoint()
	{
		return new Point(lastX, lastY);
	}

	public void SetLastPoint(Point point)
	{
		lastX = point.X;
		lastY = point.Y;
	}
}
/// <summary>
/// Cell painter that outlines the given bounds in one colour, red unless another colour is passed
/// in or set.
/// </summary>
internal sealed class BorderDecorator : ICellPainter
{
	private Color borderColor;

	public BorderDecorator()
	{
		borderColor = Color.Red;
	}

	public BorderDecorator(Color color)
	{
		borderColor = color;
	}

	public void PaintCell(Graphics graphics, ListRow row, Rectangle bounds)
	{
		Pen pen = new Pen(borderColor);
		graphics.DrawRectangle(pen, bounds);
	}

	public Color GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(Color color)
	{
		borderColor = color;
	}
}
/// <summary>
/// Drives row drag-and-drop for one Pane. PrepareDrag records the pressed row, TryStartDrag starts
/// DoDragDrop with that row, and the pane's DragEnter, DragOver and DragDrop events pick the
/// effect, highlight the target and insert the rows. When table.eft is false, every event is passed
/// to the pane's own cle/clf handlers.
/// </summary>
internal sealed class DragDropHandler
{
	private Pane table;

	private bool dragPending;

	private bool dragInProgress;

	private int dragRowIndex;

	private ListRow hotRow;

	/// <summary>
	/// Painter used on the target row during DragOver; it must be set before a drag that can be
	/// dropped, since it is called without a null check.
	/// </summary>
	private ICellPainter dropDecorator;

	public DragDropHandler(Pane pane)
	{
		table = pane;
		table.DragEnter += OnDragEnter;
		table.DragOver += OnDragOver;
		table.DragDrop += OnDragDrop;
		Reset();
	}

	public ICellPainter GetDropDecorator()
	{
		return dropDecorator;
	}

	public void SetDropDecorator(ICellPainter decorator)
	{
		dropDecorator = decorator;
	}

	private void OnDragDrop(object sender, DragEventArgs e)
	{
		// Handles the drop itself only when eft is set; otherwise the pane's clf handler receives
		// it.
		if (table.eft)
		{
			if (e.Data.GetDataPresent(typeof(DragData).ToString()))
			{
				Point point = table.PointToClient(new Point(e.X, e.Y));
				int targetIndex = -1;
				// A pointer at or above the y returned by cnc targets index cnt() - 1, clamped to
				// 0; any lower point is mapped through cjq.
				if (point.Y <= table.cnc())
				{
					targetIndex = table.cnt() - 1;
					if (targetIndex < 0)
					{
						targetIndex = 0;
					}
				}
				else
				{
					targetIndex = table.cjq(point);
				}
				ListRow targetRow = table.efl.egs[targetIndex];
				DragData data = (DragData)e.Data.GetData(typeof(DragData).ToString());
				int sourceIndex = -1;
				// A payload with no source pane or no rows resets the drag state and returns
				// without repainting.
				if (data.GetTable() == null || data.GetRows().Count == 0)
				{
					dragInProgress = false;
					dragPending = false;
					dragRowIndex = -1;
					return;
				}
				if (data.GetTable() != null && data.GetTable().cpg().GetLength(0) > 0)
				{
					if (data.GetTable().AllowDrop)
					{
						// The source collection is changed through dbd only when the source pane
						// allows drop and is this pane or has efu set. A foreign source without
						// efu is left as it was, matching the Copy effect chosen while dragging.
						if (data.GetTable() == table || data.GetTable().efu)
						{
							data.GetTable().efl.egs.dbd(data.GetTable().cpf()[0]);
						}
					}
					dragPending = false;
					dragInProgress = false;
					if (data.GetTable() == table)
					{
						// The original row index is kept only for a drop within this pane, so clh
						// can receive both the old and new positions; drops from other panes use
						// clg.
						sourceIndex = dragRowIndex;
					}
					dragRowIndex = -1;
					hotRow = null;
				}
				if (targetRow == null)
				{
					// With no row at the target, each dragged row is appended in order and clg
					// receives its new last index.
					for (int i = 0; i < data.GetRows().Count; i++)
					{
						ListRow row = (ListRow)data.GetRows()[i];
						table.efl.egs.daw(row);
						table.clg(table.efl.egs.Count - 1);
					}
				}
				else
				{
					// Rows are inserted back to front at the same index so they keep their order.
					// Example: dropping A and B at index 2 inserts B at 2, then A at 2, giving A,
					// B.
					for (int i = data.GetRows().Count - 1; i >= 0; i--)
					{
						ListRow row = (ListRow)data.GetRows()[i];
						if (targetIndex < 0)
						{
							table.efl.egs.daw(row);
							if (sourceIndex < 0)
							{
								table.clg(table.efl.egs.Count - 1);
							}
							else
							{
								table.clh(sourceIndex, table.efl.egs.Count - 1);
							}
						}
						else
						{
							table.efl.egs.dbi(targetIndex, row);
							if (sourceIndex < 0)
							{
								table.clg(targetIndex);
							}
							else
							{
								table.clh(sourceIndex, targetIndex);
							}
						}
					}
				}
			}
			else
			{
				table.clf(sender, e);
			}
			if (hotRow != null)
			{
				hotRow = null;
			}
			table.Invalidate();
			dragInProgress = false;
			dragPending = false;
			dragRowIndex = -1;
			return;
		}
		table.clf(sender, e);
	}

	/// <summary>
	/// Recomputes the target row on each move. It repaints when the hot row changes so the previous
	/// highlight is erased, then paints the drop decorator if a drop is allowed. Dropping a row
	/// back onto its own position in the same pane gives no effect.
	/// </summary>
	private void OnDragOver(object sender, DragEventArgs e)
	{
		if (table.eft && table.efl.egs.Count > 0)
		{
			Point point = table.PointToClient(new Point(e.X, e.Y));
			int index = -1;
			if (point.Y <= table.cnc())
			{
				index = table.cnt() - 1;
				if (index < 0)
				{
					index = 0;
				}
			}
			else
			{
				index = table.cjq(point);
			}
			ListRow row = table.efl.egs[index];
			Graphics graphics = table.CreateGraphics();
			// No row under the pointer clears any highlight; the Graphics is disposed first on
			// this path too.
			if (row == null)
			{
				graphics.Dispose();
				if (hotRow != null)
				{
					hotRow = null;
					table.Invalidate();
				}
				return;
			}
			if (hotRow != null && hotRow != row || hotRow == null)
			{
				table.Invalidate();
			}
			hotRow = row;
			if (e.Data.GetDataPresent(typeof(DragData).ToString()) && dragRowIndex == index && ((DragData)e.Data.GetData(typeof(DragData).ToString())).GetTable() == table)
			{
				e.Effect = DragDropEffects.None;
			}
			else
			{
				if (e.Data.GetDataPresent(typeof(DragData).ToString()))
				{
					DragData data = (DragData)e.Data.GetData(typeof(DragData).ToString());
					// Copy when the source is another pane without efu set, Move otherwise;
					// OnDragEnter uses the same rule.
					if (!data.GetTable().efu && data.GetTable() != table)
					{
						e.Effect = DragDropEffects.Copy;
					}
					else
					{
						e.Effect = DragDropEffects.Move;
					}
				}
				else if (!e.Data.GetDataPresent(typeof(DragData).ToString()))
				{
					e.Effect = table.cle(sender, e);
				}
				if (e.Effect != DragDropEffects.None)
				{
					dropDecorator.PaintCell(graphics, row, table.cjr(index));
				}
			}
			graphics.Dispose();
			// ckw is called with the target index and 0 after painting, whatever effect was
			// chosen.
			table.ckw(index, 0);
		}
	}

	private void OnDragEnter(object sender, DragEventArgs e)
	{
		if (table.eft)
		{
			if (!e.Data.GetDataPresent(typeof(DragData).ToString()))
			{
				e.Effect = table.cle(sender, e);
			}
			else
			{
				DragData data = (DragData)e.Data.GetData(typeof(DragData).ToString());
				if (!data.GetTable().efu && data.GetTable() != table)
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.Move;
				}
			}
			// Marks a drag as running so TryStartDrag will not start a second DoDragDrop while one
			// is over this pane.
			dragInProgress = true;
			return;
		}
		e.Effect = table.cle(sender, e);
	}

	/// <summary>
	/// Wraps the single row at index in a payload whose source is this pane.
	/// </summary>
	private DragData CreateDragData(int index)
	{
		DragData data = new DragData(table);
		ListRow row = table.efl.egs[index];
		data.GetRows().Add(row);
		return data;
	}

	private void Reset()
	{
		dragPending = false;
		dragInProgress = false;
		dragRowIndex = -1;
	}

	internal void PrepareDrag(int index)
	{
		dragRowIndex = index;
		dragPending = true;
	}

	/// <summary>
	/// Starts a drag only after PrepareDrag and while no drag is running; the row dragged is the
	/// one under the mouse at this moment.
	/// </summary>
	internal void TryStartDrag(MouseEventArgs e)
	{
		if (table.eft && !dragInProgress && dragPending)
		{
			int index = table.cjq(e.X, e.Y);
			table.DoDragDrop(CreateDragData(index), DragDropEffects.All);
		}
	}

	internal void CancelDrag()
	{
		Reset();
	}

	/// <summary>
	/// Drag payload that carries the source pane and the dragged rows; it is looked up by its type
	/// name in the data object.
	/// </summary>
	private sealed class DragData
	{
		private Pane sourceTable;

		private ArrayList rows;

		public DragData(Pane pane)
		{
			sourceTable = pane;
			rows = new ArrayList();
		}

		public Pane GetTable()
		{
			return sourceTable;
		}

		public ArrayList GetRows()
		{
			return rows;
		}
	}
}
[DesignTimeVisible(false)]
[ToolboxItem(false)]
internal sealed class TextColumn : ColumnBase
{
	private bool showText;

	/// <summary>
	/// Every constructor ends in Init, so each TextColumn starts with text shown and editing off.
	/// </summary>
	public TextColumn()
	{
		Init();
	}

	public TextColumn(string text)
		: base(text)
	{
		Init();
	}

	public TextColumn(string text, int width)
		: base(text, width)
	{
		Init();
	}

	public TextColumn(string text, int width, bool visible)
		: base(text, width, visible)
	{
		Init();
	}

	public TextColumn(string text, Image image)
		: base(text, image)
	{
		Init();
	}

	public TextColumn(string text, Image image, int width)
		: base(text, image, width)
	{
		Init();
	}

	public TextColumn(string text, Image image, int width, bool visible)
		: base(text, image, width, visible)
	{
		Init();
	}

	private void Init()
	{
		showText = true;
		Editable = false;
	}

	public override string GetCaption()
	{
		return StringResources.Resolve(835316583);
	}

	public override CellEditor CreateRenderer()
	{
		return new CellEditor2();
	}

	public override string GetFormat()
	{
		return null;
	}

	public override Cell CreateEditor()
	{
		return null;
	}

	[Category("Appearance")]
	[DefaultValue(true)]
	[Description("Determines whether any text contained in the Column's Cells should be drawn")]
	public bool ShowText
	{
		get
		{
			return showText;
		}
		// The change event is raised only when the value actually changes, so setting the same
		// value again does nothing.
		set
		{
			if (showText != value)
			{
				showText = value;
				JtvV04gPxsWsg(new ColumnChangedArgs(this, ChangeKind.PropertyChanged, null));
			}
		}
	}

	[SpecialName]
	public override Type GetCellType()
	{
		return typeof(ColumnType);
	}

	[Category("Appearance")]
	[DefaultValue(false)]
	[Description("Controls whether the column's cell contents are able to be changed by the user")]
	public bool Editable
	{
		get
		{
			return base.egh;
		}
		set
		{
			base.egh = value;
		}
	}
}
internal sealed class ItemPopupEventArgs : CancelEventArgs
{
	private Point location;

	private Cell2 item;

	private string text = string.Empty;

	/// <summary>
	/// Starts not cancelled, with the text taken from the cell's eif; cell must not be null, since
	/// it is read here.
	/// </summary>
	public ItemPopupEventArgs(Cell2 cell, Point point)
		: base(false)
	{
		SetItem(cell);
		SetLocation(point);
		SetText(cell.eif);
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public Point GetLocation()
	{
		return location;
	}

	public void SetLocation(Point point)
	{
		location = point;
	}

	public Cell2 GetItem()
	{
		return item;
	}

	public void SetItem(Cell2 cell)
	{
		item = cell;
	}
}
internal sealed class CellPaintEventArgs : PaintEventArgs
{
	private Cell2 cell;

	private Pane table;

	private int rowIndex;

	private int columnIndex;

	private bool isSelected;

	private bool hasFocus;

	private bool isHot;

	private bool isAlternate;

	private bool isRightAligned;

	private Rectangle bounds;

	private bool handled;

	/// <summary>
	/// The cell rectangle is passed to the base class as the paint clip rectangle and is also kept
	/// as bounds; handled starts false.
	/// </summary>
	public CellPaintEventArgs(Graphics graphics, Cell2 paintCell, Pane pane, int row, int column, bool selected, bool focused, bool hot, bool alternate, bool rightAligned, Rectangle cellBounds)
		: base(graphics, cellBounds)
	{
		cell = paintCell;
		table = pane;
		rowIndex = row;
		columnIndex = column;
		isSelected = selected;
		hasFocus = focused;
		isHot = hot;
		isAlternate = alternate;
		isRightAligned = rightAligned;
		bounds = cellBounds;
		handled = false;
	}

	public Cell2 GetCell()
	{
		return cell;
	}

	internal void SetCell(Cell2 value)
	{
		cell = value;
	}

	public Pane GetTable()
	{
		return table;
	}

	internal void SetTable(Pane value)
	{
		table = value;
	}

	public int GetRowIndex()
	{
		return rowIndex;
	}

	internal void SetRowIndex(int value)
	{
		rowIndex = value;
	}

	public int GetColumnIndex()
	{
		return columnIndex;
	}

	internal void SetColumnIndex(int value)
	{
		columnIndex = value;
	}

	public bool GetIsSelected()
	{
		return isSelected;
	}

	internal void SetIsSelected(bool value)
	{
		isSelected = value;
	}

	public bool GetHasFocus()
	{
		return hasFocus;
	}

	internal void SetHasFocus(bool value)
	{
		hasFocus = value;
	}

	public bool GetIsHot()
	{
		return isHot;
	}

	internal void SetIsHot(bool value)
	{
		isHot = value;
	}

	public bool GetIsAlternate()
	{
		return isAlternate;
	}

	internal void SetIsAlternate(bool value)
	{
		isAlternate = value;
	}

	public bool GetIsRightAligned()
	{
		return isRightAligned;
	}

	internal void SetIsRightAligned(bool value)
	{
		isRightAligned = value;
	}

	public Rectangle GetBounds()
	{
		return bounds;
	}

	internal void SetBounds(Rectangle value)
	{
		bounds = value;
	}

	/// <summary>
	/// Builds the position from the current row and column indices, so it reflects any later
	/// SetRowIndex or SetColumnIndex.
	/// </summary>
	public XPTable.Models.CellPos GetCellPosition()
	{
		return new XPTable.Models.CellPos(GetRowIndex(), GetColumnIndex());
	}

	public bool GetHandled()
	{
		return handled;
	}

	public void SetHandled(bool value)
	{
		handled = value;
	}
}
internal sealed class TextCellRenderer : CellRenderer
{
	/// <summary>
	/// Draws the cell text after the base content and reports its needed width when the cell asks
	/// for it through eaf. The text is drawn with amb() when the cell is right aligned and with
	/// qe() otherwise.
	/// </summary>
	protected override void DrawCellContent(CellPaintEventArgs e)
	{
		base.DrawCellContent(e);
		if (e.GetCell() == null)
		{
			return;
		}
		Rectangle iconBounds = dtw();
		Rectangle textBounds = __n9dbf6eb2ddfa641b4f724f2d();
		if (dua())
		{
			// When dua() is true, the text area gives up the icon's width less one pixel.
			textBounds.Width -= iconBounds.Width - 1;
		}
		if (!string.IsNullOrEmpty(e.GetCell().ehp))
		{
			if (e.GetIsRightAligned())
			{
				pz(e.Graphics, e.GetCell().ehp, edg, amb(), textBounds, e.GetCell().eht);
			}
			else
			{
				pz(e.Graphics, e.GetCell().ehp, edg, qe(), textBounds, e.GetCell().eht);
			}
			if (e.GetCell().eaf())
			{
				SizeF size = e.Graphics.MeasureString(e.GetCell().ehp, edg);
				// The reported width is the measured text width rounded up, plus the icon width
				// when dua() is true. For example, text measuring 40.2 with a 16-pixel icon
				// reports 41 + 16 = 57.
				e.GetCell().eae((int)Math.Ceiling(size.Width) + (dua() ? iconBounds.Width : 0));
			}
		}
		else if (e.GetCell().eaf())
		{
			// With no text the width is just the icon's, or 0.
			e.GetCell().eae(dua() ? iconBounds.Width : 0);
		}
		// The focus rectangle is drawn only for a focused, right-aligned cell in a table whose efe
		// flag is set; it spans the whole text area minus the icon width.
		if (e.GetHasFocus() && e.GetIsRightAligned() && e.GetTable().efe)
		{
			Rectangle focusBounds = __n9dbf6eb2ddfa641b4f724f2d();
			if (dua())
			{
				focusBounds.Width -= iconBounds.Width;
			}
			ControlPaint.DrawFocusRectangle(e.Graphics, focusBounds);
		}
	}
}
