using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Editors;

/// <summary>
/// Abstract base class for in-place cell editors with message filtering.
/// </summary>
public abstract class CellEditor : ICellEditor, IMouseMessageFilterClient, IKeyMessageFilterClient
{
    #region Members
    /// <summary>
    /// Each handler field is an immutable delegate chain. It is only replaced through the
    /// compare-and-swap loops below, so concurrent add and remove calls never lose a handler.
    /// </summary>
    private CellEditEventHandler beginEditing;
    private CellEditEventHandler editingStopping;
    private CellEditEventHandler editingCancelled;
    /// <summary>
    /// The control that is displayed to edit the cell value.
    /// </summary>
    private Control editorControl;
    /// <summary>
    /// The item being edited.
    /// </summary>
    internal Cell editItem;
    /// <summary>
    /// The target that hosts the editor.
    /// </summary>
    protected Table editTarget;
    /// <summary>
    /// The position of the cell being edited.
    /// </summary>
    protected CellPos editCell;
    /// <summary>
    /// The location and size of the editor.
    /// </summary>
    protected Rectangle editBounds;
    private MouseMessageFilter pressFilter;
    private KeyMessageFilter keyFilter;
    #endregion

    #region Abstract Methods

    /// <summary>
    /// Sets the location and size of the editor control.
    /// </summary>
    protected abstract void SetEditorBounds(Rectangle bounds);

    /// <summary>
    /// Called when the editor is started without values set by the user.
    /// </summary>
    protected abstract void SetEditValue();

    /// <summary>
    /// Called before the edited value is committed.
    /// </summary>
    protected abstract void SetCellValue();
    #endregion

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    protected CellEditor()
    {
        // Edit state starts empty, so IsEditing returns false until PrepareForEditing assigns an item.
        this.editorControl = null;
        this.editItem = null;
        this.editTarget = null;
        this.editCell = CellPos.Empty;
        this.editBounds = Rectangle.Empty;
        // Both filters are created once per editor and reused for every edit, so StartEditing and the
        // commit or cancel paths add and remove the same instances.
        this.pressFilter = new MouseMessageFilter(this);
        this.keyFilter = new KeyMessageFilter(this);
    }

    #region Events

    /// <summary>
    /// Adds a handler that is called when editing starts.
    /// </summary>
    public void AddBeginEditing(CellEditEventHandler value)
    {
        // Lock-free add: if another thread replaced the chain between the read and the swap,
        // CompareExchange returns the newer chain and the loop combines again on top of it.
        CellEditEventHandler current = this.beginEditing;
        CellEditEventHandler comparand;
        do
        {
            comparand = current;
            CellEditEventHandler value2 = (CellEditEventHandler)Delegate.Combine(comparand, value);
            current = Interlocked.CompareExchange<CellEditEventHandler>(ref this.beginEditing, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Removes a handler that is called when editing starts.
    /// </summary>
    public void RemoveBeginEditing(CellEditEventHandler value)
    {
        // Same retry loop as the add, with Delegate.Remove instead of Delegate.Combine.
        CellEditEventHandler current = this.beginEditing;
        CellEditEventHandler comparand;
        do
        {
            comparand = current;
            CellEditEventHandler value2 = (CellEditEventHandler)Delegate.Remove(comparand, value);
            current = Interlocked.CompareExchange<CellEditEventHandler>(ref this.beginEditing, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Adds a handler that is called when editing is committed.
    /// </summary>
    public void AddEditingStopping(CellEditEventHandler value)
    {
        CellEditEventHandler current = this.editingStopping;
        CellEditEventHandler comparand;
        do
        {
            comparand = current;
            CellEditEventHandler value2 = (CellEditEventHandler)Delegate.Combine(comparand, value);
            current = Interlocked.CompareExchange<CellEditEventHandler>(ref this.editingStopping, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Removes a handler that is called when editing is committed.
    /// </summary>
    public void RemoveEditingStopping(CellEditEventHandler value)
    {
        CellEditEventHandler current = this.editingStopping;
        CellEditEventHandler comparand;
        do
        {
            comparand = current;
            CellEditEventHandler value2 = (CellEditEventHandler)Delegate.Remove(comparand, value);
            current = Interlocked.CompareExchange<CellEditEventHandler>(ref this.editingStopping, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Adds a handler that is called when editing is cancelled.
    /// </summary>
    public void AddEditingCancelled(CellEditEventHandler value)
    {
        CellEditEventHandler current = this.editingCancelled;
        CellEditEventHandler comparand;
        do
        {
            comparand = current;
            CellEditEventHandler value2 = (CellEditEventHandler)Delegate.Combine(comparand, value);
            current = Interlocked.CompareExchange<CellEditEventHandler>(ref this.editingCancelled, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Removes a handler that is called when editing is cancelled.
    /// </summary>
    public void RemoveEditingCancelled(CellEditEventHandler value)
    {
        CellEditEventHandler current = this.editingCancelled;
        CellEditEventHandler comparand;
        do
        {
            comparand = current;
            CellEditEventHandler value2 = (CellEditEventHandler)Delegate.Remove(comparand, value);
            current = Interlocked.CompareExchange<CellEditEventHandler>(ref this.editingCancelled, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Prepares the editor for the given cell.
    /// </summary>
    /// <returns>
    /// False if editing was cancelled by a handler, otherwise true.
    /// </returns>
    public virtual bool PrepareForEditing(Cell item, Table target, CellPos cell, Rectangle bounds, bool userSetValues)
    {
        // The state is stored before SetEditValue, SetEditorBounds and the starting handlers run,
        // so they can read the item, target, cell and bounds.
        this.editItem = item;
        this.editTarget = target;
        this.editCell = cell;
        this.editBounds = bounds;
        if (!userSetValues)
        {
            this.SetEditValue();
        }
        this.SetEditorBounds(bounds);
        CellEditEventArgs args = new CellEditEventArgs(item, this, target, cell.Row, cell.Column, bounds);
        // The userSetValues flag is passed to the starting handlers through the event arguments.
        args.Handled = userSetValues;
        this.OnBeginEditing(args);
        // A handler that sets this flag refuses the edit; the stored state is cleared again and
        // the caller must not call StartEditing.
        if (args.Cancel)
        {
            this.ResetEditState();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Displays the editing control.
    /// </summary>
    protected virtual void ShowEditorControl()
    {
        // Requires a control set through SetEditorControl and a target that is a Control,
        // otherwise the cast throws.
        this.editorControl.Parent = (Control)this.editTarget;
        this.editorControl.Visible = true;
    }

    /// <summary>
    /// Hides the editing control.
    /// </summary>
    protected virtual void HideEditorControl()
    {
        this.editorControl.Visible = false;
    }

    /// <summary>
    /// Hides the editing control and resets the editing state.
    /// </summary>
    protected virtual void ResetEditState()
    {
        // The null checks let this run even when no editor control was set or no target is stored.
        if (this.editorControl != null)
        {
            this.editorControl.Visible = false;
            this.editorControl.Parent = null;
        }
        if (this.editTarget != null)
        {
            // Focus goes back to the target before its reference is dropped.
            this.editTarget.Focus();
        }
        this.editItem = null;
        this.editTarget = null;
        this.editCell = CellPos.Empty;
        this.editBounds = Rectangle.Empty;
    }

    /// <summary>
    /// Shows the editing control and installs the message filters.
    /// </summary>
    public virtual void StartEditing()
    {
        // The filters are installed only while the editor is shown; StopEditing and CancelEditing
        // remove them before clearing the state they read.
        this.ShowEditorControl();
        Application.AddMessageFilter(this.keyFilter);
        Application.AddMessageFilter(this.pressFilter);
    }

    /// <summary>
    /// Removes the message filters and commits the edited value.
    /// </summary>
    public virtual void StopEditing()
    {
        // The filters are removed first, so no click handled during the commit can call
        // StopEditing again.
        Application.RemoveMessageFilter(this.keyFilter);
        Application.RemoveMessageFilter(this.pressFilter);
        CellEditEventArgs args = new CellEditEventArgs(this.editItem, this, this.editTarget, this.editCell.Row, this.editCell.Column, this.editBounds);
        // The target is told that editing stops before the committing handlers run, so both can
        // set flags on the same arguments.
        this.editTarget.OnEditingStopping(args);
        this.OnEditingStopping(args);
        // The value is written only when neither flag is set. ResetEditState runs in every case,
        // so a refused commit still ends the edit.
        if (!args.Cancel)
        {
            if (!args.Handled)
            {
                this.SetCellValue();
                this.editTarget.OnAfterEditing(args);
            }
        }
        this.ResetEditState();
    }

    /// <summary>
    /// Removes the message filters and discards all changes.
    /// </summary>
    public virtual void CancelEditing()
    {
        Application.RemoveMessageFilter(this.keyFilter);
        Application.RemoveMessageFilter(this.pressFilter);
        CellEditEventArgs args = new CellEditEventArgs(this.editItem, this, this.editTarget, this.editCell.Row, this.editCell.Column, this.editBounds);
        // Unlike commit, the target is notified before the cancelling handlers, and nothing is
        // written back.
        this.editTarget.OnEditingCancelled(args);
        this.OnEditingCancelled(args);
        this.ResetEditState();
    }

    /// <summary>
    /// Stops editing when a mouse button is pressed outside of the editor.
    /// </summary>
    public virtual bool ProcessMouseMessage(Control ctrl, WindowMessage msg, long wParam, long lParam)
    {
        switch (msg)
        {
            case WindowMessage.WM_LBUTTONDOWN:
            case WindowMessage.WM_RBUTTONDOWN:
            case WindowMessage.WM_MBUTTONDOWN:
            case WindowMessage.WM_XBUTTONDOWN:
            case WindowMessage.WM_NCLBUTTONDOWN:
            case WindowMessage.WM_NCRBUTTONDOWN:
            case WindowMessage.WM_NCMBUTTONDOWN:
            case WindowMessage.WM_NCXBUTTONDOWN:
                // A press on the hosting target or on the editor itself keeps the edit open; a
                // press on any other control ends it.
                if (ctrl != this.GetEditTarget() && ctrl != this.GetEditorControl())
                {
                    this.GetEditTarget().StopEditing();
                }
                break;
        }
        // Returns false in every case; ending the edit is only a side effect of the check above.
        return false;
    }

    /// <summary>
    /// Filters out a keyboard message before it is dispatched.
    /// </summary>
    public virtual bool ProcessKeyMessage(Control ctrl, WindowMessage msg, long wParam, long lParam)
    {
        // Always returns false, so keyboard messages are never held back here.
        return false;
    }

    /// <summary>
    /// Gets the control that is displayed to edit the cell.
    /// </summary>
    protected Control GetEditorControl()
    {
        return this.editorControl;
    }

    /// <summary>
    /// Sets the control that is displayed to edit the cell.
    /// </summary>
    protected void SetEditorControl(Control value)
    {
        this.editorControl = value;
    }

    /// <summary>
    /// Gets the item being edited.
    /// </summary>
    public Cell GetEditItem()
    {
        return this.editItem;
    }

    /// <summary>
    /// Gets the target that hosts the editor.
    /// </summary>
    public Table GetEditTarget()
    {
        return this.editTarget;
    }

    /// <summary>
    /// Gets the position of the cell being edited.
    /// </summary>
    public CellPos GetEditCell()
    {
        return this.editCell;
    }

    /// <summary>
    /// Gets whether an item is being edited.
    /// </summary>
    public bool IsEditing()
    {
        // Only the item decides this; target, cell and bounds are not checked.
        return this.editItem != null;
    }

    /// <summary>
    /// Called when editing starts.
    /// </summary>
    protected virtual void OnBeginEditing(CellEditEventArgs args)
    {
        if (this.beginEditing != null)
        {
            // Handlers receive the editor as sender.
            this.beginEditing(this, args);
        }
    }

    /// <summary>
    /// Called when editing is committed.
    /// </summary>
    protected virtual void OnEditingStopping(CellEditEventArgs args)
    {
        if (this.editingStopping != null)
        {
            this.editingStopping(this, args);
        }
    }

    /// <summary>
    /// Called when editing is cancelled.
    /// </summary>
    protected virtual void OnEditingCancelled(CellEditEventArgs args)
    {
        if (this.editingCancelled != null)
        {
            this.editingCancelled(this, args);
        }
    }
    #endregion
}
