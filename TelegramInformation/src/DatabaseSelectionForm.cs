/*
 * Edits an AddressSearchProvider in a modal dialog. SetConfiguration must supply the object before
 * the form is shown, because OnLoad reads it to fill the radio buttons, the database list and the
 * count labels. The user's choices stay in the controls until OnOk, which writes them back to the
 * same object only when the edit flag is set and then resets its provider. While the dialog is
 * open, a timer refreshes the two count labels. The clear button writes a zero failure count
 * straight to the configuration, so that change stays even if the dialog is cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.DBManagement;
using BosMon.Gui;

internal sealed class DatabaseSelectionForm : Form
{
    public DatabaseSelectionForm()
    {
        InitializeComponent();
    }

    public AddressSearchProvider GetConfiguration()
    {
        return _config;
    }

    public void SetConfiguration(AddressSearchProvider info)
    {
        _config = info;
    }

    /// <summary>
    /// Allow checks the yes button and Deny checks the no button; any other kind leaves both
    /// unchanged. Checking a button raises CheckedChanged, so the matching frame is enabled through
    /// OnChangeSend or OnChangeAllow.
    /// </summary>
    private void Updater(AddressSearchProvider.SourceKind receiverType)
    {
        switch (receiverType)
        {
            case AddressSearchProvider.SourceKind.Allow:
                _sendYes.Checked = true;
                return;

            default:
                if (receiverType == AddressSearchProvider.SourceKind.Deny)
                {
                    _sendNo.Checked = true;
                }
                return;
        }
    }

    /// <summary>
    /// Only the no button is read: if neither button is checked, or a kind other than Allow and
    /// Deny was loaded, Allow is returned and saved.
    /// </summary>
    private AddressSearchProvider.SourceKind InverseUpdater()
    {
        return _sendNo.Checked ? AddressSearchProvider.SourceKind.Deny : AddressSearchProvider.SourceKind.Allow;
    }

    /// <summary>
    /// Fills the combo with every database from the host and selects the one whose Id matches. For
    /// Ids 3, 7 and 9 with databaseId 7, the index is 1. A negative or unmatched Id falls back to
    /// index 0, and an empty list leaves no selection.
    /// </summary>
    private void UpdateDatabases(int databaseId, ComboBox comboBox)
    {
        int num = 0;
        IBosMonDBConfiguration[] databases = BosMon.Instance.Host.GetDatabases();
        // The try/finally makes EndUpdate run even if Add throws, so painting is always restored.
        comboBox.BeginUpdate();
        try
        {
            comboBox.Items.Clear();
            for (int i = 0; i < databases.Length; i++)
            {
                if (databaseId >= 0 && databases[i].Id == databaseId)
                {
                    num = i;
                }
                comboBox.Items.Add(databases[i]);
            }
        }
        finally
        {
            comboBox.EndUpdate();
        }
        comboBox.SelectedIndex = databases.Length > 0 ? num : -1;
    }

    /// <summary>
    /// Returns -1 when nothing is selected or when the item is not a database configuration.
    /// </summary>
    private int GetSelectedDatabaseId(ComboBox db)
    {
        if (db.SelectedIndex >= 0)
        {
            IBosMonDBConfiguration bosMonDBConfiguration = db.SelectedItem as IBosMonDBConfiguration;
            if (bosMonDBConfiguration != null)
            {
                return bosMonDBConfiguration.Id;
            }
        }
        return -1;
    }

    /// <summary>
    /// Setting the text box here raises TextChanged, so the edit flag is normally already true once
    /// loading ends.
    /// </summary>
    private void OnLoad(object sender, EventArgs e)
    {
        this.Updater(_config.GetSourceKind());
        UpdateDatabases(_config.GetDatabaseId(), _ignoreDatabases);
        _scriptsTimeouts.Text = _config.GetCacheSize().ToString();
        _databaseId.Text = _config.GetFailureCount().ToString();
        _alarmTemplateId.Text = ((_config.GetProvider() == null) ? string.Empty : _config.GetProvider().Count().ToString());
    }

    /// <summary>
    /// Without the flag, the dialog closes with Cancel and the configuration is not touched.
    /// </summary>
    private void OnOk(object sender, EventArgs e)
    {
        if (_somethingChanged)
        {
            // Empty or non-numeric text is rejected before any setting is written, so the
            // configuration is left unchanged and the dialog stays open.
            int cacheSize;
            if (!int.TryParse(_scriptsTimeouts.Text, out cacheSize))
            {
                BosMonMessageBox.Show("Bitte eine ganze Zahl eingeben!");
                _scriptsTimeouts.Focus();
                return;
            }
            _config.SetCacheSize(cacheSize);
            _config.SetSourceKind(InverseUpdater());
            _config.SetDatabaseId(GetSelectedDatabaseId(_ignoreDatabases));
            _config.ResetProvider();
            _somethingChanged = false;
            base.DialogResult = DialogResult.OK;
        }
        else
        {
            base.DialogResult = DialogResult.Cancel;
        }
        Close();
    }

    private void OnCancel(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.Cancel;
        Close();
    }

    private void SomethingChanged(object sender, EventArgs e)
    {
        _somethingChanged = true;
    }

    /// <summary>
    /// Runs on each timer tick. The template label is refreshed only when the provider is a
    /// LocationCache, while the failure count is always read again.
    /// </summary>
    private void CommandUpdate(object sender, EventArgs e)
    {
        LocationCache cache = _config.GetProvider() as LocationCache;
        if (cache != null)
        {
            _alarmTemplateId.Text = cache.Count().ToString();
        }
        _databaseId.Text = _config.GetFailureCount().ToString();
    }

    /// <summary>
    /// The enabled frame follows the checked radio button. Both radio handlers share this logic and
    /// also mark the dialog as changed.
    /// </summary>
    private void OnChangeSend(object sender, EventArgs e)
    {
        _commandFrame.Enabled = _sendNo.Checked;
        _sendAlarmFrame.Enabled = _sendYes.Checked;
        _somethingChanged = true;
    }

    private void OnChangeAllow(object sender, EventArgs e)
    {
        _commandFrame.Enabled = _sendNo.Checked;
        _sendAlarmFrame.Enabled = _sendYes.Checked;
        _somethingChanged = true;
    }

    /// <summary>
    /// Disposing components also disposes the timer, which ends further ticks.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The timer is created enabled here, and both frames start disabled until a radio button
    /// becomes checked.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        _ok = new Button();
        _cancel = new Button();
        _sendAlarmFrame = new Panel();
        _checkScriptLabel = new Label();
        _ignoreDatabases = new ComboBox();
        _commandFrame = new Panel();
        _alarmTemplateId = new Label();
        _alarmTemplateIdText = new Label();
        _commandIdText = new Label();
        _commandIdLabel = new Label();
        _scriptsTimeouts = new TextBox();
        _changeActionUpdater = new Timer(components);
        _clearCommand = new Button();
        _databaseId = new Label();
        _alarmDataFrame = new Panel();
        _analysisFrame = new BosMonSectionBox();
        _sendNo = new RadioButton();
        _sendYes = new RadioButton();
        _sendViaScript = new Label();
        _actionBox = new BosMonSectionBox();
        _clearActions = new Label();
        _sendAlarmFrame.SuspendLayout();
        _commandFrame.SuspendLayout();
        _alarmDataFrame.SuspendLayout();
        _analysisFrame.ContentsPanel.SuspendLayout();
        ((Control)_analysisFrame).SuspendLayout();
        _actionBox.ContentsPanel.SuspendLayout();
        ((Control)_actionBox).SuspendLayout();
        SuspendLayout();
        _ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _ok.Location = new Point(176, 319);
        _ok.Name = "_ok";
        _ok.Size = new Size(75, 23);
        _ok.TabIndex = 1;
        _ok.Text = "Ok";
        _ok.UseVisualStyleBackColor = true;
        _ok.Click += new EventHandler(OnOk);
        _cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _cancel.DialogResult = DialogResult.Cancel;
        _cancel.Location = new Point(257, 319);
        _cancel.Name = "_cancel";
        _cancel.Size = new Size(75, 23);
        _cancel.TabIndex = 2;
        _cancel.Text = "Cancel";
        _cancel.UseVisualStyleBackColor = true;
        _cancel.Click += new EventHandler(OnCancel);
        _sendAlarmFrame.BorderStyle = BorderStyle.FixedSingle;
        _sendAlarmFrame.Controls.Add(_checkScriptLabel);
        _sendAlarmFrame.Controls.Add(_ignoreDatabases);
        _sendAlarmFrame.Enabled = false;
        _sendAlarmFrame.Location = new Point(3, 153);
        _sendAlarmFrame.Name = "_analysisFrame";
        _sendAlarmFrame.Size = new Size(319, 48);
        _sendAlarmFrame.TabIndex = 8;
        _checkScriptLabel.AutoSize = true;
        _checkScriptLabel.Location = new Point(12, 11);
        _checkScriptLabel.Name = "_checkScriptLabel";
        _checkScriptLabel.Size = new Size(70, 15);
        _checkScriptLabel.TabIndex = 17;
        _checkScriptLabel.Text = "Beim Senden:";
        _ignoreDatabases.DropDownStyle = ComboBoxStyle.DropDownList;
        _ignoreDatabases.FormattingEnabled = true;
        _ignoreDatabases.Location = new Point(99, 11);
        _ignoreDatabases.Name = "_ignoreDatabases";
        _ignoreDatabases.Size = new Size(142, 21);
        _ignoreDatabases.TabIndex = 15;
        _commandFrame.BorderStyle = BorderStyle.FixedSingle;
        _commandFrame.Controls.Add(_alarmTemplateId);
        _commandFrame.Controls.Add(_alarmTemplateIdText);
        _commandFrame.Controls.Add(_commandIdText);
        _commandFrame.Controls.Add(_commandIdLabel);
        _commandFrame.Controls.Add(_scriptsTimeouts);
        _commandFrame.Enabled = false;
        _commandFrame.Location = new Point(3, 61);
        _commandFrame.Name = "_commandFrame";
        _commandFrame.Size = new Size(319, 60);
        _commandFrame.TabIndex = 7;
        _alarmTemplateId.Location = new Point(173, 29);
        _alarmTemplateId.Name = "_alarmTemplateId";
        _alarmTemplateId.Size = new Size(51, 13);
        _alarmTemplateId.TabIndex = 6;
        _alarmTemplateId.Text = "-1";
        _alarmTemplateIdText.AutoSize = true;
        _alarmTemplateIdText.Location = new Point(12, 29);
        _alarmTemplateIdText.Name = "_alarmTemplateIdText";
        _alarmTemplateIdText.Size = new Size(151, 15);
        _alarmTemplateIdText.TabIndex = 5;
        _alarmTemplateIdText.Text = "Telegramm Vorlagen Ider:";
        _commandIdText.AutoSize = true;
        _commandIdText.Location = new Point(188, 6);
        _commandIdText.Name = "_commandIdText";
        _commandIdText.Size = new Size(53, 15);
        _commandIdText.TabIndex = 3;
        _commandIdText.Text = "Datenbank:";
        _commandIdLabel.AutoSize = true;
        _commandIdLabel.Location = new Point(12, 6);
        _commandIdLabel.Name = "_commandIdLabel";
        _commandIdLabel.Size = new Size(83, 15);
        _commandIdLabel.TabIndex = 1;
        _commandIdLabel.Text = "Timeout in ms:";
        _scriptsTimeouts.Location = new Point(100, 3);
        _scriptsTimeouts.Name = "FMaxSendTime";
        _scriptsTimeouts.Size = new Size(81, 20);
        _scriptsTimeouts.TabIndex = 2;
        _scriptsTimeouts.TextChanged += new EventHandler(SomethingChanged);
        _changeActionUpdater.Enabled = true;
        _changeActionUpdater.Tick += new EventHandler(CommandUpdate);
        _clearCommand.Location = new Point(324, 3);
        _clearCommand.Name = "_clearCommand";
        _clearCommand.Size = new Size(100, 23);
        _clearCommand.TabIndex = 2;
        _clearCommand.Text = "Aktion löschen";
        _clearCommand.UseVisualStyleBackColor = true;
        _clearCommand.Click += new EventHandler(delegate(object sender, EventArgs e)
        {
            _config.SetFailureCount(0);
            _databaseId.Text = _config.GetFailureCount().ToString();
        });
        _databaseId.AutoSize = true;
        _databaseId.Location = new Point(94, 6);
        _databaseId.Name = "_databaseId";
        _databaseId.Size = new Size(14, 15);
        _databaseId.TabIndex = 1;
        _databaseId.Text = "-1";
        _alarmDataFrame.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        _alarmDataFrame.BackColor = SystemColors.Window;
        _alarmDataFrame.BorderStyle = BorderStyle.FixedSingle;
        _alarmDataFrame.Controls.Add(_analysisFrame);
        _alarmDataFrame.Controls.Add(_actionBox);
        _alarmDataFrame.Location = new Point(3, 3);
        _alarmDataFrame.Name = "_alarmDataFrame";
        _alarmDataFrame.Size = new Size(329, 310);
        _alarmDataFrame.TabIndex = 20;
        ((Control)_analysisFrame).BackColor = SystemColors.Window;
        _analysisFrame.ContentsPanel.Controls.Add(_commandFrame);
        _analysisFrame.ContentsPanel.Controls.Add(_sendAlarmFrame);
        _analysisFrame.ContentsPanel.Controls.Add(_sendNo);
        _analysisFrame.ContentsPanel.Controls.Add(_sendYes);
        _analysisFrame.ContentsPanel.Controls.Add(_sendViaScript);
        _analysisFrame.ContentsPanel.Dock = DockStyle.Fill;
        _analysisFrame.ContentsPanel.Enabled = true;
        _analysisFrame.ContentsPanel.Location = new Point(0, 28);
        _analysisFrame.ContentsPanel.Name = "BosMonSectionBoxContentsPanel";
        _analysisFrame.ContentsPanel.Size = new Size(325, 203);
        _analysisFrame.ContentsPanel.TabIndex = 3;
        _analysisFrame.ContentsPanel.Visible = true;
        ((Control)_analysisFrame).Location = new Point(2, 2);
        ((Control)_analysisFrame).Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
        ((Control)_analysisFrame).Name = "_analysisFrame";
        ((Control)_analysisFrame).Size = new Size(325, 231);
        ((Control)_analysisFrame).TabIndex = 17;
        _analysisFrame.Title = "Analyse";
        _sendNo.AutoSize = true;
        _sendNo.Location = new Point(6, 35);
        _sendNo.Name = "_sendNo";
        _sendNo.Size = new Size(94, 19);
        _sendNo.TabIndex = 9;
        _sendNo.TabStop = true;
        _sendNo.Text = "darf nicht";
        _sendNo.UseVisualStyleBackColor = true;
        _sendNo.CheckedChanged += new EventHandler(OnChangeSend);
        _sendYes.AutoSize = true;
        _sendYes.Location = new Point(6, 127);
        _sendYes.Name = "_sendYes";
        _sendYes.Size = new Size(127, 19);
        _sendYes.TabIndex = 10;
        _sendYes.TabStop = true;
        _sendYes.Text = "darf auf alle Fälle";
        _sendYes.UseVisualStyleBackColor = true;
        _sendYes.CheckedChanged += new EventHandler(OnChangeAllow);
        _sendViaScript.AutoSize = true;
        _sendViaScript.Location = new Point(3, 6);
        _sendViaScript.Name = "_sendViaScript";
        _sendViaScript.Size = new Size(187, 15);
        _sendViaScript.TabIndex = 0;
        _sendViaScript.Text = "Melden über Telegrammanalyse";
        ((Control)_actionBox).BackColor = SystemColors.Window;
        _actionBox.ContentsPanel.Controls.Add(_clearCommand);
        _actionBox.ContentsPanel.Controls.Add(_databaseId);
        _actionBox.ContentsPanel.Controls.Add(_clearActions);
        _actionBox.ContentsPanel.Dock = DockStyle.Fill;
        _actionBox.ContentsPanel.Enabled = true;
        _actionBox.ContentsPanel.Location = new Point(0, 28);
        _actionBox.ContentsPanel.Name = "BosMonSectionBoxContentsPanel";
        _actionBox.ContentsPanel.Size = new Size(325, 35);
        _actionBox.ContentsPanel.TabIndex = 3;
        _actionBox.ContentsPanel.Visible = true;
        ((Control)_actionBox).Location = new Point(2, 241);
        ((Control)_actionBox).Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
        ((Control)_actionBox).Name = "_commandFrame";
        ((Control)_actionBox).Size = new Size(325, 63);
        ((Control)_actionBox).TabIndex = 18;
        _actionBox.Title = "Aktion";
        _clearActions.AutoSize = true;
        _clearActions.Location = new Point(3, 6);
        _clearActions.Name = "_clearActions";
        _clearActions.Size = new Size(59, 15);
        _clearActions.TabIndex = 0;
        _clearActions.Text = "Datenbank:";
        base.AcceptButton = _ok;
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = _cancel;
        base.ClientSize = new Size(336, 349);
        base.Controls.Add(_alarmDataFrame);
        base.Controls.Add(_cancel);
        base.Controls.Add(_ok);
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "AlarmConfigForm";
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        Text = "Telegramm Informationen bestätigen";
        Load += new EventHandler(OnLoad);
        _sendAlarmFrame.ResumeLayout(false);
        _sendAlarmFrame.PerformLayout();
        _commandFrame.ResumeLayout(false);
        _commandFrame.PerformLayout();
        _alarmDataFrame.ResumeLayout(false);
        _analysisFrame.ContentsPanel.ResumeLayout(false);
        _analysisFrame.ContentsPanel.PerformLayout();
        ((Control)_analysisFrame).ResumeLayout(false);
        _actionBox.ContentsPanel.ResumeLayout(false);
        _actionBox.ContentsPanel.PerformLayout();
        ((Control)_actionBox).ResumeLayout(false);
        ResumeLayout(false);
    }

    /// <summary>
    /// Set by SetConfiguration and returned by GetConfiguration; OnOk and the clear button write
    /// into it.
    /// </summary>
    private AddressSearchProvider _config;
    /// <summary>
    /// Set by text and radio edits and cleared after a successful OK.
    /// </summary>
    private bool _somethingChanged;

    private System.ComponentModel.IContainer components;
    private Button _ok;
    private Button _cancel;
    private Panel _sendAlarmFrame;
    private Label _checkScriptLabel;
    private ComboBox _ignoreDatabases;
    private Panel _commandFrame;
    private Label _alarmTemplateId;
    private Label _alarmTemplateIdText;
    private Label _commandIdText;
    private Label _commandIdLabel;
    private TextBox _scriptsTimeouts;
    private Timer _changeActionUpdater;
    private Button _clearCommand;
    private Label _databaseId;
    private Panel _alarmDataFrame;
    private BosMonSectionBox _actionBox;
    private Label _clearActions;
    private BosMonSectionBox _analysisFrame;
    private Label _sendViaScript;
    private RadioButton _sendYes;
    private RadioButton _sendNo;
}
