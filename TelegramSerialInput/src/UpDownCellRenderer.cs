/*
 * Paints numeric cell values and, while active, a strip of up and down buttons on one side of the
 * cell, passing mouse input on that strip to the cell's editor. OnLoadCellData runs for each cell
 * before painting and fills the shared fields (active flag, alignment, range) from the column's
 * UpDownSettings or from defaults. The draw and mouse methods then read those fields. The hover
 * and press state of each cell's buttons lives in a CellButtonState held as renderer data. The
 * mouse handlers change that state, start editing when needed, notify the editing control through
 * IDataEventSink and invalidate the cell so it repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using XPTable.Themes;
using XPTable.Models;

/// <summary>
/// Cell renderer that draws numeric values with optional up and down buttons.
/// </summary>
internal sealed class UpDownCellRenderer : CellRendererBase
{
	/// <summary>
	/// Width of the button strip, 15 by default; GetButtonBounds falls back to the whole client
	/// area when the client area is narrower than this.
	/// </summary>
	private int buttonWidth;
	private bool isActive;
	private LeftRightAlignment buttonAlign;
	/// <summary>
	/// SetMaxValue and SetMinValue keep minValue no greater than maxValue.
	/// </summary>
	private double maxValue;
	private double minValue;

	/// <summary>
	/// Initializes a new instance of the UpDownCellRenderer class.
	/// </summary>
	public UpDownCellRenderer()
	{
		// With no trimming, a number that does not fit is not shortened with an ellipsis.
		GetStringFormat().Trimming = StringTrimming.None;
		SetNumberFormat(StringTable.Get(-1339909802));

		buttonWidth = 15;
		isActive = false;
		buttonAlign = LeftRightAlignment.Right;

		maxValue = 100.0;
		minValue = 0.0;
	}

	/// <summary>
	/// Gets the bounds of the area containing the up and down buttons
	/// </summary>
	protected Rectangle GetButtonBounds()
	{
		// Starts from the client area and narrows it to the button width. Right alignment moves
		// the strip to the right edge, and left alignment keeps the client X. Example: client X 10
		// and width 100 with 15-pixel buttons gives X 95 and width 15. A 10-pixel-wide client area
		// gets the whole client rectangle instead.
		Rectangle rect = new Rectangle();
		rect = GetClientBounds();
		rect.Width = GetButtonWidth();

		if (GetButtonAlign() == LeftRightAlignment.Right)
		{
			rect.X = GetClientBounds().Right - rect.Width;
		}

		if (rect.Width > GetClientBounds().Width)
		{
			rect = GetClientBounds();
		}

		return rect;
	}

	/// <summary>
	/// Gets the bounds of the area containing the up button
	/// </summary>
	protected Rectangle GetUpButtonBounds()
	{
		Rectangle rect = GetButtonBounds();
		// The up button is the upper half, rounded down; a strip 21 pixels high gives it 10.
		rect.Height /= 2;
		return rect;
	}

	/// <summary>
	/// Gets the bounds of the area containing the down button
	/// </summary>
	protected Rectangle GetDownButtonBounds()
	{
		Rectangle rect = GetButtonBounds();
		// The down button takes the rest: for height 21 halfHeight is 10, so it starts 10 pixels
		// down and is 11 high, and the two halves cover the strip with no gap.
		int halfHeight = rect.Height / 2;
		rect.Height -= halfHeight;
		rect.Y += halfHeight;
		return rect;
	}

	protected CellButtonState GetCellState(CellItem cell)
	{
		// The state is created on first use and kept as renderer data, so later events for the
		// same cell see the same hover and press states.
		object val = GetRendererData(cell);
		CellButtonState retval = val as CellButtonState;
		if (null == retval)
		{
			retval = new CellButtonState();
			SetRendererData(cell, retval);
		}
		return retval;
	}

	/// <summary>
	/// True only when the table is editing exactly this cell with an UpDownEditor. This lets the
	/// mouse handlers act even when the column does not show the buttons.
	/// </summary>
	internal bool IsEditorActive( TileModel tmodel, CellPos pos )
	{
		if ( !tmodel.IsEditing() )
			return false;

		if ( pos != tmodel.GetEditingCell() )
			return false;

		return ( tmodel.GetEditingControl() is UpDownEditor );
	}

	/// <summary>
	/// Gets the width of the button area
	/// </summary>
	protected internal int GetButtonWidth()
	{
		return buttonWidth;
	}

	/// <summary>
	/// Sets the width of the button area
	/// </summary>
	protected internal void SetButtonWidth(int value)
	{
		buttonWidth = value;
	}

	/// <summary>
	/// Gets whether the up and down buttons are shown
	/// </summary>
	protected bool GetIsActive()
	{
		return isActive;
	}

	/// <summary>
	/// Sets whether the up and down buttons are shown
	/// </summary>
	protected void SetIsActive(bool value)
	{
		isActive = value;
	}

	/// <summary>
	/// Gets whether the buttons are displayed on the left or right
	/// </summary>
	protected LeftRightAlignment GetButtonAlign()
	{
		return buttonAlign;
	}

	/// <summary>
	/// Sets whether the buttons are displayed on the left or right
	/// </summary>
	protected void SetButtonAlign(LeftRightAlignment value)
	{
		// Enum.IsDefined rejects integers cast to LeftRightAlignment that match no member.
		if (!Enum.IsDefined(typeof(LeftRightAlignment), value))
		{
			throw new InvalidEnumArgumentException(StringTable.Get(-1339912548), (int)value, typeof(LeftRightAlignment));   
		}
		buttonAlign = value;
	}

	/// <summary>
	/// Gets the maximum value
	/// </summary>
	protected double GetMaxValue()
	{
		return maxValue;
	}

	/// <summary>
	/// Sets the maximum value
	/// </summary>
	protected void SetMaxValue(double value)
	{
		// Lowering the maximum below the minimum pulls the minimum down with it: with min 0,
		// SetMaxValue(-5) leaves both at -5.
		this.maxValue = value;
		if (this.minValue > this.maxValue)
			this.minValue = this.maxValue;
	}

	/// <summary>
	/// Gets the minimum value
	/// </summary>
	protected double GetMinValue()
	{
		return minValue;
	}

	/// <summary>
	/// Sets the minimum value
	/// </summary>
	protected void SetMinValue(double value)
	{
		// Raising the minimum above the maximum lifts the maximum: with max 100, SetMinValue(150)
		// leaves both at 150.
		this.minValue = value;
		if (this.minValue > this.maxValue)
			this.maxValue = value;
	}

	/// <summary>
	/// </summary>
	/// <param name="e"></param>
	public override void OnMouseLeave(MouseArgs e)
	{
		base.OnMouseLeave (e);

		// Each mouse handler returns early unless the buttons are shown or an UpDownEditor is
		// editing this cell.
		if (!(GetIsActive() || this.IsEditorActive(e.GetTable(), e.GetCellPos())))
			return;

		if (e.GetTable().IsEditingCell(e.GetCellPos()))
		{
			CellButtonState state = GetCellState(e.GetCell());
			// Resets one button per event: the up button is checked first, and the down button is
			// reset only when the up button is already Normal.
			if (state.GetUpButtonState() != UpDownState.Normal)
			{
				state.SetUpButtonState(UpDownState.Normal);
				e.GetTable().Invalidate(e.GetCellRect());
				return;
			}

			if (state.GetDownButtonState() != UpDownState.Normal)
			{
				state.SetDownButtonState(UpDownState.Normal);
				e.GetTable().Invalidate(e.GetCellRect());
				return;
			}
		}
	}

	/// <summary>
	/// </summary>
	/// <param name="e"></param>
	public override void OnMouseEnter(MouseArgs e)
	{
		base.OnMouseEnter (e);

		if (!(GetIsActive() || this.IsEditorActive(e.GetTable(), e.GetCellPos())))
			return;

		if (e.GetTable().IsEditingCell(e.GetCellPos()))
		{
			CellButtonState state = GetCellState(e.GetCell());
			// Sets the press position to (-1, -1), which OnMouseUp later tests against the two
			// button halves.
			state.SetMouseLocation(new Point(-1, -1));
			
			if (GetUpButtonBounds().Contains(e.X, e.Y))
			{
				state.SetUpButtonState(UpDownState.Hot);
				
				// Editing is started first so that the editing control exists to be notified. The
				// second IsEditing check skips the notification if editing did not begin.
				if (!e.GetTable().IsEditing())
					e.GetTable().StartEditing(e.GetCellPos());

				if (e.GetTable().IsEditing())
				{
					((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeChanged(this, e);
					e.GetTable().Invalidate(e.GetCellRect());
				}
			}
			else if (GetDownButtonBounds().Contains(e.X, e.Y))
			{
				state.SetDownButtonState(UpDownState.Hot);
				
				if (!e.GetTable().IsEditing())
					e.GetTable().StartEditing(e.GetCellPos());

				if (e.GetTable().IsEditing())
				{
					((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeChanged(this, e);
					e.GetTable().Invalidate(e.GetCellRect());
				}
			}
		}
	}

	/// <summary>
	/// </summary>
	/// <param name="e"></param>
	public override void OnMouseDown(MouseArgs e)
	{
		base.OnMouseDown (e);

		if (!(GetIsActive() || this.IsEditorActive(e.GetTable(), e.GetCellPos())))
			return;

		if (e.GetTable().IsEditingCell(e.GetCellPos()))
		{
			CellButtonState state = GetCellState(e.GetCell());
			// Records where the press happened; OnMouseUp uses this to tell which half the press
			// began in.
			state.SetMouseLocation(new Point(e.X, e.Y));

			if (GetButtonBounds().Contains(e.X, e.Y))
			{
				// A press on the strip needs the column's editor to be an UpDownEditor, otherwise
				// it throws InvalidOperationException with a message from the string table.
				if (!(e.GetTable().ColumnModel.GetCellEditor(e.GetCellPos().GetColumn()) is UpDownEditor))
					throw new InvalidOperationException(StringTable.Get(-1339902858));
				
				if (!e.GetTable().IsEditing())
					e.GetTable().StartEditing(e.GetCellPos());

				if (e.GetTable().IsEditing())
				{
					// Marks the half under the cursor as Pressed, calls OnNodeAdded on the editing
					// control and repaints. The return stops the down half from also being
					// handled.
					if (GetUpButtonBounds().Contains(e.X, e.Y))
					{
						state.SetUpButtonState(UpDownState.Pressed);
						((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeAdded(this, e);
						e.GetTable().Invalidate(e.GetCellRect());
						return;
					}
					else if (GetDownButtonBounds().Contains(e.X, e.Y))
					{
						state.SetDownButtonState(UpDownState.Pressed);
						((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeAdded(this, e);
						e.GetTable().Invalidate(e.GetCellRect());
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// </summary>
	/// <param name="e"></param>
	public override void OnMouseUp(MouseArgs e)
	{
		base.OnMouseUp (e);

		if (!(GetIsActive() || this.IsEditorActive(e.GetTable(), e.GetCellPos())))
			return;

		if (!e.GetTable().IsEditingCell(e.GetCellPos()))
			return;

		CellButtonState state = GetCellState(e.GetCell());

		if (GetUpButtonBounds().Contains(e.X, e.Y))
		{
			// Acts only while the up button is Normal; if it is already Hot or Pressed, the
			// release over it changes nothing.
			if (state.GetUpButtonState() == UpDownState.Normal)
			{
				if (e.Button == MouseButtons.Left
					&& e.GetRow() == e.GetTable().GetLastMouseDownCell().GetRow()
					&& e.GetColumn() == e.GetTable().GetLastMouseDownCell().GetColumn())
				{
					// For a left-button release in the cell that got the last press, the half
					// where the press began decides. A press that began on the up half presses it
					// and sends OnNodeAdded; one that began on the down half resets that half and
					// sends OnNodeChanged.
					if (GetUpButtonBounds().Contains(state.GetMouseLocation()))
					{
						state.SetUpButtonState(UpDownState.Pressed);
						if (IsEditorActive(e.GetTable(), e.GetCellPos()))
							((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeAdded(this, e);
					}
					else if (GetDownButtonBounds().Contains(state.GetMouseLocation()))
					{
						state.SetDownButtonState(UpDownState.Normal);
						if (IsEditorActive(e.GetTable(), e.GetCellPos()))
							((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeChanged(this, e);
					}
				}
				else
				{
					// Any other release, such as a right button or a press in another cell, just
					// shows the up button as hovered and clears hover from the down button.
					state.SetUpButtonState(UpDownState.Hot);
					if (state.GetDownButtonState() == UpDownState.Hot)
					{
						state.SetDownButtonState(UpDownState.Normal);
					}
				}

				e.GetTable().Invalidate(e.GetCellRect());
				return;
			}
		}
		else if (GetDownButtonBounds().Contains(e.X, e.Y))
		{
			if (state.GetDownButtonState() == UpDownState.Normal)
			{
				if (e.Button == MouseButtons.Left
					&& e.GetRow() == e.GetTable().GetLastMouseDownCell().GetRow()
					&& e.GetColumn() == e.GetTable().GetLastMouseDownCell().GetColumn())
				{
					if (GetDownButtonBounds().Contains(state.GetMouseLocation()))
					{
						state.SetDownButtonState(UpDownState.Pressed);
						if (IsEditorActive(e.GetTable(), e.GetCellPos()))
							((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeAdded(this, e);
					}
					else if (GetUpButtonBounds().Contains(state.GetMouseLocation()))
					{
						state.SetUpButtonState(UpDownState.Normal);
						if (IsEditorActive(e.GetTable(), e.GetCellPos()))
							((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeChanged(this, e);
					}
				}
				else
				{
					state.SetDownButtonState(UpDownState.Hot);
					if (state.GetUpButtonState() == UpDownState.Hot)
					{
						state.SetUpButtonState(UpDownState.Normal);
					}
				}

				e.GetTable().Invalidate(e.GetCellRect());
				return;
			}
		}
		else if ((state.GetUpButtonState() != UpDownState.Normal) || (state.GetDownButtonState() != UpDownState.Normal))
		{
			state.SetUpButtonState(UpDownState.Normal);
			state.SetDownButtonState(UpDownState.Normal);

			if (IsEditorActive( e.GetTable(), e.GetCellPos() ))
				((IDataEventSink)e.GetTable().GetEditingControl()).OnNodeChanged(this, e);

			e.GetTable().Invalidate(e.GetCellRect());
		}
	}

	/// <summary>
	/// Takes the button settings from the cell's column
	/// </summary>
	/// <param name="e"></param>
	public override void OnLoadCellData(CellPaintArgs e)
	{
		// Columns that are not UpDownSettings get the constructor defaults: inactive,
		// right-aligned, range 0 to 100.
		UpDownSettings settings = e.GetTable().ColumnModel.Columns[e.GetColumn()] as UpDownSettings;

		if (settings == null)
		{
			SetIsActive(false);
			SetButtonAlign(LeftRightAlignment.Right);
			SetMaxValue(100.0);
			SetMinValue(0.0);
		}
		else
		{
			SetIsActive(settings.ShowUpDownButtons);
			SetButtonAlign(settings.UpDownAlign);
			// The maximum is set before the minimum, so a new range can move past the old one.
			// Example: from 0..100, a column with 200..300 gives 0..300 after SetMaxValue and
			// 200..300 after SetMinValue.
			SetMaxValue(settings.Maximum);
			SetMinValue(settings.Minimum);

			// Switches the buttons on while this cell is being edited with an UpDownEditor, even
			// if the column hides them.
			if (e.GetTable().IsEditing()
				&& e.GetTable().GetEditingCell() == e.GetCellPos()
				&& e.GetTable().GetEditingControl() is UpDownEditor)
			{
				SetIsActive(true);
			}
		}

		base.OnLoadCellData(e);
	}
	
	/// <summary>
	/// Gets a string representation of the value
	/// </summary>
	/// <param name="value"></param>
	/// <param name="format"></param>
	/// <param name="provider"></param>
	/// <returns></returns>
	public static string FormatNumber( Object value, string format, IFormatProvider provider )
	{
		// Unsigned values are widened to UInt64 and signed ones to Int64, so each width is
		// formatted through one ToString call; a short -5 becomes the long -5.
		if (value is UInt16 || value is UInt32 || value is UInt64)
		{
			UInt64 val = Convert.ToUInt64(value);
			return val.ToString(format, provider);
		}
		if (value is Int16 || value is Int32 || value is Int64)
		{
			Int64 val = Convert.ToInt64(value);
			return val.ToString(format, provider);
		}

		// Floating and decimal values are turned into text and parsed back as decimal before the
		// format is applied. NumberStyles.Number allows no exponent, so a double such as 1e30,
		// printed as "1E+30", fails the parse and its plain text is returned. Any other type is
		// also returned as plain text.
		string str = Convert.ToString(value, provider);

		if (value is Double || value is Single || value is Decimal)
		{
			decimal retVal;
			if (Decimal.TryParse(str, System.Globalization.NumberStyles.Number, provider, out retVal))
			{
				return retVal.ToString(format, provider);
			}
		}
		return str;
	}

	/// <summary>
	/// Draws the cell's background and buttons
	/// </summary>
	/// <param name="e"></param>
	protected override void OnDrawBackground(CellPaintArgs e)
	{
		base.OnDrawBackground (e);

		// Rows without a cell get only the base background.
		if (e.GetCell() == null)
			return;

		if (GetIsActive())
		{
			UpDownState upState = GetCellState(e.GetCell()).GetUpButtonState();
			UpDownState downState = GetCellState(e.GetCell()).GetDownButtonState();
			
			// On a disabled cell both halves are drawn as Disabled, whatever their stored state.
			if (!e.IsEnabled())
			{
				upState = UpDownState.Disabled;
				downState = UpDownState.Disabled;
			}

			FeatureFlags.DrawUpDownButtons(e.Graphics, GetUpButtonBounds(), upState, GetDownButtonBounds(), downState);
		}
	}

	/// <summary>
	/// Draws the cell's content
	/// </summary>
	/// <param name="e"></param>
	protected override void OnDrawContent(CellPaintArgs e)
	{
		base.OnDrawContent (e);

		if (e.GetCell() == null)
			return;

		object obj = e.GetCell().Data;

		if (obj == null)
			return;

		string val = FormatNumber(obj, GetNumberFormat(), GetFormatProvider());

		Rectangle drawRect = GetClientBounds();

		// Leave room for the buttons
		if (GetIsActive())
		{
			// The text area loses the button width minus one pixel: a client width of 100 with
			// 15-pixel buttons leaves 86. With left alignment the text moves right, so its X
			// becomes the client's right edge minus 86.
			drawRect.Width = drawRect.Width - (GetButtonBounds().Width - 1);
			if (GetButtonAlign() == LeftRightAlignment.Left)
				drawRect.X = GetClientBounds().Right - drawRect.Width;
		}
		// With auto-fit on, the cell records the measured text width rounded up, for example 41.2
		// becomes 42.
		if (e.GetCell().IsAutoFitText())
		{
			SizeF s = e.Graphics.MeasureString(val, CachedFont);
			e.GetCell().SetOptimalTextLength((int)Math.Ceiling(s.Width));
		}
		this.DrawString(
			e.Graphics,
			val,
			CachedFont, e.IsEnabled() ? GetForeBrush() : GetDisabledBrush(),
			drawRect,
			e.GetCell().TextFormat);

		if (e.IsEditing() && e.IsEnabled() && e.GetTable().ShowCellFocusIndicator)
		{
			Rectangle cellFocusRect = GetClientBounds();

			if (GetIsActive())
			{
				// The focus rectangle loses the full button width, so a 100-pixel client area
				// gives 85.
				cellFocusRect.Width = cellFocusRect.Width - GetButtonBounds().Width;
				if (GetButtonAlign() == LeftRightAlignment.Left)
					cellFocusRect.X = GetClientBounds().Right - cellFocusRect.Width;
			}
			ControlPaint.DrawFocusRectangle(e.Graphics, cellFocusRect);
		}
	}
}
