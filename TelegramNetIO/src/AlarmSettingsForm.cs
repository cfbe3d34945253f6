/*
 * Shows an editing dialog for a RangeAlarmSettingsTemplate and, when the user saves real changes,
 * builds a new template from the controls. The constructor keeps the passed template, works on a
 * Clone of its range-alarm configuration, and wires every edit control to a shared changed flag.
 * On Load, ShowSettings copies the template into the controls and the flag is then cleared, so
 * only edits made by the user count. Save runs the validators in order; only when something
 * changed does ApplySettings replace settings, which the caller then reads through GetSettings.
 * Cancel puts back the range-alarm Enabled value captured at load.
 */
using BosMon.Gui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelneNor.Gui;
using PelneNor.RangeAlarm;

/// <summary>
/// Formular zur Konfiguration des TelgramNetIO-PlugIns.
/// </summary>
sealed partial class AlarmSettingsForm : Form
{
    #region Attribute

    /// <summary>
    /// Alle Paramter, die hier mit diesem Dialog festgelegt werden.
    /// </summary>
    private RangeAlarmSettingsTemplate settings;

    /// <summary>
    /// true=RangeAlarm ist aktiv, false=RangeAlarm ist inaktiv.
    /// </summary>
    private bool rangeAlarmEnabled;

    /// <summary>
    /// Konfiguration des RangeAlarm.
    /// </summary>
    private RangeAlarmConfiguration rangeAlarmConfiguration;

    /// <summary>
    /// true=Parameter wurden geändert, false=Parameter sind unverändert.
    /// </summary>
    private bool changed;

    /// <summary>
    /// Zuletzt gültig eingegebene Obergrenze.
    /// </summary>
    private int upperLimit;

    /// <summary>
    /// Zuletzt gültig eingegebene Untergrenze.
    /// </summary>
    private int lowerLimit;

    #endregion
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private IContainer components = null;
    /// <summary>
    /// Controls created in InitializeComponent; ShowSettings fills them and ApplySettings reads
    /// them back, each paired with the template getter and setter used there, while the user-facing
    /// meaning comes from the Text set in InitializeComponent.
    /// </summary>
    private TextBox textBoxLabel;
    private Label labelTitle;
    private CheckBox checkBoxEnabled;
    private GroupBox groupBoxSettings;
    private Panel panelSettings;
    private Label labelTemplateKind;
    private ComboBox comboBoxTemplateKind;
    /// <summary>
    /// Read and written only as the template's alerts flag; it has no dependent controls.
    /// </summary>
    private CheckBox checkBoxAlerts;
    private CheckBox checkBoxLoad;
    /// <summary>
    /// Starts disabled in the designer and is enabled only while checkBoxLoad is checked, through
    /// CheckBoxLoadCheckedChanged.
    /// </summary>
    private GroupBox groupBoxLoad;
    private TextBox textBoxUpperLimit;
    private RadioButton radioButtonAll;
    private RadioButton radioButtonHours;
    private Label labelUpperLimit;
    private Label labelLowerLimit;
    private TextBox textBoxLowerLimit;
    private RadioButton radioButtonLines;
    private ComboBox comboBoxHostName;
    private CheckBox checkBoxSound;
    private CheckBox checkBoxPopup;
    /// <summary>
    /// Starts disabled and follows checkBoxPopup through CheckBoxPopupCheckedChanged; the text
    /// boxes inside stay editable in code even when it is disabled.
    /// </summary>
    private GroupBox groupBoxPopup;
    /// <summary>
    /// Uses the system password character, so its content is hidden on screen but still stored as
    /// plain text through SetSecretValue.
    /// </summary>
    private TextBox textBoxSecret;
    private TextBox textBoxAlarmLabel;
    private Label labelSecret;
    private Label labelAlarmLabel;
    private Label labelHostName;
    /// <summary>
    /// Its text must parse as an int greater than 0 (checked by ValidateUrl during Save), because
    /// ApplySettings converts it with Convert.ToInt32 and would throw otherwise.
    /// </summary>
    private TextBox textBoxTimeout;
    private TextBox textBoxStoredText;
    private Label labelTimeout;
    private Label labelStoredText;
    private Button buttonCancel;
    private Button buttonSave;
    private GroupBox groupBoxExtras;
    private CheckBox checkBoxLogChanges;
    /// <summary>
    /// Starts disabled; CheckBoxRangeAlarmCheckedChanged keeps it enabled only while
    /// checkBoxRangeAlarm is checked.
    /// </summary>
    private Button buttonRangeAlarm;
    private CheckBox checkBoxRangeAlarm;

    /// <summary>
    /// Rückruf zum Übernehmen geladener Einträge in die Oberfläche.
    /// </summary>
    /// <param name="items">Geladene Einträge.</param>
    private delegate void LoadCallback(string[] items);

    #region Konstruktoren
    /// <summary>
    /// Erzeugt ein neues AlarmSettingsForm-Objekt.
    /// </summary>
    /// <param name="plugInConfiguration">All Paramter, die hier mit diesem Dialog festgelegt
    /// werden.</param>
    public AlarmSettingsForm(RangeAlarmSettingsTemplate plugInConfiguration)
    {
        //
        // Fenster initialisieren
        //
        InitializeComponent();

        //
        // anderen Parameter merken
        //
        this.settings = plugInConfiguration;
        // The dialog edits the object returned by Clone, not the object GetRangeAlarmConfig
        // returns, and that edited object only reaches a template when ApplySettings imports it
        // into a new one.
        this.rangeAlarmConfiguration = (RangeAlarmConfiguration) plugInConfiguration.GetRangeAlarmConfig().Clone();
        //
        // Änderungen an den Oberflächenelementen merken
        //
        this.textBoxLabel.TextChanged += this.SettingChanged;
        // These handlers come in addition to those attached in InitializeComponent; each one just
        // sets changed, and that includes programmatic assignments, which is why FormLoad clears
        // the flag after ShowSettings.
        this.checkBoxEnabled.CheckedChanged += this.SettingChanged;
        this.textBoxStoredText.TextChanged += this.SettingChanged;
        this.textBoxTimeout.TextChanged += this.SettingChanged;
        this.comboBoxHostName.TextChanged += this.SettingChanged;
        this.checkBoxSound.CheckedChanged += this.SettingChanged;
        this.checkBoxAlerts.CheckedChanged += this.SettingChanged;
        this.checkBoxLoad.CheckedChanged += this.SettingChanged;
        this.radioButtonAll.CheckedChanged += this.SettingChanged;
        this.radioButtonLines.CheckedChanged += this.SettingChanged;
        this.radioButtonHours.CheckedChanged += this.SettingChanged;
        this.textBoxUpperLimit.TextChanged += this.SettingChanged;
        this.textBoxLowerLimit.TextChanged += this.SettingChanged;
        this.checkBoxPopup.CheckedChanged += this.SettingChanged;
        this.textBoxAlarmLabel.TextChanged += this.SettingChanged;
        this.textBoxTimeout.TextChanged += this.SettingChanged;
        this.comboBoxTemplateKind.TextChanged += this.SettingChanged;
        this.checkBoxLogChanges.CheckedChanged += this.SettingChanged;
    }

    #endregion

    #region Öffentliche Methoden

    /// <summary>
    /// Ermittelt alle von diesem Dialog festgelegten Parameter.
    /// </summary>
    /// <returns>Alle von diesem Dialog festgelegten Parameter.</returns>
    public RangeAlarmSettingsTemplate GetSettings()
    {
        // Returns the constructor's template unless a Save with changes ran ApplySettings, which
        // swaps in a newly built object; after Cancel or an unchanged Save the caller gets the
        // original reference back.
        return this.settings;
    }

    #endregion

    #region Private Methoden

    /// <summary>
    /// Stellt den gewünschten Telegrammtyp dar.
    /// </summary>
    private void ShowTemplateKind()
    {
        //
        // gewünschtes Telegramm selektieren
        //
        switch (this.settings.GetTemplateKind())
        {
            // Index 0 is the first item added in InitializeComponent ("Telegramme (FRT, MONI)"),
            // index 1 the second ("Ortsnachrichten (LC)").
            case ConfigItem.ItemKind.Telegrams:
                {
                    //
                    // FRT- und MONI-Telegramme
                    //
                    this.comboBoxTemplateKind.SelectedIndex = 0;
                    break;
                }
            case ConfigItem.ItemKind.Locations:
                {
                    //
                    // nur Ortstelegramme
                    //
                    this.comboBoxTemplateKind.SelectedIndex = 1;
                    break;
                }
            // Any other kind is shown as index 0, so saving without touching the combo box turns
            // it into Telegrams.
            default:
                {
                    //
                    // default = FRT- und MONI-Telegramme
                    //
                    this.comboBoxTemplateKind.SelectedIndex = 0;
                    break;
                }
        }
    }

    /// <summary>
    /// Stellt den ausgewählten Telegrammtyp fest.
    /// </summary>
    /// <param name="plugInConfiguration">Alle Paramter, die hier mit diesem Dialog festgelegt
    /// werden.</param>
    private void ReadTemplateKind(RangeAlarmSettingsTemplate plugInConfiguration)
    {
        //
        // vorgegebenen Telegrammtyp ermitteln
        //
        if (comboBoxTemplateKind.SelectedIndex == 1)
        {
            // Only index 1 maps to Locations; index 0 and -1 (nothing selected) both fall through
            // to Telegrams.
            plugInConfiguration.SetTemplateKind(ConfigItem.ItemKind.Locations);
        }
        else
        {
            // Telegrams is the catch-all value, matching the default branch of ShowTemplateKind.
            plugInConfiguration.SetTemplateKind(ConfigItem.ItemKind.Telegrams);
        }
    }

    /// <summary>
    /// Stellt fest, welche Telegramme zu laden sind.
    /// </summary>
    private void ShowLoadMode()
    {
        //
        // welche Telegramme sind zu laden?
        //
        switch (this.settings.GetLoadMode())
        {
            // If the stored mode matches none of the three cases, no radio button is checked,
            // since the designer checks none of them.
            case RangeAlarmSettingsTemplate.LOAD_MODES.ALL:
                {
                    this.radioButtonAll.Checked = true;
                    break;
                }
            case RangeAlarmSettingsTemplate.LOAD_MODES.HOURS:
                {
                    this.radioButtonHours.Checked = true;
                    break;
                }
            case RangeAlarmSettingsTemplate.LOAD_MODES.LINES:
                {
                    this.radioButtonLines.Checked = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Ermittelt, welche Telegramme zu laden sind.
    /// </summary>
    /// <param name="plugInConfiguration">Alle Paramter, die hier mit diesem Dialog festgelegt
    /// werden.</param>
    private void ReadLoadMode(RangeAlarmSettingsTemplate plugInConfiguration)
    {
        //
        // wurden alle Telegramme ausgewählt?
        //
        if (this.radioButtonAll.Checked == true)
        {
            //
            // alle Telegramme wurden ausgewählt
            //
            if (plugInConfiguration.GetLoadMode() != RangeAlarmSettingsTemplate.LOAD_MODES.ALL)
            {
                //
                // alle Telegramme wurden noch nicht ausgewählt
                //
                plugInConfiguration.SetLoadMode(RangeAlarmSettingsTemplate.LOAD_MODES.ALL);
                // ApplySettings calls this on a freshly constructed template, so GetLoadMode
                // returns that object's default; the setter is only needed when the chosen mode
                // differs from it, and returning here skips the remaining buttons.
                return;
            }
        }

        //
        // prüfen, wurden die aktuellsten X Stunden ausgewählt?
        //
        if (this.radioButtonHours.Checked == true)
        {
            //
            // die aktuellsten X Stunden wurden ausgewählt
            //
            if (plugInConfiguration.GetLoadMode() != RangeAlarmSettingsTemplate.LOAD_MODES.HOURS)
            {
                //
                // die aktuellsten X Stunden wurden noch nicht ausgewählt
                //
                plugInConfiguration.SetLoadMode(RangeAlarmSettingsTemplate.LOAD_MODES.HOURS);
                // The radio buttons share groupBoxLoad, so at most one is checked; if the checked
                // mode already equals the default, control falls through and no further setter
                // runs.
                return;
            }
        }

        //
        // prüfen, wurde der Bereich gewählt?
        //
        if (this.radioButtonLines.Checked == true)
        {
            //
            // Bereich wurde ausgewählt
            //
            if (plugInConfiguration.GetLoadMode() != RangeAlarmSettingsTemplate.LOAD_MODES.LINES)
            {
                //
                // der Bereich wurde noch nicht ausgewählt
                //
                plugInConfiguration.SetLoadMode(RangeAlarmSettingsTemplate.LOAD_MODES.LINES);
            }
        }
    }

    /// <summary>
    /// Zeigt die hier in diesem Formular zu konfigurierenden Parameter an.
    /// </summary>
    private void ShowSettings()
    {
        //
        // alle konfigurierbaren Parameter holen
        //
        RangeAlarmSettingsTemplate plugInConfiguration = settings;

        //
        // alle konfigurierbaren Parameter darstellen
        //
        this.textBoxLabel.Text = plugInConfiguration.GetLabel();
        // Checking this fires CheckBoxEnabledCheckedChanged, which enables groupBoxSettings; if
        // the loaded value is false, the group stays in its designer-disabled state.
        this.checkBoxEnabled.Checked = plugInConfiguration.GetEnabled();
        // Assigning this text runs the TextChanged lambda from InitializeComponent: if the text
        // ends with the suffix checked there, that lambda overwrites textBoxTimeout and
        // checkBoxSound and disables both, and the next two lines then overwrite those values with
        // the stored ones while the boxes remain disabled.
        this.textBoxStoredText.Text = plugInConfiguration.GetStoredText();
        // Shown with ToString so that ApplySettings can parse it back with Convert.ToInt32.
        this.textBoxTimeout.Text = plugInConfiguration.GetTimeoutSeconds().ToString();
        this.checkBoxSound.Checked = plugInConfiguration.GetSoundEnabled();
        // Only the text is set here; the drop-down items are filled separately through
        // ComboBoxHostNameDropDown.
        this.comboBoxHostName.Text = plugInConfiguration.GetHostName();
        // Fires CheckBoxPopupCheckedChanged when the value changes, which is what enables
        // groupBoxPopup for a stored true.
        this.checkBoxPopup.Checked = plugInConfiguration.GetPopupEnabled();
        this.checkBoxAlerts.Checked = plugInConfiguration.GetAlertsEnabled();
        this.textBoxAlarmLabel.Text = plugInConfiguration.GetAlarmLabel();
        this.textBoxSecret.Text = plugInConfiguration.GetSecretValue();
        this.checkBoxLogChanges.Checked = plugInConfiguration.GetLogChanges();
        // Both helpers read this.settings, which is the same object as plugInConfiguration at this
        // point.
        ShowLoadMode();
        ShowTemplateKind();

        // Setting true fires CheckBoxLoadCheckedChanged and enables groupBoxLoad; false leaves the
        // designer-disabled group as it is.
        this.checkBoxLoad.Checked = plugInConfiguration.GetLoadEnabled();
        // The limits are cached in fields first, because the Leave handlers restore from these
        // fields and ApplySettings saves the fields rather than the raw text.
        this.upperLimit = plugInConfiguration.GetUpperLimit();
        this.textBoxUpperLimit.Text = this.upperLimit.ToString();
        this.lowerLimit = plugInConfiguration.GetLowerLimit();
        this.textBoxLowerLimit.Text = this.lowerLimit.ToString();
        // Captures the starting Enabled value for ButtonCancelClick; setting the checkbox fires
        // CheckBoxRangeAlarmCheckedChanged, which enables buttonRangeAlarm and writes the same
        // value back into the clone.
        this.rangeAlarmEnabled = checkBoxRangeAlarm.Checked = rangeAlarmConfiguration.Enabled;
    }

    /// <summary>
    /// Schreibt alle geänderten Parameter in diese Konfigurationsvariable.
    /// </summary>
    private bool ApplySettings()
    {
        //
        // ursprüngliche Konfiguration holen
        //
        var plugInConfiguration = new RangeAlarmSettingsTemplate();

        //
        // ursprünglichen Schwellwert und Kennung übernehmen
        //
        if (this.settings != null)
        {
            // Threshold and uid have no controls, so they are copied from the old template; every
            // other value comes from the controls, the cloned range-alarm configuration, or the
            // new object's defaults.
            plugInConfiguration.SetThreshold(this.settings.GetThreshold());
            plugInConfiguration.SetUid(this.settings.GetUid());
        }

        //
        // Parameter des Range-Alarms kopieren
        //
        if (this.rangeAlarmConfiguration != null)
            plugInConfiguration.GetRangeAlarmConfig().Import(this.rangeAlarmConfiguration);

        //
        // alle geänderten Paramterwerte holen
        //
        plugInConfiguration.SetEnabled(this.checkBoxEnabled.Checked);
        // Text values are taken as typed, without trimming; ValidateLabel has already rejected an
        // empty label before this runs.
        plugInConfiguration.SetLabel(this.textBoxLabel.Text);
        plugInConfiguration.SetSoundEnabled(this.checkBoxSound.Checked);
        plugInConfiguration.SetStoredText(this.textBoxStoredText.Text);
        // Convert.ToInt32 throws on empty or non-numeric text; on the Save path ValidateUrl has
        // already required a positive int, and any exception would reach ButtonSaveClick's catch
        // before settings is replaced.
        plugInConfiguration.SetTimeoutSeconds(Convert.ToInt32(this.textBoxTimeout.Text));
        plugInConfiguration.SetPopupEnabled(this.checkBoxPopup.Checked);
        plugInConfiguration.SetAlarmLabel(this.textBoxAlarmLabel.Text);
        plugInConfiguration.SetSecretValue(this.textBoxSecret.Text);
        plugInConfiguration.SetHostName(this.comboBoxHostName.Text);
        plugInConfiguration.SetAlertsEnabled(this.checkBoxAlerts.Checked);
        plugInConfiguration.SetLogChanges(this.checkBoxLogChanges.Checked);
        // Saved regardless of whether the load options group is enabled, so the limits and mode
        // below are kept even when loading is switched off.
        plugInConfiguration.SetLoadEnabled(this.checkBoxLoad.Checked);
        // Uses the last values accepted by the Leave handlers; for example, typing "-5" and
        // leaving the box resets both the text and the field to the previous value, so a negative
        // limit is never saved.
        plugInConfiguration.SetUpperLimit(this.upperLimit);
        plugInConfiguration.SetLowerLimit(this.lowerLimit);
        // These helpers run last and compare against the new template's defaults, not the old
        // template's values.
        ReadLoadMode(plugInConfiguration);
        ReadTemplateKind(plugInConfiguration);

        //
        // neue Parameterkonfiguration merken
        //
        this.settings = plugInConfiguration;

        //
        // Dialog erfolgreich beenden
        //
        return true;
    }

    /// <summary>
    /// Überprüft alle Parameter auf ihre Plausibilität.
    /// </summary>
    /// <returns></returns>
    private bool ValidateLabel()
    {
        //
        // Titel darf nicht leer sein
        //
        if (string.IsNullOrEmpty(this.textBoxLabel.Text) == true)
        {
            //
            // Titel ist leer
            //
            BosMonMessageBox.Show("Sie müssen für das PlugIn einen Titel eingeben.", "Fehler");
            // Focus moves to the empty box so the user can correct it; returning false ends the
            // validation chain in ButtonSaveClick before later checks run.
            this.textBoxLabel.Focus();
            return false;
        }

        //
        // alles fehlerfrei
        //
        return true;
    }

    /// <summary>
    /// Überprüft eine URL und Domäne auf Plausibilität.
    /// </summary>
    /// <param name="url">URL-Textbox.</param>
    /// <param name="domain">Domänen-Textbox.</param>
    /// <returns></returns>
    private bool ValidateUrl(TextBox url, TextBox domain)
    {
        //
        // URL darf nicht leer sein
        //
        if (string.IsNullOrEmpty(url.Text) == true)
        {
            //
            // URL ist leer
            //
            BosMonMessageBox.Show("Sie müssen eine URL eingeben.", "Fehler");
            // Each failure shows one message, focuses the box at fault and returns, so only the
            // first problem is reported.
            url.Focus();
            return false;
        }

        //
        // Domäne darf nicht leer sein
        //
        if (string.IsNullOrEmpty(domain.Text) == true)
        {
            //
            // Domäne ist leer
            //
            BosMonMessageBox.Show("Sie müssen eine Domäne eingeben.", "Fehler");
            // The second box must be non-empty before it is parsed, which keeps the empty case
            // apart with its own message.
            domain.Focus();
            return false;
        }

        //
        // Domain muss gültig sein
        //
        bool valid = true;
        // Non-numeric text, values outside the int range and values of 0 or less all end up as
        // invalid and share one message; for example, "abc" throws FormatException, "0" fails the
        // comparison, and "25" passes.
        try
        {
            if (Convert.ToInt32(domain.Text) <= 0)
            {
                //
                // ungültige Domäne
                //
                valid = false;
            }
        }
        catch (Exception)
        {
            // Every exception type is treated as invalid input here, unlike
            // TextBoxLowerLimitLeave, which separates out unknown errors.
            valid = false;
        }
        if (valid == false)
        {
            //
            // ungültige Domäne
            //
            BosMonMessageBox.Show("Die Domäne muss größer 0 sein.", "Fehler");
            // Focus goes back to the second box, which is textBoxTimeout when called from
            // ValidateStoredText.
            domain.Focus();
            return false;
        }

        //
        // alles fehlerfrei
        //
        return true;
    }

    /// <summary>
    /// Überprüft die Parameter der zu ladenden Telegramme auf Plausibilität.
    /// </summary>
    /// <returns></returns>
    private bool ValidateStoredText()
    {
        //
        // URL und Domäne überprüfen
        //
        if (this.ValidateUrl(this.textBoxStoredText, this.textBoxTimeout) == false)
        {
            //
            // Überprüfung fehlgeschlagen
            //
            return false;
        }

        //
        // alles fehlerfrei
        //
        return true;
    }

    /// <summary>
    /// Überprüft das Proxy-Protokoll auf Plausibilität.
    /// </summary>
    /// <returns></returns>
    private bool ValidateHostName()
    {
        //
        // ist ein Proxy-Protokoll ausgewählt?
        //
        if (string.IsNullOrEmpty(this.comboBoxHostName.Text) == true)
        {
            //
            // kein Protokoll konfiguriert
            //
            BosMonMessageBox.Show("Sie müssen für den Proxy-Server ein Protokoll auswählen.", "Fehler");
            // Only emptiness is checked; any typed text, whether or not it appears in the
            // drop-down list, is accepted.
            this.comboBoxHostName.Focus();
            return false;
        }

        //
        // alles fehlerfrei
        //
        return true;
    }

    /// <summary>
    /// Überprüft den Proxy-Server auf Plausibilität.
    /// </summary>
    /// <returns></returns>
    private bool ValidatePopup()
    {
        //
        // ist Proxy-Server aktiv?
        //
        if (this.checkBoxPopup.Checked == true)
        {
            //
            // Proxy-Server ist aktiv
            //
            if (string.IsNullOrEmpty(this.textBoxAlarmLabel.Text) == true)
            {
                //
                // URL fehlt
                //
                BosMonMessageBox.Show("Sie müssen eine URL für den Proxy-Server angeben.", "Fehler");
                // Required only while checkBoxPopup is checked; with it unchecked, an empty
                // textBoxAlarmLabel is saved as is, and textBoxSecret is never validated.
                this.textBoxAlarmLabel.Focus();
                return false;
            }
        }

        //
        // alles fehlerfrei
        //
        return true;
    }

    /// <summary>
    /// Fügt alle verfügbaren Proxy-Protokolle in die Liste ein.
    /// </summary>
    private void FillHostNameList(IEnumerable<string> items)
    {
        //
        // Proxy-Protokolliste löschen
        //
        comboBoxHostName.BeginUpdate();
        // BeginUpdate pauses redrawing while the list is rebuilt; the finally block makes sure
        // EndUpdate runs even if enumerating items throws, for example when items is null.
        try
        {
            // The list is cleared first, so calling this twice with the same items does not
            // duplicate entries.
            comboBoxHostName.Items.Clear();

            //
            // alle Proxy-Protokolle in Liste einfügen
            //
            foreach (string item in items)
            {
                // Items are added in enumeration order, and duplicates within items are not
                // filtered.
                comboBoxHostName.Items.Add(item);
            }
        }
        finally
        {
            //
            // Proxy-Liste freigeben
            //
            comboBoxHostName.EndUpdate();
        }
    }

    #endregion

    #region Ereignisbehandlung

    /// <summary>
    /// Behandeln des LoadEvents mit BosMonErrorBox.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void FormLoad(object sender, EventArgs e)
    {
        // With a null template the controls keep their designer defaults, and changed stays as it
        // was.
        try
        {
            //
            // ist Konfiguration vorhanden?
            //
            if (this.settings == null)
            {
                //
                // keine Konfiguration vorhanden
                //
                return;
            }

            //
            // Parameter anzeigen
            //
            ShowSettings();

            //
            // Fenster hat sich immer erst bei Änderungen der Parameter verändert
            //
            this.textBoxLabel.SelectAll();
            // Must come after ShowSettings, because filling the controls fires the change
            // handlers; without this, Save would always treat the dialog as changed and rebuild
            // the template.
            this.changed = false;
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Behandeln des LeaveEvents mit BosMonErrorBox.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void TextBoxUpperLimitLeave(object sender, EventArgs e)
    {
        //
        // hier wird die Obergrenze überprüft
        //
        try
        {
            //
            // Obergrenze ermitteln und prüfen ob sie ein gültiger Wert ist
            //
            int value = Convert.ToInt32(this.textBoxUpperLimit.Text);
            // A negative value is turned into a FormatException so it goes through the same reset
            // path as unparseable text; 0 is accepted.
            if ((value < 0))
            {
                //
                // ungültiger Wert
                //
                throw new FormatException();
            }

            //
            // konfigurierte und geprüfte Obergrenze
            //
            this.upperLimit = value;
        }
        catch (Exception)
        {
            //
            // Nutzer gerade eine ungültige Zahl eingegeben, Nutzer darüber informieren und
            // letzten gültigen Wert sowie alle markierten Zeichen im Text in der Textbox
            // wiederherstellen
            //
            BosMonMessageBox.Show("Bitte geben Sie eine Zahl größer oder gleich 0 an.", "Fehler");
            // Restoring the text fires TextChanged again and sets changed, even though the value
            // returns to the last accepted one.
            this.textBoxUpperLimit.Text = this.upperLimit.ToString();
            // Focus and SelectAll keep the user in the box with the rejected text replaced, ready
            // to overwrite.
            this.textBoxUpperLimit.Focus();
            this.textBoxUpperLimit.SelectAll();
        }
    }

    /// <summary>
    /// Behandeln des LeaveEvents mit BosMonErrorBox.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void TextBoxLowerLimitLeave(object sender, EventArgs e)
    {
        //
        // hier wird die Untergrenze überprüft
        //
        try
        {
            //
            // Untergrenze ermitteln und prüfen ob sie ein gültiger Wert ist
            //
            int value = Convert.ToInt32(this.textBoxLowerLimit.Text);
            // Same rule as the upper limit: any int of 0 or more is accepted and stored in
            // lowerLimit; nothing compares it with upperLimit.
            if ((value < 0))
            {
                //
                // ungültiger Wert
                //
                throw new FormatException();
            }

            //
            // konfigurierte und geprüfte Untergrenze
            //
            this.lowerLimit = value;
        }
        catch (Exception error)
        {
            //
            // prüfen ob eine gültige Zahl vorhanden ist
            //
            if ((error is FormatException) || (error is OverflowException) ||
                (error is ArgumentException))
            {
                //
                // Nutzer gerade eine ungültige Zahl eingegeben, Nutzer darüber informieren und
                // letzten gültigen Wert sowie alle markierten Zeichen im Text in der Textbox
                // wiederherstellen
                //
                BosMonMessageBox.Show("Bitte geben Sie eine Zahl größer oder gleich 0 an.",
                    "Fehler");
                // Only FormatException, OverflowException and ArgumentException restore the last
                // valid value; any other exception is shown in the error box and leaves both the
                // text and lowerLimit untouched.
                this.textBoxLowerLimit.Text = this.lowerLimit.ToString();
                this.textBoxLowerLimit.Focus();
                this.textBoxLowerLimit.SelectAll();
            }
            else
            {
                //
                // unbekannter Fehler
                //
                BosMonErrorBox.Show(error);
            }
        }
    }

    /// <summary>
    /// Behandelt alle Ereignisse in diesem Formular, die plugInConfigurations verändern.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void SettingChanged(object sender, EventArgs e)
    {
        //
        // Formular wurde verändert
        //
        this.changed = true;
    }

    /// <summary>
    /// Behandelt das Click-Ereigniss des OK-Buttons.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void ButtonSaveClick(object sender, EventArgs e)
    {
        //
        // Druckknopfereignis behandeln
        //
        try
        {
            //
            // Parameter auf Plausibilität prüfen
            //
            if ((this.ValidateLabel() == false) || (this.ValidateStoredText() == false) || (this.ValidateHostName() == false) || (this.ValidatePopup() == false))
            {
                //
                // es wurden folgenschwere Fehler festgestellt, Details wurden angezeigt
                //
                return;
            }

            //
            // Änderungen speichern, falls Änderungen stattgefunden haben
            //
            if (this.changed == true)
            {
                //
                // Parameter holen und in Konfiguration schreiben
                //
                if (!this.ApplySettings())
                {
                    //
                    // Speichern fehlgeschlagen
                    //
                    return;
                }

                //
                // Formular ordnungsgemäß beenden
                //
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                //
                // Formular ordnungsgemäß mit Cancel beenden
                //
                this.DialogResult = DialogResult.Cancel;
            }

            //
            // Formular schließen
            //
            this.Close();
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Behandelt das Click-Ereigniss des Abbrechen-Buttons.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void ButtonCancelClick(object sender, EventArgs e)
    {
        //
        // Druckknopfereignis behandeln
        //
        try
        {
            //
            // eventuell veränderte Parameterdaten zurücksetzen
            //
            rangeAlarmConfiguration.Enabled = rangeAlarmEnabled;

            //
            // Formular immer mit Cancel beenden
            //
            this.DialogResult = DialogResult.Cancel;

            //
            // Dialog mit Cancel schließen
            //
            this.Close();
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Behandelt das Ereigniss wenn ich Goup ausgewählt wird.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void CheckBoxEnabledCheckedChanged(object sender, EventArgs e)
    {
        try
        {
            // All controls inside groupBoxSettings can only be edited while the top checkbox is
            // checked; their values are still saved when it is not.
            groupBoxSettings.Enabled = this.checkBoxEnabled.Checked;
            this.changed = true;
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Behandelt das CheckedChanged-Ereigniss des Proxy-Server-Checkboxes.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void CheckBoxPopupCheckedChanged(object sender, EventArgs e)
    {
        try
        {
            // Enables the user name and password boxes together with the checkbox; ValidatePopup
            // applies the same condition.
            groupBoxPopup.Enabled = this.checkBoxPopup.Checked;
            this.changed = true;
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Behandelt das Geknicke im Drob-Down-Menü (auf das Chevron geklickt, Ereignis tritt davor
    /// ein!) des Proxy-Protokoll-Comboboxes.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void ComboBoxHostNameDropDown(object sender, EventArgs e)
    {
        // Runs on every DropDown event, before the list opens, so the entries are reloaded each
        // time; any exception is shown in the error box instead of escaping the event.
        try
        {
            //
            // Protokolle laden
            //
            this.LoadHostNames();
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Behandelt das CheckedChanged-Ereigniss des Partnerknoten-Checkboxes.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void CheckBoxLoadCheckedChanged(object sender, EventArgs e)
    {
        // Unlike the neighbouring handlers, this one has no try/catch, so an exception here is not
        // routed to BosMonErrorBox.
        this.groupBoxLoad.Enabled = this.checkBoxLoad.Checked;
        this.changed = true;
    }

    /// <summary>
    /// Behandelt das Change-Ereignis der Untergrenze-Textbox.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void TextBoxLowerLimitTextChanged(object sender, EventArgs e)
    {
        //
        // Formular wurde verändert
        //
        this.changed = true;
    }

    /// <summary>
    /// Behandelt das Change-Ereignis der Passwort-Textbox.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void TextBoxSecretTextChanged(object sender, EventArgs e)
    {
        //
        // Formular wurde verändert
        //
        this.changed = true;
    }

    /// <summary>
    /// Behandelt das CheckedChanged-Ereignis des Optionsfelds für alle Telegramme.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void RadioButtonAllCheckedChanged(object sender, EventArgs e)
    {
        //
        // Formular wurde verändert
        //
        this.changed = true;
    }

    /// <summary>
    /// Behandelt das CheckedChanged-Ereignis des Optionsfelds für den Bereich.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void RadioButtonLinesCheckedChanged(object sender, EventArgs e)
    {
        //
        // Formular wurde verändert
        //
        this.changed = true;
    }

    /// <summary>
    /// Behandelt das CheckedChanged-Ereignis des Optionsfelds für die letzten Stunden.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void RadioButtonHoursCheckedChanged(object sender, EventArgs e)
    {
        //
        // Formular wurde verändert
        //
        this.changed = true;
    }

    /// <summary>
    /// Behandelt alle Ereignisse in diesem Formular, die plugInConfigurations verändern.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void CheckBoxRangeAlarmCheckedChanged(object sender, EventArgs e)
    {
        //
        // Druckknopfereignis behandeln
        //
        try
        {
            //
            // Button-Aktivität automatisch nachziehen und Parameter ebenso anpassen
            //
            this.buttonRangeAlarm.Enabled = this.checkBoxRangeAlarm.Checked;
            // The clone is updated immediately, before Save; ButtonCancelClick undoes only this
            // Enabled value by restoring rangeAlarmEnabled, and the clone reaches a template only
            // through ApplySettings.
            if (rangeAlarmConfiguration.Enabled != this.checkBoxRangeAlarm.Checked)
            {
                //
                // Aktivität hat sich geändert
                //
                this.rangeAlarmConfiguration.Enabled = this.checkBoxRangeAlarm.Checked;
            }

            //
            // Formular wurde verändert
            //
            this.changed = true;
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Behandelt das Click-Ereigniss des Konfigurieren-Buttons für den Range-Alarm.
    /// </summary>
    /// <param name="sender">Auslöser des Ereignisses.</param>
    /// <param name="e">Parameter.</param>
    private void ButtonRangeAlarmClick(object sender, EventArgs e)
    {
        //
        // Druckknopfereignis behandeln
        //
        try
        {
            //
            // Dialog frisch anzeigen
            //
            RangeAlarmDlg rangeAlarmDlg = new RangeAlarmDlg(this.rangeAlarmConfiguration);
            // The dialog receives this form's clone; after OK, Enabled is read back from that same
            // object, and assigning the checkbox fires CheckBoxRangeAlarmCheckedChanged only if
            // the value actually differs.
            if (rangeAlarmDlg.ShowDialog() == DialogResult.OK)
            {
                //
                // im Checkbox auch den neuen Parameter anzeigen und als geändert markieren
                //
                this.checkBoxRangeAlarm.Checked = this.rangeAlarmConfiguration.Enabled;
                // Set explicitly, because accepting the dialog without flipping the checkbox would
                // not otherwise mark the form as changed.
                this.changed = true;
            }
        }
        catch (Exception ex)
        {
            //
            // Fehler anzeigen
            //
            BosMonErrorBox.Show(ex);
        }
    }

    #endregion

    #region Aufräumcode

    /// <summary>
    /// Es wurden alle verwendeten Ressourcen freigegeben. Dies umfasst auch alle gehaltenen
    /// Oberflächenressourcen.
    /// </summary>
    /// <param name="disposing">
    /// true wenn alle verwendeten Ressourcen, andernfalls false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        // components is only disposed during an explicit Dispose; InitializeComponent never
        // assigns it, so it stays null here.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        // The base Form disposal also disposes the child controls added in InitializeComponent.
        base.Dispose(disposing);
    }

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        this.textBoxLabel = new System.Windows.Forms.TextBox();
        this.labelTitle = new System.Windows.Forms.Label();
        this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
        this.groupBoxSettings = new System.Windows.Forms.GroupBox();
        this.panelSettings = new System.Windows.Forms.Panel();
        this.groupBoxExtras = new System.Windows.Forms.GroupBox();
        this.buttonRangeAlarm = new System.Windows.Forms.Button();
        this.checkBoxRangeAlarm = new System.Windows.Forms.CheckBox();
        this.labelTemplateKind = new System.Windows.Forms.Label();
        this.comboBoxTemplateKind = new System.Windows.Forms.ComboBox();
        this.checkBoxAlerts = new System.Windows.Forms.CheckBox();
        this.checkBoxLoad = new System.Windows.Forms.CheckBox();
        this.groupBoxLoad = new System.Windows.Forms.GroupBox();
        this.textBoxUpperLimit = new System.Windows.Forms.TextBox();
        this.radioButtonAll = new System.Windows.Forms.RadioButton();
        this.radioButtonHours = new System.Windows.Forms.RadioButton();
        this.labelUpperLimit = new System.Windows.Forms.Label();
        this.labelLowerLimit = new System.Windows.Forms.Label();
        this.textBoxLowerLimit = new System.Windows.Forms.TextBox();
        this.radioButtonLines = new System.Windows.Forms.RadioButton();
        this.comboBoxHostName = new System.Windows.Forms.ComboBox();
        this.checkBoxSound = new System.Windows.Forms.CheckBox();
        this.checkBoxPopup = new System.Windows.Forms.CheckBox();
        this.groupBoxPopup = new System.Windows.Forms.GroupBox();
        this.textBoxSecret = new System.Windows.Forms.TextBox();
        this.textBoxAlarmLabel = new System.Windows.Forms.TextBox();
        this.labelSecret = new System.Windows.Forms.Label();
        this.labelAlarmLabel = new System.Windows.Forms.Label();
        this.labelHostName = new System.Windows.Forms.Label();
        this.textBoxTimeout = new System.Windows.Forms.TextBox();
        this.textBoxStoredText = new System.Windows.Forms.TextBox();
        this.labelTimeout = new System.Windows.Forms.Label();
        this.labelStoredText = new System.Windows.Forms.Label();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.buttonSave = new System.Windows.Forms.Button();
        this.checkBoxLogChanges = new System.Windows.Forms.CheckBox();
        this.groupBoxSettings.SuspendLayout();
        this.panelSettings.SuspendLayout();
        this.groupBoxExtras.SuspendLayout();
        this.groupBoxLoad.SuspendLayout();
        this.groupBoxPopup.SuspendLayout();
        this.SuspendLayout();
        // 
        // textBoxLabel
        // 
        this.textBoxLabel.Location = new System.Drawing.Point(50, 3);
        this.textBoxLabel.Name = "asw";
        this.textBoxLabel.Size = new System.Drawing.Size(195, 20);
        this.textBoxLabel.TabIndex = 5;
        this.textBoxLabel.TextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
        });
        // 
        // labelTitle
        // 
        this.labelTitle.AutoSize = true;
        this.labelTitle.Location = new System.Drawing.Point(3, 6);
        this.labelTitle.Name = "asx";
        this.labelTitle.Size = new System.Drawing.Size(38, 13);
        this.labelTitle.TabIndex = 4;
        this.labelTitle.Text = "Group";
        // 
        // checkBoxEnabled
        // 
        this.checkBoxEnabled.AutoSize = true;
        this.checkBoxEnabled.Location = new System.Drawing.Point(15, 26);
        this.checkBoxEnabled.Name = "asy";
        this.checkBoxEnabled.Size = new System.Drawing.Size(79, 17);
        this.checkBoxEnabled.TabIndex = 6;
        this.checkBoxEnabled.Text = "Inbound-Ctrl";
        this.checkBoxEnabled.UseVisualStyleBackColor = true;
        this.checkBoxEnabled.CheckedChanged += new System.EventHandler(this.CheckBoxEnabledCheckedChanged);
        // 
        // groupBoxSettings
        // 
        this.groupBoxSettings.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.groupBoxSettings.Controls.Add(this.panelSettings);
        this.groupBoxSettings.Enabled = false;
        this.groupBoxSettings.Location = new System.Drawing.Point(6, 29);
        this.groupBoxSettings.Name = "asz";
        this.groupBoxSettings.Size = new System.Drawing.Size(308, 433);
        this.groupBoxSettings.TabIndex = 7;
        this.groupBoxSettings.TabStop = false;
        // 
        // panelSettings
        // 
        this.panelSettings.Controls.Add(this.groupBoxExtras);
        this.panelSettings.Controls.Add(this.labelTemplateKind);
        this.panelSettings.Controls.Add(this.comboBoxTemplateKind);
        this.panelSettings.Controls.Add(this.checkBoxAlerts);
        this.panelSettings.Controls.Add(this.checkBoxLoad);
        this.panelSettings.Controls.Add(this.groupBoxLoad);
        this.panelSettings.Controls.Add(this.comboBoxHostName);
        this.panelSettings.Controls.Add(this.checkBoxSound);
        this.panelSettings.Controls.Add(this.checkBoxPopup);
        this.panelSettings.Controls.Add(this.groupBoxPopup);
        this.panelSettings.Controls.Add(this.labelHostName);
        this.panelSettings.Controls.Add(this.textBoxTimeout);
        this.panelSettings.Controls.Add(this.textBoxStoredText);
        this.panelSettings.Controls.Add(this.labelTimeout);
        this.panelSettings.Controls.Add(this.labelStoredText);
        this.panelSettings.Location = new System.Drawing.Point(6, 19);
        this.panelSettings.Name = "ata";
        this.panelSettings.Size = new System.Drawing.Size(296, 408);
        this.panelSettings.TabIndex = 6;
        // 
        // groupBoxExtras
        // 
        this.groupBoxExtras.Controls.Add(this.checkBoxLogChanges);
        this.groupBoxExtras.Controls.Add(this.buttonRangeAlarm);
        this.groupBoxExtras.Controls.Add(this.checkBoxRangeAlarm);
        this.groupBoxExtras.Location = new System.Drawing.Point(3, 144);
        this.groupBoxExtras.Name = "auc";
        this.groupBoxExtras.Size = new System.Drawing.Size(290, 80);
        this.groupBoxExtras.TabIndex = 28;
        this.groupBoxExtras.TabStop = false;
        this.groupBoxExtras.Text = "Extras";
        // 
        // buttonRangeAlarm
        // 
        this.buttonRangeAlarm.Enabled = false;
        this.buttonRangeAlarm.Location = new System.Drawing.Point(204, 15);
        this.buttonRangeAlarm.Name = "aud";
        this.buttonRangeAlarm.Size = new System.Drawing.Size(78, 23);
        this.buttonRangeAlarm.TabIndex = 25;
        this.buttonRangeAlarm.Text = "Konfigurier...";
        this.buttonRangeAlarm.UseVisualStyleBackColor = true;
        this.buttonRangeAlarm.Click += new System.EventHandler(this.ButtonRangeAlarmClick);
        // 
        // checkBoxRangeAlarm
        // 
        this.checkBoxRangeAlarm.AutoSize = true;
        this.checkBoxRangeAlarm.Location = new System.Drawing.Point(10, 19);
        this.checkBoxRangeAlarm.Name = "aue";
        this.checkBoxRangeAlarm.Size = new System.Drawing.Size(149, 17);
        this.checkBoxRangeAlarm.TabIndex = 23;
        this.checkBoxRangeAlarm.Text = "Range-Alarm aktivieren";
        this.checkBoxRangeAlarm.UseVisualStyleBackColor = true;
        this.checkBoxRangeAlarm.CheckedChanged += new System.EventHandler(this.CheckBoxRangeAlarmCheckedChanged);
        // 
        // labelTemplateKind
        // 
        this.labelTemplateKind.AutoSize = true;
        this.labelTemplateKind.Location = new System.Drawing.Point(18, 41);
        this.labelTemplateKind.Name = "aua";
        this.labelTemplateKind.Size = new System.Drawing.Size(51, 13);
        this.labelTemplateKind.TabIndex = 18;
        this.labelTemplateKind.Text = "Quelle(n):";
        // 
        // comboBoxTemplateKind
        // 
        this.comboBoxTemplateKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxTemplateKind.FormattingEnabled = true;
        this.comboBoxTemplateKind.Items.AddRange(new object[] {
        "Telegramme (FRT, MONI)",
        "Ortsnachrichten (LC)"});
        this.comboBoxTemplateKind.Location = new System.Drawing.Point(73, 38);
        this.comboBoxTemplateKind.Name = "aub";
        this.comboBoxTemplateKind.Size = new System.Drawing.Size(126, 21);
        this.comboBoxTemplateKind.TabIndex = 17;
        // 
        // checkBoxAlerts
        // 
        this.checkBoxAlerts.AutoSize = true;
        this.checkBoxAlerts.Location = new System.Drawing.Point(73, 121);
        this.checkBoxAlerts.Name = "atb";
        this.checkBoxAlerts.Size = new System.Drawing.Size(208, 17);
        this.checkBoxAlerts.TabIndex = 16;
        this.checkBoxAlerts.Text = "http-Push-Dienst";
        this.checkBoxAlerts.UseVisualStyleBackColor = true;
        this.checkBoxAlerts.CheckedChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
        });
        // 
        // checkBoxLoad
        // 
        this.checkBoxLoad.AutoSize = true;
        this.checkBoxLoad.Location = new System.Drawing.Point(13, 230);
        this.checkBoxLoad.Name = "atc";
        this.checkBoxLoad.Size = new System.Drawing.Size(144, 17);
        this.checkBoxLoad.TabIndex = 12;
        this.checkBoxLoad.Text = "Partnerknoten aktivieren";
        this.checkBoxLoad.UseVisualStyleBackColor = true;
        this.checkBoxLoad.CheckedChanged += new System.EventHandler(this.CheckBoxLoadCheckedChanged);
        // 
        // groupBoxLoad
        // 
        this.groupBoxLoad.Controls.Add(this.textBoxUpperLimit);
        this.groupBoxLoad.Controls.Add(this.radioButtonAll);
        this.groupBoxLoad.Controls.Add(this.radioButtonHours);
        this.groupBoxLoad.Controls.Add(this.labelUpperLimit);
        this.groupBoxLoad.Controls.Add(this.labelLowerLimit);
        this.groupBoxLoad.Controls.Add(this.textBoxLowerLimit);
        this.groupBoxLoad.Controls.Add(this.radioButtonLines);
        this.groupBoxLoad.Enabled = false;
        this.groupBoxLoad.Location = new System.Drawing.Point(3, 233);
        this.groupBoxLoad.Name = "atd";
        this.groupBoxLoad.Size = new System.Drawing.Size(290, 91);
        this.groupBoxLoad.TabIndex = 15;
        this.groupBoxLoad.TabStop = false;
        // 
        // textBoxUpperLimit
        // 
        this.textBoxUpperLimit.Location = new System.Drawing.Point(103, 66);
        this.textBoxUpperLimit.Name = "ate";
        this.textBoxUpperLimit.Size = new System.Drawing.Size(52, 20);
        this.textBoxUpperLimit.TabIndex = 17;
        this.textBoxUpperLimit.TextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
        });
        this.textBoxUpperLimit.Leave += new System.EventHandler(this.TextBoxUpperLimitLeave);
        // 
        // radioButtonAll
        // 
        this.radioButtonAll.AutoSize = true;
        this.radioButtonAll.Location = new System.Drawing.Point(6, 20);
        this.radioButtonAll.Name = "atf";
        this.radioButtonAll.Size = new System.Drawing.Size(113, 17);
        this.radioButtonAll.TabIndex = 13;
        this.radioButtonAll.TabStop = true;
        this.radioButtonAll.Text = "alle Telegramme";
        this.radioButtonAll.UseVisualStyleBackColor = true;
        this.radioButtonAll.CheckedChanged += new System.EventHandler(this.RadioButtonAllCheckedChanged);
        // 
        // radioButtonHours
        // 
        this.radioButtonHours.AutoSize = true;
        this.radioButtonHours.Location = new System.Drawing.Point(6, 66);
        this.radioButtonHours.Name = "atg";
        this.radioButtonHours.Size = new System.Drawing.Size(100, 17);
        this.radioButtonHours.TabIndex = 15;
        this.radioButtonHours.TabStop = true;
        this.radioButtonHours.Text = "letzte Stunden";
        this.radioButtonHours.UseVisualStyleBackColor = true;
        this.radioButtonHours.CheckedChanged += new System.EventHandler(this.RadioButtonHoursCheckedChanged);
        // 
        // labelUpperLimit
        // 
        this.labelUpperLimit.AutoSize = true;
        this.labelUpperLimit.Location = new System.Drawing.Point(161, 70);
        this.labelUpperLimit.Name = "ath";
        this.labelUpperLimit.Size = new System.Drawing.Size(47, 13);
        this.labelUpperLimit.TabIndex = 19;
        this.labelUpperLimit.Text = "einreihen";
        // 
        // labelLowerLimit
        // 
        this.labelLowerLimit.AutoSize = true;
        this.labelLowerLimit.Location = new System.Drawing.Point(161, 45);
        this.labelLowerLimit.Name = "ati";
        this.labelLowerLimit.Size = new System.Drawing.Size(46, 13);
        this.labelLowerLimit.TabIndex = 18;
        this.labelLowerLimit.Text = "bis Zeile";
        // 
        // textBoxLowerLimit
        // 
        this.textBoxLowerLimit.Location = new System.Drawing.Point(103, 43);
        this.textBoxLowerLimit.Name = "atj";
        this.textBoxLowerLimit.Size = new System.Drawing.Size(52, 20);
        this.textBoxLowerLimit.TabIndex = 16;
        this.textBoxLowerLimit.TextChanged += new System.EventHandler(this.TextBoxLowerLimitTextChanged);
        this.textBoxLowerLimit.Leave += new System.EventHandler(this.TextBoxLowerLimitLeave);
        // 
        // radioButtonLines
        // 
        this.radioButtonLines.AutoSize = true;
        this.radioButtonLines.Location = new System.Drawing.Point(6, 43);
        this.radioButtonLines.Name = "atk";
        this.radioButtonLines.Size = new System.Drawing.Size(100, 17);
        this.radioButtonLines.TabIndex = 14;
        this.radioButtonLines.TabStop = true;
        this.radioButtonLines.Text = "letzte Stunden";
        this.radioButtonLines.UseVisualStyleBackColor = true;
        this.radioButtonLines.CheckedChanged += new System.EventHandler(this.RadioButtonLinesCheckedChanged);
        // 
        // comboBoxHostName
        // 
        this.comboBoxHostName.FormattingEnabled = true;
        this.comboBoxHostName.Location = new System.Drawing.Point(73, 65);
        this.comboBoxHostName.Name = "atl";
        this.comboBoxHostName.Size = new System.Drawing.Size(126, 21);
        this.comboBoxHostName.TabIndex = 11;
        this.comboBoxHostName.DropDown += new System.EventHandler(this.ComboBoxHostNameDropDown);
        this.comboBoxHostName.TextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
        });
        // 
        // checkBoxSound
        // 
        this.checkBoxSound.AutoSize = true;
        this.checkBoxSound.Location = new System.Drawing.Point(73, 98);
        this.checkBoxSound.Name = "atm";
        this.checkBoxSound.Size = new System.Drawing.Size(126, 17);
        this.checkBoxSound.TabIndex = 12;
        this.checkBoxSound.Text = "CORS-Antwort aktivieren";
        this.checkBoxSound.UseVisualStyleBackColor = true;
        this.checkBoxSound.CheckedChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
        });
        // 
        // checkBoxPopup
        // 
        this.checkBoxPopup.AutoSize = true;
        this.checkBoxPopup.Location = new System.Drawing.Point(13, 331);
        this.checkBoxPopup.Name = "atn";
        this.checkBoxPopup.Size = new System.Drawing.Size(156, 17);
        this.checkBoxPopup.TabIndex = 13;
        this.checkBoxPopup.Text = "Anmelden mit Proxy-Server";
        this.checkBoxPopup.UseVisualStyleBackColor = true;
        this.checkBoxPopup.CheckedChanged += new System.EventHandler(this.CheckBoxPopupCheckedChanged);
        // 
        // groupBoxPopup
        // 
        this.groupBoxPopup.Controls.Add(this.textBoxSecret);
        this.groupBoxPopup.Controls.Add(this.textBoxAlarmLabel);
        this.groupBoxPopup.Controls.Add(this.labelSecret);
        this.groupBoxPopup.Controls.Add(this.labelAlarmLabel);
        this.groupBoxPopup.Enabled = false;
        this.groupBoxPopup.Location = new System.Drawing.Point(3, 333);
        this.groupBoxPopup.Name = "ato";
        this.groupBoxPopup.Size = new System.Drawing.Size(290, 75);
        this.groupBoxPopup.TabIndex = 14;
        this.groupBoxPopup.TabStop = false;
        // 
        // textBoxSecret
        // 
        this.textBoxSecret.Location = new System.Drawing.Point(88, 46);
        this.textBoxSecret.Name = "atp";
        this.textBoxSecret.Size = new System.Drawing.Size(100, 20);
        this.textBoxSecret.TabIndex = 18;
        this.textBoxSecret.UseSystemPasswordChar = true;
        this.textBoxSecret.TextChanged += new System.EventHandler(this.TextBoxSecretTextChanged);
        // 
        // textBoxAlarmLabel
        // 
        this.textBoxAlarmLabel.Location = new System.Drawing.Point(88, 20);
        this.textBoxAlarmLabel.Name = "atq";
        this.textBoxAlarmLabel.Size = new System.Drawing.Size(100, 20);
        this.textBoxAlarmLabel.TabIndex = 16;
        this.textBoxAlarmLabel.TextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
        });
        // 
        // labelSecret
        // 
        this.labelSecret.AutoSize = true;
        this.labelSecret.Location = new System.Drawing.Point(26, 49);
        this.labelSecret.Name = "atr";
        this.labelSecret.Size = new System.Drawing.Size(53, 13);
        this.labelSecret.TabIndex = 17;
        this.labelSecret.Text = "Passwort:";
        // 
        // labelAlarmLabel
        // 
        this.labelAlarmLabel.AutoSize = true;
        this.labelAlarmLabel.Location = new System.Drawing.Point(6, 20);
        this.labelAlarmLabel.Name = "ats";
        this.labelAlarmLabel.Size = new System.Drawing.Size(78, 13);
        this.labelAlarmLabel.TabIndex = 15;
        this.labelAlarmLabel.Text = "Benutzername:";
        // 
        // labelHostName
        // 
        this.labelHostName.AutoSize = true;
        this.labelHostName.Location = new System.Drawing.Point(8, 68);
        this.labelHostName.Name = "att";
        this.labelHostName.Size = new System.Drawing.Size(63, 13);
        this.labelHostName.TabIndex = 10;
        this.labelHostName.Text = "Proxy-Server";
        // 
        // textBoxTimeout
        // 
        this.textBoxTimeout.Location = new System.Drawing.Point(235, 12);
        this.textBoxTimeout.Name = "atu";
        this.textBoxTimeout.Size = new System.Drawing.Size(50, 20);
        this.textBoxTimeout.TabIndex = 9;
        this.textBoxTimeout.TextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
        });
        // 
        // textBoxStoredText
        // 
        this.textBoxStoredText.Location = new System.Drawing.Point(73, 12);
        this.textBoxStoredText.Name = "atv";
        this.textBoxStoredText.Size = new System.Drawing.Size(126, 20);
        this.textBoxStoredText.TabIndex = 7;
        this.textBoxStoredText.TextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.changed = true;
            if (this.textBoxStoredText.Text.EndsWith("/hahn/raw") == true)
            {
                //
                // Domain auf Standardwert stellen, deaktivieren und CORS-Antwort aktivieren
                //
                this.textBoxTimeout.Text = "1155";
                this.checkBoxSound.Checked = true;
                this.textBoxTimeout.Enabled = false;
                this.checkBoxSound.Enabled = false;
            }
            else
            {
                //
                // anderen Domainwert erlauben und CORS-Antwort wieder frei geben
                //
                this.textBoxTimeout.Enabled = true;
                this.checkBoxSound.Enabled = true;
            }
        });
        // 
        // labelTimeout
        // 
        this.labelTimeout.AutoSize = true;
        this.labelTimeout.Location = new System.Drawing.Point(205, 15);
        this.labelTimeout.Name = "atw";
        this.labelTimeout.Size = new System.Drawing.Size(29, 13);
        this.labelTimeout.TabIndex = 8;
        this.labelTimeout.Text = "Area:";
        // 
        // labelStoredText
        // 
        this.labelStoredText.AutoSize = true;
        this.labelStoredText.Location = new System.Drawing.Point(28, 15);
        this.labelStoredText.Name = "atx";
        this.labelStoredText.Size = new System.Drawing.Size(41, 13);
        this.labelStoredText.TabIndex = 6;
        this.labelStoredText.Text = "Topics:";
        // 
        // buttonCancel
        // 
        this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(239, 468);
        this.buttonCancel.Name = "aty";
        this.buttonCancel.Size = new System.Drawing.Size(75, 23);
        this.buttonCancel.TabIndex = 23;
        this.buttonCancel.Text = "Abbrechen";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
        // 
        // buttonSave
        // 
        this.buttonSave.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
        this.buttonSave.Location = new System.Drawing.Point(160, 468);
        this.buttonSave.Name = "atz";
        this.buttonSave.Size = new System.Drawing.Size(75, 23);
        this.buttonSave.TabIndex = 22;
        this.buttonSave.Text = "Speichern";
        this.buttonSave.UseVisualStyleBackColor = true;
        this.buttonSave.Click += new System.EventHandler(this.ButtonSaveClick);
        // 
        // checkBoxLogChanges
        // 
        this.checkBoxLogChanges.AutoSize = true;
        this.checkBoxLogChanges.Location = new System.Drawing.Point(10, 47);
        this.checkBoxLogChanges.Name = "auf";
        this.checkBoxLogChanges.Size = new System.Drawing.Size(203, 17);
        this.checkBoxLogChanges.TabIndex = 26;
        this.checkBoxLogChanges.Text = "EQ-Faxserver angebunden (Sender-ID)";
        this.checkBoxLogChanges.UseVisualStyleBackColor = true;
        // 
        // AlarmSettingsForm
        // 
        this.AcceptButton = this.buttonSave;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(315, 494);
        this.Controls.Add(this.buttonCancel);
        this.Controls.Add(this.buttonSave);
        this.Controls.Add(this.textBoxLabel);
        this.Controls.Add(this.labelTitle);
        this.Controls.Add(this.checkBoxEnabled);
        this.Controls.Add(this.groupBoxSettings);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "cz";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Konfiguration TelegramNetIO";
        this.Load += new System.EventHandler(this.FormLoad);
        this.groupBoxSettings.ResumeLayout(false);
        this.panelSettings.ResumeLayout(false);
        this.panelSettings.PerformLayout();
        this.groupBoxExtras.ResumeLayout(false);
        this.groupBoxExtras.PerformLayout();
        this.groupBoxLoad.ResumeLayout(false);
        this.groupBoxLoad.PerformLayout();
        this.groupBoxPopup.ResumeLayout(false);
        this.groupBoxPopup.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
