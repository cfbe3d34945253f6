using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers;


/// <summary>
/// Renders a cell as text on the left with a push button of fixed width on its right edge, keeping
/// hover, pressed and click tracking per cell.
/// </summary>
public sealed class ButtonCellRenderer : CellRenderer
{
	// Methods
	public ButtonCellRenderer()
	{
		this.SetIsFocused(false);
		// The button is 24 pixels wide unless the cell is narrower.
		this.SetButtonWidth(0x18);
		this.SetCaption(StringTable.GetString(1770914850));
		this.SetTextFormat(new StringFormat(this.GetFormat().FormatFlags)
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

	protected override void PaintForeground(PaintCellEventArgs a)
	{
		base.PaintForeground(a);

		if (a.GetCell() == null)
			return;

		// Calculates the button rectangle
		Rectangle r = this.GetButtonBounds();

		Rectangle buttonRect = this.GetContentBounds();
		// Shrinking by one pixel less than the button width lets the text area overlap the button
		// by a single pixel.
		buttonRect.Width -= r.Width - 1;

		// Draw the text in the left hand cell
		if (!String.IsNullOrEmpty(a.GetCell().Text))
		{
			if (a.GetIsEnabled())
				this.DrawText(a.Graphics, a.GetCell().Text, this.Font, this.GetForeBrush(), buttonRect, false);
			else
				this.DrawText(a.Graphics, a.GetCell().Text, this.Font, this.GetBrush(), buttonRect, false);

			// We calculate the cell sizes so we can expand the display size if required:
			if (a.GetCell().WidthNotSet)
			{
				SizeF textSize = a.Graphics.MeasureString(a.GetCell().Text, this.Font);
				// Auto width is the text width rounded up plus the button, e.g. 57.3 wide text
				// with a 24 wide button gives 82.
				a.GetCell().ContentWidth = (int)Math.Ceiling(textSize.Width) + r.Width;
			}
		}
		else if (a.GetCell().WidthNotSet)
		{
			// With no text, the button width is added on top of the width the cell already
			// reports.
			a.GetCell().ContentWidth = a.GetCell().ContentWidth + r.Width;
		}

		// Draws the text on the button
		SolidBrush textBrush = (a.GetIsEnabled()) ? new SolidBrush(a.GetCell().ForeColor) : new SolidBrush(SystemColors.GrayText);

		try
		{
			a.Graphics.DrawString(this.GetCaption(), this.Font, textBrush, r, this.GetTextFormat());
		}
		finally
		{
			if (textBrush != null)
				((IDisposable)textBrush).Dispose();
		}

		// Focus rectangle...
		if (a.GetIsFocused() && a.GetIsEnabled() && a.GetTable().ShowSelectionRectangle)
		{
			// Draw a focus rect:
			Rectangle focusRect = this.GetContentBounds();
			// The focus rectangle covers only the text area, not the button.
			focusRect.Width -= r.Width;
			ControlPaint.DrawFocusRectangle(a.Graphics, focusRect);
		}
	}

	protected override void PaintBackground(PaintCellEventArgs a)
	{
		base.PaintBackground(a);

		// No item assigned so we just exit:
		if (a.GetCell() == null)
			return;
		
		// A Normal button is promoted to Default while the cell has focus; disabled overrides
		// every other state because it is checked last.
		PushButtonState state = this.GetButtonState(a.GetCell()).GetState();

		// If we are just looking normal but we are active  
		if (state == PushButtonState.Normal)
		{
			if (a.GetIsFocused())
				state = PushButtonState.Default;
		}

		// Not enabled??
		if (!a.GetIsEnabled())
			state = PushButtonState.Disabled;

		// Now we have the state, we can draw the button
		ThemeManager.DrawButton(a.Graphics, this.GetButtonBounds(), state, this.GetIsFocused());
	}

	public override void OnFocus(CellFocusEventArgs args)
	{
		base.OnFocus(args);
		
		// Forces a repaint:
		args.Table.Invalidate(args.CellRect);
	}

	public override void OnLostFocus(CellFocusEventArgs args)
	{
		base.OnLostFocus(args);

		// Forces a repaint:
		args.Table.Invalidate(args.CellRect);
	}

	public override void OnKeyUp(CellKeyEventArgs a)
	{
		base.OnKeyUp(a);

		ButtonRendererData state = GetButtonState(a.Cell);

		// Keyboard activation resets the button and raises the click without any pressed phase.
		if (a.KeyData == Keys.Return || a.KeyData == Keys.Space)
		{
			// Reset the button
			state.SetState(PushButtonState.Normal);

			// Repaint and tell the grid the button was clicked.
			a.Table.Invalidate(a.CellRect);
			a.Table.OnCellButtonClicked(new CellButtonEventArgs(a.Cell, a.Column, a.Row));
		}
	}

	public override void OnMouseEnter(CellMouseEventArgs e)
	{
		base.OnMouseEnter(e);

		// Gets our button state, from the data item given to us
		ButtonRendererData state = GetButtonState(e.Cell);

		// Hover is judged against the button rectangle only, so entering the text part keeps the
		// button Normal.
		if (GetButtonBounds().Contains(e.X, e.Y))
		{
			// We are hovering over the button. So we set the state of the button so it appears 'Hot'
			if (state.GetState() != PushButtonState.Hot)
			{
				state.SetState(PushButtonState.Hot);

				// Forces the repaint:
				e.Table.Invalidate(e.CellRect);
			}
		}
		else
		{
			if (state.GetState() != PushButtonState.Normal)
			{
				state.SetState(PushButtonState.Normal);

				// and force our repaint
				e.Table.Invalidate(e.CellRect);
			}
		}
	}

	public override void OnMouseLeave(CellMouseEventArgs e)
	{
		base.OnMouseLeave(e);

		// Gets our button state, from the data item given to us
		ButtonRendererData state = GetButtonState(e.Cell);

		if (state.GetState() != PushButtonState.Normal)
		{
			state.SetState(PushButtonState.Normal);

			// Force our repaint
			e.Table.Invalidate(e.CellRect);
		}
	}

	public override void OnMouseUp(CellMouseEventArgs args)
	{
		base.OnMouseUp(args);

		ButtonRendererData state = GetButtonState(args.Cell);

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
				args.Table.Invalidate(args.CellRect);

				// Only counts as a click when the press
				// started on the button as well:
				if (rect.Contains(state.GetLocation()))
				{
					// Tells the grid the button was clicked
					args.Table.OnCellButtonClicked(new CellButtonEventArgs(args.Cell, args.Column, args.Row));
				}
			}
			else
			{
				if (state.GetState() != PushButtonState.Normal)
				{
					state.SetState(PushButtonState.Normal);

					// Forces the repaint:
					args.Table.Invalidate(args.CellRect);
				}
			}
		}

		// Reset the mouse click:
		state.SetLocation(Point.Empty);
	}

	public override void OnMouseDown(CellMouseEventArgs e)
	{
		base.OnMouseDown(e);

		// Gets our button state, from the data item given to us
		ButtonRendererData state = GetButtonState(e.Cell);

		if (e.Button == MouseButtons.Left)
		{
			// Store the details of the mouse-button
			// click:
			state.SetLocation(new Point(e.X, e.Y));

			// And if we are clicking on the button
			// we draw it as pressed
			// so we get visual feedback:
			if (this.GetButtonBounds().Contains(state.GetLocation()))
			{
				// Only a left press on the button itself draws it as Pressed; presses on the text
				// area are recorded but leave the look unchanged.
				state.SetState(PushButtonState.Pressed);

				// Forces the repaint
				e.Table.Invalidate(e.CellRect);
			}
		}
	}

	public override void OnMouseMove(CellMouseEventArgs e)
	{
		base.OnMouseMove(e);

		// Gets our button state, from the data item given to us
		ButtonRendererData state = GetButtonState(e.Cell);

		// Where the button is on the control
		Rectangle rect = this.GetButtonBounds();

		// If we have clicked...
		if (e.Button == MouseButtons.Left)
		{
			// ... on this control
			if (rect.Contains(state.GetLocation()))
			{
				// We are still within the rectangle
				if (rect.Contains(e.X, e.Y))
				{
					if (state.GetState() != PushButtonState.Pressed)
					{
						// We are back over the button, so it is drawn pressed again. 
						state.SetState(PushButtonState.Pressed);

						// Forces the repaint
						e.Table.Invalidate(e.CellRect);
					}
				}
				else
				{
					if (state.GetState() != PushButtonState.Hot)
					{
						// Otherwise we set the state of the button so it appears 'Hot'		
						state.SetState(PushButtonState.Hot);

						// Forces the repaint
						e.Table.Invalidate(e.CellRect);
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
					e.Table.Invalidate(e.CellRect);
				}
			}
			else
			{
				// Just a plain button
				if (state.GetState() != PushButtonState.Normal)
				{
					state.SetState(PushButtonState.Normal);

					// forces the repaint
					e.Table.Invalidate(e.CellRect);
				}
			}
		}
	}

	private Rectangle GetButtonBounds()
	{
		Rectangle elementPos = this.GetContentBounds();
		elementPos.Width = this.GetButtonWidth();

		Rectangle originalElementPos = this.GetContentBounds();

		elementPos.X = originalElementPos.Right - elementPos.Width;

		// In a cell narrower than the button, the whole render area becomes the button.
		if (elementPos.Width > originalElementPos.Width)
			elementPos = originalElementPos;

		return elementPos;
	}

	private ButtonRendererData GetButtonState(Cell a)
	{
		object obj = a.RendererData;

		// State lives in the cell's tag and is created on first use; a tag of another type is
		// replaced, discarding that value.
		if ((obj == null) || (!(obj is ButtonRendererData)))
		{
			obj = new ButtonRendererData();
			a.RendererData = obj;
		}

		return (ButtonRendererData)obj;
	}

	// Fields
	private string m_buttonText;
	private int m_buttonWidth;
	private bool m_isFocused;
	private StringFormat m_sf;
}
