using System;
using System.Drawing;

#if XPTABLE // the table library's interfaces (stubs/XPTable leaves this file out and holds its own)
internal interface CellEditor
{
	bool TryStartEdit(CellItem item, TileModel model, XPTable.Models.CellPos position, Rectangle bounds, bool userInitiated);
	void BeginEdit();
	void CommitEdit();
	void CancelEdit();
}

internal interface ISelectionFilter
{
	bool CanExecute();
	bool Accepts(CellItem item);
	void Apply(CellMouseArgs e);
}

#endif

internal interface ConfigSnapshot : BosMon.Prefs.IBosMonConfigurationTemplate
{
	/// <summary>
	/// The settings are properties, as the settings classes declare them.
	/// </summary>
	int InstanceId { get; set; }
	string DeviceName { get; set; }
	string HostAddress { get; set; }
	BosMon.Prefs.IBosMonConfigurationStorage Storage
	{
		get;
		set;
	}
	bool IsEnabled { get; set; }
}

#if XPTABLE
internal interface ITypedCollection<T> : IEditorProvider
{
	ITypedEditor<T> GetEnumerator();
}

#endif

internal interface IOutputSink
{
	// The test dialog's view of a decoder (each decoder maps it to its own line input and telegram event); the
	// sources hold their decoder by its own type.
	event EventHandler<BosMon.Data.TelegramEventArgs> Telegram;
	void SendTestTelegram(string line);
}

/// <summary>
/// Besides Start, Stop and Reload, implementers must provide the ITelegramSource and
/// IObservableItem members and Dispose.
/// </summary>
internal interface ISettingsHolder : BosMon.Data.ITelegramSource, BosMon.Collections.IObservableItem, IDisposable
{
	ConfigSnapshot GetSettings();
	void Start();
	void Stop();
	void Reload();
}

#if XPTABLE
internal interface IDropTargetValidator
{
	/// <summary>
	/// The coordinates are long, so int values passed by callers widen implicitly.
	/// </summary>
	bool CanDrop(System.Windows.Forms.Control control, DropInfo info, long x, long y);
}

internal interface IRowValidator
{
	bool Accepts(ChannelItem item);
}

internal interface IEditorValue
{
	bool HasValue();
	object GetValue();
	void Commit();
}

internal interface ITypedEditor<T> : IEditorValue, IResettable
{
	/// <summary>
	/// The new keyword hides IEditorValue.GetValue, so calls through an IEditorValue reference
	/// still reach the untyped object overload. Implementers supply both.
	/// </summary>
	new T GetValue();
}

internal interface IRowPainter
{
	void Paint(Graphics g, ChannelItem item, Rectangle bounds);
}

/// <summary>
/// Implementers also carry every CellRenderer member and must implement Dispose.
/// </summary>
internal interface CellRenderer2 : CellRenderer, IDisposable
{
	void AddColumnListener(CellPaintArgs e);
	void AddRowListener(ItemInvalidateArgs e);
	void RemoveRowListener(ItemInvalidateArgs e);
	void AddCellListener(KeyDownArgs e);
	void RemoveCellListener(KeyDownArgs e);
	void AddNodeListener(MouseArgs e);
	void RemoveNodeListener(MouseArgs e);
	void AddReleaseListener(MouseArgs e);
	void AddMoveListener(MouseArgs e);
	void AddFocusListener(MouseArgs e);
	void AddClickListener(MouseArgs e);
	void AddRefreshListener(MouseArgs e);
	int MeasureHeight(Graphics g, CellItem item);
}

internal interface IGridModelObserver : CellRenderer
{
	/// <summary>
	/// Unlike the other listener methods, this takes the whole GridModel rather than an event args
	/// object.
	/// </summary>
	void AddModelListener(GridModel model);
	void AddItemListener(CellMouseArgs e);
	void RemoveItemListener(CellMouseArgs e);
	void AddItemReleasedListener(CellMouseArgs e);
	void AddItemMovedListener(CellMouseArgs e);
	void AddItemRemovedListener(CellMouseArgs e);
	void AddItemClickedListener(CellMouseArgs e);
	void AddItemAddedListener(CellMouseArgs e);
	ItemRange GetRange(int start, int end);
}

internal interface IResettable
{
	void Reset();
}

internal interface IEditorProvider
{
	IEditorValue GetEditor();
}

internal interface IDragOverChecker
{
	bool CanDropOver(System.Windows.Forms.Control control, DropInfo info, long x, long y);
}

internal interface IDataEventSink
{
	void OnNodeAdded(object sender, MouseArgs e);
	void OnNodeRemoved(object sender, MouseArgs e);
}
#endif
