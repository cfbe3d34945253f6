using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


/// <summary>
/// Renders a cell as text on the left with a push button of fixed width on its right edge, keeping
/// hover, pressed and click tracking per cell.
/// </summary>
internal sealed class ButtonCell : CellRenderer
{
	// Methods
	public ButtonCell()
	{
		this.SetIsFocused(false);
		// The button is 24 pixels wide unless the cell is narrower.
		this.SetButtonWidth(0x18);
		this.SetCaption(StringTable.GetString(1770914850));
		this.SetTextFormat(new StringFormat(this.GetFormatFlags())
		{
			Alignment = StringAlignment.Center,
			LineAlignment = StringAlignment.Center
		});
	}

	public string GetCaption()
	{
		return this.m_buttonText;
	}

	public void SetCaption(string value)
	{
		this.m_buttonText = value;
	}

	public int GetButtonWidth()
	{
		return this.m_buttonWidth;
	}

	public void SetButtonWidth(int value)
	{
		this.m_buttonWidth = value;
	}

	public StringFormat GetTextFormat()
	{
		return this.m_sf;
	}

	public void SetTextFormat(StringFormat value)
	{
		this.m_sf = value;
	}

	public bool GetIsFocused()
	{
		return this.m_isFocused;
	}

	public void SetIsFocused(bool value)
	{
		this.m_isFocused = value;
	}

	protected override void OnPaint(CellPaintEventArgs a)
	{
		base.OnPaint(a);

		if (a.GetCell() == null)
			return;

		// Calculates the button rectangle
		Rectangle r = this.GetButtonBounds();

		Rectangle buttonRect = this.CellRenderArea();
		// Shrinking by one pixel less than the button width lets the text area overlap the button
		// by a single pixel.
		buttonRect.Width -= r.Width - 1;

		// Draw the text in the left hand cell
		if (!String.IsNullOrEmpty(a.GetCell().Text))
		{
			if (a.IsEnabled())
				this.DrawString(a.Graphics, a.GetCell().Text, this.m_headerFont, this.CellRenderFormat(), buttonRect, a.GetCell().HeaderForeColor);
			else
				this.DrawString(a.Graphics, a.GetCell().Text, this.m_headerFont, this.HeaderRenderFormat(), buttonRect, a.GetCell().HeaderForeColor);

			// We calculate the cell sizes so we can expand the display size if required:
			if (a.GetCell().IsAutoSizeWidth())
			{
				SizeF textSize = a.Graphics.MeasureString(a.GetCell().Text, this.m_headerFont);
				// Auto width is the text width rounded up plus the button, e.g. 57.3 wide text
				// with a 24 wide button gives 82.
				a.GetCell().SetAutoWidth((int)Math.Ceiling(textSize.Width) + r.Width);
			}
		}
		else if (a.GetCell().IsAutoSizeWidth())
		{
			// With no text, the button width is added on top of the width the cell already
			// reports.
			a.GetCell().SetAutoWidth(a.GetCell().GetCurrentAutoWidth() + r.Width);
		}

		// Draws the text on the button
		SolidBrush textBrush = (a.IsActive()) ? new SolidBrush(a.GetCell().ForeColor) : new SolidBrush(this.m_headerInactiveForeColor);

		try
		{
			a.Graphics.DrawString(this.GetCaption(), this.m_headerFont, textBrush, r, this.GetTextFormat());
		}
		finally
		{
			if (textBrush != null)
				((IDisposable)textBrush).Dispose();
		}

		// Focus rectangle...
		if (a.HasFocus() && a.IsEnabled() && a.GetState().Active)
		{
			// Draw a focus rect:
			Rectangle focusRect = this.CellRenderArea();
			// The focus rectangle covers only the text area, not the button.
			focusRect.Width -= r.Width;
			ControlPaint.DrawFocusRectangle(a.Graphics, focusRect);
		}
	}

	protected override void OnPaintBackground(CellPaintEventArgs a)
	{
		base.OnPaintBackground(a);

		// No item assigned so we just exit:
		if (a.GetCell() == null)
			return;
		
		// A Normal button is promoted to Default while the cell has focus; disabled overrides
		// every other state because it is checked last.
		PushButtonState state = this.GetButtonState(a.GetCell()).GetState();

		// If we are just looking normal but we are active  
		if (state == PushButtonState.Normal)
		{
			if (a.HasFocus())
				state = PushButtonState.Default;
		}

		// Not enabled??
		if (!a.IsEnabled())
			state = PushButtonState.Disabled;

		// Now we have the state, we can draw the button
		PaintHelper.DrawButton(a.Graphics, this.GetButtonBounds(), state, this.GetIsFocused());
	}

	public override void OnGotFocus(CellFocusEventArgs args)
	{
		base.OnGotFocus(args);
		
		// Forces a repaint:
		args.GetControl().Invalidate(args.GetBounds());
	}

	public override void OnLostFocus(CellFocusEventArgs args)
	{
		base.OnLostFocus(args);

		// Forces a repaint:
		args.GetControl().Invalidate(args.GetBounds());
	}

	public override void OnKeyUp(CellKeyEventArgs a)
	{
		base.OnKeyUp(a);

		ButtonCellState state = GetButtonState(a.GetTable());

		// Keyboard activation resets the button and raises the click without any pressed phase.
		if (a.KeyData == Keys.Return || a.KeyData == Keys.Space)
		{
			// Reset the button
			state.SetState(PushButtonState.Normal);

			// Repaint and tell the grid the button was clicked.
			a.GetColumn().Invalidate(a.GetBounds());
			a.GetColumn().RaiseButtonClicked(new CellButtonClickEventArgs(a.GetTable(), a.GetColumnIndex(), a.GetRow()));
		}
	}

	public override void OnMouseEnter(ActivationEventArgs e)
	{
		base.OnMouseEnter(e);

		// Gets our button state, from the data item given to us
		ButtonCellState state = GetButtonState(e.GetCell());

		// Hover is judged against the button rectangle only, so entering the text part keeps the
		// button Normal.
		if (GetButtonBounds().Contains(e.X, e.Y))
		{
			// We are hovering over the button. So we set the state of the button so it appears 'Hot'
			if (state.GetState() != PushButtonState.Hot)
			{
				state.SetState(PushButtonState.Hot);

				// Forces the repaint:
				e.GetControl().Invalidate(e.GetBounds());
			}
		}
		else
		{
			if (state.GetState() != PushButtonState.Normal)
			{
				state.SetState(PushButtonState.Normal);

				// and force our repaint
				e.GetControl().Invalidate(e.GetBounds());
			}
		}
	}

	public override void OnMouseLeave(ActivationEventArgs e)
	{
		base.OnMouseLeave(e);

		// Gets our button state, from the data item given to us
		ButtonCellState state = GetButtonState(e.GetCell());

		if (state.GetState() != PushButtonState.Normal)
		{
			state.SetState(PushButtonState.Normal);

			// Force our repaint
			e.GetControl().Invalidate(e.GetBounds());
		}
	}

	public override void OnMouseUp(ActivationEventArgs args)
	{
		base.OnMouseUp(args);

		ButtonCellState state = GetButtonState(args.GetCell());

		if (args.Button == MouseButtons.Left)
		{
			Rectangle rect = this.GetButtonBounds();
			// A click is raised only when both press and release land inside the button, so
			// dragging in from the text area does not click.
			if (rect.Contains(args.X, args.Y))
			{
				// Released over the button, so it shows as hot:
				state.SetState(PushButtonState.Hot);

				// Forces the repaint:
				args.GetControl().Invalidate(args.GetBounds());

				// Only counts as a click when the press
				// started on the button as well:
				if (rect.Contains(state.GetMouseDownPoint()))
				{
					// Tells the grid the button was clicked
					args.GetControl().RaiseButtonClicked(new CellButtonClickEventArgs(args.GetCell(), args.GetColumnIndex(), args.GetRow()));
				}
			}
			else
			{
				if (state.GetState() != PushButtonState.Normal)
				{
					state.SetState(PushButtonState.Normal);

					// Forces the repaint:
					args.GetControl().Invalidate(args.GetBounds());
				}
			}
		}

		// Reset the mouse click:
		state.SetMouseDownPoint(Point.Empty);
	}

	public override void OnMouseDown(ActivationEventArgs e)
	{
		base.OnMouseDown(e);

		// Gets our button state, from the data item given to us
		ButtonCellState state = GetButtonState(e.GetCell());

		if (e.Button == MouseButtons.Left)
		{
			// Store the details of the mouse-button
			// click:
			state.SetMouseDownPoint(new Point(e.X, e.Y));

			// And if we are clicking on the button
			// we draw it as pressed
			// so we get visual feedback:
			if (this.GetButtonBounds().Contains(state.GetMouseDownPoint()))
			{
				// Only a left press on the button itself draws it as Pressed; presses on the text
				// area are recorded but leave the look unchanged.
				state.SetState(PushButtonState.Pressed);

				// Forces the repaint
				e.GetControl().Invalidate(e.GetBounds());
			}
		}
	}

	public override void OnMouseMove(ActivationEventArgs e)
	{
		base.OnMouseMove(e);

		// Gets our button state, from the data item given to us
		ButtonCellState state = GetButtonState(e.GetCell());

		// Where the button is on the control
		Rectangle rect = this.GetButtonBounds();

		// If we have clicked...
		if (e.Button == MouseButtons.Left)
		{
			// ... on this control
			if (rect.Contains(state.GetMouseDownPoint()))
			{
				// We are still within the rectangle
				if (rect.Contains(e.X, e.Y))
				{
					if (state.GetState() != PushButtonState.Pressed)
					{
						// We are back over the button, so it is drawn pressed again. 
						state.SetState(PushButtonState.Pressed);

						// Forces the repaint
						e.GetControl().Invalidate(e.GetBounds());
					}
				}
				else
				{
					if (state.GetState() != PushButtonState.Hot)
					{
						// Otherwise we set the state of the button so it appears 'Hot'		
						state.SetState(PushButtonState.Hot);

						// Forces the repaint
						e.GetControl().Invalidate(e.GetBounds());
					}
				}
			}
		}
		else
		{
			if (rect.Contains(e.X, e.Y))
			{
				if (state.GetState() != PushButtonState.Hot)
				{
					// Otherwise we set the state of the button so it appears 'Hot'		
					state.SetState(PushButtonState.Hot);

					// Forces the repaint
					e.GetControl().Invalidate(e.GetBounds());
				}
			}
			else
			{
				// Just a plain button
				if (state.GetState() != PushButtonState.Normal)
				{
					state.SetState(PushButtonState.Normal);

					// forces the repaint
					e.GetControl().Invalidate(e.GetBounds());
				}
			}
		}
	}

	private Rectangle GetButtonBounds()
	{
		Rectangle elementPos = this.CellRenderArea();
		elementPos.Width = this.GetButtonWidth();

		Rectangle originalElementPos = this.CellRenderArea();

		elementPos.X = originalElementPos.Right - elementPos.Width;

		// In a cell narrower than the button, the whole render area becomes the button.
		if (elementPos.Width > originalElementPos.Width)
			elementPos = originalElementPos;

		return elementPos;
	}

	private ButtonCellState GetButtonState(GridCell a)
	{
		object obj = this.LookupTag(a);

		// State lives in the cell's tag and is created on first use; a tag of another type is
		// replaced, discarding that value.
		if ((obj == null) || (!(obj is ButtonCellState)))
		{
			obj = new ButtonCellState();
			this.SetTag(a, obj);
		}

		return (ButtonCellState)obj;
	}

	// Fields
	private string m_buttonText;
	private int m_buttonWidth;
	private bool m_isFocused;
	private StringFormat m_sf;
}
