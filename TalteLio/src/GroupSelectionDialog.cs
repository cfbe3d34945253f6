using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using TalteLio.Cfg;
using TalteLio.Models;

/// <summary>
/// Formularz służący do wyboru grupy zapisanej na serwerze.
/// </summary>
internal sealed partial class GroupSelectionDialog : Form
{
    /// <summary>
    /// Ustawienia akcji.
    /// </summary>
    private readonly ActionSettings settings;

    /// <summary>
    /// Wpis połączenia, w którym zapisywana jest wybrana grupa.
    /// </summary>
    private readonly ConnectionEntry connectionEntry;

    /// <summary>
    /// Czy wybór grupy został zmieniony przez użytkownika.
    /// </summary>
    private bool groupChanged;

    /// <summary>
    /// Nazwy grup do oznaczenia jako już używane i nieprzydatne jako (do) zapisania konfiguracji.
    /// </summary>
    private readonly string[] unallowedGroupNames;

    /// <summary>
    /// Klient pobierający grupy z serwera.
    /// </summary>
    private readonly GroupsClient api;

    /// <summary>
    /// Wartość flagi zwracanej przez <see cref="IsOkEnabled"/>.
    /// </summary>
    private bool okEnabled = true;

    /// <summary>
    /// Wartość flagi zwracanej przez <see cref="IsCancelEnabled"/>.
    /// </summary>
    private bool cancelEnabled = true;

    /// <summary>
    /// Tworzy nową instancję typu <see cref="GroupSelectionDialog"/>.
    /// </summary>
    /// <param name="settings">Ustawienia akcji. Parametr nie może mieć wartości null.</param>
    /// <param name="connectionEntry">Wpis połączenia, w którym zostanie zapisana grupa. Parametr nie może mieć wartości null.</param>
    /// <param name="api">Klient pobierający grupy z serwera. Parametr nie może mieć wartości null.</param>
    /// <param name="unallowedGroupNames">Nazwy grup do oznaczenia jako już używane i nieprzydatne jako (do) zapisania konfiguracji.</param>
    /// <exception cref="BosMonArgumentNullException">Jeden z wymaganych parametrów jest równy null.</exception>
    public GroupSelectionDialog(ActionSettings settings, ConnectionEntry connectionEntry, GroupsClient api, string[] unallowedGroupNames)
    {
        if (settings == null)
        {
            throw new BosMonArgumentNullException(nameof(settings));
        }

        this.settings = settings;
        // The settings, the client and the connection entry are required, while
        // unallowedGroupNames may be null.
        this.api = api ?? throw new BosMonArgumentNullException(nameof(api));
        this.connectionEntry = connectionEntry ?? throw new BosMonArgumentNullException(nameof(connectionEntry));
        this.unallowedGroupNames = unallowedGroupNames;

        // Called after the fields are assigned, so they are already set before any designer-wired
        // handler can run.
        InitializeComponent();
    }

    /// <summary>
    /// Pobiera wartość flagi określającej dostępność zatwierdzenia.
    /// </summary>
    /// <returns>Wartość flagi.</returns>
    public bool IsOkEnabled()
    {
        return okEnabled;
    }

    /// <summary>
    /// Ustawia wartość flagi określającej dostępność zatwierdzenia.
    /// </summary>
    /// <param name="value">Wartość do ustawienia.</param>
    public void SetOkEnabled(bool value)
    {
        okEnabled = value;
    }

    /// <summary>
    /// Pobiera wartość flagi określającej dostępność anulowania.
    /// </summary>
    /// <returns>Wartość flagi.</returns>
    public bool IsCancelEnabled()
    {
        return cancelEnabled;
    }

    /// <summary>
    /// Ustawia wartość flagi określającej dostępność anulowania.
    /// </summary>
    /// <param name="value">Wartość do ustawienia.</param>
    public void SetCancelEnabled(bool value)
    {
        cancelEnabled = value;
    }

    /// <summary>
    /// Akcja wykonywana asynchronicznie w czasie, gdy system oczekuje na pobranie odpowiedzi przez listę rozwijaną wyboru grup.
    /// </summary>
    /// <returns></returns>
    private async Task OnComboBoxDropDown()
    {
        var groups = api.GetCachedGroups();
        if (groups == null)
        {
            groups = await api.GetGroupsWithWaitAsync();
        }

        // The helper brackets the clear and refill as a single update of the combo box.
        using (var helper = new ComboBoxBeginEndUpdateHelper(combobox_existingGroup))
        {
            // Rebuilt on every drop-down, so the list always reflects the latest cache or download
            // and never collects duplicates.
            combobox_existingGroup.Items.Clear();

            // When the cache returns null, the list comes from a fresh download that this method
            // waits on; an empty sequence just leaves the list cleared.
            foreach (var group in groups)
            {
                // Hides groups whose identifier matches an entry in unallowedGroupNames, compared
                // as exact, case-sensitive strings; a null array hides nothing.
                if ((unallowedGroupNames == null) || !Array.Exists(unallowedGroupNames, t => t == group.Identifier))
                {
                    // The group object is kept in Tag so SaveGroupName can read its identifier and
                    // name back without parsing the displayed "Name (Identifier)" text.
                    var item = new ComboBoxItem(group.Name + " (" + group.Identifier + ")") {Tag = group};

                    combobox_existingGroup.Items.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Akcja wykonywana na kliknięcie przycisku <see cref="button_ok"/>.
    /// </summary>
    /// <param name="sender">Obiekt, który spowodował zdarzenie.</param>
    /// <param name="e">Argumenty zdarzenia.</param>
    private void OnOkButtonClick(object? sender, EventArgs e)
    {
        if (!ValidateConfiguration())
        {
            return;
        }

        // Changing the selection or the text sets groupChanged, so an untouched dialog closes with
        // Cancel and leaves the connection entry unchanged.
        if (groupChanged)
        {
            SaveGroupName();
            // Cleared after saving so that a later OK without further changes reports Cancel.
            groupChanged = false;
            DialogResult = DialogResult.OK;
        }
        else
        {
            DialogResult = DialogResult.Cancel;
        }

        Close();
    }

    /// <summary>
    /// Akcja wykonywana na kliknięcie przycisku <see cref="button_cancel"/>.
    /// </summary>
    /// <param name="sender">Obiekt, który spowodował zdarzenie.</param>
    /// <param name="e">Argumenty zdarzenia.</param>
    private void OnCancelButtonClick(object? sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Akcja wykonywana na zmianę wybranego elementu w polu wyboru grup.
    /// </summary>
    /// <param name="sender">Obiekt, który spowodował zdarzenie.</param>
    /// <param name="e">Argumenty zdarzenia.</param>
    private void OnExistingGroupComboboxSelectionChange(object? sender, EventArgs e)
    {
        groupChanged = true;
    }

    /// <summary>
    /// Akcja wykonywana na zmianę tekstu w polu wyboru grup.
    /// </summary>
    /// <param name="sender">Obiekt, który spowodował zdarzenie.</param>
    /// <param name="e">Argumenty zdarzenia.</param>
    private void OnExistingGroupComboboxTextChange(object? sender, EventArgs e)
    {
        groupChanged = true;
    }

    /// <summary>
    /// Akcja wykonywana na złapanie zdarzenia rozwijania pola wyboru grup.
    /// </summary>
    /// <param name="sender">Obiekt, który spowodował zdarzenie.</param>
    /// <param name="e">Argumenty zdarzenia.</param>
    private async void OnComboBoxClicked(object? sender, EventArgs e)
    {
        // async void is required by the DropDown event signature; an exception thrown while
        // loading groups is handled here because no caller observes it.
        try
        {
            await OnComboBoxDropDown();
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Sprawdza poprawność konfiguracji wprowadzonej przez użytkownika.
    /// </summary>
    /// <returns><b>true</b> - jeżeli konfiguracja jest poprawna; w przeciwnym wypadku <b>false</b>.</returns>
    private bool ValidateConfiguration()
    {
        return true;
    }

    /// <summary>
    /// Zapisuje identyfikator i nazwę wybranej grupy we wpisie połączenia.
    /// </summary>
    private void SaveGroupName()
    {
        // A selected list item takes priority; typed text is used only when no item carrying group
        // data is selected.
        if (combobox_existingGroup.SelectedItem is ComboBoxItem selectedItem &&
            selectedItem.Tag is GetGroupData tagGroup)
        {
            connectionEntry.SetIdentifier(tagGroup.Identifier);
            connectionEntry.SetName(tagGroup.Name);
        }
        else if (combobox_existingGroup.Text.Length > 0)
        {
            // Typed text is stored as the identifier with an empty name, because nothing here
            // knows which name belongs to it.
            connectionEntry.SetIdentifier(combobox_existingGroup.Text);
            connectionEntry.SetName(string.Empty);
        }
        else
        {
            // Reached when the user changed the field and then left it empty.
            throw new BosMonException(Resources.ExceptionMessage100);
        }
    }
}
