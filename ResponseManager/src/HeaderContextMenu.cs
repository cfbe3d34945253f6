/*
 * Context menu for a GridColumn header that lists the model's columns as checkable items, where
 * clicking an item toggles that column's dmc flag, plus overflow and settings entries.
 * ShowForControl must run first: it takes the column model from the control and clears the old
 * items. OnPopup then rebuilds the items from that model each time the menu opens.
 */
#region Using Statements

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion Using Statements

[ToolboxItem(false)]
internal sealed class HeaderContextMenu : ContextMenu {

    #region Private Fields

    private ColumnModel columnModel;
    private bool enabled;
    private MenuItem settingsItem;
    private MenuItem overflowItem;

    #endregion Private Fields
    #region Public Constructors

    public HeaderContextMenu() {
        columnModel = null;
        enabled = true;

        settingsItem = new MenuItem(StringTable.bhu(1770929550), new EventHandler(OnSettingsItemClick));
        overflowItem = new MenuItem(StringTable.bhu(1770929552));
    }

    #endregion Public Constructors
    #region Public Methods

    public void ShowForControl(Control control, Point location) {
        if (control == null) {
            throw new ArgumentNullException(StringTable.bhu(1770929560), StringTable.bhu(1770929581));
        }

        if (!(control is GridColumn)) {
            throw new ArgumentException(StringTable.bhu(1770929600), StringTable.bhu(1770929644));
        }

        // A header with no column model is rejected, because OnPopup and the click handlers all
        // read the stored model.
        if ((control as GridColumn).dnu == null) {
            throw new System.InvalidOperationException(StringTable.bhu(1770929649));
        }

        this.columnModel = (control as GridColumn).dnu;

        this.MenuItems.Clear();

        this.Show(control, location);
    }

    #endregion Public Methods
    #region Internal Methods
    internal bool IsEnabled() { return enabled; }
    internal void SetEnabled(bool value) { enabled = value; }
    #endregion Internal Methods
    #region Protected Methods

    protected override void OnPopup(EventArgs e) {

        // Next, check if there are any columns in the column model
        if (this.columnModel.dnm.Count > 0) {
            for (int i = 0; i < this.columnModel.dnm.Count; i++) {
                // At most ten column items are listed. When an eleventh column exists, the
                // overflow and settings items are appended instead and the loop stops. For
                // example, 14 columns give items 0 to 9, then overflow, then settings.
                if (i == 10) {
                    this.MenuItems.Add(overflowItem);
                    this.MenuItems.Add(settingsItem);
                    break;
                }

                MenuItem m = new MenuItem(this.columnModel.dnm[i].Text, new EventHandler(OnColumnItemClick));
                m.Checked = this.columnModel.dnm[i].dmc;
                this.MenuItems.Add(m);
            }
        }

        base.OnPopup(e);
    }

    #endregion Protected Methods
    #region Private Methods

    private void OnColumnItemClick(object sender, EventArgs e) {

        MenuItem m = (sender as MenuItem);
        // m.Index equals the column index only because the column items are added first and in
        // model order. The click sets dmc to the opposite of the item's current check mark.
        this.columnModel.dnm[m.Index].dmc = !m.Checked;
    }

    private void OnSettingsItemClick(object sender, EventArgs e) {
        SettingsDialog dlg = new SettingsDialog();

        // The dialog gets the current column model before it is shown modally over the control
        // that opened the menu.
        dlg.azf(this.columnModel);

        DialogResult res = dlg.ShowDialog(this.SourceControl);
    }

    #endregion Private Methods
}
