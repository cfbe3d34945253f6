using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BosMon;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;

using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;

/// <summary>
/// Form prikazujúci mod a skupiny TETRA terminálu.
/// </summary>
internal sealed partial class TetraGroupsForm : BosMonMdiForm
{
    #region Private attributes

    private readonly PluginHost m_instance;
    private ITetraPort m_port;
    private readonly MdiFormSettings m_conf;

    #endregion


    #region Constructors

    /// <summary>
    /// Vytvorí a inicializuje novú inštanciu.
    /// </summary>
    /// <param name="instance">Inštancia</param>
    /// <param name="configuration">Konfigurácia komponentu</param>
	public TetraGroupsForm(PluginHost instance, MdiFormSettings configuration) :
        base("Rádiový režim", configuration)
    {
        if (instance == null)
            throw new BosMonArgumentNullException(nameof(instance));
        if (configuration == null)
            throw new BosMonArgumentNullException(nameof(configuration));

        m_instance = instance;
        m_conf = configuration;

        InitializeComponent();
    }


    #endregion


    #region Private methods

    /// <summary>
    /// Načíta undersdtream port.
    /// </summary>
    private void LoadPort()
    {
        // Looks the source up by the stored key; a missing key or a source that is not a TETRA
        // port leaves the form without a port, and every display then falls back to its empty
        // state.
        if (BosMon.Instance.Host.GetEventProcessor<ITetraEventProcessor>(nameof(ITetraEventProcessor)).
            Sources.TryGetValue(m_conf.GetStoredValue(), out var source) &&
            source is ITetraPort port)
        {
            m_port = port;
            return;
        }

        m_port = null;
    }

    /// <summary>
    /// Otvorenie okna s konfiguráciou.
    /// </summary>
    public void ShowSettings()
    {
        using var d = new SourcePreferencesDialog(m_conf);
        if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            /* obnovenie tabu v workspace */
            this.IsMdi = m_conf.IsMdiChild;
            this.WindowTitle = m_conf.WindowTitle;

            /* aktualizácia portu */
            LoadPort();
            UpdateModeTextBox();
            UpdateDgnaGrid();
        }
    }

    /// <summary>
    /// Udalosť zobrazenia formulára.
    /// </summary>
    /// <param name="sender">Odosielateľ</param>
    /// <param name="e">Generické udalosti</param>
    private void TetraModeForm_Load(object sender, EventArgs e)
    {
        // The port must be resolved before the first refresh, and before the timer starts polling
        // it.
        LoadPort();
        UpdateModeTextBox();
        UpdateDgnaGrid();
        m_uiCheckTimer.Start();
    }

    /// <summary>
    /// Aktualizácia textboxu s režimom.
    /// </summary>
    private void UpdateModeTextBox()
    {
        m_modeTextBox.Text = GetModeAndGroup();
    }

    /// <summary>
    /// Aktualizácia mriežky výberu.
    /// </summary>
    private void UpdateDgnaGrid()
    {
        var newHistory = m_port?.Device.GroupsHistory;
        // Both sides empty means nothing to show and nothing to clear.
        if (newHistory == null && m_dgnaList.GetItems() == null)
            return;

        // Replaces the grid items only when the history is gone, newly present or differs element
        // by element, so the one-second timer does not rebuild an unchanged list and reset the
        // user's selection.
        if (newHistory == null || m_dgnaList.GetItems() == null ||
            !newHistory.SequenceEqual((IEnumerable<GssiAndMode>)m_dgnaList.GetItems()!))
            m_dgnaList.SetItems(newHistory);
    }

    /// <summary>
    /// Ziskanie aktuálnej skupiny.
    /// </summary>
    /// <returns>Aktuálny mod a skupina</returns>
    private string GetModeAndGroup()
    {
        var groups = m_port?.Device.ActiveGroups;
        if (groups != null)
        {
            // Several active groups are joined with "; ", e.g. two groups give "A; B".
            return string.Join("; ",
                groups.Select(a => GssiDescriptionUtils.GetDisplayName(a.Gssi)));
        }
        // Shown when no port is bound or the device reports no groups.
        return "--";
    }

    /// <summary>
    /// Udalosť aktualizácie režimu.
    /// </summary>
    /// <param name="sender">Odosielateľ</param>
    /// <param name="e">Generické udalosti</param>
    private void UiCheckTimer_Tick(object sender, EventArgs e)
    {
        UpdateModeTextBox();
        UpdateDgnaGrid();
    }

    /// <summary>
    /// Asynchrónne prepnutie skupiny alebo režimu.
    /// </summary>
    /// <param name="operationMode">Nový režim</param>
    /// <param name="tei">Taktická ident kód DGNA</param>
    [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
    private async Task SwitchModeAndWait(OPERATION_MODE operationMode, string? tei)
    {
        using var cancelSource = new CancellationTokenSource(45000);
        var wait_dialog_item = new WaitDialogTask(true, "Prebieha prepínanie skupín");
        var flag = false;
        // The handler captures the token source, which is disposed when the method leaves; it only
        // fires while the wait dialog is open, and the dialog closes before disposal because it
        // was declared later.
        wait_dialog_item.CancelButtonClicked += (_, _) =>
        {
            flag = true;
            cancelSource.Cancel();
        };
        using var closeDialogObj = WaitDialog.Using(wait_dialog_item, true);

        try
        {
            // The token cancels either from the 45000 ms timeout or from the Cancel button; a null
            // m_port here throws NullReferenceException, since the grid only offers entries while
            // a port supplies history.
            await m_port!.Device.SwitchGroupAsync(operationMode, tei, cancelSource.Token);
        }
        catch (OperationCanceledException ex)
        {
            // The flag tells the two cancellation sources apart: a user cancel ends quietly, while
            // the timeout surfaces as an I/O error to the caller.
            if (!flag)
            {
                throw new BosMonIOException("Operácia vypršala bez odpovede.", ex);
            }
        }
    }

    /// <summary>
    /// Udalosť kliknutia na skupinu.
    /// </summary>
    /// <param name="sender">Odosielateľ</param>
    /// <param name="e">Generické argumenty</param>
    private async void DgnaGrid_GroupWanted(object? sender, TalkgroupListPanel.GssiSelection e)
    {
        var operationMode = e.Selected.Mode;
        var groupAlias = TsiUtils.GetTsi(e.Selected.Gssi, "");

        // async void: an exception from the switch, including the timeout error, is raised on the
        // UI synchronization context rather than returned to a caller.
        await SwitchModeAndWait(operationMode, groupAlias);
    }

    /// <summary>
    /// Udalosť zatvorenia formulára.
    /// </summary>
    /// <param name="sender">Odosielateľ</param>
    /// <param name="e">Generické argumenty</param>
    private void TetraModeForm_FormClosed(object? sender, System.Windows.Forms.FormClosedEventArgs e)
    {
        m_uiCheckTimer.Stop();
    }

    /// <summary>
    /// Udalosť požiadavky na zatvorenie formulára.
    /// </summary>
    /// <param name="sender">Odosielateľ</param>
    /// <param name="e">Generické argumenty</param>
    private void TetraModeForm_FormDeleting(object? sender, EventArgs e)
    {
        // Deleting the window also drops its settings from the config store so it is not restored
        // later.
        m_instance.GetConfigStore().GetTalkgroupConfigurations().Remove(m_conf);
    }


    #endregion
}
