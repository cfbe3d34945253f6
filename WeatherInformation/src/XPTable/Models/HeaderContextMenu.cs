using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPTable.Models;

/// <summary>
/// Represents a context menu for the XPTable control that consists of columns that can be shown for the special warningtable
/// </summary>
[ToolboxItem(false)]
public sealed class HeaderContextMenu : ContextMenu
{
    /// <summary>
    /// Underlying column model
    /// </summary>
    private ColumnModel columnModel;

    /// <summary>
    /// Whether there's update in process
    /// </summary>
    private bool updating;

    /// <summary>
    /// Menu item to invoke column chooser dialog
    /// </summary>
    private MenuItem columnMenuItem;

    /// <summary>
    /// Spearator between column names and Select Column... menu item invoking the column chooser dialog
    /// </summary>
    private MenuItem columnMenuItemSeparator;

    /// <summary>
    /// Creates a new ColumnContextMenu object
    /// </summary>
    public HeaderContextMenu()
    {
        columnModel = null;
        updating = true;

        // These two items are created once and added again on each popup that has more than ten
        // columns.
        columnMenuItem = new MenuItem("Select Columns...", new EventHandler(columnMenuItem_Click));
        columnMenuItemSeparator = new MenuItem("-");
    }

    /// <summary>
    /// Shows the context menu
    /// </summary>
    /// <param name="ctrl">Control to show context menu at</param>
    /// <param name="pos">Position to show context menu at</param>
    public void ShowForControl(Control ctrl, Point pos)
    {
        if (ctrl == null)
        {
            throw new ArgumentNullException("ctrl", "Control is null.");
        }
        // The control must be a Table, since its ColumnModel is read next.
        if (!(ctrl is Table))
        {
            throw new ArgumentException("Control is not type of WarningsTable.", "ctrl");
        }
        if (((Table) ctrl).ColumnModel == null)
        {
            throw new InvalidOperationException("The warningtable's ColumnModel is null.");
        }

        // store a reference to the column model 
        columnModel = ((Table) ctrl).ColumnModel;

        // Open the menu only through this method. OnPopup reads columnModel, which is set only
        // here, and relies on this Clear to avoid duplicate entries.
        MenuItems.Clear();

        // Show context menu
        Show(ctrl, pos);
    }

    #region Properties

    /// <summary>
    /// Gets or sets whether to build a dynamic menu with a list of columns.
    /// </summary>
    public bool Enabled
    {
        get { return updating; }
        set { updating = value; }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Raised when the context menu pops up
    /// </summary>
    /// <param name="e">Contains event data</param>
    protected override void OnPopup(EventArgs e)
    {
        if (columnModel.Columns.Count > 0)
        {
            for (var i = 0; i < columnModel.Columns.Count; i++)
            {
                // At most ten column entries are listed. From an eleventh column on, the rest are
                // reached through "Select Columns...".
                if (i == 10)
                {
                    this.MenuItems.Add(columnMenuItemSeparator);
                    this.MenuItems.Add(columnMenuItem);
                    break;                        
                }
                MenuItem mi = new MenuItem(columnModel.Columns[i].Text, new EventHandler(menuItem_Click));
                mi.Checked = columnModel.Columns[i].Visible;
                this.MenuItems.Add(mi);
            }
        }

        base.OnPopup(e);
    }

    /// <summary>
    /// Raised when a column menu item is clicked
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Contains event data</param>
    private void menuItem_Click(object sender, EventArgs e)
    {
        var mi = (MenuItem) sender;
        // mi.Index equals the column index because column entries are added first, from column 0
        // in order. Adding items before them would break this mapping. A checked entry hides its
        // column.
        columnModel.Columns[mi.Index].Visible = !mi.Checked;
    }

    /// <summary>
    /// Raised when Select Column... menu item is clicked
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Contains event data</param>
    private void columnMenuItem_Click(object sender, EventArgs e)
    {
        ColumnEditorDialog column_dlg = new ColumnEditorDialog();
        column_dlg.LoadColumns(columnModel);
        var dialogResult = column_dlg.ShowDialog(SourceControl);

    }

    #endregion
}
