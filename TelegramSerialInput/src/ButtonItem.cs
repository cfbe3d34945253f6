/// <summary>
/// Renders a table cell as text on the left with a push button drawn along its right edge, and
/// turns mouse and key input on that button into item clicks. Each item keeps its own
/// ButtonVisualState, stored through GetItemState and SetItemState and created on first use by
/// GetButtonState, so items sharing this renderer keep separate hover and pressed looks. The input
/// handlers update that state and invalidate the item's bounds, and the next PaintBackground reads
/// it back to choose the button look. OnItemClick is raised only from OnKeyDown on Return or Space,
/// or from OnMouseUp after a left press that began and ended inside the button.
/// </summary>
internal sealed class ButtonItem : CellRendererBase {
    /// <summary>
    /// Caption drawn centred on the button, separate from the item's own Text, which fills the area
    /// to the button's left.
    /// </summary>
    private string text;

    /// <summary>
    /// Width in pixels of the button strip at the cell's right edge, as GetButtonBounds uses it;
    /// the constructor sets 24.
    /// </summary>
    private int padding;

    private System.Drawing.StringFormat stringFormat;

    /// <summary>
    /// Passed to FeatureFlags.DrawButton as its last argument when the background is painted.
    /// </summary>
    private bool showFocus;

    public ButtonItem() {
        SetShowFocus(false);
        SetPadding(24);
        SetText(StringTable.GetString(-1339905085));
        // Copies the base format and centres the caption both ways inside the button rectangle.
        SetStringFormat(new System.Drawing.StringFormat(GetBaseStringFormat()){Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center});
    }

    public string GetText() {
        return text;
    }

    public void SetText(string value) {
        text = value;
    }

    public int GetPadding() {
        return padding;
    }

    public void SetPadding(int value) {
        padding = value;
    }

    public System.Drawing.StringFormat GetStringFormat() {
        return stringFormat;
    }

    public void SetStringFormat(System.Drawing.StringFormat value) {
        stringFormat = value;
    }

    public bool GetShowFocus() {
        return showFocus;
    }

    public void SetShowFocus(bool value) {
        showFocus = value;
    }

    protected override void PaintContent(CellPaintArgs e) {
        base.PaintContent(e);
        if (e.GetItem() == null) {
            return;
        }

        System.Drawing.SolidBrush brush;
        System.Drawing.Rectangle textBounds;
        // The item text gets the cell width less the button width plus one pixel, e.g. a 100-wide
        // cell with a 24-wide button leaves 77 for text.
        System.Drawing.Rectangle buttonBounds = GetButtonBounds();
        textBounds = GetBounds();
        textBounds.Width -= buttonBounds.Width - 1;
        int width;
        System.Drawing.Rectangle focusBounds;
        if (!string.IsNullOrEmpty(e.GetItem().Text)) {
            if (e.GetIsEnabled()) {
                DrawText(e.Graphics, e.GetItem().Text, CellFont, GetTextColor(), textBounds, e.GetItem().TextFormat);
            } else {
                DrawText(e.Graphics, e.GetItem().Text, CellFont, GetDisabledTextColor(), textBounds, e.GetItem().TextFormat);
            }

            // An auto-width item is sized to the measured text rounded up plus the button, e.g.
            // 61.3 px of text and a 24 px button give 86.
            if (e.GetItem().GetAutoWidth()) {
                System.Drawing.SizeF size = e.Graphics.MeasureString(e.GetItem().Text, CellFont);
                e.GetItem().SetWidth((int)System.Math.Ceiling((double)size.Width) + buttonBounds.Width);
            }
        } else if (e.GetItem().GetAutoWidth()) {
            // With no text, an auto-width item shrinks to just the button width.
            CellItem item = e.GetItem();
            CellItem sameItem = e.GetItem();
            sameItem.SetWidth(width = buttonBounds.Width);
            item.SetWidth(width);
        }

        // The caption uses the item's selected fore colour while the item is selected, otherwise
        // the cell fore colour; the brush is disposed right after its single use.
        brush = e.GetIsSelected() ? new System.Drawing.SolidBrush(e.GetItem().SelectedForeColor) : new System.Drawing.SolidBrush(CellForeColor);
        try {
            e.Graphics.DrawString(GetText(), CellFont, brush, buttonBounds, GetStringFormat());
        } finally {
            if (brush != null) {
                brush.Dispose();
            }
        }

        // The focus rectangle covers only the text area, which is the cell bounds minus the full
        // button width, and is drawn only when the list view shows focus cues.
        if (e.GetIsFocused() && e.GetIsEnabled() && e.GetListView().ShowFocusCues) {
            focusBounds = GetBounds();
            focusBounds.Width -= buttonBounds.Width;
            System.Windows.Forms.ControlPaint.DrawFocusRectangle(e.Graphics, focusBounds);
        }
    }

    protected override void PaintBackground(CellPaintArgs e) {
        base.PaintBackground(e);
        if (e.GetItem() == null) {
            return;
        }

        // Starts from the per-item state that the mouse and key handlers set.
        System.Windows.Forms.VisualStyles.PushButtonState state = GetButtonState(e.GetItem()).GetState();
        if (state == System.Windows.Forms.VisualStyles.PushButtonState.Normal) {
            // A focused button at rest is drawn as the default button.
            if (e.GetIsFocused()) {
                state = System.Windows.Forms.VisualStyles.PushButtonState.Default;
            }
        }

        // Disabled overrides every other state, including any Hot or Pressed left over from
        // earlier input.
        if (!e.GetIsEnabled()) {
            state = System.Windows.Forms.VisualStyles.PushButtonState.Disabled;
        }

        FeatureFlags.DrawButton(e.Graphics, GetButtonBounds(), state, GetShowFocus());
    }

    public override void OnFocusGained(ItemInvalidateArgs e) {
        base.OnFocusGained(e);
        // Repaints so that PaintBackground can switch between the Normal and Default looks.
        e.GetControl().Invalidate(e.GetBounds());
    }

    public override void OnFocusLost(ItemInvalidateArgs e) {
        base.OnFocusLost(e);
        e.GetControl().Invalidate(e.GetBounds());
    }

    public override void OnKeyDown(KeyDownArgs e) {
        base.OnKeyDown(e);
        ButtonVisualState state = GetButtonState(e.GetItem());
        // KeyData includes modifiers, so Shift+Space or Ctrl+Return do not match. The key skips
        // any pressed look: the state goes back to Normal and the click is raised at once.
        if (e.KeyData == System.Windows.Forms.Keys.Return || e.KeyData == System.Windows.Forms.Keys.Space) {
            state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            e.GetControl().Invalidate(e.GetBounds());
            e.GetControl().OnItemClick(new ItemClickEventArgs(e.GetItem(), e.GetRow(), e.GetColumn()));
        }
    }

    public override void OnMouseMove(MouseArgs e) {
        base.OnMouseMove(e);
        ButtonVisualState state = GetButtonState(e.GetItem());
        // Only a change of state invalidates, so moving the pointer within the button does not
        // repaint on every event.
        if (GetButtonBounds().Contains(e.X, e.Y)) {
            if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Hot) {
                state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Hot);
                e.GetControl().Invalidate(e.GetBounds());
                return;
            }
        } else if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Normal) {
            state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            e.GetControl().Invalidate(e.GetBounds());
        }
    }

    public override void OnMouseLeave(MouseArgs e) {
        base.OnMouseLeave(e);
        ButtonVisualState state = GetButtonState(e.GetItem());
        if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Normal) {
            state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            e.GetControl().Invalidate(e.GetBounds());
        }
    }

    public override void OnMouseUp(MouseArgs e) {
        base.OnMouseUp(e);
        ButtonVisualState state = GetButtonState(e.GetItem());
        // The press point recorded by OnMouseDown decides the click. With the cell at X 0 and 100
        // wide, the button spans x 76 to 99; a press at x 90 and a release at x 95 raise
        // OnItemClick, while a press at x 40 followed by a release at x 95 only sets Hot.
        if (e.Button == System.Windows.Forms.MouseButtons.Left) {
            System.Drawing.Rectangle buttonBounds = GetButtonBounds();
            if (buttonBounds.Contains(e.X, e.Y)) {
                state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Hot);
                e.GetControl().Invalidate(e.GetBounds());
                if (buttonBounds.Contains(state.GetMouseDownPoint())) {
                    e.GetControl().OnItemClick(new ItemClickEventArgs(e.GetItem(), e.GetRow(), e.GetColumn()));
                }
            } else if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Normal) {
                state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Normal);
                e.GetControl().Invalidate(e.GetBounds());
            }
        }

        // Cleared after every mouse-up, whichever button was released, so the next press is
        // recorded afresh.
        state.SetMouseDownPoint(System.Drawing.Point.Empty);
    }

    public override void OnMouseDown(MouseArgs e) {
        base.OnMouseDown(e);
        ButtonVisualState state = GetButtonState(e.GetItem());
        if (e.Button == System.Windows.Forms.MouseButtons.Left) {
            // The press point is kept even when it lies outside the button, because
            // OnMouseDragMove and OnMouseUp test it to see where the press began.
            state.SetMouseDownPoint(new System.Drawing.Point(e.X, e.Y));
            if (GetButtonBounds().Contains(state.GetMouseDownPoint())) {
                state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Pressed);
                e.GetControl().Invalidate(e.GetBounds());
            }
        }
    }

    public override void OnMouseDragMove(MouseArgs e) {
        base.OnMouseDragMove(e);
        ButtonVisualState state = GetButtonState(e.GetItem());
        System.Drawing.Rectangle buttonBounds = GetButtonBounds();
        // While the left button is held after a press that began on the button, the look follows
        // the pointer: Pressed inside the button, Hot outside it. A left drag that began elsewhere
        // changes nothing.
        if (e.Button == System.Windows.Forms.MouseButtons.Left) {
            if (buttonBounds.Contains(state.GetMouseDownPoint())) {
                if (buttonBounds.Contains(e.X, e.Y)) {
                    if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Pressed) {
                        state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Pressed);
                        e.GetControl().Invalidate(e.GetBounds());
                        return;
                    }
                } else if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Hot) {
                    state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Hot);
                    e.GetControl().Invalidate(e.GetBounds());
                    return;
                }
            }
        } else if (buttonBounds.Contains(e.X, e.Y)) {
            if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Hot) {
                state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Hot);
                e.GetControl().Invalidate(e.GetBounds());
                return;
            }
        } else if (state.GetState() != System.Windows.Forms.VisualStyles.PushButtonState.Normal) {
            state.SetState(System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            e.GetControl().Invalidate(e.GetBounds());
        }
    }

    /// <summary>
    /// Takes a strip as wide as the padding, flush with the cell's right edge, and uses the whole
    /// cell when the padding is wider than the cell. E.g. a cell at X 10 and 100 wide with padding
    /// 24 gives X 86 and width 24, and a 20-wide cell gives the full cell.
    /// </summary>
    private System.Drawing.Rectangle GetButtonBounds() {
        System.Drawing.Rectangle buttonBounds = GetBounds();
        buttonBounds.Width = GetPadding();
        System.Drawing.Rectangle cellBounds = GetBounds();
        buttonBounds.X = cellBounds.Right - buttonBounds.Width;
        int width = buttonBounds.Width;
        cellBounds = GetBounds();
        if (width > cellBounds.Width) {
            buttonBounds = GetBounds();
        }

        return buttonBounds;
    }

    /// <summary>
    /// Returns the state stored for the item and replaces a missing or differently typed object
    /// with a new ButtonVisualState, so callers never receive null.
    /// </summary>
    private ButtonVisualState GetButtonState(CellItem item) {
        object state = GetItemState(item);
        if (state == null || !(state is ButtonVisualState)) {
            state = new ButtonVisualState();
            SetItemState(item, state);
        }

        return (ButtonVisualState)state;
    }
}
