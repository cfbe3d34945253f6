/*
 * Drives an in-place editor control over one grid cell. HitTestCell stores the cell, owning
 * column, position and bounds, positions the control and raises the starting event; if the event
 * args come back hot, the edit is aborted and the state is cleared. BeginUpdate shows the control
 * and installs two application message filters. EndUpdate (finish) or Refresh (cancel) removes the
 * filters, notifies the owner and subscribers, then ResetEdit clears the shared state. Subclasses
 * supply the control through SetEditor and implement positioning, preparation and commit.
 */
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Provides a base class for handling cell editors.
/// </summary>
internal abstract class CellEditor : ICellRenderer, IControlMessageHandler, IDragValidator
{
    #region Variables
    /// <summary>
    /// Occurs when an editor is starting editing.
    /// </summary>
    private event RowEventHandler starting;

    /// <summary>
    /// Occurs when an editor is ending editing.
    /// </summary>
    private event RowEventHandler completed;

    /// <summary>
    /// Occurs when an editor is canceling editing.
    /// </summary>
    private event RowEventHandler cancelled;

    /// <summary>
    /// Defines the Control object
    /// </summary>
    private Control editor;

    /// <summary>
    /// Defines the cell being edited
    /// </summary>
    internal GridCell context;

    /// <summary>
    /// Defines the Table object
    /// </summary>
    protected GridColumn table;

    /// <summary>
    /// Defines the CellPos object
    /// </summary>
    protected CellPos cell;

    /// <summary>
    /// Defines the Rectangle object
    /// </summary>
    protected Rectangle bounds;

    /// <summary>
    /// Both filters are installed only between BeginUpdate and either EndUpdate or Refresh.
    /// </summary>
    private ControlMessageFilter controlFilter;

    private KeyboardMessageFilter keyboardFilter;
    #endregion

    #region Abstract members

    /// <summary>
    /// Called on every HitTestCell, whether or not the edit is immediate, with the cell rectangle.
    /// </summary>
    protected abstract void ApplyBounds(Rectangle cellRect);

    /// <summary>
    /// Called only for non-immediate edits, and before ApplyBounds.
    /// </summary>
    protected abstract void PrepareEditor();

    /// <summary>
    /// Called only from EndUpdate, and only when the completed args are neither hot nor visible,
    /// just before the owner's OnAfterEditing.
    /// </summary>
    protected abstract void OnCommit();

    #endregion

    #region Editor

    /// <summary>
    /// Editor
    /// </summary>
    protected CellEditor()
    {
        editor = null;
        context = null;
        table = null;
        cell = CellPos.Empty;
        bounds = Rectangle.Empty;
        // Each filter is created once and reused for every edit, so every AddMessageFilter must be
        // paired with a removal.
        controlFilter = new ControlMessageFilter(this);
        keyboardFilter = new KeyboardMessageFilter(this);
    }
    #endregion

    #region Handlers

    public void AddStartingHandler(RowEventHandler handler)
    {
        starting += handler;
    }

    public void RemoveStartingHandler(RowEventHandler handler)
    {
        starting -= handler;
    }

    public void AddCompletedHandler(RowEventHandler handler)
    {
        completed += handler;
    }

    public void RemoveCompletedHandler(RowEventHandler handler)
    {
        completed -= handler;
    }

    public void AddCancelledHandler(RowEventHandler handler)
    {
        cancelled += handler;
    }

    public void RemoveCancelledHandler(RowEventHandler handler)
    {
        cancelled -= handler;
    }

    #endregion

    #region Editor function

    /// <summary>
    /// Returns false when a starting subscriber leaves the args hot; context is then null again, so
    /// IsEditing reports false. The args' visible flag carries the immediate value.
    /// </summary>
    public virtual bool HitTestCell(GridCell cellContext, GridColumn owner, CellPos cellPos, Rectangle cellRect, bool immediate)
    {
        context = cellContext;
        table = owner;
        cell = cellPos;
        bounds = cellRect;
        if (!immediate)
        {
            PrepareEditor();
        }
        ApplyBounds(cellRect);
        RowEventArgs args = new RowEventArgs(cellContext, this, owner, cellPos.Row(), cellPos.Column(), cellRect);
        args.SetVisible(immediate);
        OnStarting(args);
        if (args.IsHot())
        {
            ResetEdit();
            return false;
        }
        return true;
    }

    protected virtual void ShowEditor()
    {
        // Needs a control from SetEditor and a table from a successful HitTestCell; with no
        // control set, this line throws.
        editor.Parent = table;
        editor.Visible = true;
    }

    protected virtual void HideEditor()
    {
        editor.Visible = false;
    }

    /// <summary>
    /// The null checks let this run even when no control or table is set.
    /// </summary>
    protected virtual void ResetEdit()
    {
        if (editor != null)
        {
            editor.Visible = false;
            editor.Parent = null;
        }
        // Focus goes back to the table before the reference is dropped. After that, it cannot be
        // reached.
        if (table != null)
        {
            table.Focus();
        }
        context = null;
        table = null;
        cell = CellPos.Empty;
        bounds = Rectangle.Empty;
    }

    public virtual void BeginUpdate()
    {
        ShowEditor();
        Application.AddMessageFilter(keyboardFilter);
        Application.AddMessageFilter(controlFilter);
    }

    public virtual void EndUpdate()
    {
        Application.RemoveMessageFilter(keyboardFilter);
        Application.RemoveMessageFilter(controlFilter);
        // The args are built before ResetEdit, which wipes context, table, cell and bounds.
        RowEventArgs args = new RowEventArgs(context, this, table, cell.Row(), cell.Column(), bounds);
        table.OnEditingStopped(args);
        OnCompleted(args);
        // A completion marked hot or visible by the owner or subscribers skips the commit, but
        // ResetEdit still runs.
        if (!args.IsHot())
        {
            if (!args.IsVisible())
            {
                OnCommit();
                table.OnAfterEditing(args);
            }
        }
        ResetEdit();
    }

    public virtual void Refresh()
    {
        Application.RemoveMessageFilter(keyboardFilter);
        Application.RemoveMessageFilter(controlFilter);
        // The cancel path never calls OnCommit or OnAfterEditing.
        RowEventArgs args = new RowEventArgs(context, this, table, cell.Row(), cell.Column(), bounds);
        table.OnEditingCancelled(args);
        OnCancelled(args);
        ResetEdit();
    }

    #region Message

    /// <summary>
    /// Stops editing when a mouse button is pressed outside the table and the editor.
    /// </summary>
    public virtual bool HandleWindowMessage(Control target, MessageType msg, long wParam, long lParam)
    {
        // Any mouse button press counts, in the client or non-client area.
        if (msg == MessageType.WM_LBUTTONDOWN || msg == MessageType.WM_RBUTTONDOWN || msg == MessageType.WM_MBUTTONDOWN || msg == MessageType.WM_XBUTTONDOWN || msg == MessageType.WM_NCLBUTTONDOWN || msg == MessageType.WM_NCRBUTTONDOWN || msg == MessageType.WM_NCMBUTTONDOWN || msg == MessageType.WM_NCXBUTTONDOWN)
        {
            // Presses on the table or the editor control leave editing active.
            if (target != GetTable() && target != GetEditor())
            {
                GetTable().StopEditing();
            }
        }
        // Always returns false, including after StopEditing.
        return false;
    }

    public virtual bool ValidateDrop(Control target, MessageType msg, long wParam, long lParam)
    {
        // Always returns false.
        return false;
    }

    #endregion

    #region Accessors

    protected Control GetEditor()
    {
        return editor;
    }

    protected void SetEditor(Control control)
    {
        editor = control;
    }

    public GridCell GetContext()
    {
        return context;
    }

    public GridColumn GetTable()
    {
        return table;
    }

    public CellPos GetCell()
    {
        return cell;
    }

    /// <summary>
    /// True from HitTestCell until ResetEdit runs.
    /// </summary>
    public bool IsEditing()
    {
        return context != null;
    }

    #endregion

    #region Events

    protected virtual void OnStarting(RowEventArgs e)
    {
        // No subscribers means a null event, hence the check.
        if (starting != null)
        {
            starting(this, e);
        }
    }

    protected virtual void OnCompleted(RowEventArgs e)
    {
        if (completed != null)
        {
            completed(this, e);
        }
    }

    protected virtual void OnCancelled(RowEventArgs e)
    {
        if (cancelled != null)
        {
            cancelled(this, e);
        }
    }

    #endregion
    #endregion
}
