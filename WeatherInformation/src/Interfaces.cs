using System;
using System.Drawing;
using XPTable.Models;

#if XPTABLE_COPY // the table library's copy (stubs/XPTable builds the library); the weather plug-in's delegate below is built

/// <summary>
/// This returns a DragDropEffects, unlike DragEventHandler below, which returns nothing. The two
/// delegates are not interchangeable.
/// </summary>
internal delegate System.Windows.Forms.DragDropEffects DragDropHandler(object sender, System.Windows.Forms.DragEventArgs e);

/// <summary>
/// IEnumeratorOf&lt;T&gt; has no MoveNext or Current, so this GetEnumerator does not satisfy the
/// foreach pattern. Instances cannot be used directly in foreach.
/// </summary>
internal interface ISequence<T> : IValueSourceProvider
{
	IEnumeratorOf<T> GetEnumerator();
}

internal delegate void ItemClickHandler(object sender, ItemClickArgs e);

internal delegate void FnEventHandler(object sender, ShowMenuEventArgs e);

internal delegate void BuEventHandler(object sender, ColumnHeaderPaintArgs e);

internal delegate void FzEventHandler(object sender, FzEventArgs e);

internal interface IGridNotifier : ICellGeometry
{
	void OnPaintHeader(ColumnHeaderPaintArgs e);
	void OnItemAdded(FzEventArgs e);
	void OnItemRemoved(FzEventArgs e);
	void OnItemUpdated(FzEventArgs e);
	void OnItemMoved(FzEventArgs e);
	void OnItemSelected(FzEventArgs e);
	void OnItemActivated(FzEventArgs e);
	void OnItemDoubleClicked(FzEventArgs e);
	GridItem GetItemAt(int x, int y);
}

internal interface IAnnotationHandler
{
	void OnAnnotationShown(object sender, ItemMouseArgs e);
	void OnAnnotationHidden(object sender, ItemMouseArgs e);
}

internal interface IValueSource
{
	bool IsReady();
	object GetValue();
	void Refresh();
}

internal delegate void GgEventHandler(object sender, ChangeEventArgs e);

internal delegate void IntPairHandler(int first, int second);

internal delegate void CxEventHandler(object sender, CxEventArgs e);

internal delegate void AnEventHandler(object sender, ItemMouseArgs e);

internal struct NativeHeaderInfo
{
	public IntPtr FirstHandle;
	public uint Flags;
	public IntPtr SecondHandle;
	public IntPtr ThirdHandle;
	public uint Mode;
	public NativeTarget Target;
}

internal delegate void BkEventHandler(object sender, BkEventArgs e);

/// <summary>
/// This shares its name with the Windows Forms DragEventHandler. Where both are in scope, name
/// lookup may resolve to this one, so qualify the one you mean.
/// </summary>
internal delegate void DragEventHandler(object sender, System.Windows.Forms.DragEventArgs e);

internal delegate void HhEventHandler(object sender, SourceChangedEventArgs e);

internal enum SortAlgorithm
{
	AutoSort = 0,
	HeapSort = 1,
	InsertionSort = 2,
	MergeSort = 3,
	ShellSort = 4,
}

internal interface CellEditor : ICellGeometry, IDisposable
{
	void OnColumnClicked(CellPaintEventArgs e);
	void OnEditStarted(ItemPaintInfo e);
	void OnPaintItem(ItemPaintInfo e);
	void OnRowSelected(ItemKeyArgs e);
	void OnRowDeselected(ItemKeyArgs e);
	void OnCellAdded(ItemMouseArgs e);
	void OnCellRemoved(ItemMouseArgs e);
	void OnCellUpdated(ItemMouseArgs e);
	void OnCellMoved(ItemMouseArgs e);
	void OnCellSelected(ItemMouseArgs e);
	void OnCellActivated(ItemMouseArgs e);
	void OnCellDoubleClicked(ItemMouseArgs e);
	int CalculateCellHeight(Graphics graphics, CellModel cell);
}

#endif
internal delegate void CellsChangedHandler(object sender, CellsChangedEventArgs e);
#if XPTABLE_COPY

/// <summary>
/// Reset comes from IResettable, while IsReady, GetValue and Refresh come from IValueSource.
/// </summary>
internal interface IEnumeratorOf<T> : IValueSource, IResettable
{
	/// <summary>
	/// The new modifier hides IValueSource.GetValue with a typed version. Implementers must supply
	/// both members, and a call through IValueSource reaches the object-returning one.
	/// </summary>
	new T GetValue();
}

internal interface IResettable
{
	void Reset();
}

internal delegate void HoEventHandler(object sender, ItemPaintInfo e);

internal interface IValueSourceProvider
{
	IValueSource GetSource();
}

internal delegate void WEventHandler(object sender, WEventArgs e);

internal delegate void UEventHandler(object sender, UEventArgs e);

internal delegate void AiEventHandler(object sender, AiEventArgs e);

internal delegate void IntHandler(int value);

internal delegate void EaEventHandler(object sender, EaEventArgs e);

internal delegate void HwEventHandler(object sender, ItemClickEventArgs e);

internal delegate void GkEventHandler(object sender, CellPaintEventArgs e);

internal interface IEditorValidator
{
	bool IsValid();
	bool CanEdit(CellModel cell);
	void Validate(FzEventArgs e);
}

internal struct GridMetrics
{
	public int Metric1;
	public int Metric2;
	public int Metric3;
	public int Metric4;
	public int Metric5;
}

internal interface IKeyFilter
{
	bool CanEditCell(DefaultColumn column);
}

internal interface ICellGeometry
{
	Rectangle GetBounds();
	Rectangle GetInnerBounds();
	void SetBounds(Rectangle bounds);
	ColumnAlignment GetColumnAlignment();
	void SetColumnAlignment(ColumnAlignment alignment);
	RowAlignment GetRowAlignment();
	void SetRowAlignment(RowAlignment alignment);
}

internal delegate void IgEventHandler(object sender, IgEventArgs e);

internal interface InsertionMarkerRenderer
{
	void Paint(Graphics graphics, DefaultColumn column, Rectangle bounds);
}

internal delegate void CsEventHandler(object sender, CsEventArgs e);

internal delegate void AoEventHandler(object sender, AoEventArgs e);

internal interface CellRenderer
{
	/// <summary>
	/// The position is passed by value, so changes made to it inside ProcessKey do not reach the
	/// caller.
	/// </summary>
	bool ProcessKey(CellModel cell, CellStyle style, CellPos position, Rectangle bounds, bool handled);
	void BeginEdit();
	void EndEdit();
	void CancelEdit();
}

internal interface KeyProcessor
{
	bool FilterKeyMessage(System.Windows.Forms.Control control, WindowMessage message, long wParam, long lParam);
}

internal interface IPreviewKeyFilter
{
	bool FilterPreviewKey(System.Windows.Forms.Control control, WindowMessage message, long wParam, long lParam);
}

internal delegate void AmEventHandler(object sender, ItemKeyArgs e);
#endif
