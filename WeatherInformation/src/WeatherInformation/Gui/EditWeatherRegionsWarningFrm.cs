/*
 * Lets the user edit a caller-owned warning selection: which reporting sites it covers, its
 * minimum severity and its popup flag. On Load, the Build methods copy the selection into the
 * controls, and the modified flag is then cleared. Every later change event sets that flag again.
 * On OK, the Stuff methods copy the controls back into the selection, but only if the flag is set,
 * and the dialog result tells the caller whether anything was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;

namespace WeatherInformation.Gui
{
    /// <summary>
    /// Dialog that edits a WarningSelection in place: reporting sites, minimum severity and the
    /// popup flag. The selection is written only when OK is pressed after a change.
    /// </summary>
    public class EditWeatherRegionsWarningFrm : Form
    {
        /// <summary>
        /// Source of the location table, which supplies the regions and cells listed in the dialog.
        /// </summary>
        private WeatherMonitorController m_environment;
        /// <summary>
        /// Owned by the caller and changed in place; only the OK path with m_modified set writes to
        /// it.
        /// </summary>
        private WarningSelection m_warningProps;
        /// <summary>
        /// Set by every control change event, including those raised while the Build methods fill
        /// the controls.
        /// </summary>
        private bool m_modified = false;

        #region UI Stuff
        private System.ComponentModel.IContainer components = null;
        private BosMon.Gui.HorizRule horizRule1;
        private System.Windows.Forms.Button m_ok;
        private System.Windows.Forms.Button m_cancel;
        private System.Windows.Forms.Label m_regionsLabel;
        private System.Windows.Forms.CheckBox m_popupFormCheck;
        private System.Windows.Forms.Label m_minSeverityLabel;
        private System.Windows.Forms.ComboBox m_minSeverity;
        private BosMonListView m_observedListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label label1;
        #endregion

        /// <summary>
        /// Both arguments are required; the selection object is changed directly when the user
        /// confirms.
        /// </summary>
        internal EditWeatherRegionsWarningFrm(WeatherMonitorController environment, WarningSelection props)
        {
            // Both arguments are checked before InitializeComponent, so no controls are created
            // for a rejected call.
            if (environment == null || props == null)
                throw new BosMonArgumentNullException();

            m_environment = environment;
            m_warningProps = props;

            InitializeComponent();
        }
        /// <summary>
        /// Fills the list with one group per region and one item per cell, tagged with its cell id.
        /// Items whose id is in the stored selection start checked; a null selection leaves every
        /// item unchecked.
        /// </summary>
        private void BuildListView()
        {
            string[] checkedIds = m_warningProps.GetSourceIds();
            // ResumeLayout is in the finally block, so the list resumes layout even if reading the
            // location table throws.
            m_observedListView.SuspendLayout();
            try
            {
                foreach (ConfigCategory reg in m_environment.GetLocationTable().GetCategories())
                {
                    ListViewGroup lvg = new ListViewGroup(reg.Name);
                    m_observedListView.Groups.Add(lvg);
                    foreach (CellInfo cell in reg.Cells)
                    {
                        ListViewItem lvi = new ListViewItem(cell.Name, lvg);
                        // The tag holds the cell id, which StuffObservedListView reads back as a
                        // string.
                        lvi.Tag = cell.Id;
                        // Matching is exact string equality on the cell id. Checking an item here
                        // raises ItemChecked, which updates the count label and sets m_modified.
                        if (checkedIds != null && Array.IndexOf<string>(checkedIds, cell.Id) > -1)
                            lvi.Checked = true;
                        m_observedListView.Items.Add(lvi);
                    }
                }
            }
            finally
            {
                m_observedListView.ResumeLayout();
            }
        }
        /// <summary>
        /// Rebuilds the selection from the checked items' tags, so unchecking everything stores an
        /// empty array rather than null.
        /// </summary>
        private void StuffObservedListView()
        {
            // CheckedItems follows list order. For example, three checked cells give an array of
            // length 3 with ids in display order, regardless of the order they were clicked.
            string[] checkedIds = new string[m_observedListView.CheckedItems.Count];
            for (int i = 0; i < checkedIds.Length; i++)
                checkedIds[i] = (string)m_observedListView.CheckedItems[i].Tag;
            m_warningProps.SetSourceIds(checkedIds);
        }
        /// <summary>
        /// The combo indices 0 to 3 must stay in the same order as the Items list in
        /// InitializeComponent. A severity outside the four cases leaves the selection at -1, which
        /// the Load handler later sets to 0.
        /// </summary>
        private void BuildMinSeverity()
        {
            switch (m_warningProps.GetSeverity())
            {
                default:
                    return;
                case WeatherWarningSeverity.Minor:
                    m_minSeverity.SelectedIndex = 0;
                    break;
                case WeatherWarningSeverity.Moderate:
                    m_minSeverity.SelectedIndex = 1;
                    break;
                case WeatherWarningSeverity.Severe:
                    m_minSeverity.SelectedIndex = 2;
                    break;
                case WeatherWarningSeverity.Extreme:
                    m_minSeverity.SelectedIndex = 3;
                    break;
            }
        }
        /// <summary>
        /// Inverse of BuildMinSeverity. Any index outside 0 to 3 falls back to Minor.
        /// </summary>
        private void StuffMinSeverity()
        {
            // Preset so that a SelectedIndex of -1 or above 3 still stores Minor.
            WeatherWarningSeverity sev = WeatherWarningSeverity.Minor;
            switch (m_minSeverity.SelectedIndex)
            {
                case 0:
                    sev = WeatherWarningSeverity.Minor;
                    break;
                case 1:
                    sev = WeatherWarningSeverity.Moderate;
                    break;
                case 2:
                    sev = WeatherWarningSeverity.Severe;
                    break;
                case 3:
                    sev = WeatherWarningSeverity.Extreme;
                    break;
            }
            m_warningProps.SetSeverity(sev);
        }
        /// <summary>
        /// Only the severity is checked here; a selection with no sites passes.
        /// </summary>
        private bool ValidateParameters()
        {
            if (m_minSeverity.SelectedIndex < 0)
            {
                BosMonMessageBox.Show(Res.GetString(Res.WeatherWarningEditor_RegionEditor_SelectMinWarningLevel),
                    BosMon.BosMonClasses.Prefs.Texts.GetText(BosMon.BosMonClasses.Prefs.Texts.STR_ERROR));
                return false;
            }

            return true;
        }
        private void BuildPopupFormCheck()
        {
            // The enabled flag of the selection is shown as the popup check box. Setting it raises
            // CheckedChanged, which sets m_modified.
            bool check = m_warningProps.IsEnabled();
            m_popupFormCheck.Checked = check;
        }
        private void StuffPopupFormCheck()
        {
            bool check = m_popupFormCheck.Checked;
            m_warningProps.SetEnabled(check);
        }
        #region UI Event Handlers
        /// <summary>
        /// Building the controls raises ItemChecked and SelectedIndexChanged, which set m_modified,
        /// so the flag is reset only after all three builders have run.
        /// </summary>
        private void EditWeatherRegionsWarningFrm_Load(object sender, EventArgs e)
        {
            BuildListView();
            BuildMinSeverity();
            BuildPopupFormCheck();
            // Example: with 10 items and the first checked at index 7, top becomes 11 and is
            // clamped to 9, the last item.
            if (m_observedListView.CheckedIndices.Count > 0)
            {
                // Show a little bit more in case the user wants to add more
                int top = m_observedListView.CheckedIndices[0] + 4;
                if (top >= m_observedListView.Items.Count)
                    top = m_observedListView.Items.Count - 1;
                m_observedListView.EnsureVisible(top);
            }

            // Any earlier value comes from the Build methods, not from the user.
            m_modified = false;
            // This comes after the reset, so a default of Minor marks the dialog as modified and
            // OK will then save it.
            if (m_minSeverity.SelectedIndex == -1)
                m_minSeverity.SelectedIndex = 0;
        }
        private void m_observedListView_CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }
        private void m_observedListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            m_modified = true;
        }
        private void m_ok_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open and no DialogResult is set.
            if (!ValidateParameters())
                return;

            // An unchanged dialog returns Ignore, so the caller can tell "closed with OK but
            // nothing to save" apart from OK.
            if (m_modified)
            {
                // Each Stuff call writes a separate property of the selection, so their order does
                // not matter. Nothing is written unless validation passed and m_modified is set.
                StuffObservedListView();
                StuffMinSeverity();
                StuffPopupFormCheck();
                this.DialogResult = DialogResult.OK;
            }
            else
                this.DialogResult = DialogResult.Ignore;

            // DialogResult is set before Close, so the caller sees OK or Ignore.
            this.Close();
        }
        private void m_cancel_Click(object sender, EventArgs e)
        {
            // The designer also gives m_cancel a Cancel DialogResult and makes it the
            // CancelButton, so Escape ends up here too.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Keeps the "n selected" label in step with the check boxes and marks the dialog changed.
        /// </summary>
        private void m_observedListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Guards against a null CheckedItems collection. Example: with 3 checked items the
            // label reads the Resources prefix, then "3", then the Selected suffix.
            int checkCount = m_observedListView.CheckedItems == null ? 0 : m_observedListView.CheckedItems.Count;
            m_regionsLabel.Text = Res.GetString(Res.WeatherWarningEditor_RegionEditor_Resources) +
                checkCount.ToString() + Res.GetString(Res.WeatherWarningEditor_RegionEditor_Selected);
            m_modified = true;
        }
        private void m_minSeverity_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The order of the severity Items (Minor, Moderate, Severe, Extreme) fixes the indices 0
        /// to 3 that BuildMinSeverity and StuffMinSeverity rely on. m_ok is the AcceptButton, so
        /// Enter runs the same validation as clicking OK. The popup check box's CheckedChanged is
        /// wired to m_observedListView_CheckBoxCheckedChanged, and the Load handler is attached
        /// here, so Build runs only when the form is first shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.horizRule1 = new BosMon.Gui.HorizRule();
            this.m_ok = new System.Windows.Forms.Button();
            this.m_cancel = new System.Windows.Forms.Button();
            this.m_regionsLabel = new System.Windows.Forms.Label();
            this.m_popupFormCheck = new System.Windows.Forms.CheckBox();
            this.m_minSeverityLabel = new System.Windows.Forms.Label();
            this.m_minSeverity = new System.Windows.Forms.ComboBox();
            this.m_observedListView = new BosMonListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // horizRule1
            // 
            this.horizRule1.Location = new System.Drawing.Point(2, 281);
            this.horizRule1.Name = "horizRule1";
            this.horizRule1.Size = new System.Drawing.Size(275, 2);
            this.horizRule1.TabIndex = 0;
            // 
            // m_ok
            // 
            this.m_ok.Location = new System.Drawing.Point(125, 290);
            this.m_ok.Name = "m_ok";
            this.m_ok.Size = new System.Drawing.Size(75, 23);
            this.m_ok.TabIndex = 1;
            this.m_ok.Text = "OK";
            this.m_ok.UseVisualStyleBackColor = true;
            this.m_ok.Click += new System.EventHandler(this.m_ok_Click);
            // 
            // m_cancel
            // 
            this.m_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancel.Location = new System.Drawing.Point(206, 290);
            this.m_cancel.Name = "m_cancel";
            this.m_cancel.Size = new System.Drawing.Size(75, 23);
            this.m_cancel.TabIndex = 2;
            this.m_cancel.Text = "Cancel";
            this.m_cancel.UseVisualStyleBackColor = true;
            this.m_cancel.Click += new System.EventHandler(this.m_cancel_Click);
            // 
            // m_regionsLabel
            // 
            this.m_regionsLabel.AutoSize = true;
            this.m_regionsLabel.Location = new System.Drawing.Point(-1, 57);
            this.m_regionsLabel.Name = "m_regionsLabel";
            this.m_regionsLabel.Size = new System.Drawing.Size(56, 13);
            this.m_regionsLabel.TabIndex = 4;
            this.m_regionsLabel.Text = "Regions:";
            // 
            // m_popupFormCheck
            // 
            this.m_popupFormCheck.AutoSize = true;
            this.m_popupFormCheck.Location = new System.Drawing.Point(77, 33);
            this.m_popupFormCheck.Name = "m_popupFormCheck";
            this.m_popupFormCheck.Size = new System.Drawing.Size(123, 17);
            this.m_popupFormCheck.TabIndex = 5;
            this.m_popupFormCheck.Text = "Popup warning form";
            this.m_popupFormCheck.UseVisualStyleBackColor = true;
            this.m_popupFormCheck.CheckedChanged += new System.EventHandler(this.m_observedListView_CheckBoxCheckedChanged);
            // 
            // m_minSeverityLabel
            // 
            this.m_minSeverityLabel.AutoSize = true;
            this.m_minSeverityLabel.Location = new System.Drawing.Point(-1, 9);
            this.m_minSeverityLabel.Name = "m_minSeverityLabel";
            this.m_minSeverityLabel.Size = new System.Drawing.Size(73, 13);
            this.m_minSeverityLabel.TabIndex = 6;
            this.m_minSeverityLabel.Text = "Min severity:";
            // 
            // m_minSeverity
            // 
            this.m_minSeverity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_minSeverity.FormattingEnabled = true;
            this.m_minSeverity.Items.AddRange(new object[] {
            "Minor",
            "Moderate",
            "Severe",
            "Extreme"});
            this.m_minSeverity.Location = new System.Drawing.Point(78, 6);
            this.m_minSeverity.Name = "m_minSeverity";
            this.m_minSeverity.Size = new System.Drawing.Size(203, 21);
            this.m_minSeverity.TabIndex = 7;
            this.m_minSeverity.SelectedIndexChanged += new System.EventHandler(this.m_minSeverity_SelectedIndexChanged);
            // 
            // m_observedListView
            // 
            this.m_observedListView.CheckBoxes = true;
            this.m_observedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_observedListView.ForbidEmptySelection = true;
            this.m_observedListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_observedListView.Location = new System.Drawing.Point(2, 73);
            this.m_observedListView.Name = "m_observedListView";
            this.m_observedListView.Size = new System.Drawing.Size(279, 189);
            this.m_observedListView.TabIndex = 8;
            this.m_observedListView.UseCompatibleStateImageBehavior = false;
            this.m_observedListView.View = System.Windows.Forms.View.Details;
            this.m_observedListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_observedListView_ItemChecked);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 268;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(49, 265);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "You must select at least one weather reporting site.";
            // 
            // EditWeatherRegionsWarningFrm
            // 
            this.AcceptButton = this.m_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancel;
            this.ClientSize = new System.Drawing.Size(284, 315);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_observedListView);
            this.Controls.Add(this.m_minSeverity);
            this.Controls.Add(this.m_minSeverityLabel);
            this.Controls.Add(this.m_popupFormCheck);
            this.Controls.Add(this.m_regionsLabel);
            this.Controls.Add(this.m_cancel);
            this.Controls.Add(this.m_ok);
            this.Controls.Add(this.horizRule1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditWeatherRegionsWarningFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Regions";
            this.Load += new System.EventHandler(this.EditWeatherRegionsWarningFrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
