using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Abstract base class for in-place cell editors with message filtering.
/// </summary>
internal abstract class TextCellEditorBase : CellEditor, IDropTargetValidator, IDragOverChecker
{
    #region Members
    /// <summary>
    /// Each handler field is an immutable delegate chain. It is only replaced through the
    /// compare-and-swap loops below, so concurrent add and remove calls never lose a handler.
    /// </summary>
    private ScrollEventHandler editStarting;
    private ScrollEventHandler editCommitting;
    private ScrollEventHandler editCancelling;
    /// <summary>
    /// The control that is displayed to edit the cell value.
    /// </summary>
    private Control editorControl;
    /// <summary>
    /// The item being edited.
    /// </summary>
    internal CellItem editItem;
    /// <summary>
    /// The target that hosts the editor.
    /// </summary>
    protected TileModel editTarget;
    /// <summary>
    /// The position of the cell being edited.
    /// </summary>
    protected CellPos editCell;
    /// <summary>
    /// The location and size of the editor.
    /// </summary>
    protected Rectangle editBounds;
    private PressMessageFilter pressFilter;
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
    protected abstract void DetachEditor();

    /// <summary>
    /// Called before the edited value is committed.
    /// </summary>
    protected abstract void PrepareCommit();
    #endregion

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    protected TextCellEditorBase()
    {
        // Edit state starts empty, so IsEditing returns false until TryStartEdit assigns an item.
        this.editorControl = null;
        this.editItem = null;
        this.editTarget = null;
        this.editCell = CellPos.Empty;
        this.editBounds = Rectangle.Empty;
        // Both filters are created once per editor and reused for every edit, so BeginEdit and the
        // commit or cancel paths add and remove the same instances.
        this.pressFilter = new PressMessageFilter(this);
        this.keyFilter = new KeyMessageFilter(this);
    }

    #region Events

    /// <summary>
    /// Adds a handler that is called when editing starts.
    /// </summary>
    public void AddEditStarting(ScrollEventHandler value)
    {
        // Lock-free add: if another thread replaced the chain between the read and the swap,
        // CompareExchange returns the newer chain and the loop combines again on top of it.
        ScrollEventHandler current = this.editStarting;
        ScrollEventHandler comparand;
        do
        {
            comparand = current;
            ScrollEventHandler value2 = (ScrollEventHandler)Delegate.Combine(comparand, value);
            current = Interlocked.CompareExchange<ScrollEventHandler>(ref this.editStarting, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Removes a handler that is called when editing starts.
    /// </summary>
    public void RemoveEditStarting(ScrollEventHandler value)
    {
        // Same retry loop as the add, with Delegate.Remove instead of Delegate.Combine.
        ScrollEventHandler current = this.editStarting;
        ScrollEventHandler comparand;
        do
        {
            comparand = current;
            ScrollEventHandler value2 = (ScrollEventHandler)Delegate.Remove(comparand, value);
            current = Interlocked.CompareExchange<ScrollEventHandler>(ref this.editStarting, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Adds a handler that is called when editing is committed.
    /// </summary>
    public void AddEditCommitting(ScrollEventHandler value)
    {
        ScrollEventHandler current = this.editCommitting;
        ScrollEventHandler comparand;
        do
        {
            comparand = current;
            ScrollEventHandler value2 = (ScrollEventHandler)Delegate.Combine(comparand, value);
            current = Interlocked.CompareExchange<ScrollEventHandler>(ref this.editCommitting, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Removes a handler that is called when editing is committed.
    /// </summary>
    public void RemoveEditCommitting(ScrollEventHandler value)
    {
        ScrollEventHandler current = this.editCommitting;
        ScrollEventHandler comparand;
        do
        {
            comparand = current;
            ScrollEventHandler value2 = (ScrollEventHandler)Delegate.Remove(comparand, value);
            current = Interlocked.CompareExchange<ScrollEventHandler>(ref this.editCommitting, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Adds a handler that is called when editing is cancelled.
    /// </summary>
    public void AddEditCancelling(ScrollEventHandler value)
    {
        ScrollEventHandler current = this.editCancelling;
        ScrollEventHandler comparand;
        do
        {
            comparand = current;
            ScrollEventHandler value2 = (ScrollEventHandler)Delegate.Combine(comparand, value);
            current = Interlocked.CompareExchange<ScrollEventHandler>(ref this.editCancelling, value2, comparand);
        }
        while ((object)current != (object)comparand);
    }

    /// <summary>
    /// Removes a handler that is called when editing is cancelled.
    /// </summary>
    public void RemoveEditCancelling(ScrollEventHandler value)
    {
        ScrollEventHandler current = this.editCancelling;
        ScrollEventHandler comparand;
        do
        {
            comparand = current;
            ScrollEventHandler value2 = (ScrollEventHandler)Delegate.Remove(comparand, value);
            current = Interlocked.CompareExchange<ScrollEventHandler>(ref this.editCancelling, value2, comparand);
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
    public virtual bool TryStartEdit(CellItem item, TileModel target, CellPos cell, Rectangle bounds, bool userSetValues)
    {
        // The state is stored before DetachEditor, SetEditorBounds and the starting handlers run,
        // so they can read the item, target, cell and bounds.
        this.editItem = item;
        this.editTarget = target;
        this.editCell = cell;
        this.editBounds = bounds;
        if (!userSetValues)
        {
            this.DetachEditor();
        }
        this.SetEditorBounds(bounds);
        TileView args = new TileView(item, this, target, cell.Row, cell.Column, bounds);
        // The userSetValues flag is passed to the starting handlers through the event arguments.
        args.SetHighlighted(userSetValues);
        this.OnEditStarting(args);
        // A handler that sets this flag refuses the edit; the stored state is cleared again and
        // the caller must not call BeginEdit.
        if (args.IsSelected())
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
    public virtual void BeginEdit()
    {
        // The filters are installed only while the editor is shown; CommitEdit and CancelEdit
        // remove them before clearing the state they read.
        this.ShowEditorControl();
        Application.AddMessageFilter(this.keyFilter);
        Application.AddMessageFilter(this.pressFilter);
    }

    /// <summary>
    /// Removes the message filters and commits the edited value.
    /// </summary>
    public virtual void CommitEdit()
    {
        // The filters are removed first, so no click handled during the commit can call
        // StopEditing again.
        Application.RemoveMessageFilter(this.keyFilter);
        Application.RemoveMessageFilter(this.pressFilter);
        TileView args = new TileView(this.editItem, this, this.editTarget, this.editCell.Row, this.editCell.Column, this.editBounds);
        // The target is told that editing stops before the committing handlers run, so both can
        // set flags on the same arguments.
        this.editTarget.NotifyEditStopping(args);
        this.OnEditCommitting(args);
        // The value is written only when neither flag is set. ResetEditState runs in every case,
        // so a refused commit still ends the edit.
        if (!args.IsSelected())
        {
            if (!args.IsHighlighted())
            {
                this.PrepareCommit();
                this.editTarget.NotifyEditCommitted(args);
            }
        }
        this.ResetEditState();
    }

    /// <summary>
    /// Removes the message filters and discards all changes.
    /// </summary>
    public virtual void CancelEdit()
    {
        Application.RemoveMessageFilter(this.keyFilter);
        Application.RemoveMessageFilter(this.pressFilter);
        TileView args = new TileView(this.editItem, this, this.editTarget, this.editCell.Row, this.editCell.Column, this.editBounds);
        // Unlike commit, the target is notified before the cancelling handlers, and nothing is
        // written back.
        this.editTarget.NotifyEditCancelled(args);
        this.OnEditCancelling(args);
        this.ResetEditState();
    }

    /// <summary>
    /// Stops editing when a mouse button is pressed outside of the editor.
    /// </summary>
    public virtual bool CanDrop(Control ctrl, DropInfo msg, long wParam, long lParam)
    {
        switch (msg)
        {
            case DropInfo.WM_LBUTTONDOWN:
            case DropInfo.WM_RBUTTONDOWN:
            case DropInfo.WM_MBUTTONDOWN:
            case DropInfo.WM_XBUTTONDOWN:
            case DropInfo.WM_NCLBUTTONDOWN:
            case DropInfo.WM_NCRBUTTONDOWN:
            case DropInfo.WM_NCMBUTTONDOWN:
            case DropInfo.WM_NCXBUTTONDOWN:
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
    public virtual bool CanDropOver(Control ctrl, DropInfo msg, long wParam, long lParam)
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
    public CellItem GetEditItem()
    {
        return this.editItem;
    }

    /// <summary>
    /// Gets the target that hosts the editor.
    /// </summary>
    public TileModel GetEditTarget()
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
    protected virtual void OnEditStarting(TileView args)
    {
        if (this.editStarting != null)
        {
            // Handlers receive the editor as sender.
            this.editStarting(this, args);
        }
    }

    /// <summary>
    /// Called when editing is committed.
    /// </summary>
    protected virtual void OnEditCommitting(TileView args)
    {
        if (this.editCommitting != null)
        {
            this.editCommitting(this, args);
        }
    }

    /// <summary>
    /// Called when editing is cancelled.
    /// </summary>
    protected virtual void OnEditCancelling(TileView args)
    {
        if (this.editCancelling != null)
        {
            this.editCancelling(this, args);
        }
    }
    #endregion
}
