/*
 * Edits a ScreenSettings object that holds what happens to the display when an alarm starts and
 * after it ends: screensaver suspension, main window state, perspective and monitor events. On
 * Load, UpdateGuiFromAction copies the settings into checkboxes and combos through the Fill
 * helpers. On OK, UpdateActionFromGui writes them back through the matching Get helpers, so each
 * Fill/Get pair must agree on the combo item order. Checkbox handlers enable the combos they
 * govern, and the two delay combos' handlers keep the suspension time no longer than the
 * after-alarm delay.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using BosMon;
using BosMon.Gui;
using BosMon.Exceptions;

using TelegramsEvents.Prefs;
using TelegramsEvents.Actions;

namespace TelegramsEvents.Gui
{
    internal class EditScreenActionDlg : System.Windows.Forms.Form
    {

        /// <summary>
        /// Never replaced after construction; UpdateGuiFromAction reads it on Load and
        /// UpdateActionFromGui writes it on OK.
        /// </summary>
        private ScreenSettings m_settings;
        private CheckBox alarmDisableScreensaver;
        private Button okBtn;
        private Button cancelBtn;
        private ComboBox alarmPerspectivesCombo;
        private ComboBox alarmWindowStateCombo;
        private CheckBox alarmBosMonWindowCheckBox;
        private CheckBox alarmChangePerspectiveCheckbox;
        private ComboBox afterAlarmDelayCombo;
        private Label label1;
        private ComboBox afterAlarmPerspectivesCombo;
        private ComboBox afterAlarmWindowStateCombo;
        private CheckBox afterAlarmBosMonWindowCheckBox;
        private CheckBox afterAlarmChangePerspectiveCheckbox;
        private CheckBox afterAlarmEnableScreensaverCheckbox;
        private ComboBox disableScreensaverTimeCombo;
        private CheckBox alarmCreateMonitorEvent;
        private CheckBox afterAlarmCreateMonitorEvent;
        private BosMonSectionBox bosMonGroupBox1;
        private BosMonSectionBox bosMonGroupBox2;
        /// <summary>
        /// Every change handler sets this to true; the Load handler resets it after the initial
        /// fill.
        /// </summary>
        private bool m_modified = false;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// The settings object is edited in place, and only when OK is pressed. Cancel leaves it
        /// unchanged.
        /// </summary>
        public EditScreenActionDlg(ScreenActionProvider provider, ScreenSettings settings)
        {
            // The check runs before InitializeComponent, so a null argument fails before any
            // control is created.
            if (settings == null)
                throw new BosMonArgumentNullException("settings");

            m_settings = settings;

            // Controls are created and their handlers wired here, but filling waits for Load, so
            // handlers that fire during the fill find every control already in place.
            InitializeComponent();
        }

        /// <summary>
        /// Each item is tagged with its IPerspective so that GetPerspectivesCombo can read the Id
        /// back. Items are appended without clearing the combo, so this runs once per combo, from
        /// Load. If several perspectives share selectId, the last one wins. Example: with Ids 3, 7
        /// and 9 and a selectId of 7, pos becomes 1 and index 1 is selected; with a selectId of 4,
        /// pos stays -1 and index 0 is selected.
        /// </summary>
        private void FillPerspectivesCombo(ComboBox combo, int selectId)
        {
            int pos = -1;
            using (new ComboBoxBeginEndUpdateHelper(combo))
            {
                foreach (IPerspective p in BosMon.Instance.Host.GetPerspectives())
                {
                    ComboBoxItem item = new ComboBoxItem(p.Title);
                    item.Tag = p;
                    if (p.Id == selectId)
                        pos = combo.Items.Add(item);
                    else
                        combo.Items.Add(item);
                }

                // If no perspective matches selectId, the first entry is selected. With no
                // perspectives nothing is selected, and GetPerspectivesCombo then returns -1.
                if (combo.Items.Count > 0 && pos <= 0)
                    combo.SelectedIndex = 0;
                else if (pos > 0)
                    combo.SelectedIndex = pos;
            }
        }

        private int GetPerspectivesCombo(ComboBox combo)
        {
            // The "as" cast yields null when nothing is selected, which is the case for an empty
            // perspective list.
            ComboBoxItem item = combo.SelectedItem as ComboBoxItem;
            if (item != null)
                return ((IPerspective)item.Tag).Id;
            return -1;
        }


        /// <summary>
        /// These indexes must follow the item order set in InitializeComponent. A state not listed
        /// here leaves the selection unchanged.
        /// </summary>
        private void FillWindowStateCombo(ComboBox combo, ExtendedWindowState state)
        {
            switch (state)
            {
                case ExtendedWindowState.FullScreen: combo.SelectedIndex = 0; break;
                case ExtendedWindowState.Maximized: combo.SelectedIndex = 1; break;
                case ExtendedWindowState.Normal: combo.SelectedIndex = 2; break;
                case ExtendedWindowState.Minimized: combo.SelectedIndex = 3; break;
            }
        }

        /// <summary>
        /// When nothing is selected (index -1), Normal is returned.
        /// </summary>
        private ExtendedWindowState GetWindowStateCombo(ComboBox combo)
        {
            switch (combo.SelectedIndex)
            {
                case 0: return ExtendedWindowState.FullScreen;
                case 1: return ExtendedWindowState.Maximized;
                case 2: return ExtendedWindowState.Normal;
                case 3: return ExtendedWindowState.Minimized;
            }

            return ExtendedWindowState.Normal;
        }
        /// <summary>
        /// Delays round up to the next available step, so 450 seconds shows as 10 minutes. Zero or
        /// negative values map to 5 minutes, and anything over an hour maps to 2 hours.
        /// </summary>
        private void FillDelayCombo(ComboBox combo, int delay)
        {
            // The bounds are inclusive: exactly 600 selects index 1, while 601 selects index 2.
            if (delay <= 300)
                combo.SelectedIndex = 0;
            else if (delay <= 600)
                combo.SelectedIndex = 1;
            else if (delay <= 1800)
                combo.SelectedIndex = 2;
            else if (delay <= 3600)
                combo.SelectedIndex = 3;
            else
                combo.SelectedIndex = 4;
        }

        /// <summary>
        /// The values are seconds and must match the combo items in order. When nothing is
        /// selected, 300 is returned.
        /// </summary>
        private int GetDelayCombo(ComboBox combo)
        {
            // A Fill then Get round trip normalises stored delays to one of five values, so a
            // stored 450 is saved back as 600.
            switch (combo.SelectedIndex)
            {
                case 0: return 300;
                case 1: return 600;
                case 2: return 1800;
                case 3: return 3600;
                case 4: return 7200;
            }

            return 300; // 5 min.
        }


        /// <summary>
        /// Setting a checkbox to true fires its CheckedChanged handler, which enables the matching
        /// combo. The combos start disabled in the designer, so an unchecked box leaves its combo
        /// disabled.
        /// </summary>
        private void UpdateGuiFromAction()
        {
            alarmDisableScreensaver.Checked = m_settings.StartDisableScreensaver;
            alarmBosMonWindowCheckBox.Checked = m_settings.EnableStartWindowState;
            alarmChangePerspectiveCheckbox.Checked = m_settings.EnableStartPerspective;
            // Unlike the window and perspective boxes, this box governs no combo.
            alarmCreateMonitorEvent.Checked = m_settings.EnableStartMonitorEvent;

            afterAlarmEnableScreensaverCheckbox.Checked = m_settings.StopEnableScreensaver;
            afterAlarmBosMonWindowCheckBox.Checked = m_settings.EnableStopWindowState;
            afterAlarmChangePerspectiveCheckbox.Checked = m_settings.EnableStopPerspective;
            afterAlarmCreateMonitorEvent.Checked = m_settings.EnableStopMonitorEvent;

            // A stored Id with no matching perspective, such as -1, selects the first entry.
            // Saving then writes that perspective's Id, even while its checkbox is unchecked.
            FillPerspectivesCombo(alarmPerspectivesCombo, m_settings.StartPerspectiveId);
            FillPerspectivesCombo(afterAlarmPerspectivesCombo, m_settings.StopPerspectiveId);

            // The window state combos have no designer selection, so a state the switch does not
            // list stays at index -1, and GetWindowStateCombo then saves Normal.
            FillWindowStateCombo(alarmWindowStateCombo, m_settings.StartMainWindowState);
            FillWindowStateCombo(afterAlarmWindowStateCombo, m_settings.StopMainWindowState);

            // The stop delay is filled before the screensaver time, so the screensaver handler can
            // still raise it; a stored screensaver time of 1800 with a stop delay of 600 shows "30
            // Minuten" in both combos.
            FillDelayCombo(afterAlarmDelayCombo, m_settings.StopDelayTime);
            FillDelayCombo(disableScreensaverTimeCombo, m_settings.DisableScreensaverTime);
        }

        private bool CheckGui()
        {
            return true;
        }

        /// <summary>
        /// Every field is written whether or not its combo is enabled, so a disabled combo's
        /// selection is still stored.
        /// </summary>
        private void UpdateActionFromGui()
        {
            m_settings.StartDisableScreensaver = alarmDisableScreensaver.Checked;
            m_settings.EnableStartWindowState = alarmBosMonWindowCheckBox.Checked;
            m_settings.EnableStartPerspective = alarmChangePerspectiveCheckbox.Checked;
            m_settings.EnableStartMonitorEvent = alarmCreateMonitorEvent.Checked;

            m_settings.StopEnableScreensaver = afterAlarmEnableScreensaverCheckbox.Checked;
            m_settings.EnableStopWindowState = afterAlarmBosMonWindowCheckBox.Checked;
            m_settings.EnableStopPerspective = afterAlarmChangePerspectiveCheckbox.Checked;
            m_settings.EnableStopMonitorEvent = afterAlarmCreateMonitorEvent.Checked;
            
            m_settings.StartPerspectiveId = GetPerspectivesCombo(alarmPerspectivesCombo);
            m_settings.StopPerspectiveId  = GetPerspectivesCombo(afterAlarmPerspectivesCombo);

            m_settings.StartMainWindowState  = GetWindowStateCombo(alarmWindowStateCombo);
            m_settings.StopMainWindowState   = GetWindowStateCombo(afterAlarmWindowStateCombo);

            // The delay handlers have already kept the suspension time no longer than the delay,
            // so the order of these two reads does not matter.
            m_settings.StopDelayTime = GetDelayCombo(afterAlarmDelayCombo);
            m_settings.DisableScreensaverTime = GetDelayCombo(disableScreensaverTimeCombo);
        }

        /// <summary>
        /// Filling the controls fires the change handlers, which set m_modified, so the flag is
        /// cleared only after the fill.
        /// </summary>
        private void EditScreensaverActionDlg_Load(object sender, EventArgs e)
        {
            UpdateGuiFromAction();
            m_modified = false;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // When the check fails, the dialog stays open and m_settings is left untouched.
            if (!CheckGui())
                return;

            // The settings are written before DialogResult is set, so the caller sees them updated
            // once the dialog returns OK.
            UpdateActionFromGui();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // The designer also sets this button's DialogResult and makes it the form's
            // CancelButton, so Escape closes the dialog the same way without writing anything.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// This handler is wired only to alarmDisableScreensaver.
        /// </summary>
        private void actionEnabledCBox_CheckedChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }

        private void alarmBosMonWindowCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the combo keeps its selection, which is still saved on OK.
            alarmWindowStateCombo.Enabled = alarmBosMonWindowCheckBox.Checked;
            m_modified = true;
        }

        private void alarmChangePerspectiveCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            alarmPerspectivesCombo.Enabled = alarmChangePerspectiveCheckbox.Checked;
            m_modified = true;
        }

        private void afterAlarmBosMonWindowCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            afterAlarmWindowStateCombo.Enabled = afterAlarmBosMonWindowCheckBox.Checked;
            m_modified = true;
        }

        private void afterAlarmChangePerspectiveCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            afterAlarmPerspectivesCombo.Enabled = afterAlarmChangePerspectiveCheckbox.Checked;
            m_modified = true;
        }

        private void alarmWindowStateCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }

        private void alarmPerspectivesCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }

        /// <summary>
        /// The screensaver may not stay suspended longer than the after-alarm delay, so a shorter
        /// delay also shortens the suspension. The change this makes fires the other handler, but
        /// the two times are then equal, so the handlers do not loop.
        /// </summary>
        private void afterAlarmDelayCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            int delayTime = GetDelayCombo(afterAlarmDelayCombo);
            int scrnSaverDelayTime = GetDelayCombo(disableScreensaverTimeCombo);
            // Example: with a delay of 600 and a screensaver time of 3600, the screensaver combo
            // is refilled with 600 and moves to index 1.
            if (scrnSaverDelayTime > delayTime)
                FillDelayCombo(disableScreensaverTimeCombo, delayTime);
            m_modified = true;
        }

        private void afterAlarmWindowStateCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }

        private void afterAlarmPerspectivesCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }

        /// <summary>
        /// Raising the suspension time pushes the after-alarm delay up to match. This is the
        /// opposite of the rule in afterAlarmDelayCombo_SelectedIndexChanged, and both keep the
        /// suspension no longer than the delay.
        /// </summary>
        private void disableScreensaverTimeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            int delayTime = GetDelayCombo(afterAlarmDelayCombo);
            int scrnSaverDelayTime = GetDelayCombo(disableScreensaverTimeCombo);
            // Example: with a screensaver time of 1800 and a delay of 300, the delay combo is
            // refilled with 1800 and moves to index 2. The delay handler then finds the two times
            // equal and leaves the screensaver combo alone.
            if (scrnSaverDelayTime > delayTime)
                FillDelayCombo(afterAlarmDelayCombo, scrnSaverDelayTime);
            m_modified = true;
        }

        #region Windows Forms Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Components are released only on an explicit Dispose, not from a finalizer.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // The base Form releases the window and the child controls it contains.
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.alarmDisableScreensaver = new System.Windows.Forms.CheckBox();
            this.alarmCreateMonitorEvent = new System.Windows.Forms.CheckBox();
            this.disableScreensaverTimeCombo = new System.Windows.Forms.ComboBox();
            this.alarmPerspectivesCombo = new System.Windows.Forms.ComboBox();
            this.alarmWindowStateCombo = new System.Windows.Forms.ComboBox();
            this.alarmBosMonWindowCheckBox = new System.Windows.Forms.CheckBox();
            this.alarmChangePerspectiveCheckbox = new System.Windows.Forms.CheckBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.afterAlarmCreateMonitorEvent = new System.Windows.Forms.CheckBox();
            this.afterAlarmDelayCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.afterAlarmPerspectivesCombo = new System.Windows.Forms.ComboBox();
            this.afterAlarmWindowStateCombo = new System.Windows.Forms.ComboBox();
            this.afterAlarmBosMonWindowCheckBox = new System.Windows.Forms.CheckBox();
            this.afterAlarmChangePerspectiveCheckbox = new System.Windows.Forms.CheckBox();
            this.afterAlarmEnableScreensaverCheckbox = new System.Windows.Forms.CheckBox();
            this.bosMonGroupBox1 = new BosMon.Gui.BosMonSectionBox();
            this.bosMonGroupBox2 = new BosMon.Gui.BosMonSectionBox();
            this.bosMonGroupBox1.ContentsPanel.SuspendLayout();
            this.bosMonGroupBox1.SuspendLayout();
            this.bosMonGroupBox2.ContentsPanel.SuspendLayout();
            this.bosMonGroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // alarmDisableScreensaver
            // 
            this.alarmDisableScreensaver.AutoSize = true;
            this.alarmDisableScreensaver.Location = new System.Drawing.Point(3, 8);
            this.alarmDisableScreensaver.Name = "alarmDisableScreensaver";
            this.alarmDisableScreensaver.Size = new System.Drawing.Size(220, 19);
            this.alarmDisableScreensaver.TabIndex = 50;
            this.alarmDisableScreensaver.Text = "Bildschirmschoner deaktivieren für:";
            this.alarmDisableScreensaver.UseVisualStyleBackColor = true;
            this.alarmDisableScreensaver.CheckedChanged += new System.EventHandler(this.actionEnabledCBox_CheckedChanged);
            // 
            // alarmCreateMonitorEvent
            // 
            this.alarmCreateMonitorEvent.AutoSize = true;
            this.alarmCreateMonitorEvent.Location = new System.Drawing.Point(3, 87);
            this.alarmCreateMonitorEvent.Name = "alarmCreateMonitorEvent";
            this.alarmCreateMonitorEvent.Size = new System.Drawing.Size(199, 19);
            this.alarmCreateMonitorEvent.TabIndex = 56;
            this.alarmCreateMonitorEvent.Text = "Alarmfenster (Karte etc.) setzen";
            this.alarmCreateMonitorEvent.UseVisualStyleBackColor = true;
            // 
            // disableScreensaverTimeCombo
            // 
            this.disableScreensaverTimeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.disableScreensaverTimeCombo.FormattingEnabled = true;
            this.disableScreensaverTimeCombo.Items.AddRange(new object[] {
            "5 Minuten",
            "10 Minuten",
            "30 Minuten",
            "1 Stunde",
            "2 Stunden"});
            this.disableScreensaverTimeCombo.Location = new System.Drawing.Point(226, 6);
            this.disableScreensaverTimeCombo.Name = "disableScreensaverTimeCombo";
            this.disableScreensaverTimeCombo.Size = new System.Drawing.Size(131, 21);
            this.disableScreensaverTimeCombo.TabIndex = 55;
            this.disableScreensaverTimeCombo.SelectedIndexChanged += new System.EventHandler(this.disableScreensaverTimeCombo_SelectedIndexChanged);
            // 
            // alarmPerspectivesCombo
            // 
            this.alarmPerspectivesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.alarmPerspectivesCombo.Enabled = false;
            this.alarmPerspectivesCombo.FormattingEnabled = true;
            this.alarmPerspectivesCombo.Location = new System.Drawing.Point(189, 61);
            this.alarmPerspectivesCombo.Name = "alarmPerspectivesCombo";
            this.alarmPerspectivesCombo.Size = new System.Drawing.Size(168, 21);
            this.alarmPerspectivesCombo.TabIndex = 54;
            this.alarmPerspectivesCombo.SelectedIndexChanged += new System.EventHandler(this.alarmPerspectivesCombo_SelectedIndexChanged);
            // 
            // alarmWindowStateCombo
            // 
            this.alarmWindowStateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.alarmWindowStateCombo.Enabled = false;
            this.alarmWindowStateCombo.FormattingEnabled = true;
            this.alarmWindowStateCombo.Items.AddRange(new object[] {
            "Vollbild anzeigen",
            "Maximieren",
            "Fenstergröße",
            "Minimieren"});
            this.alarmWindowStateCombo.Location = new System.Drawing.Point(189, 34);
            this.alarmWindowStateCombo.Name = "alarmWindowStateCombo";
            this.alarmWindowStateCombo.Size = new System.Drawing.Size(168, 21);
            this.alarmWindowStateCombo.TabIndex = 53;
            this.alarmWindowStateCombo.SelectedIndexChanged += new System.EventHandler(this.alarmWindowStateCombo_SelectedIndexChanged);
            // 
            // alarmBosMonWindowCheckBox
            // 
            this.alarmBosMonWindowCheckBox.AutoSize = true;
            this.alarmBosMonWindowCheckBox.Location = new System.Drawing.Point(3, 35);
            this.alarmBosMonWindowCheckBox.Name = "alarmBosMonWindowCheckBox";
            this.alarmBosMonWindowCheckBox.Size = new System.Drawing.Size(122, 19);
            this.alarmBosMonWindowCheckBox.TabIndex = 52;
            this.alarmBosMonWindowCheckBox.Text = "BosMon Fenster:";
            this.alarmBosMonWindowCheckBox.UseVisualStyleBackColor = true;
            this.alarmBosMonWindowCheckBox.CheckedChanged += new System.EventHandler(this.alarmBosMonWindowCheckBox_CheckedChanged);
            // 
            // alarmChangePerspectiveCheckbox
            // 
            this.alarmChangePerspectiveCheckbox.AutoSize = true;
            this.alarmChangePerspectiveCheckbox.Location = new System.Drawing.Point(3, 62);
            this.alarmChangePerspectiveCheckbox.Name = "alarmChangePerspectiveCheckbox";
            this.alarmChangePerspectiveCheckbox.Size = new System.Drawing.Size(150, 19);
            this.alarmChangePerspectiveCheckbox.TabIndex = 51;
            this.alarmChangePerspectiveCheckbox.Text = "Perspektive aktivieren:";
            this.alarmChangePerspectiveCheckbox.UseVisualStyleBackColor = true;
            this.alarmChangePerspectiveCheckbox.CheckedChanged += new System.EventHandler(this.alarmChangePerspectiveCheckbox_CheckedChanged);
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(214, 329);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 48;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(295, 329);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 49;
            this.cancelBtn.Text = "Abbrechen";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // afterAlarmCreateMonitorEvent
            // 
            this.afterAlarmCreateMonitorEvent.AutoSize = true;
            this.afterAlarmCreateMonitorEvent.Location = new System.Drawing.Point(3, 118);
            this.afterAlarmCreateMonitorEvent.Name = "afterAlarmCreateMonitorEvent";
            this.afterAlarmCreateMonitorEvent.Size = new System.Drawing.Size(235, 19);
            this.afterAlarmCreateMonitorEvent.TabIndex = 57;
            this.afterAlarmCreateMonitorEvent.Text = "Alarmfenster (Karte etc.) zurücksetzen";
            this.afterAlarmCreateMonitorEvent.UseVisualStyleBackColor = true;
            // 
            // afterAlarmDelayCombo
            // 
            this.afterAlarmDelayCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.afterAlarmDelayCombo.FormattingEnabled = true;
            this.afterAlarmDelayCombo.Items.AddRange(new object[] {
            "5 Minuten",
            "10 Minuten",
            "30 Minuten",
            "1 Stunde",
            "2 Stunden"});
            this.afterAlarmDelayCombo.Location = new System.Drawing.Point(45, 7);
            this.afterAlarmDelayCombo.Name = "afterAlarmDelayCombo";
            this.afterAlarmDelayCombo.Size = new System.Drawing.Size(121, 21);
            this.afterAlarmDelayCombo.TabIndex = 61;
            this.afterAlarmDelayCombo.SelectedIndexChanged += new System.EventHandler(this.afterAlarmDelayCombo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 15);
            this.label1.TabIndex = 60;
            this.label1.Text = "Nach:";
            // 
            // afterAlarmPerspectivesCombo
            // 
            this.afterAlarmPerspectivesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.afterAlarmPerspectivesCombo.Enabled = false;
            this.afterAlarmPerspectivesCombo.FormattingEnabled = true;
            this.afterAlarmPerspectivesCombo.Location = new System.Drawing.Point(189, 93);
            this.afterAlarmPerspectivesCombo.Name = "afterAlarmPerspectivesCombo";
            this.afterAlarmPerspectivesCombo.Size = new System.Drawing.Size(168, 21);
            this.afterAlarmPerspectivesCombo.TabIndex = 59;
            this.afterAlarmPerspectivesCombo.SelectedIndexChanged += new System.EventHandler(this.afterAlarmPerspectivesCombo_SelectedIndexChanged);
            // 
            // afterAlarmWindowStateCombo
            // 
            this.afterAlarmWindowStateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.afterAlarmWindowStateCombo.Enabled = false;
            this.afterAlarmWindowStateCombo.FormattingEnabled = true;
            this.afterAlarmWindowStateCombo.Items.AddRange(new object[] {
            "Vollbild anzeigen",
            "Maximieren",
            "Fenstergröße",
            "Minimieren"});
            this.afterAlarmWindowStateCombo.Location = new System.Drawing.Point(189, 64);
            this.afterAlarmWindowStateCombo.Name = "afterAlarmWindowStateCombo";
            this.afterAlarmWindowStateCombo.Size = new System.Drawing.Size(168, 21);
            this.afterAlarmWindowStateCombo.TabIndex = 58;
            this.afterAlarmWindowStateCombo.SelectedIndexChanged += new System.EventHandler(this.afterAlarmWindowStateCombo_SelectedIndexChanged);
            // 
            // afterAlarmBosMonWindowCheckBox
            // 
            this.afterAlarmBosMonWindowCheckBox.AutoSize = true;
            this.afterAlarmBosMonWindowCheckBox.Location = new System.Drawing.Point(3, 66);
            this.afterAlarmBosMonWindowCheckBox.Name = "afterAlarmBosMonWindowCheckBox";
            this.afterAlarmBosMonWindowCheckBox.Size = new System.Drawing.Size(122, 19);
            this.afterAlarmBosMonWindowCheckBox.TabIndex = 57;
            this.afterAlarmBosMonWindowCheckBox.Text = "BosMon Fenster:";
            this.afterAlarmBosMonWindowCheckBox.UseVisualStyleBackColor = true;
            this.afterAlarmBosMonWindowCheckBox.CheckedChanged += new System.EventHandler(this.afterAlarmBosMonWindowCheckBox_CheckedChanged);
            // 
            // afterAlarmChangePerspectiveCheckbox
            // 
            this.afterAlarmChangePerspectiveCheckbox.AutoSize = true;
            this.afterAlarmChangePerspectiveCheckbox.Location = new System.Drawing.Point(3, 93);
            this.afterAlarmChangePerspectiveCheckbox.Name = "afterAlarmChangePerspectiveCheckbox";
            this.afterAlarmChangePerspectiveCheckbox.Size = new System.Drawing.Size(150, 19);
            this.afterAlarmChangePerspectiveCheckbox.TabIndex = 56;
            this.afterAlarmChangePerspectiveCheckbox.Text = "Perspektive aktivieren:";
            this.afterAlarmChangePerspectiveCheckbox.UseVisualStyleBackColor = true;
            this.afterAlarmChangePerspectiveCheckbox.CheckedChanged += new System.EventHandler(this.afterAlarmChangePerspectiveCheckbox_CheckedChanged);
            // 
            // afterAlarmEnableScreensaverCheckbox
            // 
            this.afterAlarmEnableScreensaverCheckbox.AutoSize = true;
            this.afterAlarmEnableScreensaverCheckbox.Location = new System.Drawing.Point(3, 41);
            this.afterAlarmEnableScreensaverCheckbox.Name = "afterAlarmEnableScreensaverCheckbox";
            this.afterAlarmEnableScreensaverCheckbox.Size = new System.Drawing.Size(186, 19);
            this.afterAlarmEnableScreensaverCheckbox.TabIndex = 55;
            this.afterAlarmEnableScreensaverCheckbox.Text = "Bildschirmschoner aktivieren";
            this.afterAlarmEnableScreensaverCheckbox.UseVisualStyleBackColor = true;
            // 
            // bosMonGroupBox1
            // 
            this.bosMonGroupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.bosMonGroupBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // bosMonGroupBox1.ContentsPanel
            // 
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.alarmCreateMonitorEvent);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.alarmChangePerspectiveCheckbox);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.disableScreensaverTimeCombo);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.alarmDisableScreensaver);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.alarmPerspectivesCombo);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.alarmBosMonWindowCheckBox);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.alarmWindowStateCombo);
            this.bosMonGroupBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bosMonGroupBox1.ContentsPanel.Enabled = true;
            this.bosMonGroupBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.bosMonGroupBox1.ContentsPanel.Name = "ContentPanel";
            this.bosMonGroupBox1.ContentsPanel.Size = new System.Drawing.Size(365, 115);
            this.bosMonGroupBox1.ContentsPanel.TabIndex = 3;
            this.bosMonGroupBox1.ContentsPanel.Visible = true;
            this.bosMonGroupBox1.Location = new System.Drawing.Point(3, 3);
            this.bosMonGroupBox1.Name = "bosMonGroupBox1";
            this.bosMonGroupBox1.Size = new System.Drawing.Size(367, 145);
            this.bosMonGroupBox1.TabIndex = 53;
            this.bosMonGroupBox1.Title = "Bei Auslösung";
            // 
            // bosMonGroupBox2
            // 
            this.bosMonGroupBox2.BackColor = System.Drawing.SystemColors.Window;
            this.bosMonGroupBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // bosMonGroupBox2.ContentsPanel
            // 
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.afterAlarmCreateMonitorEvent);
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.afterAlarmDelayCombo);
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.afterAlarmEnableScreensaverCheckbox);
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.label1);
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.afterAlarmChangePerspectiveCheckbox);
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.afterAlarmPerspectivesCombo);
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.afterAlarmBosMonWindowCheckBox);
            this.bosMonGroupBox2.ContentsPanel.Controls.Add(this.afterAlarmWindowStateCombo);
            this.bosMonGroupBox2.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bosMonGroupBox2.ContentsPanel.Enabled = true;
            this.bosMonGroupBox2.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.bosMonGroupBox2.ContentsPanel.Name = "ContentPanel";
            this.bosMonGroupBox2.ContentsPanel.Size = new System.Drawing.Size(365, 139);
            this.bosMonGroupBox2.ContentsPanel.TabIndex = 3;
            this.bosMonGroupBox2.ContentsPanel.Visible = true;
            this.bosMonGroupBox2.Location = new System.Drawing.Point(3, 154);
            this.bosMonGroupBox2.Name = "bosMonGroupBox2";
            this.bosMonGroupBox2.Size = new System.Drawing.Size(367, 169);
            this.bosMonGroupBox2.TabIndex = 54;
            this.bosMonGroupBox2.Title = "Nach Auslösung";
            // 
            // EditScreenActionDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(374, 354);
            this.Controls.Add(this.bosMonGroupBox2);
            this.Controls.Add(this.bosMonGroupBox1);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditScreenActionDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Anzeige";
            this.Load += new System.EventHandler(this.EditScreensaverActionDlg_Load);
            this.bosMonGroupBox1.ContentsPanel.ResumeLayout(false);
            this.bosMonGroupBox1.ContentsPanel.PerformLayout();
            this.bosMonGroupBox1.ResumeLayout(false);
            this.bosMonGroupBox2.ContentsPanel.ResumeLayout(false);
            this.bosMonGroupBox2.ContentsPanel.PerformLayout();
            this.bosMonGroupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
