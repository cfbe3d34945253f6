/*
 * Lets the user watch and switch the talkgroup of one TETRA port's device. On load it fills the
 * active-group text, the history list and the TMO and DMO region trees from Port.Device. A
 * one-second timer then refreshes only the active groups and the history. Picking a history entry
 * or a tree group converts its GSSI and calls SwitchGroupAsync behind a cancellable wait dialog.
 */
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Utils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;
using Timer = System.Windows.Forms.Timer;

internal sealed partial class GroupSelectionForm : Form
{
    public readonly ITetraPort Port;
    private IContainer components;
    private BosMonSectionBox bosMonSectionBoxActiveGroups;
    private BosMonSectionBox bosMonSectionBoxAvailableGroups;
    private TabControl tabControlAvailableGroups;
    private TabPage tabPageTMO;
    private TabPage tabPageDMO;
    private BosMonSectionBox bosMonSectionBoxHistory;
    private Button bosMonButtonExit;
    private TextBox textBoxActiveGroups;
    private Panel panelMain;
    private Timer timerAutoUpdate;
    private TalkgroupListPanel grouppedSelectableTextBoxHistory;
    private RegionTreeControl grouppedSelectableTextBoxTMO;
    private RegionTreeControl grouppedSelectableTextBoxDMO;

    public GroupSelectionForm(ITetraPort tetraPort)
    {
        // The null check runs before InitializeComponent, so a null port fails before any control
        // is created.
        Port = tetraPort ?? throw new BosMonArgumentNullException(nameof(tetraPort));

        InitializeComponent();

        // Each key combines the port's Id with a stable hash of the mode name, so the two trees of
        // one port get different keys. It replaces the 0 set in InitializeComponent.
        grouppedSelectableTextBoxTMO.SetSelectedKey(((ISourceObservableItem)Port).Id + Hashcode.GetStableHashCode32("TMO"));
        grouppedSelectableTextBoxDMO.SetSelectedKey(((ISourceObservableItem)Port).Id + Hashcode.GetStableHashCode32("DMO"));
    }

    /// <summary>
    /// The trees are expanded only after their regions are set. The timer starts last, so no tick
    /// can run before the first fill.
    /// </summary>
    private void OnLoad(object sender, EventArgs e)
    {
        FillActiveGroups();
        FillHistoryGroups();
        FillAvailableGroupsTMO();
        grouppedSelectableTextBoxTMO.ExpandAllNodes();
        FillAvailableGroupsDMO();
        grouppedSelectableTextBoxDMO.ExpandAllNodes();
        timerAutoUpdate.Start();
    }

    private void FillActiveGroups()
    {
        textBoxActiveGroups.Text = GetActiveGroupsString();
    }

    private void FillAvailableGroupsTMO()
    {
        grouppedSelectableTextBoxTMO.SetRegions(Port.Device.GroupListTMO?.GroupsTree);
    }

    private void FillAvailableGroupsDMO()
    {
        grouppedSelectableTextBoxDMO.SetRegions(Port.Device.GroupListDMO?.GroupsTree);
    }

    /// <summary>
    /// A null history from the device is passed on to SetItems, which clears a list that was shown
    /// before.
    /// </summary>
    private void FillHistoryGroups()
    {
        var gssiAndModes = Port.Device.GroupsHistory;

        // If both the device history and the shown items are null, nothing changes.
        if (gssiAndModes == null && grouppedSelectableTextBoxHistory.GetItems() == null)
            return;

        // Equal sequences also return early, so SetItems runs only when the history really
        // changed.
        if (gssiAndModes != null && grouppedSelectableTextBoxHistory.GetItems() != null && gssiAndModes.SequenceEqual(grouppedSelectableTextBoxHistory.GetItems()))
            return;

        grouppedSelectableTextBoxHistory.SetItems(gssiAndModes);
    }

    private string GetActiveGroupsString()
    {
        var activeGroups = Port.Device.ActiveGroups;

        // A null list gives the placeholder text and an empty list gives an empty string. For
        // example, two groups A and B give "A + B".
        return activeGroups == null ? "<F01>" : string.Join(" + ", from @group in activeGroups select GssiDescriptionUtils.GetDisplayName(@group.Gssi));
    }

    /// <summary>
    /// The trees are filled only in OnLoad, and the timer does not reload them.
    /// </summary>
    private void OnTimer(object sender, EventArgs e)
    {
        FillActiveGroups();
        FillHistoryGroups();
    }

    private async Task WaitUntilGroupOnAirAsync(OPERATION_MODE operationMode, string gssi)
    {
        bool canceled = false;
        // The token cancels itself after 45000 ms, which is 45 seconds.
        var cancellationTokenSource = new CancellationTokenSource(45000);
        var waitDialogTask = new WaitDialogTask(true, "<D01>");
        // This flag tells a user cancel apart from the timeout, because both raise
        // OperationCanceledException.
        waitDialogTask.CancelButtonClicked += (s, e) =>
        {
            canceled = true;

            cancellationTokenSource.Cancel();
        };

        using (cancellationTokenSource)
        using (WaitDialog.Using(waitDialogTask, true))
        {
            try
            {
                await Port.Device.SwitchGroupAsync(operationMode, gssi, cancellationTokenSource.Token);
            }
            catch (OperationCanceledException ex)
            {
                // A cancel by the user is ignored. The timeout becomes a BosMonIOException.
                if (!canceled)
                    throw new BosMonIOException("<G03>", ex);
            }
        }
    }

    /// <summary>
    /// This is an async void event handler, so an exception from the switch goes to the UI
    /// synchronization context.
    /// </summary>
    private async void OnHistoryItemSelected(object sender, TalkgroupListPanel.GssiSelection e)
    {
        var operationMode = e.Selected.Mode;
        var tsi = TsiUtils.GetTsi(e.Selected.Gssi, "<T01>");
        await WaitUntilGroupOnAirAsync(operationMode, tsi);
    }

    private async void OnAvailableGroupTMOSelected(object sender, RegionTreeControl.GroupSelectedEventArgs e)
    {
        var operationMode = OPERATION_MODE.TMO;
        var tsi = TsiUtils.GetTsi(e.Gssi, "<T01>");
        await WaitUntilGroupOnAirAsync(operationMode, tsi);
    }

    private async void OnAvailableGroupDMOSelected(object sender, RegionTreeControl.GroupSelectedEventArgs e)
    {
        var operationMode = OPERATION_MODE.DMO;
        var tsi = TsiUtils.GetTsi(e.Gssi, "<T01>");
        await WaitUntilGroupOnAirAsync(operationMode, tsi);
    }
}
