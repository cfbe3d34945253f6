/*
 * Modal dialog that edits a DemodSettingsTemplate: Load fills the controls, change handlers set a
 * dirty flag, and OK validates the inputs and builds a new template that GetSettings returns. The
 * telegram grouping and range alarm configurations are cloned in the constructor and edited in
 * place by their checkboxes and sub-dialogs. Their Enabled values at load are saved, so Cancel, or
 * any close other than OK, writes them back. When nothing changed, OK closes with Ignore and
 * GetSettings returns the object given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;
using PelneNor.Gui;
using PelneNor.TelegramGrouping;
using PelneNor.RangeAlarm;

/// <summary>
/// Диалог настройки параметров.
/// </summary>
internal sealed class DemodConfigDialog : Form
{
    #region Constructors

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="settings">Редактируемый объект.</param>
    public DemodConfigDialog(DemodSettingsTemplate settings)
    {
        // InitializeComponent must run first, because the event wiring below uses the controls it
        // creates.
        InitializeComponent();
        
        // Kept as is until a successful OK, when GetTelegramFilter replaces it with a new
        // template. After Cancel or an unchanged OK, GetSettings hands back this same object.
        m_TelegramFilter = settings;
        // Copies of these two configurations are edited by the checkboxes and sub-dialogs, and go
        // into the result only on OK (GetTelegramFilter), so Cancel leaves the settings' own ones.
        m_TelegramGroupingConfig = (TelegramGroupingConfiguration)settings.GetTelegramGrouping().Clone();
        m_RangeAlarmConfig = (RangeAlarmConfiguration)settings.GetRangeAlarm().Clone();

        // Each of these handlers only sets m_FinishSetting. The handlers that InitializeComponent
        // attaches to the same events run as well.
        m_SerialNumberTextBox.TextChanged += new EventHandler(ControlChanged);
        m_CheckBox.CheckedChanged += new EventHandler(ControlChanged);
        m_NumDecimalsTextBox.TextChanged += new EventHandler(ControlChanged);
        m_RepeatTextBox.TextChanged += new EventHandler(ControlChanged);
        m_AmendTelegramsCheckBox.CheckedChanged += new EventHandler(ControlChanged);
        m_PasswordTextBox.TextChanged += new EventHandler(ControlChanged);
        // Hooked so the Enabled restore runs on every close, after OK, Ignore or Cancel has set
        // DialogResult.
        FormClosing += new FormClosingEventHandler(OnDialogClosing);
    }

    #endregion
    #region Public Methods
    /// <summary>
    /// Возвращает результат выполнения диалогового окна.
    /// </summary>
    public DemodSettingsTemplate GetSettings()
    {
        // Returns the template built at OK, or the object passed to the constructor when the
        // dialog ended any other way.
        return m_TelegramFilter;
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Проверить значения полей повторений.
    /// </summary>
    /// <returns><b>true</b>, если проверка прошла успешно; в противном случае - <b>false</b>.</returns>
    private bool ValidateRepeatSettings()
    {
        // m_NumDecimalsTextBox is the first argument and is only checked for being non-empty.
        // m_RepeatTextBox is the second and must parse as a positive integer.
        return ValidateTextBox(m_NumDecimalsTextBox, m_RepeatTextBox);
    }

    /// <summary>
    /// Проверить заполнение поля пароля.
    /// </summary>
    /// <returns><b>true</b>, если проверка завершилась успешно; в противном случае - <b>false</b>.</returns>
    private bool ValidatePasswordTextBox()
    {
        // A password is required only while the amend checkbox is on. An empty one shows an error,
        // moves focus to the box and blocks OK.
        if (m_AmendTelegramsCheckBox.Checked)
        {
            if (string.IsNullOrEmpty(m_PasswordTextBox.Text))
            {
                BosMonMessageBox.Show(TelegramNet.Resources.S_MISSED_PASSWORD_INFO, Res.ERROR_CAPTION);
                m_PasswordTextBox.Focus();
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Проверить значения текстовых полей.
    /// </summary>
    /// <param name="repeatTextBox">Поле, которое должно быть заполнено.</param>
    /// <param name="periodTextBox">Поле с положительным целым числом.</param>
    /// <returns><b>true</b>, если проверка прошла успешно; в противном случае - <b>false</b>.</returns>
    private bool ValidateTextBox(TextBox repeatTextBox, TextBox periodTextBox)
    {
        // The checks run in order and stop at the first failure, focusing the offending box so the
        // user can correct it.
        if (string.IsNullOrEmpty(repeatTextBox.Text))
        {
            BosMonMessageBox.Show(TelegramNet.Resources.S_MISSED_REPEAT_INFO, Res.ERROR_CAPTION);
            repeatTextBox.Focus();
            return false;
        }
        if (string.IsNullOrEmpty(periodTextBox.Text))
        {
            BosMonMessageBox.Show(TelegramNet.Resources.S_MISSED_PERIOD_INFO, Res.ERROR_CAPTION);
            periodTextBox.Focus();
            return false;
        }

        bool valid = true;
        // Convert.ToInt32 throws on text like "abc" or a value out of int range. The catch turns
        // that into the same invalid-period message as a value of 0 or -3, while "5" passes.
        try
        {
            if (Convert.ToInt32(periodTextBox.Text) <= 0)
            {
                valid = false;
            }
        }
        catch (Exception)
        {
            valid = false;
        }

        if (!valid)
        {
            BosMonMessageBox.Show(TelegramNet.Resources.S_INVALID_PERIOD_INFO, Res.ERROR_CAPTION);
            periodTextBox.Focus();
            return false;
        }

        return true;
    }
    /// <summary>
    /// Получить объект, содержащий все введенные данные.
    /// </summary>
    /// <returns><b>true</b>, если объект получен.</returns>
    private bool GetTelegramFilter()
    {
        // A new template is built rather than changing the caller's object, so the caller's
        // settings stay untouched unless this result is used.
        DemodSettingsTemplate telegramFilter = new DemodSettingsTemplate();

        // Retention, item ids and content have no controls here and come from the original,
        // together with the edited configuration copies. When the original is null, the new
        // template keeps its own defaults for these.
        if (m_TelegramFilter != null)
        {
            telegramFilter.SetRetentionMs(m_TelegramFilter.GetRetentionMs());
            telegramFilter.GetItemIds().AddRange(m_TelegramFilter.GetItemIds());
            telegramFilter.SetContent(m_TelegramFilter.GetContent());
            telegramFilter.GetTelegramGrouping().Import(m_TelegramGroupingConfig);
            telegramFilter.GetRangeAlarm().Import(m_RangeAlarmConfig);
        }

        telegramFilter.SetSerialNumberEnabled(m_CheckBox.Checked);
        telegramFilter.SetSerialNumber(m_SerialNumberTextBox.Text);
        // These fields are written only while the serial number is on; otherwise they keep what
        // the new template and Import gave them. ToInt32 here relies on OnApplyChanges having
        // validated the repeat box under the same checkbox condition.
        if (telegramFilter.GetSerialNumberEnabled())
        {
            telegramFilter.SetNumDecimals(m_NumDecimalsTextBox.Text);
            telegramFilter.SetRepeatCount(Convert.ToInt32(m_RepeatTextBox.Text));
            telegramFilter.SetFileLogEnabled(m_AmendTelegramsCheckBox.Checked);
            telegramFilter.SetFilePath(m_PasswordTextBox.Text);
            telegramFilter.GetTelegramGrouping().Enabled = m_TelegramGroupingCheckBox.Checked;
            telegramFilter.GetRangeAlarm().Enabled = m_RangeAlarmCheckBox.Checked;
        }
        m_TelegramFilter = telegramFilter;
        return true;
    }
    /// <summary>
    /// Отобразить значения параметров на форме.
    /// </summary>
    private void Initialize()
    {
        // Setting these controls fires their change handlers. The handlers set m_FinishSetting,
        // and for the two feature checkboxes they also write Enabled back into the copies and
        // toggle the matching buttons.
        m_SerialNumberTextBox.Text = m_TelegramFilter.GetSerialNumber();
        m_CheckBox.Checked = m_TelegramFilter.GetSerialNumberEnabled();
        m_NumDecimalsTextBox.Text = m_TelegramFilter.GetNumDecimals();
        m_RepeatTextBox.Text = m_TelegramFilter.GetRepeatCount().ToString();
        m_PasswordTextBox.Text = m_TelegramFilter.GetFilePath();
        m_AmendTelegramsCheckBox.Checked = m_TelegramFilter.GetFileLogEnabled();
        bool temp = false;
        // The starting Enabled values are kept so Cancel can undo what the checkboxes write into
        // the copied configurations.
        m_TelegramGroupingCheckBox.Checked = temp = m_TelegramGroupingConfig.Enabled;
        m_TelegramGroupingState = temp;
        m_RangeAlarmCheckBox.Checked = temp = m_RangeAlarmConfig.Enabled;
        m_RangeAlarmState = temp;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Вызывается при загрузке формы.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void TelegramFilterDlg_Load(object sender, EventArgs e)
    {
        try
        {
            Initialize();
            // Reset after Initialize, because filling the controls just raised their change
            // events. From here on the flag means the user changed something.
            m_FinishSetting = false;
            m_SerialNumberTextBox.SelectAll();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }
    /// <summary>
    /// Вызывается при изменении значений на форме.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void ControlChanged(object sender, EventArgs e)
    {
        m_FinishSetting = true;
    }

    /// <summary>
    /// Вызывается при утверждении значений.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnApplyChanges(object sender, EventArgs e)
    {
        try
        {
            // The serial-number fields are validated only while that section is enabled. A failed
            // check leaves DialogResult unset, so the dialog stays open with focus on the bad
            // field.
            if (m_CheckBox.Checked)
            {
                if (!ValidateRepeatSettings() ||
                    !ValidatePasswordTextBox())
                {
                    return;
                }
            }

            // If nothing changed since load, the dialog closes with Ignore and keeps the original
            // settings object. OnDialogClosing then restores the saved Enabled values.
            if (m_FinishSetting)
            {
                if (m_TelegramGroupingCheckBox.Checked)
                {
                    // The manager checks the configuration copy of each enabled feature. A failure
                    // is thrown so the catch below shows it after the feature's prefix text, and
                    // the dialog stays open.
                    if (!TelegramGroupingManager.CheckConfiguration(m_TelegramGroupingConfig, out string msg))
                    {
                        throw new Exception(TelegramNet.Resources.S_MSG_TELEGRAM_GROUPING + msg);
                    }
                }

                if (m_RangeAlarmCheckBox.Checked)
                {
                    if (!RangeAlarmManager.CheckConfiguration(m_RangeAlarmConfig, out string msg))
                    {
                        throw new Exception(TelegramNet.Resources.S_MSG_TELEGRAM_ALARM + msg);
                    }
                }

                if (!GetTelegramFilter())
                {
                    return;
                }

                // Setting DialogResult on a modal form closes it. OnDialogClosing then sees OK and
                // leaves the edited Enabled values in place.
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Ignore;
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
        return;
    }

    private void OnDialogClosing(object sender, FormClosingEventArgs e)
    {
        // Any close other than OK, including the title-bar close, restores the saved Enabled values.
        if (DialogResult != DialogResult.OK)
        {
            m_RangeAlarmConfig.Enabled = m_RangeAlarmState;
            m_TelegramGroupingConfig.Enabled = m_TelegramGroupingState;
        }
    }

    /// <summary>
    /// Вызывается при отмене выполнения форм.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnCancelChanges(object sender, EventArgs e)
    {
        try
        {
            // The saved values go back before closing. OnDialogClosing writes the same values
            // again, since the result is Cancel.
            m_RangeAlarmConfig.Enabled = m_RangeAlarmState;
            m_TelegramGroupingConfig.Enabled = m_TelegramGroupingState;
            DialogResult = DialogResult.Cancel;
            Close();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Вызывается при изменении состояния контрола.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnSerialNumberCheckBoxChanged(object sender, EventArgs e)
    {
        try
        {
            // This group box holds the repeat, decimals, amend, password and feature controls, so
            // switching the serial number off disables all of them together.
            m_SerialNumberGroupBox.Enabled = m_CheckBox.Checked;
            m_FinishSetting = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Вызывается при изменении состояния контрола.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnPasswordTextBoxChanged(object sender, EventArgs e)
    {
        m_FinishSetting = true;
    }

    /// <summary>
    /// Вызывается при изменении состояния контрола.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnRepeatTextBoxChanged(object sender, EventArgs e)
    {
        m_FinishSetting = true;
    }

    /// <summary>
    /// Вызывается при изменении состояния контрола.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnTelegramGroupingCheckBoxChanged(object sender, EventArgs e)
    {
        try
        {
            // The configure button can be used only while grouping is on.
            m_TelegramGroupingButton.Enabled = m_TelegramGroupingCheckBox.Checked;
            // Enabled goes into the copied configuration at once, not at OK. Cancel reverts it.
            m_TelegramGroupingConfig.Enabled = m_TelegramGroupingCheckBox.Checked;
            m_FinishSetting = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Вызывается при нажатии на кнопку.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnTelegramGroupingButtonButtonClick(object sender, EventArgs e)
    {
        try
        {
            // The sub-dialog gets the copied configuration, not the caller's, so its edits reach
            // the result only through GetTelegramFilter at OK.
            TelegramGroupingDlg telegramGroupingDlg = new TelegramGroupingDlg(
                m_TelegramGroupingConfig);
            if (telegramGroupingDlg.ShowDialog() == DialogResult.OK)
            {
                // After the sub-dialog's OK, the checkbox follows the copy's Enabled value. If
                // that differs, its CheckedChanged handler toggles the button and writes the same
                // value back.
                m_TelegramGroupingCheckBox.Checked = m_TelegramGroupingConfig.Enabled;
                m_FinishSetting = true;
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Вызывается при изменении состояния контрола.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnAmendTelegramsCheckBoxChanged(object sender, EventArgs e)
    {
        // The password box sits in this group, so it can be typed into only while amending is on,
        // which matches the condition ValidatePasswordTextBox checks.
        m_DamageSignalsGroupBox.Enabled = m_AmendTelegramsCheckBox.Checked;
        m_FinishSetting = true;
    }

    /// <summary>
    /// Вызывается при изменении состояния контрола.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnNumDecimalsTextBoxChanged(object sender, EventArgs e)
    {
        m_FinishSetting = true;
    }

    /// <summary>
    /// Вызывается при нажатии на кнопке.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnRangeAlarmButtonClick(object sender, EventArgs e)
    {
        try
        {
            // As with grouping, the sub-dialog edits the copy, which reaches the result only at
            // OK.
            RangeAlarmDlg rangeAlarmDlg = new RangeAlarmDlg(
               m_RangeAlarmConfig);
            if (rangeAlarmDlg.ShowDialog() == DialogResult.OK)
            {
                // The checkbox follows the copy's Enabled value as the sub-dialog left it. Its
                // handler then updates the button.
                m_RangeAlarmCheckBox.Checked = m_RangeAlarmConfig.Enabled;
                m_FinishSetting = true;
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Вызывается при изменении состояния контрола.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргумент события.</param>
    private void OnRangeAlarmCheckBoxChanged(object sender, EventArgs e)
    {
        try
        {
            // The configure button can be used only while range alarm is on.
            m_RangeAlarmButton.Enabled = m_RangeAlarmCheckBox.Checked;
            // Written into the copied configuration immediately. Cancel restores the value saved
            // at load.
            m_RangeAlarmConfig.Enabled = m_RangeAlarmCheckBox.Checked;
            m_FinishSetting = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }
    #endregion
    #region Private Fields

    /// <summary>
    /// Holds the caller's template until a successful OK, then the newly built one.
    /// </summary>
    private DemodSettingsTemplate m_TelegramFilter;
    /// <summary>
    /// The range alarm Enabled value as loaded, written back on any close other than OK.
    /// </summary>
    private bool m_RangeAlarmState;
    /// <summary>
    /// The grouping Enabled value as loaded, written back on any close other than OK.
    /// </summary>
    private bool m_TelegramGroupingState;
    /// <summary>
    /// Clone of the caller's configuration. The checkbox and sub-dialog edit it, and Import merges
    /// it into the result at OK.
    /// </summary>
    private TelegramGroupingConfiguration m_TelegramGroupingConfig;
    /// <summary>
    /// Clone of the caller's range alarm configuration, handled the same way as the grouping copy.
    /// </summary>
    private RangeAlarmConfiguration m_RangeAlarmConfig;
    /// <summary>
    /// Set once the user changes any control or accepts a sub-dialog after load. It decides whether
    /// OK closes with OK or with Ignore.
    /// </summary>
    private bool m_FinishSetting;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox m_SerialNumberTextBox;
    private System.Windows.Forms.Label m_SerialNumberNameLabel;
    private System.Windows.Forms.CheckBox m_CheckBox;
    private System.Windows.Forms.GroupBox m_SerialNumberGroupBox;
    private System.Windows.Forms.CheckBox m_AmendTelegramsCheckBox;
    private System.Windows.Forms.GroupBox m_DamageSignalsGroupBox;
    private System.Windows.Forms.TextBox m_PasswordTextBox;
    private System.Windows.Forms.Label m_PasswordNameLabel;
    private System.Windows.Forms.TextBox m_RepeatTextBox;
    private System.Windows.Forms.TextBox m_NumDecimalsTextBox;
    private System.Windows.Forms.Label m_NumDecimalsNameLabel;
    private System.Windows.Forms.Label m_RepeatNameLabel;
    private System.Windows.Forms.Button m_CancelChangesButton;
    private System.Windows.Forms.Button m_ApplyChangesButton;
    private System.Windows.Forms.GroupBox m_GroupPasswordGroupBox;
    private System.Windows.Forms.CheckBox m_TelegramGroupingCheckBox;
    private System.Windows.Forms.Button m_RangeAlarmButton;
    private System.Windows.Forms.CheckBox m_RangeAlarmCheckBox;
    private System.Windows.Forms.Button m_TelegramGroupingButton;

    /// <summary>
    /// Disposes the designer's component container, if one was created, before the base form
    /// disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    // Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.m_SerialNumberTextBox = new System.Windows.Forms.TextBox();
        this.m_SerialNumberNameLabel = new System.Windows.Forms.Label();
        this.m_CheckBox = new System.Windows.Forms.CheckBox();
        this.m_SerialNumberGroupBox = new System.Windows.Forms.GroupBox();
        this.m_AmendTelegramsCheckBox = new System.Windows.Forms.CheckBox();
        this.m_GroupPasswordGroupBox = new System.Windows.Forms.GroupBox();
        this.m_TelegramGroupingCheckBox = new System.Windows.Forms.CheckBox();
        this.m_RangeAlarmButton = new System.Windows.Forms.Button();
        this.m_RangeAlarmCheckBox = new System.Windows.Forms.CheckBox();
        this.m_TelegramGroupingButton = new System.Windows.Forms.Button();
        this.m_DamageSignalsGroupBox = new System.Windows.Forms.GroupBox();
        this.m_PasswordTextBox = new System.Windows.Forms.TextBox();
        this.m_PasswordNameLabel = new System.Windows.Forms.Label();
        this.m_RepeatTextBox = new System.Windows.Forms.TextBox();
        this.m_RepeatNameLabel = new System.Windows.Forms.Label();
        this.m_NumDecimalsTextBox = new System.Windows.Forms.TextBox();
        this.m_NumDecimalsNameLabel = new System.Windows.Forms.Label();
        this.m_CancelChangesButton = new System.Windows.Forms.Button();
        this.m_ApplyChangesButton = new System.Windows.Forms.Button();
        this.m_SerialNumberGroupBox.SuspendLayout();
        this.m_GroupPasswordGroupBox.SuspendLayout();
        this.m_DamageSignalsGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // m_SerialNumberTextBox
        // 
        this.m_SerialNumberTextBox.Location = new System.Drawing.Point(50, 3);
        this.m_SerialNumberTextBox.Name = "m_SerialNumberTextBox";
        this.m_SerialNumberTextBox.Size = new System.Drawing.Size(195, 20);
        this.m_SerialNumberTextBox.TabIndex = 3;
        this.m_SerialNumberTextBox.TextChanged += new System.EventHandler((object sender, EventArgs e) => {
            m_FinishSetting = true;
        });
        // 
        // m_SerialNumberNameLabel
        // 
        this.m_SerialNumberNameLabel.AutoSize = true;
        this.m_SerialNumberNameLabel.Location = new System.Drawing.Point(3, 6);
        this.m_SerialNumberNameLabel.Name = "m_SerialNumberNameLabel";
        this.m_SerialNumberNameLabel.Size = new System.Drawing.Size(38, 13);
        this.m_SerialNumberNameLabel.TabIndex = 2;
        this.m_SerialNumberNameLabel.Text = "С.номер";
        // 
        // m_CheckBox
        // 
        this.m_CheckBox.AutoSize = true;
        this.m_CheckBox.Location = new System.Drawing.Point(12, 31);
        this.m_CheckBox.Name = "m_CheckBox";
        this.m_CheckBox.Size = new System.Drawing.Size(79, 17);
        this.m_CheckBox.TabIndex = 4;
        this.m_CheckBox.Text = "Включена";
        this.m_CheckBox.UseVisualStyleBackColor = true;
        this.m_CheckBox.CheckedChanged += new System.EventHandler(this.OnSerialNumberCheckBoxChanged);
        // 
        // m_SerialNumberGroupBox
        // 
        this.m_SerialNumberGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.m_SerialNumberGroupBox.Controls.Add(this.m_AmendTelegramsCheckBox);
        this.m_SerialNumberGroupBox.Controls.Add(this.m_GroupPasswordGroupBox);
        this.m_SerialNumberGroupBox.Controls.Add(this.m_DamageSignalsGroupBox);
        this.m_SerialNumberGroupBox.Controls.Add(this.m_RepeatTextBox);
        this.m_SerialNumberGroupBox.Controls.Add(this.m_RepeatNameLabel);
        this.m_SerialNumberGroupBox.Controls.Add(this.m_NumDecimalsTextBox);
        this.m_SerialNumberGroupBox.Controls.Add(this.m_NumDecimalsNameLabel);
        this.m_SerialNumberGroupBox.Enabled = false;
        this.m_SerialNumberGroupBox.Location = new System.Drawing.Point(3, 34);
        this.m_SerialNumberGroupBox.Name = "m_SerialNumberGroupBox";
        this.m_SerialNumberGroupBox.Size = new System.Drawing.Size(307, 209);
        this.m_SerialNumberGroupBox.TabIndex = 5;
        this.m_SerialNumberGroupBox.TabStop = false;
        // 
        // m_AmendTelegramsCheckBox
        // 
        this.m_AmendTelegramsCheckBox.AutoSize = true;
        this.m_AmendTelegramsCheckBox.Location = new System.Drawing.Point(15, 51);
        this.m_AmendTelegramsCheckBox.Name = "m_AmendTelegramsCheckBox";
        this.m_AmendTelegramsCheckBox.Size = new System.Drawing.Size(156, 17);
        this.m_AmendTelegramsCheckBox.TabIndex = 15;
        this.m_AmendTelegramsCheckBox.Text = "Восстановление УТ";
        this.m_AmendTelegramsCheckBox.UseVisualStyleBackColor = true;
        this.m_AmendTelegramsCheckBox.CheckedChanged += new System.EventHandler(this.OnAmendTelegramsCheckBoxChanged);
        // 
        // m_GroupPasswordGroupBox
        // 
        this.m_GroupPasswordGroupBox.Controls.Add(this.m_TelegramGroupingCheckBox);
        this.m_GroupPasswordGroupBox.Controls.Add(this.m_RangeAlarmButton);
        this.m_GroupPasswordGroupBox.Controls.Add(this.m_RangeAlarmCheckBox);
        this.m_GroupPasswordGroupBox.Controls.Add(this.m_TelegramGroupingButton);
        this.m_GroupPasswordGroupBox.Location = new System.Drawing.Point(6, 114);
        this.m_GroupPasswordGroupBox.Name = "m_GroupPasswordGroupBox";
        this.m_GroupPasswordGroupBox.Size = new System.Drawing.Size(295, 88);
        this.m_GroupPasswordGroupBox.TabIndex = 27;
        this.m_GroupPasswordGroupBox.TabStop = false;
        this.m_GroupPasswordGroupBox.Text = "Доп.функции";
        // 
        // m_TelegramGroupingCheckBox
        // 
        this.m_TelegramGroupingCheckBox.AutoSize = true;
        this.m_TelegramGroupingCheckBox.Location = new System.Drawing.Point(8, 23);
        this.m_TelegramGroupingCheckBox.Name = "m_TelegramGroupingCheckBox";
        this.m_TelegramGroupingCheckBox.Size = new System.Drawing.Size(140, 17);
        this.m_TelegramGroupingCheckBox.TabIndex = 22;
        this.m_TelegramGroupingCheckBox.Text = "Контроль повторений";
        this.m_TelegramGroupingCheckBox.UseVisualStyleBackColor = true;
        this.m_TelegramGroupingCheckBox.CheckedChanged += new System.EventHandler(this.OnTelegramGroupingCheckBoxChanged);
        // 
        // m_RangeAlarmButton
        // 
        this.m_RangeAlarmButton.Enabled = false;
        this.m_RangeAlarmButton.Location = new System.Drawing.Point(188, 48);
        this.m_RangeAlarmButton.Name = "m_RangeAlarmButton";
        this.m_RangeAlarmButton.Size = new System.Drawing.Size(78, 23);
        this.m_RangeAlarmButton.TabIndex = 25;
        this.m_RangeAlarmButton.Text = TelegramNet.Resources.S_CONFIGURE_BUTTON_CAPTION;
        this.m_RangeAlarmButton.UseVisualStyleBackColor = true;
        this.m_RangeAlarmButton.Click += new System.EventHandler(this.OnRangeAlarmButtonClick);
        // 
        // m_RangeAlarmCheckBox
        // 
        this.m_RangeAlarmCheckBox.AutoSize = true;
        this.m_RangeAlarmCheckBox.Location = new System.Drawing.Point(8, 52);
        this.m_RangeAlarmCheckBox.Name = "m_RangeAlarmCheckBox";
        this.m_RangeAlarmCheckBox.Size = new System.Drawing.Size(149, 17);
        this.m_RangeAlarmCheckBox.TabIndex = 23;
        this.m_RangeAlarmCheckBox.Text = "Контроль интервалов";
        this.m_RangeAlarmCheckBox.UseVisualStyleBackColor = true;
        this.m_RangeAlarmCheckBox.CheckedChanged += new System.EventHandler(this.OnRangeAlarmCheckBoxChanged);
        // 
        // m_TelegramGroupingButton
        // 
        this.m_TelegramGroupingButton.Enabled = false;
        this.m_TelegramGroupingButton.Location = new System.Drawing.Point(188, 19);
        this.m_TelegramGroupingButton.Name = "m_TelegramGroupingButton";
        this.m_TelegramGroupingButton.Size = new System.Drawing.Size(78, 23);
        this.m_TelegramGroupingButton.TabIndex = 24;
        this.m_TelegramGroupingButton.Text = TelegramNet.Resources.S_CONFIGURE_BUTTON_CAPTION;
        this.m_TelegramGroupingButton.UseVisualStyleBackColor = true;
        this.m_TelegramGroupingButton.Click += new System.EventHandler(this.OnTelegramGroupingButtonButtonClick);
        // 
        // m_DamageSignalsGroupBox
        // 
        this.m_DamageSignalsGroupBox.Controls.Add(this.m_PasswordTextBox);
        this.m_DamageSignalsGroupBox.Controls.Add(this.m_PasswordNameLabel);
        this.m_DamageSignalsGroupBox.Enabled = false;
        this.m_DamageSignalsGroupBox.Location = new System.Drawing.Point(6, 53);
        this.m_DamageSignalsGroupBox.Name = "m_DamageSignalsGroupBox";
        this.m_DamageSignalsGroupBox.Size = new System.Drawing.Size(295, 55);
        this.m_DamageSignalsGroupBox.TabIndex = 16;
        this.m_DamageSignalsGroupBox.TabStop = false;
        // 
        // m_PasswordTextBox
        // 
        this.m_PasswordTextBox.Location = new System.Drawing.Point(89, 19);
        this.m_PasswordTextBox.Name = "m_PasswordTextBox";
        this.m_PasswordTextBox.Size = new System.Drawing.Size(100, 20);
        this.m_PasswordTextBox.TabIndex = 18;
        this.m_PasswordTextBox.UseSystemPasswordChar = true;
        this.m_PasswordTextBox.TextChanged += new System.EventHandler(this.OnPasswordTextBoxChanged);
        // 
        // m_PasswordNameLabel
        // 
        this.m_PasswordNameLabel.AutoSize = true;
        this.m_PasswordNameLabel.Location = new System.Drawing.Point(30, 22);
        this.m_PasswordNameLabel.Name = "m_PasswordNameLabel";
        this.m_PasswordNameLabel.Size = new System.Drawing.Size(53, 13);
        this.m_PasswordNameLabel.TabIndex = 17;
        this.m_PasswordNameLabel.Text = "Пароль";
        // 
        // m_RepeatTextBox
        // 
        this.m_RepeatTextBox.Location = new System.Drawing.Point(213, 23);
        this.m_RepeatTextBox.Name = "m_RepeatTextBox";
        this.m_RepeatTextBox.Size = new System.Drawing.Size(50, 20);
        this.m_RepeatTextBox.TabIndex = 13;
        this.m_RepeatTextBox.TextChanged += new System.EventHandler(this.OnRepeatTextBoxChanged);
        // 
        // m_RepeatNameLabel
        // 
        this.m_RepeatNameLabel.AutoSize = true;
        this.m_RepeatNameLabel.Location = new System.Drawing.Point(6, 26);
        this.m_RepeatNameLabel.Name = "m_RepeatNameLabel";
        this.m_RepeatNameLabel.Size = new System.Drawing.Size(41, 13);
        this.m_RepeatNameLabel.TabIndex = 10;
        this.m_RepeatNameLabel.Text = "Повтор";
        // 
        // m_NumDecimalsTextBox
        // 
        this.m_NumDecimalsTextBox.Location = new System.Drawing.Point(51, 23);
        this.m_NumDecimalsTextBox.Name = "m_NumDecimalsTextBox";
        this.m_NumDecimalsTextBox.Size = new System.Drawing.Size(126, 20);
        this.m_NumDecimalsTextBox.TabIndex = 11;
        this.m_NumDecimalsTextBox.TextChanged += new System.EventHandler(this.OnNumDecimalsTextBoxChanged);
        // 
        // m_NumDecimalsNameLabel
        // 
        this.m_NumDecimalsNameLabel.AutoSize = true;
        this.m_NumDecimalsNameLabel.Location = new System.Drawing.Point(183, 26);
        this.m_NumDecimalsNameLabel.Name = "m_NumDecimalsNameLabel";
        this.m_NumDecimalsNameLabel.Size = new System.Drawing.Size(29, 13);
        this.m_NumDecimalsNameLabel.TabIndex = 12;
        this.m_NumDecimalsNameLabel.Text = "Цифр";
        // 
        // m_CancelChangesButton
        // 
        this.m_CancelChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.m_CancelChangesButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.m_CancelChangesButton.Location = new System.Drawing.Point(235, 249);
        this.m_CancelChangesButton.Name = "m_CancelChangesButton";
        this.m_CancelChangesButton.Size = new System.Drawing.Size(75, 23);
        this.m_CancelChangesButton.TabIndex = 23;
        this.m_CancelChangesButton.Text = "Отмена";
        this.m_CancelChangesButton.UseVisualStyleBackColor = true;
        this.m_CancelChangesButton.Click += new System.EventHandler(this.OnCancelChanges);
        // 
        // m_ApplyChangesButton
        // 
        this.m_ApplyChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.m_ApplyChangesButton.Location = new System.Drawing.Point(154, 249);
        this.m_ApplyChangesButton.Name = "m_ApplyChangesButton";
        this.m_ApplyChangesButton.Size = new System.Drawing.Size(75, 23);
        this.m_ApplyChangesButton.TabIndex = 22;
        this.m_ApplyChangesButton.Text = "ОК";
        this.m_ApplyChangesButton.UseVisualStyleBackColor = true;
        this.m_ApplyChangesButton.Click += new System.EventHandler(this.OnApplyChanges);
        // 
        // DemodConfigDialog
        // 
        this.AcceptButton = this.m_ApplyChangesButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.m_CancelChangesButton;
        this.ClientSize = new System.Drawing.Size(312, 274);
        this.Controls.Add(this.m_CancelChangesButton);
        this.Controls.Add(this.m_ApplyChangesButton);
        this.Controls.Add(this.m_CheckBox);
        this.Controls.Add(this.m_SerialNumberGroupBox);
        this.Controls.Add(this.m_SerialNumberTextBox);
        this.Controls.Add(this.m_SerialNumberNameLabel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "TelegramFilter";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Настройка";
        this.Load += new System.EventHandler(this.TelegramFilterDlg_Load);
        this.m_SerialNumberGroupBox.ResumeLayout(false);
        this.m_SerialNumberGroupBox.PerformLayout();
        this.m_GroupPasswordGroupBox.ResumeLayout(false);
        this.m_GroupPasswordGroupBox.PerformLayout();
        this.m_DamageSignalsGroupBox.ResumeLayout(false);
        this.m_DamageSignalsGroupBox.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
