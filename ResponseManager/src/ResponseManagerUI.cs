using System;
using System.Drawing;

#if XPTABLE_COPY // 031's copies of table-library classes (a design-time editor, the group renderer): in no build (README, "XPTable")

/// <summary>
/// Collection editor that keeps the edited item collection in sync with the items created and destroyed in it.
/// </summary>
internal sealed class ItemCollectionEditor : CollectionEditorWithGrid
{
	private ItemCollection2 mItemCollection;

	/// <summary>
	/// Initializes a new instance of the <see cref="ItemCollectionEditor"/> class.
	/// </summary>
	/// <param name="type">The type of collection for this editor to edit.</param>
	public ItemCollectionEditor(Type type) : base(type)
	{
		mItemCollection = null;
	}

	/// <summary>
	/// Edits the value of the specified object using the specified service provider and context.
	/// </summary>
	/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
	/// <param name="provider">A service provider object through which editing services may be obtained.</param>
	/// <param name="value">An instance of the value being edited.</param>
	/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed. </returns>
	public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		// Must be set before base.EditValue runs, because CreateInstance and DestroyInstance are
		// called while the editor is open and they use this collection.
		mItemCollection = (ItemCollection2) value;
		// The collection is changed as items are added or removed, so by the time this returns the
		// collection already holds the edited cells.
		object result = base.EditValue(context, provider, value);

		// redraw the owning form
		GridRow row = (GridRow) context.Instance;
		// Redraws only when the row belongs to a table that is placed on a form; otherwise there
		// is nothing to refresh.
		if (row.GetTable() != null &&
			row.GetTable().GetParentForm() != null)
		{
			// Layout is redone before Refresh so the repaint uses the new sizes.
			row.GetTable().GetParentForm().PerformLayout();
			row.GetTable().GetParentForm().Refresh();
		}

		return result;
	}

	/// <summary>
	/// Creates a new instance of the specified collection item type.
	/// </summary>
	/// <param name="itemType">The type of item the collection contains.</param>
	/// <returns>A new instance of the specified object.</returns>
	protected override object CreateInstance(Type itemType) {
		// Create the new instance of the object that represents the collection item type
		GridCell collectionItem = (GridCell)base.CreateInstance(itemType);

		// Each new cell joins the collection as soon as the editor creates it.
		mItemCollection.AddCell(collectionItem);

		return collectionItem;
	}

	protected override void DestroyInstance(object instance)
	{
		// Only GridCell instances are removed from the collection; any other object goes straight
		// to the base editor.
		if (instance != null &&
			instance is GridCell)
		{
			GridCell cell = (GridCell)instance;
			mItemCollection.RemoveCell(cell);
		}

		base.DestroyInstance(instance);
	}
}

/// <summary>
/// Paints a cell as a tree node with an expand/collapse box, connector lines and optional text.
/// </summary>
internal sealed class TreeCellRenderer : CellRenderer
{
	private Size glyphSize;
	private bool showText;
	private Color highlightColor;
	private Pen linePen;
	private bool expandOnClick;

	/// <summary>
	/// Initializes a new instance of the TreeCellRenderer class.
	/// </summary>
	public TreeCellRenderer() : base ()
	{
		glyphSize         = new Size(13, 13);
		highlightColor    = Color.LightBlue;
	}

	/// <summary>
	/// Gets the rectangle that represents where the expand/collapse glyph will get painted
	/// </summary>
	/// <param name="rowAlignment">The alignment of the row.</param>
	/// <param name="columnAlignment">The alignment of the column.</param>
	/// <returns>The rectangle that represents where the glyph will get painted.</returns>
	protected Rectangle CalculateGlyphBounds(XPTable.Models.RowAlignment rowAlignment,
		XPTable.Models.ColumnAlignment columnAlignment)
	{
		// get the rectangle based on the glyph size
		Rectangle tempRect = GetCellBounds();
		// The glyph box starts at the top-left corner of the cell.
		Rectangle rect = new Rectangle(tempRect.Location, glyphSize);

		// make sure that the glyph will fit in the cell bounds
		if(rect.Height > tempRect.Height)
		{
			// In a cell shorter than the glyph, the glyph shrinks to a square of the cell height.
			// For example, a 10 px cell gives a 10x10 glyph.
			rect.Height = tempRect.Height;
			rect.Width = rect.Height;
		}

		// match the row alignment
		switch(rowAlignment)
		{
			// Integer division rounds down. For example, a 20 px cell with a 13 px glyph moves the
			// glyph down by 3.
			case XPTable.Models.RowAlignment.Center:
				// center the glyph
				rect.Y += (GetCellBounds().Height - rect.Height) / 2;
				break;

			case XPTable.Models.RowAlignment.Bottom:
				// align with the bottom of the cell
				rect.Y = GetCellBounds().Bottom - rect.Height;
				break;
		}

		// match the column alignment
		if(showText == false)
		{
			// Horizontal alignment applies only when text is hidden. With text shown, the glyph
			// stays on the left so the text can follow it.
			if(columnAlignment == XPTable.Models.ColumnAlignment.Center)
			{
				// center the glyph
				rect.X += (GetCellBounds().Width - rect.Width) / 2;
			}
			else if(columnAlignment == XPTable.Models.ColumnAlignment.Right)
			{
				// align with the right of the cell
				rect.X = GetCellBounds().Right - rect.Width;
			}
		}

		return rect;
	}

	/// <summary>
	/// Gets the state object stored for the specified cell. If it does not exist,
	/// it will be created and stored.
	/// </summary>
	/// <param name="cell">The cell.</param>
	/// <returns>The state object of the cell.</returns>
	protected DirtyTracker GetNodeState(GridCell cell)
	{
		object state = GetValue(cell);

		// Any stored value that is not a DirtyTracker is replaced, so callers always get a usable
		// state.
		if(state == null || !(state is DirtyTracker))
		{
			state = new DirtyTracker();
			SetValue(cell, state);
		}

		return (DirtyTracker) state;
	}

	private bool IsChildRow(GridCell cell)
	{
		if (cell.GetRow().ParentRow != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	private bool IsLastChildRow(GridCell cell)
	{
		if (cell.GetRow().ParentRow != null)
		{
			GridRow parentRow = cell.GetRow().ParentRow;
			// The last child is the sub row whose index equals Count - 1.
			if (parentRow.SubRows.IndexOf(cell.GetRow()) == parentRow.SubRows.Count - 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Gets whether a node is toggled by a double click instead of a key press.
	/// </summary>
	public bool GetExpandOnClick()
	{
		return expandOnClick;
	}

	/// <summary>
	/// Sets whether a node is toggled by a double click instead of a key press.
	/// </summary>
	public void SetExpandOnClick(bool value)
	{
		expandOnClick = value;
	}

	/// <summary>
	/// Gets the color of the glyph box and the connector lines.
	/// </summary>
	public Color GetHighlightColor()
	{
		return highlightColor;
	}

	/// <summary>
	/// Sets the color of the glyph box and the connector lines.
	/// </summary>
	public void SetHighlightColor(Color value)
	{
		highlightColor = value;
	}

	/// <summary>
	/// Get the Pen used to paint the glyph box and the connector lines (if it does not exist, create it).
	/// </summary>
	/// <returns>The Pen used to paint the glyph box and the connector lines</returns>
	private Pen GetLinePen()
	{
		if(linePen == null)
		{
			linePen = new Pen(highlightColor);
		}

		return linePen;
	}

	public override void AddCellKeyHandler(CellMouseEventArgs e)
	{
		base.AddCellKeyHandler(e);

		// Exactly one of the two handlers toggles a node, depending on expandOnClick.
		if(expandOnClick == false)
		{
			ToggleNode(e);
		}
	}

	public override void RemoveCellDoubleClickHandler(CellMouseEventArgs e)
	{
		base.RemoveCellDoubleClickHandler(e);

		if(expandOnClick == true)
		{
			ToggleNode(e);
		}
	}

	private void ToggleNode(CellMouseEventArgs e)
	{
		DirtyTracker state = GetNodeState(e.Cell());
		// The dirty flag marks a collapsed node. PaintForeground draws a plus when it is set and a
		// minus when it is clear.
		state.SetDirty(!state.GetDirty());

		GridRow row = e.Cell().TableModel.Rows[e.Row()];
		row.Expanded = !row.Expanded;
	}

	public override void SortColumn(CellPaintEventArgs e)
	{
		// Settings are taken from the column on every paint. When the column is not a CellStyle2,
		// only showText is reset; the other settings keep their last values.
		object column = e.Table().ColumnModel.Columns[e.ColumnIndex()];
		if (column is CellStyle2)
		{
			CellStyle2 style = (CellStyle2)column;
			showText = style.ShowText;
			highlightColor = style.HighlightColor;
			expandOnClick = style.ExpandOnClick;
		}
		else
		{
			showText = false;
		}

		base.SortColumn(e);
	}

	private void DrawGlyphBox(Graphics g, Pen pen, Rectangle rect)
	{
		// This draws an 8x8 box centred on the glyph. For example, X = 0 and Width = 13 give a
		// centre of floor(6.5) = 6, so the box spans 2 to 10.
		int x = (int)Math.Floor(rect.X + rect.Width / 2d);
		int y = (int)Math.Floor(rect.Y + rect.Height / 2d);
		g.DrawRectangle(pen, x - 4, y - 4, 8, 8);
	}

	private void DrawMinus(Graphics g, Pen pen, Rectangle rect)
	{
		int y = (int)Math.Floor(rect.Y + rect.Height / 2d);
		int x = (int)Math.Floor(rect.X + rect.Width / 2d);
		// The 4 px dash stays inside the box's ±4 edges.
		g.DrawLine(pen, x + 2, y, x - 2, y);
	}

	private void DrawPlus(Graphics g, Pen pen, Rectangle rect)
	{
		DrawMinus(g, pen, rect);
		int x = (int)Math.Floor(rect.X + rect.Width / 2d);
		int y = (int)Math.Floor(rect.Y + rect.Height / 2d);
		g.DrawLine(pen, x, y + 2, x, y - 2);
	}

	private void DrawChildConnector(Graphics g, Pen pen, Rectangle rect)
	{
		int x = (int)Math.Floor(rect.X + rect.Width / 2d);
		// The line runs the full cell height so that consecutive child rows form one unbroken
		// line.
		g.DrawLine(pen, x, ClientBounds().Top, x, ClientBounds().Bottom);
	}

	private void DrawLastChildConnector(Graphics g, Pen pen, Rectangle rect)
	{
		int x = (int)Math.Floor(rect.X + rect.Width / 2d);
		int y = (int)Math.Floor(ClientBounds().Y + ClientBounds().Height / 2d);
		// This draws an elbow: down from the top to the cell's middle, then 4 px to the right.
		g.DrawLine(pen, x, ClientBounds().Top, x, y);
		int endX = 4 + (int)Math.Floor(rect.X + rect.Width / 2d);
		g.DrawLine(pen, x, y, endX, y);
	}

	private void DrawRootConnector(Graphics g, Pen pen, Rectangle rect)
	{
		int x = (int)Math.Floor(rect.X + rect.Width / 2d);
		// The line starts 4 px below the glyph centre, at the box's bottom edge, and runs down to
		// the cell bottom to meet the first child's line.
		int y = 4 + (int)Math.Floor(rect.Y + rect.Height / 2d);
		g.DrawLine(pen, x, y, x, ClientBounds().Bottom);
		int endX = (int)Math.Floor(rect.X + rect.Width / 2d);
		g.DrawLine(pen, x, y, endX + 4, y);
	}

	/// <summary>
	/// Paints the glyph, the connector lines and the text of the cell.
	/// </summary>
	protected override void PaintForeground(CellPaintEventArgs e)
	{
		base.PaintForeground(e);

		if (e.Cell() == null)
		{
			return;
		}

		Rectangle glyphRect = CalculateGlyphBounds(VerticalAlignment(), HorizontalAlignment());

		// A top-level row with no sub rows gets neither a glyph nor a connector.
		if (!IsChildRow(e.Cell()))
		{
			// a row with sub rows gets an expand/collapse box
			if (e.Cell().GetRow().SubRows.Count > 0)
			{
				DirtyTracker state = GetNodeState(e.Cell());
				DrawGlyphBox(e.Graphics, GetLinePen(), glyphRect);

				if (state.GetDirty())
				{
					DrawPlus(e.Graphics, Pens.Gray, glyphRect);
				}
				else
				{
					DrawMinus(e.Graphics, Pens.Gray, glyphRect);
					// The root connector is drawn only while the node is expanded, so that it
					// links to its visible children.
					DrawRootConnector(e.Graphics, GetLinePen(), glyphRect);
				}
			}
		}
		else if (IsLastChildRow(e.Cell()))
		{
			DrawLastChildConnector(e.Graphics, GetLinePen(), glyphRect);
		}
		else
		{
			DrawChildConnector(e.Graphics, GetLinePen(), glyphRect);
		}

		// draw the text
		if(showText == true)
		{
			String message = e.Cell().Text;

			if(message != null && message.Length != 0 )
			{
				// set the text rectangle
				Rectangle rect = GetCellBounds();
				// Text starts one pixel after the glyph. A 13 px glyph shifts the text 14 px right
				// and narrows it by 14 px.
				rect.X += glyphRect.Width + 1; // the actual horizontal text start position
				rect.Width -= (glyphRect.Width + 1); // the width of the text area

				// draw the text
				if(e.Selected() == true)
				{
					e.Graphics.DrawString(e.Cell().Text, TextFont, GetForeBrush(), rect, GetStringFormat());
				}
				else
				{
					e.Graphics.DrawString(e.Cell().Text, TextFont, GetBrush(), rect, GetStringFormat());
				}
			}
		}
	}
}
#endif

#if XPTABLE // the table library's class (stubs/XPTable)
namespace XPTable.Events {
/// <summary>
/// Provides data about a changed value of a cell.
/// </summary>
public sealed class CellEventArgs : CellEventArgsBase
{
	private CellEventType mSource;
	private object mValue;

	public CellEventArgs(XPTable.Models.Cell cell, int column, int row, CellEventType source, object value) : base(cell, column, row)
	{
		mSource = source;
		mValue = value;
	}

	/// <summary>
	/// Gets the descriptor of the changed value.
	/// </summary>
	public CellEventType GetSource()
	{
		return mSource;
	}

	/// <summary>
	/// Gets the changed value.
	/// </summary>
	public object GetValue()
	{
		return mValue;
	}
}
}
#endif

#if !XPTABLE // the plug-in's own class
/// <summary>
/// Represents the Action providers serializable settings
/// </summary>
internal sealed class ActionSettings : BosMon.Prefs.BosMonConfiguration, TelegramsEvents.Prefs.IActionSettings, ICloneable
{
	private ResponseActionProvider mParentManager;
	private bool mEnabled;
	private int id; // the identifier of this provider.
	private int statusId;

	/// <summary>
	/// This property must not be null.
	/// </summary>
	private BosMon.UserManagement.LazyAccountTagsArray mTags = new BosMon.UserManagement.LazyAccountTagsArray();

	/// <summary>
	/// Initializes a new instance of the <see cref="ActionSettings"/> class.
	/// </summary>
	public ActionSettings(ResponseActionProvider parent) : base()
	{
		// Only a settings object created without storage gets a new id. The storage constructor
		// leaves id at 0 until ReadConfiguration runs.
		id = BosMon.Utils.Misc.CreateUID();
		mParentManager = parent;
	}

	public ActionSettings(ResponseActionProvider parent, BosMon.Prefs.IBosMonConfigurationStorage storage)
		: base(storage)
	{
		mParentManager = parent;
	}

	/// <summary>
	/// Gets the account tags of the action.
	/// </summary>
	public BosMon.UserManagement.AccountTag[] GetAccountTags()
	{
		return mTags.Values;
	}

	/// <summary>
	/// Sets the account tags of the action.
	/// </summary>
	public void SetAccountTags(BosMon.UserManagement.AccountTag[] value)
	{
		mTags.Values = value;
		// Each setter writes its value through to storage right away, keeping the stored and
		// in-memory values together.
		WriteIfNotNull(StringTable.GetString(1770925021), BosMon.Utils.ArrayEx.Concat(StringTable.GetString(1770925024), mTags.Ids));
	}

	/// <summary>
	/// Gets/Sets whether this Response Action Provider is enabled.
	/// </summary>
	public bool Enabled
	{
		get
		{
			return mEnabled;
		}
		set
		{
			mEnabled = value;
			WriteIfNotNull(StringTable.GetString(1770925032), value);
		}
	}

	/// <summary>
	/// Gets the instance Identifier.
	/// </summary>
	public int Id
	{
		get { return id; }
	}

	/// <summary>
	/// Sets the id of this Response Action Provider.
	/// </summary>
	/// <param name="id">The id to be set.</param>
	public void SetUniqueId(int id)
	{
		this.id = id;
		WriteIfNotNull(StringTable.GetString(1770925050), id);
	}

	/// <summary>
	/// Gets the response status.
	/// </summary>
	public int GetStatusCode()
	{
		return statusId;
	}

	public void SetStatusCode(int id)
	{
		this.statusId = id;
		WriteIfNotNull(StringTable.GetString(1770924033), id);
	}

	/// <summary>
	/// Read the configuration from the underlying configuration storage.
	/// </summary>
	public override void ReadConfiguration()
	{
		base.ReadConfiguration();

		// check the config version
		if (this.ReadInteger(StringTable.GetString(1770924051)) != ResponseActionProvider.GetConfigurationVersion()) {
			throw new BosMon.Exceptions.BosMonInternalException();
		}

		id = this.ReadInteger(StringTable.GetString(1770925050));
		statusId = this.ReadInteger(StringTable.GetString(1770924033));
		mEnabled = this.ReadBoolean(StringTable.GetString(1770925032));
		// The stored ids are split at ','; the separator used when writing has to match this.
		mTags.Ids = BosMon.Utils.ArrayEx.ExplodeInt(',', this.ReadString(StringTable.GetString(1770925021)));
	}

	/// <summary>
	/// Write the configuration to the underlying configuration storage.
	/// </summary>
	public override void WriteConfiguration()
	{
		base.WriteConfiguration();

		Write(StringTable.GetString(1770925032), mEnabled);
		// The version is written every time so that ReadConfiguration can check it.
		Write(StringTable.GetString(1770924051), ResponseActionProvider.GetConfigurationVersion());
		Write(StringTable.GetString(1770925050), id);
		Write(StringTable.GetString(1770924033), statusId);
		Write(StringTable.GetString(1770925021), BosMon.Utils.ArrayEx.Concat(StringTable.GetString(1770925024), mTags.Ids));
	}

	/// <summary>
	/// Default values of the boolean variables.
	/// </summary>
	public override BosMon.Prefs.TKeyVal<bool>[] BoolVariables
	{
		get
		{
			return base.Merge(base.BoolVariables,
				new BosMon.Prefs.TKeyVal<bool>[] {
					new BosMon.Prefs.TKeyVal<bool>(StringTable.GetString(1770925032), true)
				});
		}
	}

	/// <summary>
	/// Default values of the integer variables.
	/// </summary>
	public override BosMon.Prefs.TKeyVal<int>[] IntVariables
	{
		get
		{
			return base.Merge(base.IntVariables,
				new BosMon.Prefs.TKeyVal<int>[] {
					new BosMon.Prefs.TKeyVal<int>(StringTable.GetString(1770925050), 0),
					new BosMon.Prefs.TKeyVal<int>(StringTable.GetString(1770924051), ResponseActionProvider.GetConfigurationVersion()),
					new BosMon.Prefs.TKeyVal<int>(StringTable.GetString(1770924033), 0)
				});
		}
	}

	/// <summary>
	/// Default values of the string variables.
	/// </summary>
	public override BosMon.Prefs.TKeyVal<string>[] StringVariables
	{
		get
		{
			return new BosMon.Prefs.TKeyVal<string>[] {
				new BosMon.Prefs.TKeyVal<string>(
					StringTable.GetString(1770925021),
					String.Empty)
			};
		}
	}

	/// <summary>
	/// Provides the name of the action settings.
	/// </summary>
	public string Name
	{
		get
		{
			ResponseManager.IAvailableResponseStatuses statuses = ResponseManager.ResponseManagementPlugin.GetInstance().Statuses;
			ResponseManager.IResponseStatus status;
			// An unknown status id leaves just the provider name.
			if (statuses.TryGetValue(statusId, out status))
				return mParentManager.Name + StringTable.GetString(1770924068) + status;
			else
				return mParentManager.Name;
		}
	}

	/// <summary>
	/// Return a more descriptive string about the action settings.
	/// </summary>
	public string Description
	{
		get
		{
			return StringTable.GetString(1770924072);
		}
	}

	/// <summary>
	/// Gets the parent of this action settings.
	/// </summary>
	public TelegramsEvents.Actions.IActionProvider ActionProvider
	{
		get
		{
			return mParentManager;
		}
	}

	public object Clone()
	{
		// This is a shallow copy. Value fields are copied, but mTags and the parent provider are
		// shared with the original.
		return this.MemberwiseClone();
	}
}
#endif
