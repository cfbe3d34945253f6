internal sealed partial class RepetitionPreferencesControl : System.Windows.Forms.UserControl, BosMon.Gui.IPreferencesUserControl
{
    /// <summary>
    /// Supplies the source registry that every load and save goes through, and gets a device
    /// reconfiguration and CSV reload after a save.
    /// </summary>
    private WaveDemodController controller;
    /// <summary>
    /// Dirty flag set by the event handlers; SaveSettings writes nothing to the registry while it
    /// is false.
    /// </summary>
    private bool settingsChanged;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="RepetitionPreferencesControl"/>-Klasse.
    /// </summary>
    /// <param name="controller">Das Hauptplugin</param>
    public RepetitionPreferencesControl(WaveDemodController controller)
    {
        InitializeComponent();
        this.controller = controller;
    }

    /// <summary>
    /// Gibt den Hilfe-Link dieser Seite zurück (keiner vorhanden).
    /// </summary>
    public BosMon.Gui.HelpLink HelpLink
    {
        get { return null; }
    }

    /// <summary>
    /// Aktiviert bzw. deaktiviert die abhängigen Steuerelemente anhand der Checkbox.
    /// </summary>
    private void UpdateControlStates()
    {
        // A zero-matchings limit turns the sweep filter off, so the limit and tolerance inputs are
        // greyed out while the box is unchecked.
        bool enabled = chkSweepDown.Checked;
        lblSweepFilterMaxMatchingsUnit.Enabled = enabled;
        txtSweepFilterPreambleMatchingsTolerance.Enabled = enabled;
        txtSweepFilterMaxMatchings.Enabled = enabled;
        lblSweepFilterMaxMatchings.Enabled = enabled;
    }

    /// <summary>
    /// Lädt die Einstellungen in die Steuerelemente.
    /// </summary>
    public void LoadSettings()
    {
        // The registry values are divided by 1000 with integer division, and SaveSettings
        // multiplies by 1000 again; a stored 2500 shows as "2" and is written back as 2000.
        txtDarcBitErrorMax.Text = (controller.GetSourceRegistry().GetRepetitionInterval() / 1000L).ToString();
        txtRepetitionTimeout.Text = (controller.GetSourceRegistry().GetRepetitionTimeout() / 1000L).ToString();

        // The combo indices must match the item order in InitializeComponent and the switch in
        // SaveSettings. Any mode not listed falls back to index 0.
        switch (controller.GetSourceRegistry().GetRepetitionMode())
        {
            case PelneNor.RepeatitionHandling.REPEATITION_MODE.RicEqualMessageLessOrEqual:
                cmbRepetitionMode.SelectedIndex = 1;
                break;
            case PelneNor.RepeatitionHandling.REPEATITION_MODE.RicEqual:
                cmbRepetitionMode.SelectedIndex = 2;
                break;
            default:
                cmbRepetitionMode.SelectedIndex = 0;
                break;
        }

        // The box is ticked only for a limit above 0, so a stored 0 means the filter is off.
        chkSweepDown.Checked = controller.GetSourceRegistry().GetSweepFilterMaxMatchings() > 0;
        txtSweepFilterMaxMatchings.Text = controller.GetSourceRegistry().GetSweepFilterMaxMatchings().ToString();
        txtSweepFilterPreambleMatchingsTolerance.Text = controller.GetSourceRegistry().GetSweepFilterPreambleMatchingsTolerance();
        txtBfmbDataCsvPath.Text = controller.GetSourceRegistry().GetDataCsvPath();

        // Needed even though CheckedChanged also updates the states, because that event does not
        // fire when Checked keeps its value.
        UpdateControlStates();
        // Cleared last because the assignments above raise the change handlers, which set the
        // flag.
        settingsChanged = false;
    }

    /// <summary>
    /// Speichert die Einstellungen, sofern sie geändert wurden.
    /// </summary>
    /// <returns>True, wenn die Eingaben gültig waren, andernfalls false.</returns>
    public bool SaveSettings()
    {
        // Nothing was edited, so the dialog may close without checking or writing anything.
        if (!settingsChanged)
        {
            return true;
        }

        int interval, timeout;
        // The || stops at the first bad field, so only one message box appears and focus goes to
        // that field.
        if (!TryParseNonNegative(txtDarcBitErrorMax, "Repetition interval", out interval) ||
            !TryParseNonNegative(txtRepetitionTimeout, "Repetition timeout", out timeout))
        {
            return false;
        }

        // Stays 0 when the box is unchecked, so whatever is in the text box is ignored and the
        // filter is saved as off.
        int maxMatchings = 0;
        if (chkSweepDown.Checked)
        {
            // A ticked box with "0" is accepted, but the next LoadSettings shows it unticked.
            if (!int.TryParse(txtSweepFilterMaxMatchings.Text, out maxMatchings) || maxMatchings < 0)
            {
                return ShowValidationError(txtSweepFilterMaxMatchings, "The number of matchings must be a non-negative whole number.");
            }
        }

        controller.GetSourceRegistry().SetRepetitionInterval(interval * 1000);
        controller.GetSourceRegistry().SetRepetitionTimeout(timeout * 1000);

        switch (cmbRepetitionMode.SelectedIndex)
        {
            case 1:
                controller.GetSourceRegistry().SetRepetitionMode(PelneNor.RepeatitionHandling.REPEATITION_MODE.RicEqualMessageLessOrEqual);
                break;
            case 2:
                controller.GetSourceRegistry().SetRepetitionMode(PelneNor.RepeatitionHandling.REPEATITION_MODE.RicEqual);
                break;
            default:
                controller.GetSourceRegistry().SetRepetitionMode(PelneNor.RepeatitionHandling.REPEATITION_MODE.BestTelegram);
                break;
        }

        controller.GetSourceRegistry().SetSweepFilterPreambleMatchingsTolerance(txtSweepFilterPreambleMatchingsTolerance.Text);
        controller.GetSourceRegistry().SetSweepFilterMaxMatchings(maxMatchings);
        // Runs after all registry writes so the device picks up the new values.
        controller.ConfigureDevice();
        settingsChanged = false;

        // The CSV is reloaded only when the path really differs from the stored one. Choosing the
        // same file again does not trigger a reload.
        if (txtBfmbDataCsvPath.Text != controller.GetSourceRegistry().GetDataCsvPath())
        {
            controller.GetSourceRegistry().SetDataCsvPath(txtBfmbDataCsvPath.Text);
            controller.ReloadDataCsv();
        }
        return true;
    }

    /// <summary>
    /// Liest eine nicht-negative Ganzzahl aus einem Textfeld.
    /// </summary>
    private static bool TryParseNonNegative(System.Windows.Forms.TextBox textBox, string fieldName, out int value)
    {
        if (!int.TryParse(textBox.Text, out value) || value < 0)
        {
            // Empty text fails int.TryParse and gets the "must not be empty" message. Text such as
            // "-3" or "abc" gets the non-negative message.
            return ShowValidationError(textBox, textBox.Text.Length == 0
                ? fieldName + " must not be empty."
                : "The value of " + fieldName + " must be a non-negative whole number.");
        }
        return true;
    }

    /// <summary>
    /// Zeigt eine Fehlermeldung an und setzt den Fokus auf das betroffene Steuerelement.
    /// </summary>
    /// <returns>Immer false.</returns>
    private static bool ShowValidationError(System.Windows.Forms.Control control, string message)
    {
        BosMon.Gui.BosMonMessageBox.Show(message, "Invalid input");
        control.Focus();
        // Always false, so callers can return this result directly as a failed validation.
        return false;
    }

    private void OnChkSweepDownCheckedChanged(object sender, System.EventArgs e)
    {
        settingsChanged = true;
        UpdateControlStates();
    }

    private void OnChildControlTextChanged(object sender, System.EventArgs e)
    {
        settingsChanged = true;
    }

    private void OnCmbRepetitionModeSelectedIndexChanged(object sender, System.EventArgs e)
    {
        settingsChanged = true;
    }

    private void OnBtnBfmbDataCsvBrowseClick(object sender, System.EventArgs e)
    {
        // The using block disposes the dialog whether or not a file was chosen.
        using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
        {
            dialog.Title = "Select data file";
            dialog.CheckFileExists = true;
            dialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The path box is read-only and has no TextChanged handler, so this is the only
                // place where the path changes and the flag is set by hand. Cancel leaves both
                // unchanged.
                txtBfmbDataCsvPath.Text = dialog.FileName;
                settingsChanged = true;
            }
        }
    }
}
