/*
 * Edits a table cell's text in a borderless TextBox that is placed over the cell, copying the
 * item's text in when editing starts and back out when the edit is committed. StartEditing
 * attaches key and focus handlers that StopEditing and CancelEditing detach again. Enter or
 * leaving the box stops editing through the edit target, and Escape cancels it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XPTable.Editors;

public sealed class TextCellEditor : CellEditor
{
    public TextCellEditor()
    {
        TextBox textBox = new TextBox();
        textBox.AutoSize = false;
        textBox.BorderStyle = BorderStyle.None;
        SetEditorControl(textBox);
    }

    protected override void SetEditorBounds(Rectangle bounds)
    {
        // The box is one pixel narrower and one pixel shorter than the cell bounds.
        EditorTextBox().Location = bounds.Location;
        EditorTextBox().Size = new Size(bounds.Width - 1, bounds.Height - 1);
    }

    protected override void SetEditValue()
    {
        EditorTextBox().Text = GetEditItem().Text;
    }

    protected override void SetCellValue()
    {
        // With no item being edited, the typed text is dropped.
        if (editItem != null)
        {
            editItem.Text = EditorTextBox().Text;
        }
    }

    public override void StartEditing()
    {
        // Without an item or a target, no handlers are attached and the base start is skipped.
        if (GetEditItem() == null || GetEditTarget() == null)
            return;

        // Multiline only when both the table allows it and the item wraps.
        EditorTextBox().Multiline = GetEditTarget().AllowMultiline && GetEditItem().WordWrap;
        // Added on every StartEditing and removed in StopEditing and CancelEditing. A StartEditing
        // without one of these would make each key fire twice.
        EditorTextBox().KeyPress += new KeyPressEventHandler(HandleKeyPress);
        EditorTextBox().LostFocus += new EventHandler(HandleLostFocus);

        base.StartEditing();

        EditorTextBox().Focus();
    }

    public override void StopEditing()
    {
        // A new delegate for the same method on the same instance compares equal, so this removes
        // the subscription added in StartEditing.
        EditorTextBox().KeyPress -= new KeyPressEventHandler(HandleKeyPress);
        EditorTextBox().LostFocus -= new EventHandler(HandleLostFocus);

        base.StopEditing();
    }

    public override void CancelEditing()
    {
        EditorTextBox().KeyPress -= new KeyPressEventHandler(HandleKeyPress);
        EditorTextBox().LostFocus -= new EventHandler(HandleLostFocus);

        base.CancelEditing();
    }

    public TextBox EditorTextBox()
    {
        // Null when the editor control is not a TextBox.
        return GetEditorControl() as TextBox;
    }

    protected void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
        // Keys are ignored unless editing is active.
        if (GetEditTarget() == null || !IsEditing())
            return;

        if (e.KeyChar == (char)Keys.Enter)
        {
            // Marking the key handled keeps it from reaching the TextBox when the target asks to
            // suppress the terminator beep.
            if (GetEditTarget().SuppressEditorTerminatorBeep)
            {
                e.Handled = true;
            }

            GetEditTarget().StopEditing();
            return;
        }

        if (e.KeyChar == (char)Keys.Escape)
        {
            if (GetEditTarget().SuppressEditorTerminatorBeep)
            {
                e.Handled = true;
            }

            GetEditTarget().CancelEditing();
        }
    }

    protected void HandleLostFocus(object sender, EventArgs e)
    {
        // Losing focus stops editing rather than cancelling it.
        if (GetEditTarget() != null)
        {
            GetEditTarget().StopEditing();
        }
    }
}
