/*
 * Holds the settings dialog's working tag arrays, the configuration it edits, and the selected
 * page.
 */
using BosMon.UserManagement;
using System.Windows.Forms;

internal sealed partial class SettingsForm : Form

{
    IAccountTag[] _AllIncludedTags;

    IAccountTag[] _AllExcludedTags;

    IAccountTag[] _SpecificIncludedTags;

    AccessTagConfiguration _Form;

    /// <summary>
    /// Starts at 0, so Load selects the first list page.
    /// </summary>
    int _SelectedAlertType;
}
