/*
 * A modal WinForms dialog that edits a caller-supplied RecordSettings object for a recording
 * action: start delay, duration, retrigger, input channel, output file, and optional commands run
 * before and after recording. The Load event calls UpdateGuiFromAction, which fills the controls
 * from the settings and lists the wave sources currently offered by the host's wave event
 * processor. OK calls UpdateActionFromGui, which validates and then writes every field back before
 * the form closes with DialogResult.OK. Leave handlers on the two number boxes reject bad entries
 * early by restoring the stored value, and the trigger check boxes enable or disable their command
 * groups.
 */
#region Using directives
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TelegramsEvents.Actions;
using System.IO;
using TelegramsEvents.Prefs;
using TelegramsEvents.Utils;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;

#endregion

namespace TelegramsEvents.Gui
{
    /// <summary>
    /// Edits the settings of a record action. Changes reach the settings object only when OK passes
    /// validation.
    /// </summary>
    internal class EditRecordActionDlg : System.Windows.Forms.Form
    {
        #region Private variables

        /// <summary>
        /// The caller's object, edited in place, so the caller sees the new values after OK;
        /// readonly fixes only the reference.
        /// </summary>
        readonly RecordSettings m_settings;
        readonly RecordActionProvider m_parent;

        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.CheckBox retriggerCheckBox;
        private System.Windows.Forms.TextBox recordFileTBox;
        private System.Windows.Forms.Button editRecordFileBtn;
        private System.Windows.Forms.ComboBox recordChannelComboBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox recordDelayTBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox recordDurationTBox;
        private System.Windows.Forms.CheckBox preTriggerCheckBox;
        private System.Windows.Forms.GroupBox postTriggerGBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox postTriggerCheckBox;
        private System.Windows.Forms.Button postTriggerCmdBtn;
        private System.Windows.Forms.TextBox postTriggerCmdTextBox;
        private System.Windows.Forms.GroupBox preTriggerGBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button preTriggerCmdBtn;
        private System.Windows.Forms.TextBox preTriggerCmdTextBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox postTriggerInBackgroundCheckBox;
        private System.Windows.Forms.CheckBox preTriggerInBackgroundCheckbox;
        /// <summary>
        /// Its Checked state is the action's Enabled flag, and it also decides whether
        /// UpdateActionFromGui enforces its checks; its ContentsPanel hosts every other input
        /// control.
        /// </summary>
        private BosMon.Gui.BosMonSectionCheckBox settingsGroupBox;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor

        public EditRecordActionDlg(RecordActionProvider helper, RecordSettings settings)
        {
            // Both arguments are checked before the form is built, so the Load handler can rely on
            // m_settings.
            m_settings = settings ?? throw new BosMonArgumentNullException("settings");
            m_parent = helper ?? throw new BosMonArgumentNullException("helper");

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }


        #endregion

        #region Private methods
        /// <summary>
        /// Copies m_settings into the controls and rebuilds the channel list from the live wave
        /// sources, so the offered channels are whatever the host reports at load time, not a
        /// stored list.
        /// </summary>
        void UpdateGuiFromAction()
        {
            settingsGroupBox.Checked = m_settings.Enabled;
            retriggerCheckBox.Checked = m_settings.RecordRetrigger;
            // Settings hold milliseconds but the box shows whole seconds. Integer division drops
            // the rest, so 2500 ms shows as 2 and saving writes back 2000.
            recordDelayTBox.Text = (m_settings.RecordDelay / 1000).ToString();
            recordDurationTBox.Text = (m_settings.RecordDuration / 1000).ToString();
            recordFileTBox.Text = m_settings.RecordFilename;
            // The pre and post groups start disabled. Setting Checked to true here raises
            // CheckedChanged, which enables the matching group.
            preTriggerCheckBox.Checked = m_settings.PreTriggerEnabled;
            preTriggerCmdTextBox.Text = m_settings.PreTriggerCmd;
            preTriggerInBackgroundCheckbox.Checked = m_settings.PreTriggerInBackgound;
            postTriggerCheckBox.Checked = m_settings.PostTriggerEnabled;
            postTriggerCmdTextBox.Text = m_settings.PostTriggerCmd;
            postTriggerInBackgroundCheckBox.Checked = m_settings.PostTriggerInBackgound;
            // -1 means the stored channel id is not among the current sources.
            int channelIndex = -1;
            try
            {
                // EndUpdate sits in finally, so redrawing resumes even if looking up the processor
                // or its sources throws.
                recordChannelComboBox.BeginUpdate();
                recordChannelComboBox.Items.Clear();
                IWaveEventProcessor processor = BosMon.Instance.Host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor");
                IWaveSource[] waveSources = processor.WaveSources;
                if (waveSources != null)
                {
                    foreach (IWaveSource source in waveSources)
                    {
                        ComboBoxItem item = new ComboBoxItem(source.Description);
                        // The cast at the save step expects Tag to hold the source id as an int.
                        item.Tag = source.Id;
                        // Items.Add returns the new item's index, which is kept only for the
                        // matching source; if two sources share the stored id, the later one is
                        // selected.
                        if (source.Id == m_settings.RecordChanId)
                            channelIndex = recordChannelComboBox.Items.Add(item);
                        else
                            recordChannelComboBox.Items.Add(item);
                    }
                }
            }
            finally
            {
                recordChannelComboBox.EndUpdate();
            }

            // Falls back to the first source when the stored id is gone. With no sources nothing
            // is selected, and saving keeps the old RecordChanId.
            if (channelIndex >= 0)
            {
                recordChannelComboBox.SelectedIndex = channelIndex;
            }
            else
            {
                if (recordChannelComboBox.Items.Count > 0)
                {
                    recordChannelComboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Copies the dialog back into the settings. All checks run before the first assignment, so
        /// a rejected entry throws and leaves m_settings unchanged.
        /// </summary>
        void UpdateActionFromGui()
        {
            // Both hold seconds as typed; d is the start delay and t the duration, e.g. "10" in
            // the duration box gives t = 10.
            int d = 0;
            int t = 0;
            // Number checks apply only while the action is enabled. For a disabled action a failed
            // parse leaves the value at 0, and that is stored.
            if (!int.TryParse(recordDurationTBox.Text, out t) || t < 0)
                if (settingsGroupBox.Checked) throw new BosMonArgumentException("Dauer: Keine gültige Zahl");
            // A negative number on a disabled action also gets through, since the sign check
            // shares the enabled gate, and is stored scaled, e.g. -2 becomes -2000.
            if (!int.TryParse(recordDelayTBox.Text, out d) || d < 0)
                if (settingsGroupBox.Checked) throw new BosMonArgumentException("Starten nach: Keine gültige Zahl");
            // A command is required only when both the action and that trigger are on; only empty
            // text is rejected, so text of blanks passes.
            if (settingsGroupBox.Checked && preTriggerCheckBox.Checked && string.IsNullOrEmpty(preTriggerCmdTextBox.Text))
                throw new BosMonArgumentException("Befehl vor Aufnahme: Keine gültiger Befehl");
            if (settingsGroupBox.Checked && postTriggerCheckBox.Checked && string.IsNullOrEmpty(postTriggerCmdTextBox.Text))
                throw new BosMonArgumentException("Befehl nach Aufnahme: Keine gültiger Befehl");
            // Only emptiness is checked here; the path is not tested for existence or a valid
            // folder.
            if (settingsGroupBox.Checked && string.IsNullOrEmpty(recordFileTBox.Text))
                throw new BosMonArgumentException("Dateipfad: Keine gültige Datei");

            ComboBoxItem item = recordChannelComboBox.SelectedItem as ComboBoxItem;
            // No selection leaves RecordChanId as it was.
            if (item != null)
                m_settings.RecordChanId = (int)item.Tag;
            // Converts seconds back to milliseconds, e.g. 5 becomes 5000.
            m_settings.RecordDelay = d*1000;
            m_settings.RecordDuration = t*1000;

            // Trigger commands and background flags are copied even while their trigger is off, so
            // a disabled command keeps its text for the next edit.
            m_settings.RecordRetrigger = retriggerCheckBox.Checked;
            m_settings.RecordFilename = recordFileTBox.Text;
            m_settings.Enabled = settingsGroupBox.Checked;
            m_settings.PostTriggerCmd = postTriggerCmdTextBox.Text;
            m_settings.PostTriggerEnabled = postTriggerCheckBox.Checked;
            m_settings.PreTriggerInBackgound = preTriggerInBackgroundCheckbox.Checked;
            m_settings.PreTriggerEnabled = preTriggerCheckBox.Checked;
            m_settings.PreTriggerCmd = preTriggerCmdTextBox.Text;
            m_settings.PostTriggerInBackgound = postTriggerInBackgroundCheckBox.Checked;
        }
        #endregion

        #region Form handling
        /// <summary>
        /// The form's CancelButton is this button, so Escape ends up here too; no settings are
        /// written on this path.
        /// </summary>
        private void cancelBtn_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// As the form's AcceptButton, pressing Enter takes this path as well.
        /// </summary>
        private void okBtn_Click(object sender, System.EventArgs e)
        {
            // If this throws, DialogResult is not set and Close is not reached.
            UpdateActionFromGui();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Picks the output file; cancelling the file dialog leaves the current path untouched, and
        /// the chosen name is not checked until OK.
        /// </summary>
        private void editRecordFileBtn_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "Dateinamen auswählen";
            dlg.Filter = "Audio-Dateien (*.wav)|*.wav";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                this.recordFileTBox.Text = dlg.FileName;
            }
        }


        /// <summary>
        /// Runs when focus leaves the delay box, e.g. on tabbing away, so "abc" or "-1" is reported
        /// at once; with a stored delay of 30000 the box resets to 30.
        /// </summary>
        private void recordDelayTBox_Leave(object sender, System.EventArgs e)
        {
            int d = 0;
            if (!int.TryParse(recordDelayTBox.Text, out d) || d < 0)
            {
                BosMonMessageBox.Show("Aufnahmeverzögerung nicht im gültigen Wertebereich", "Fehler");
                // Restores the last saved value, not the last valid entry, and selects it so the
                // user can type over it.
                recordDelayTBox.Text = (m_settings.RecordDelay/1000).ToString();
                recordDelayTBox.SelectAll();
            }
        }

        /// <summary>
        /// Same rule as the delay box: a non-number or negative entry is reported and replaced by
        /// the stored duration in seconds, e.g. 60000 shows as 60.
        /// </summary>
        private void recordDurationTBox_Leave(object sender, System.EventArgs e)
        {
            int t = 0;
            if (!int.TryParse(recordDurationTBox.Text, out t) || t < 0)
            {
                BosMonMessageBox.Show("Aufnahmedauer nicht im gültigen Wertebereich", "Fehler");
                recordDurationTBox.Text = (m_settings.RecordDuration/1000).ToString();
                recordDurationTBox.SelectAll();
            }
        }

        /// <summary>
        /// Only the group's Enabled state changes; the command text and background flag inside it
        /// stay as they are and are still saved.
        /// </summary>
        private void postTriggerCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            postTriggerGBox.Enabled = postTriggerCheckBox.Checked;
        }

        /// <summary>
        /// Mirrors the post-trigger handler for the command run before recording.
        /// </summary>
        private void preTriggerCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            preTriggerGBox.Enabled = preTriggerCheckBox.Checked;
        }

        /// <summary>
        /// Load runs after the constructor's InitializeComponent and before the form is first
        /// shown, so the controls exist when they are filled.
        /// </summary>
        private void EditRecordActionDlg_Load(object sender, System.EventArgs e)
        {
            UpdateGuiFromAction();
        }
		#endregion

        /// <summary>
        /// Lets the user browse for an executable or batch file for the pre-recording command;
        /// cancelling keeps the current text.
        /// </summary>
        private void preTriggerCmdBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Programm auswählen";
            dlg.Filter = "Ausführbare Dateien (*.exe,*.bat)|*.exe;*.bat|Alle Dateien (*.*)|*.*";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                // The path is taken only if the file exists.
                if (File.Exists(dlg.FileName))
                {
                    // Quotes keep a path with spaces together as one command token.
                    preTriggerCmdTextBox.Text = "\"" + dlg.FileName + "\"";
                }
            }
        }

        /// <summary>
        /// Same as the pre-trigger browse, writing the quoted path into the post-recording command
        /// box.
        /// </summary>
        private void postTriggerCmdBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Programm auswählen";
            dlg.Filter = "Ausführbare Dateien (*.exe,*.bat)|*.exe;*.bat|Alle Dateien (*.*)|*.*";
            if (DialogResult.OK == dlg.ShowDialog())
            {
                if (File.Exists(dlg.FileName))
                {
                    postTriggerCmdTextBox.Text = "\"" + dlg.FileName + "\"";
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components belongs to the designer pattern; base.Dispose then releases the form and
            // its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.retriggerCheckBox = new System.Windows.Forms.CheckBox();
            this.recordDurationTBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.recordFileTBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.editRecordFileBtn = new System.Windows.Forms.Button();
            this.recordDelayTBox = new System.Windows.Forms.TextBox();
            this.recordChannelComboBox = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.postTriggerCheckBox = new System.Windows.Forms.CheckBox();
            this.postTriggerGBox = new System.Windows.Forms.GroupBox();
            this.postTriggerInBackgroundCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.postTriggerCmdBtn = new System.Windows.Forms.Button();
            this.postTriggerCmdTextBox = new System.Windows.Forms.TextBox();
            this.preTriggerCheckBox = new System.Windows.Forms.CheckBox();
            this.preTriggerGBox = new System.Windows.Forms.GroupBox();
            this.preTriggerInBackgroundCheckbox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.preTriggerCmdBtn = new System.Windows.Forms.Button();
            this.preTriggerCmdTextBox = new System.Windows.Forms.TextBox();
            this.settingsGroupBox = new BosMon.Gui.BosMonSectionCheckBox();
            this.groupBox1.SuspendLayout();
            this.postTriggerGBox.SuspendLayout();
            this.preTriggerGBox.SuspendLayout();
            this.settingsGroupBox.ContentsPanel.SuspendLayout();
            this.settingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(187, 376);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 0;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(268, 376);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Abbrechen";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.retriggerCheckBox);
            this.groupBox1.Controls.Add(this.recordDurationTBox);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.recordFileTBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.editRecordFileBtn);
            this.groupBox1.Controls.Add(this.recordDelayTBox);
            this.groupBox1.Controls.Add(this.recordChannelComboBox);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Location = new System.Drawing.Point(3, 90);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(328, 151);
            this.groupBox1.TabIndex = 65;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Aufnahme";
            // 
            // retriggerCheckBox
            // 
            this.retriggerCheckBox.AutoSize = true;
            this.retriggerCheckBox.Location = new System.Drawing.Point(14, 19);
            this.retriggerCheckBox.Name = "retriggerCheckBox";
            this.retriggerCheckBox.Size = new System.Drawing.Size(209, 19);
            this.retriggerCheckBox.TabIndex = 61;
            this.retriggerCheckBox.Text = "Retrigger bei erneuter Auslösung";
            this.retriggerCheckBox.UseVisualStyleBackColor = true;
            // 
            // recordDurationTBox
            // 
            this.recordDurationTBox.Location = new System.Drawing.Point(101, 68);
            this.recordDurationTBox.Name = "recordDurationTBox";
            this.recordDurationTBox.Size = new System.Drawing.Size(38, 20);
            this.recordDurationTBox.TabIndex = 51;
            this.recordDurationTBox.Leave += new System.EventHandler(this.recordDurationTBox_Leave);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(15, 71);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(44, 15);
            this.label8.TabIndex = 52;
            this.label8.Text = "Dauer:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(145, 45);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 15);
            this.label7.TabIndex = 53;
            this.label7.Text = "Sekunden";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 45);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 15);
            this.label6.TabIndex = 49;
            this.label6.Text = "Starten nach:";
            // 
            // recordFileTBox
            // 
            this.recordFileTBox.Location = new System.Drawing.Point(68, 121);
            this.recordFileTBox.Name = "recordFileTBox";
            this.recordFileTBox.Size = new System.Drawing.Size(224, 20);
            this.recordFileTBox.TabIndex = 60;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(145, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 15);
            this.label1.TabIndex = 54;
            this.label1.Text = "Sekunden";
            // 
            // editRecordFileBtn
            // 
            this.editRecordFileBtn.Location = new System.Drawing.Point(298, 119);
            this.editRecordFileBtn.Name = "editRecordFileBtn";
            this.editRecordFileBtn.Size = new System.Drawing.Size(24, 23);
            this.editRecordFileBtn.TabIndex = 59;
            this.editRecordFileBtn.Text = "...";
            this.editRecordFileBtn.UseVisualStyleBackColor = true;
            this.editRecordFileBtn.Click += new System.EventHandler(this.editRecordFileBtn_Click);
            // 
            // recordDelayTBox
            // 
            this.recordDelayTBox.Location = new System.Drawing.Point(101, 44);
            this.recordDelayTBox.Name = "recordDelayTBox";
            this.recordDelayTBox.Size = new System.Drawing.Size(38, 20);
            this.recordDelayTBox.TabIndex = 50;
            this.recordDelayTBox.Leave += new System.EventHandler(this.recordDelayTBox_Leave);
            // 
            // recordChannelComboBox
            // 
            this.recordChannelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.recordChannelComboBox.FormattingEnabled = true;
            this.recordChannelComboBox.Location = new System.Drawing.Point(68, 94);
            this.recordChannelComboBox.Name = "recordChannelComboBox";
            this.recordChannelComboBox.Size = new System.Drawing.Size(152, 21);
            this.recordChannelComboBox.TabIndex = 58;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(16, 124);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(35, 15);
            this.label9.TabIndex = 55;
            this.label9.Text = "Pfad:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(15, 97);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(42, 15);
            this.label10.TabIndex = 57;
            this.label10.Text = "Kanal:";
            // 
            // postTriggerCheckBox
            // 
            this.postTriggerCheckBox.AutoSize = true;
            this.postTriggerCheckBox.Location = new System.Drawing.Point(10, 248);
            this.postTriggerCheckBox.Name = "postTriggerCheckBox";
            this.postTriggerCheckBox.Size = new System.Drawing.Size(285, 19);
            this.postTriggerCheckBox.TabIndex = 62;
            this.postTriggerCheckBox.Text = "Befehl nach Beenden der Aufnahme ausführen";
            this.postTriggerCheckBox.UseVisualStyleBackColor = true;
            this.postTriggerCheckBox.CheckedChanged += new System.EventHandler(this.postTriggerCheckBox_CheckedChanged);
            // 
            // postTriggerGBox
            // 
            this.postTriggerGBox.Controls.Add(this.postTriggerInBackgroundCheckBox);
            this.postTriggerGBox.Controls.Add(this.label3);
            this.postTriggerGBox.Controls.Add(this.postTriggerCmdBtn);
            this.postTriggerGBox.Controls.Add(this.postTriggerCmdTextBox);
            this.postTriggerGBox.Enabled = false;
            this.postTriggerGBox.Location = new System.Drawing.Point(3, 249);
            this.postTriggerGBox.Name = "postTriggerGBox";
            this.postTriggerGBox.Size = new System.Drawing.Size(328, 78);
            this.postTriggerGBox.TabIndex = 64;
            this.postTriggerGBox.TabStop = false;
            // 
            // postTriggerInBackgroundCheckBox
            // 
            this.postTriggerInBackgroundCheckBox.AutoSize = true;
            this.postTriggerInBackgroundCheckBox.Location = new System.Drawing.Point(19, 50);
            this.postTriggerInBackgroundCheckBox.Name = "postTriggerInBackgroundCheckBox";
            this.postTriggerInBackgroundCheckBox.Size = new System.Drawing.Size(169, 19);
            this.postTriggerInBackgroundCheckBox.TabIndex = 52;
            this.postTriggerInBackgroundCheckBox.Text = "Im Hintergrund ausführen";
            this.postTriggerInBackgroundCheckBox.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 15);
            this.label3.TabIndex = 48;
            this.label3.Text = "Pfad:";
            // 
            // postTriggerCmdBtn
            // 
            this.postTriggerCmdBtn.Location = new System.Drawing.Point(298, 21);
            this.postTriggerCmdBtn.Name = "postTriggerCmdBtn";
            this.postTriggerCmdBtn.Size = new System.Drawing.Size(24, 23);
            this.postTriggerCmdBtn.TabIndex = 50;
            this.postTriggerCmdBtn.Text = "...";
            this.postTriggerCmdBtn.UseVisualStyleBackColor = true;
            this.postTriggerCmdBtn.Click += new System.EventHandler(this.postTriggerCmdBtn_Click);
            // 
            // postTriggerCmdTextBox
            // 
            this.postTriggerCmdTextBox.Location = new System.Drawing.Point(69, 24);
            this.postTriggerCmdTextBox.Name = "postTriggerCmdTextBox";
            this.postTriggerCmdTextBox.Size = new System.Drawing.Size(223, 20);
            this.postTriggerCmdTextBox.TabIndex = 49;
            // 
            // preTriggerCheckBox
            // 
            this.preTriggerCheckBox.AutoSize = true;
            this.preTriggerCheckBox.Location = new System.Drawing.Point(10, 2);
            this.preTriggerCheckBox.Name = "preTriggerCheckBox";
            this.preTriggerCheckBox.Size = new System.Drawing.Size(249, 19);
            this.preTriggerCheckBox.TabIndex = 62;
            this.preTriggerCheckBox.Text = "Befehl vor Start der Aufnahme ausführen";
            this.preTriggerCheckBox.UseVisualStyleBackColor = true;
            this.preTriggerCheckBox.CheckedChanged += new System.EventHandler(this.preTriggerCheckBox_CheckedChanged);
            // 
            // preTriggerGBox
            // 
            this.preTriggerGBox.Controls.Add(this.preTriggerInBackgroundCheckbox);
            this.preTriggerGBox.Controls.Add(this.label2);
            this.preTriggerGBox.Controls.Add(this.preTriggerCmdBtn);
            this.preTriggerGBox.Controls.Add(this.preTriggerCmdTextBox);
            this.preTriggerGBox.Enabled = false;
            this.preTriggerGBox.Location = new System.Drawing.Point(3, 6);
            this.preTriggerGBox.Name = "preTriggerGBox";
            this.preTriggerGBox.Size = new System.Drawing.Size(328, 78);
            this.preTriggerGBox.TabIndex = 63;
            this.preTriggerGBox.TabStop = false;
            // 
            // preTriggerInBackgroundCheckbox
            // 
            this.preTriggerInBackgroundCheckbox.AutoSize = true;
            this.preTriggerInBackgroundCheckbox.Location = new System.Drawing.Point(10, 49);
            this.preTriggerInBackgroundCheckbox.Name = "preTriggerInBackgroundCheckbox";
            this.preTriggerInBackgroundCheckbox.Size = new System.Drawing.Size(169, 19);
            this.preTriggerInBackgroundCheckbox.TabIndex = 51;
            this.preTriggerInBackgroundCheckbox.Text = "Im Hintergrund ausführen";
            this.preTriggerInBackgroundCheckbox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 15);
            this.label2.TabIndex = 48;
            this.label2.Text = "Pfad:";
            // 
            // preTriggerCmdBtn
            // 
            this.preTriggerCmdBtn.Location = new System.Drawing.Point(298, 21);
            this.preTriggerCmdBtn.Name = "preTriggerCmdBtn";
            this.preTriggerCmdBtn.Size = new System.Drawing.Size(24, 23);
            this.preTriggerCmdBtn.TabIndex = 50;
            this.preTriggerCmdBtn.Text = "...";
            this.preTriggerCmdBtn.UseVisualStyleBackColor = true;
            this.preTriggerCmdBtn.Click += new System.EventHandler(this.preTriggerCmdBtn_Click);
            // 
            // preTriggerCmdTextBox
            // 
            this.preTriggerCmdTextBox.Location = new System.Drawing.Point(68, 24);
            this.preTriggerCmdTextBox.Name = "preTriggerCmdTextBox";
            this.preTriggerCmdTextBox.Size = new System.Drawing.Size(224, 20);
            this.preTriggerCmdTextBox.TabIndex = 49;
            // 
            // settingsGroupBox
            // 
            this.settingsGroupBox.BackColor = System.Drawing.SystemColors.Window;
            this.settingsGroupBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.settingsGroupBox.Checked = false;
            // 
            // settingsGroupBox.ContentPanel
            // 
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.preTriggerCheckBox);
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.groupBox1);
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.preTriggerGBox);
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.postTriggerCheckBox);
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.postTriggerGBox);
            this.settingsGroupBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsGroupBox.ContentsPanel.Enabled = true;
            this.settingsGroupBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.settingsGroupBox.ContentsPanel.Name = "ContentPanel";
            this.settingsGroupBox.ContentsPanel.Size = new System.Drawing.Size(336, 336);
            this.settingsGroupBox.ContentsPanel.TabIndex = 3;
            this.settingsGroupBox.ContentsPanel.Visible = true;
            this.settingsGroupBox.Location = new System.Drawing.Point(3, 3);
            this.settingsGroupBox.Name = "settingsGroupBox";
            this.settingsGroupBox.Size = new System.Drawing.Size(338, 366);
            this.settingsGroupBox.TabIndex = 48;
            this.settingsGroupBox.Title = "Aktion aktiv";
            // 
            // EditRecordActionDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(346, 405);
            this.Controls.Add(this.settingsGroupBox);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRecordActionDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ereignis bearbeiten";
            this.Load += new System.EventHandler(this.EditRecordActionDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.postTriggerGBox.ResumeLayout(false);
            this.postTriggerGBox.PerformLayout();
            this.preTriggerGBox.ResumeLayout(false);
            this.preTriggerGBox.PerformLayout();
            this.settingsGroupBox.ContentsPanel.ResumeLayout(false);
            this.settingsGroupBox.ContentsPanel.PerformLayout();
            this.settingsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
