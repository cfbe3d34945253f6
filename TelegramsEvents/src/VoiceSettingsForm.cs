/*
 * Dialog that edits an AlarmConfigurationTemplate for a speech action. OnLoad fills the controls
 * from the template, and the OK button writes them back through SetSettings before closing with
 * DialogResult.OK. The voice list comes from the System.Speech installed voices, and the chosen
 * voice is stored by its VoiceInfo.Name through SetNotes. The delay is shown divided by 1000 and
 * stored multiplied by 1000. The Speak button passes the selected voice name and a fixed test
 * sentence to the owning provider's Speak method.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Speech.Synthesis;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;

internal sealed class VoiceSettingsForm : Form
{
    readonly AlarmConfigurationTemplate eventProvider;
    readonly SpeechActionProvider plugin;

    IContainer components;
    Button okButton;
    Button cancelButton;
    TextBox delayTextBox;
    Label delayLabel;
    Label delayUnitLabel;
    TextBox messageTextBox;
    Label messageLabel;
    CheckBox enableDelayCheckBox;
    Button speakButton;
    Label voiceLabel;
    ComboBox voicesComboBox;
    BosMonSectionCheckBox actionEnabledCheckBox;

    
    public VoiceSettingsForm(SpeechActionProvider owner, AlarmConfigurationTemplate source)
    {
        if (owner == null)
            throw new BosMonArgumentNullException("owner");

        if (source == null)
            throw new BosMonArgumentNullException("source");

        // prepare
        plugin = owner;
        eventProvider = source;

        // init
        InitializeComponent();
    }

    /// <summary>
    /// Creates a fresh SpeechSynthesizer on each call and returns the voices installed on the
    /// machine.
    /// </summary>
    ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
    {
        var synth = new SpeechSynthesizer();

        return synth.GetInstalledVoices();
    }

    void UpdateForm()
    {
        actionEnabledCheckBox.Checked = eventProvider.Enabled;
        enableDelayCheckBox.Checked = eventProvider.GetSilentMode();
        // Integer division truncates, so a stored value of 2500 shows as 2.
        delayTextBox.Text = ((eventProvider.GetRetryCount() / 1000).ToString());
        messageTextBox.Text = eventProvider.GetTitle();

        using (var helper = new ComboBoxBeginEndUpdateHelper(voicesComboBox))
        {
            // Stays -1 when no installed voice matches the stored name, leaving the combo box
            // without a selection, which SetSettings then rejects.
            int idx = -1;

            foreach (var voice in GetInstalledVoices())
            {
                // Every voice is added, but only the index of the one whose name equals the stored
                // notes is kept for selection.
                if (voice.VoiceInfo.Name == eventProvider.GetNotes())
                    idx = voicesComboBox.Items.Add(new VoiceItem(voice));
                else
                    voicesComboBox.Items.Add(new VoiceItem(voice));
            }

            if (idx >= 0)
                voicesComboBox.SelectedIndex = idx;
        }
    }

    void SetSettings()
    {
        // int.Parse throws on non-numeric text; an entry of 3 becomes 3000.
        var delay = int.Parse(delayTextBox.Text) * 1000;
        if (delay < 0)
            throw new BosMonArgumentException("Ungültige Verzögerungszeit");

        // Both checks run before any setter, so a rejected input leaves the template unchanged.
        if (voicesComboBox.SelectedIndex < 0)
            throw new BosMonArgumentException("Keine Stimme für die Sprachausgabe ausgewählt");

        eventProvider.SetRetryCount(delay);
        eventProvider.Enabled = actionEnabledCheckBox.Checked;
        eventProvider.SetSilentMode(enableDelayCheckBox.Checked);
        eventProvider.SetNotes(((VoiceItem)voicesComboBox.SelectedItem).Voice.VoiceInfo.Name);

        delayTextBox.Text = (eventProvider.GetRetryCount().ToString());
        eventProvider.SetTitle(messageTextBox.Text);
    }

    void OnCancelButton(object sender, EventArgs e)
    {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close();
    }

    void OnOkButton(object sender, EventArgs e)
    {
        SetSettings();

        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
    }

    void OnLoad(object sender, EventArgs e)
    {
        UpdateForm();
    }

    void OnSpeakButton(object sender, EventArgs e)
    {
        if (voicesComboBox.SelectedIndex < 0)
            throw new BosMonArgumentException("Keine Stimme für die Sprachausgabe ausgewählt");

        // Throws the same exception as SetSettings when no voice is selected.
        plugin.Speak(((VoiceItem)voicesComboBox.SelectedItem).Voice.VoiceInfo.Name, "Dies ist ein Test");

    }

    /// <summary>
    /// Only warns and selects the text when it is not an integer; focus still leaves and the value
    /// is left as typed.
    /// </summary>
    void OnDelayTextBoxLeave(object sender, EventArgs e)
    {
        int value;
        if (!int.TryParse(delayTextBox.Text, out value))
        {
            BosMonMessageBox.Show(StringResolver.GetString(-1844672638), StringResolver.GetString(-1844658524));
            delayTextBox.SelectAll();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.delayTextBox = new TextBox();
        this.delayLabel = new Label();
        this.delayUnitLabel = new Label();
        this.messageTextBox = new TextBox();
        this.messageLabel = new Label();
        this.enableDelayCheckBox = new CheckBox();
        this.speakButton = new Button();
        this.voiceLabel = new Label();
        this.voicesComboBox = new ComboBox();
        this.actionEnabledCheckBox = new BosMonSectionCheckBox();
        this.actionEnabledCheckBox.ContentsPanel.SuspendLayout();
        this.actionEnabledCheckBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Location = new Point(180, 181);
        this.okButton.Name = StringResolver.GetString(-1844666268);
        this.okButton.Size = new Size(75, 23);
        this.okButton.TabIndex = 0;
        this.okButton.Text = StringResolver.GetString(-1844666344);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OnOkButton);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new Point(261, 181);
        this.cancelButton.Name = StringResolver.GetString(-1844666353);
        this.cancelButton.Size = new Size(75, 23);
        this.cancelButton.TabIndex = 1;
        this.cancelButton.Text = StringResolver.GetString(-1844666305);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.OnCancelButton);
        // 
        // delayTextBox
        // 
        this.delayTextBox.Location = new Point(104, 37);
        this.delayTextBox.Name = StringResolver.GetString(-1844668253);
        this.delayTextBox.Size = new Size(38, 20);
        this.delayTextBox.TabIndex = 44;
        this.delayTextBox.Leave += new EventHandler(this.OnDelayTextBoxLeave);
        // 
        // delayLabel
        // 
        this.delayLabel.AutoSize = true;
        this.delayLabel.Location = new Point(3, 40);
        this.delayLabel.Name = StringResolver.GetString(-1844660052);
        this.delayLabel.Size = new Size(95, 15);
        this.delayLabel.TabIndex = 43;
        this.delayLabel.Text = StringResolver.GetString(-1844672848);
        // 
        // delayUnitLabel
        // 
        this.delayUnitLabel.AutoSize = true;
        this.delayUnitLabel.Location = new Point(155, 40);
        this.delayUnitLabel.Name = StringResolver.GetString(-1844660304);
        this.delayUnitLabel.Size = new Size(63, 15);
        this.delayUnitLabel.TabIndex = 45;
        this.delayUnitLabel.Text = StringResolver.GetString(-1844671609);
        // 
        // messageTextBox
        // 
        this.messageTextBox.Location = new Point(103, 63);
        this.messageTextBox.Name = StringResolver.GetString(-1844668589);
        this.messageTextBox.Size = new Size(219, 20);
        this.messageTextBox.TabIndex = 40;
        // 
        // messageLabel
        // 
        this.messageLabel.AutoSize = true;
        this.messageLabel.Location = new Point(3, 66);
        this.messageLabel.Name = StringResolver.GetString(-1844658977);
        this.messageLabel.Size = new Size(97, 15);
        this.messageLabel.TabIndex = 39;
        this.messageLabel.Text = StringResolver.GetString(-1844668604);
        // 
        // enableDelayCheckBox
        // 
        this.enableDelayCheckBox.AutoSize = true;
        this.enableDelayCheckBox.Location = new Point(3, 12);
        this.enableDelayCheckBox.Name = StringResolver.GetString(-1844668561);
        this.enableDelayCheckBox.Size = new Size(170, 19);
        this.enableDelayCheckBox.TabIndex = 42;
        this.enableDelayCheckBox.Text = StringResolver.GetString(-1844673280);
        this.enableDelayCheckBox.UseVisualStyleBackColor = true;
        this.enableDelayCheckBox.Visible = false;
        // 
        // speakButton
        // 
        this.speakButton.Location = new Point(248, 116);
        this.speakButton.Name = StringResolver.GetString(-1844668646);
        this.speakButton.Size = new Size(75, 23);
        this.speakButton.TabIndex = 49;
        this.speakButton.Text = StringResolver.GetString(-1844668665);
        this.speakButton.UseVisualStyleBackColor = true;
        this.speakButton.Click += new EventHandler(this.OnSpeakButton);
        // 
        // voiceLabel
        // 
        this.voiceLabel.AutoSize = true;
        this.voiceLabel.Location = new Point(44, 92);
        this.voiceLabel.Name = StringResolver.GetString(-1844658402);
        this.voiceLabel.Size = new Size(53, 15);
        this.voiceLabel.TabIndex = 48;
        this.voiceLabel.Text = StringResolver.GetString(-1844668614);
        // 
        // voicesComboBox
        // 
        this.voicesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.voicesComboBox.FormattingEnabled = true;
        this.voicesComboBox.Location = new Point(104, 89);
        this.voicesComboBox.Name = StringResolver.GetString(-1844668628);
        this.voicesComboBox.Size = new Size(219, 21);
        this.voicesComboBox.TabIndex = 47;
        // 
        // actionEnabledCheckBox
        // 
        this.actionEnabledCheckBox.BackColor = SystemColors.Window;
        this.actionEnabledCheckBox.BorderStyle = BorderStyle.FixedSingle;
        this.actionEnabledCheckBox.Checked = false;
        // 
        // actionEnabledCheckBox.ContentsPanel
        // 
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.speakButton);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.enableDelayCheckBox);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.voiceLabel);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.messageTextBox);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.voicesComboBox);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.delayUnitLabel);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.messageLabel);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.delayTextBox);
        this.actionEnabledCheckBox.ContentsPanel.Controls.Add(this.delayLabel);
        this.actionEnabledCheckBox.ContentsPanel.Dock = DockStyle.Fill;
        this.actionEnabledCheckBox.ContentsPanel.Enabled = true;
        this.actionEnabledCheckBox.ContentsPanel.Location = new Point(0, 28);
        this.actionEnabledCheckBox.ContentsPanel.Name = StringResolver.GetString(-1844658233);
        this.actionEnabledCheckBox.ContentsPanel.Size = new Size(331, 142);
        this.actionEnabledCheckBox.ContentsPanel.TabIndex = 3;
        this.actionEnabledCheckBox.ContentsPanel.Visible = true;
        this.actionEnabledCheckBox.Location = new Point(3, 3);
        this.actionEnabledCheckBox.Name = StringResolver.GetString(-1844661638);
        this.actionEnabledCheckBox.Size = new Size(333, 172);
        this.actionEnabledCheckBox.TabIndex = 48;
        this.actionEnabledCheckBox.Title = StringResolver.GetString(-1844659934);
        // 
        // VoiceSettingsForm
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new Size(340, 208);
        this.Controls.Add(this.actionEnabledCheckBox);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.GetString(-1844668454);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = StringResolver.GetString(-1844660827);
        this.Load += new EventHandler(this.OnLoad);
        this.actionEnabledCheckBox.ContentsPanel.ResumeLayout(false);
        this.actionEnabledCheckBox.ContentsPanel.PerformLayout();
        this.actionEnabledCheckBox.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Wraps an InstalledVoice so the combo box shows its description while the form reads
    /// VoiceInfo.Name for storage and playback.
    /// </summary>
    sealed class VoiceItem
    {
        public readonly InstalledVoice Voice;

        public VoiceItem(InstalledVoice voice)
        {
            Voice = voice;
        }

        public override string ToString()
        {
            return Voice.VoiceInfo.Description;
        }
    }
}
