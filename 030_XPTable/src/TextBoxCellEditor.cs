using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class TextBoxCellEditor : TextCellEditorBase
{
    public TextBoxCellEditor()
    {
        TextBox textBox = new TextBox();
        // With AutoSize off, the height set in SetEditorBounds is kept instead of the font height.
        textBox.AutoSize = false;
        textBox.BorderStyle = BorderStyle.None;
        SetControl(textBox);
    }

    protected override void SetEditorBounds(Rectangle bounds)
    {
        EditorTextBox().Location = bounds.Location;
        // The editor is one pixel narrower and shorter than the cell bounds.
        EditorTextBox().Size = new Size(bounds.Width - 1, bounds.Height - 1);
    }

    protected override void LoadValue()
    {
        EditorTextBox().Text = GetItem().Text;
    }

    protected override void StoreValue()
    {
        if (currentItem != null)
        {
            currentItem.Text = EditorTextBox().Text;
        }
    }

    public override void Activate()
    {
        if (GetItem() == null || GetGrid() == null)
            return;

        // Multiline only when both the grid allows it and the item wraps.
        EditorTextBox().Multiline = GetGrid().AllowMultiline && GetItem().WordWrap;
        // Added on every Activate and removed in Deactivate and DetachHandlers. An Activate
        // without one of these would make each key fire twice.
        EditorTextBox().KeyPress += new KeyPressEventHandler(HandleKeyPress);
        EditorTextBox().LostFocus += new EventHandler(HandleLostFocus);

        base.Activate();

        EditorTextBox().Focus();
    }

    public override void Deactivate()
    {
        EditorTextBox().KeyPress -= new KeyPressEventHandler(HandleKeyPress);
        EditorTextBox().LostFocus -= new EventHandler(HandleLostFocus);

        base.Deactivate();
    }

    public override void DetachHandlers()
    {
        EditorTextBox().KeyPress -= new KeyPressEventHandler(HandleKeyPress);
        EditorTextBox().LostFocus -= new EventHandler(HandleLostFocus);

        base.DetachHandlers();
    }

    public TextBox EditorTextBox()
    {
        return GetControl() as TextBox;
    }

    protected void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
        if (GetGrid() == null || !IsEditing())
            return;

        // Enter commits and Escape cancels. The key is marked handled only when SuppressEditKeys
        // is set, so otherwise the TextBox still receives it.
        if (e.KeyChar == KeyChars.Enter)
        {
            if (GetGrid().SuppressEditKeys)
            {
                e.Handled = true;
            }

            GetGrid().EndEdit();
            return;
        }

        if (e.KeyChar == KeyChars.Escape)
        {
            if (GetGrid().SuppressEditKeys)
            {
                e.Handled = true;
            }

            GetGrid().CancelEdit();
        }
    }

    /// <summary>
    /// Losing focus commits the edit rather than cancelling it.
    /// </summary>
    protected void HandleLostFocus(object sender, EventArgs e)
    {
        if (GetGrid() != null)
        {
            GetGrid().EndEdit();
        }
    }
}
