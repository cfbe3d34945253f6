/*
 * A dialog that edits one WarningSelection: its enabled flag, its severity and the set of source
 * ids it covers. On load it builds a tree of areas and a grouped checklist of zones from the
 * controller's warning catalog. It checks each entry whose code is among the selection's current
 * ids, then clears a change flag that control events set again. OK first requires a severity. Only
 * when something changed does it write the checked codes, the mapped severity and the enabled
 * state back and return OK; otherwise it returns Ignore and writes nothing. Tab captions show live
 * counts of checked entries, and the chosen tab is remembered across dialog instances.
 */
using System;
using System.Web;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using BosMon;
using BosMon.Xml;
using BosMon.Exceptions;
using BosMon.Gui;

namespace WeatherInformation.Gui
{
    public class EditAllWeatherWarningFrm
        :Form
    {
        WeatherMonitorController wwa;
        /// <summary>
        /// The selection being edited in place: it is read in OnLoad and written only from
        /// OnClickOK when hasChanged is set.
        /// </summary>
        WarningSelection weatherWarning;
        /// <summary>
        /// Set by every wired control change event and cleared at the end of OnLoad; it decides
        /// between writing back with OK and returning Ignore.
        /// </summary>
        bool hasChanged;

        /// <summary>
        /// Static, so it is shared by all instances: a dialog opened later reopens on the tab last
        /// selected in any earlier one.
        /// </summary>
        static int SavedTabIndex = 0;

        #region Windows form designer generated code

        private System.ComponentModel.IContainer components;
        private BosMon.Gui.HorizRule horizRule1;
        private Button btnOK;
        private Button btnCancel;
        private CheckBox chkForUse;
        private Label lblSeverity;
        private ComboBox cmbSeverity;
        private Label label1;
        private TabControl tabControl;
        private TabPage tabOblastPage;
        private TabPage tabSubjectPage;
        private BosMonListView subjectList;
        private ColumnHeader columnHeader1;
        private CheckableTreeView oblastTree;

        #region Constructor and Dispose

        /// <summary>
        /// Both arguments are required; a null one throws before any control is created. The saved
        /// tab index is applied only when it is non-negative and less than the page count.
        /// </summary>
        internal EditAllWeatherWarningFrm(WeatherMonitorController paWeatherWarningArea, WarningSelection paWeatherWarning)
        {
            if (paWeatherWarningArea == null || paWeatherWarning == null)
                throw new BosMonArgumentNullException();

            wwa = paWeatherWarningArea;
            weatherWarning = paWeatherWarning;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            if (tabControl.TabPages.Count > SavedTabIndex)
            {
                if (SavedTabIndex >= 0)
                    tabControl.SelectedIndex = SavedTabIndex;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose (disposing);
        }

        #endregion

        /// <summary>
        /// Besides the layout, this wires the handlers that drive the dialog: severity combo and
        /// enable checkbox to OnHasChanged, tree AfterCheck, list ItemChecked, tab switching, OK,
        /// Cancel and Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.horizRule1 = new BosMon.Gui.HorizRule();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.chkForUse = new CheckBox();
            this.lblSeverity = new Label();
            this.cmbSeverity = new ComboBox();
            this.label1 = new Label();
            this.oblastTree = new CheckableTreeView();
            this.tabControl = new TabControl();
            this.tabOblastPage = new TabPage();
            this.tabSubjectPage = new TabPage();
            this.subjectList = new BosMonListView();
            this.columnHeader1 = new ColumnHeader();
            this.tabControl.SuspendLayout();
            this.tabOblastPage.SuspendLayout();
            this.tabSubjectPage.SuspendLayout();
            this.SuspendLayout();
            //
            // horizRule1
            //
            this.horizRule1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.horizRule1.Location = new Point(2, 385);
            this.horizRule1.Name = "horizRule1";
            this.horizRule1.Size = new Size(288, 2);
            this.horizRule1.TabIndex = 0;
            //
            // btnOK
            //
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(150, 394);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(OnClickOK);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(231, 394);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Отмена";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(OnClickCancel);
            //
            // chkForUse
            //
            this.chkForUse.AutoSize = true;
            this.chkForUse.Location = new Point(77, 33);
            this.chkForUse.Name = "chkForUse";
            this.chkForUse.Size = new Size(123, 17);
            this.chkForUse.TabIndex = 5;
            this.chkForUse.Text = "Использовать";
            this.chkForUse.UseVisualStyleBackColor = true;
            this.chkForUse.CheckedChanged += new EventHandler(OnHasChanged);
            //
            // lblSeverity
            //
            this.lblSeverity.AutoSize = true;
            this.lblSeverity.Location = new Point(-1, 9);
            this.lblSeverity.Name = "lblSeverity";
            this.lblSeverity.Size = new Size(73, 13);
            this.lblSeverity.TabIndex = 6;
            this.lblSeverity.Text = "Опасность:";
            //
            // cmbSeverity
            //
            this.cmbSeverity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSeverity.FormattingEnabled = true;
            this.cmbSeverity.Items.AddRange(new object[] {
                "Неизвестная",
                "Умеренная",
                "Повышенная",
                "Высокая"});
            this.cmbSeverity.Location = new Point(78, 6);
            this.cmbSeverity.Name = "cmbSeverity";
            this.cmbSeverity.Size = new Size(203, 21);
            this.cmbSeverity.TabIndex = 7;
            this.cmbSeverity.SelectedIndexChanged += new EventHandler(OnHasChanged);
            //
            // label1
            //
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(74, 369);
            this.label1.Name = "label1";
            this.label1.Size = new Size(232, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Отметьте районы и объекты для оповещения";
            //
            // oblastTree
            //
            this.oblastTree.CascadeChecks = true;
            this.oblastTree.Dock = DockStyle.Fill;
            this.oblastTree.FullRowSelect = true;
            this.oblastTree.Location = new Point(3, 3);
            this.oblastTree.Name = "oblastTree";
            this.oblastTree.Size = new Size(291, 275);
            this.oblastTree.TabIndex = 16;
            this.oblastTree.AfterCheck += new TreeViewEventHandler(OnAfterCheck);
            //
            // tabControl
            //
            this.tabControl.Controls.Add(this.tabOblastPage);
            this.tabControl.Controls.Add(this.tabSubjectPage);
            this.tabControl.Location = new Point(3, 56);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(305, 307);
            this.tabControl.TabIndex = 17;
            this.tabControl.SelectedIndexChanged += new EventHandler(OnChangeTabIndex);
            //
            // tabOblastPage
            //
            this.tabOblastPage.Controls.Add(this.oblastTree);
            this.tabOblastPage.Location = new Point(4, 22);
            this.tabOblastPage.Name = "tabOblastPage";
            this.tabOblastPage.Padding = new Padding(3);
            this.tabOblastPage.Size = new Size(297, 281);
            this.tabOblastPage.TabIndex = 0;
            this.tabOblastPage.Text = "Районы";
            this.tabOblastPage.UseVisualStyleBackColor = true;
            //
            // tabSubjectPage
            //
            this.tabSubjectPage.Controls.Add(this.subjectList);
            this.tabSubjectPage.Location = new Point(4, 22);
            this.tabSubjectPage.Name = "tabSubjectPage";
            this.tabSubjectPage.Padding = new Padding(3);
            this.tabSubjectPage.Size = new Size(297, 281);
            this.tabSubjectPage.TabIndex = 1;
            this.tabSubjectPage.Text = "Объекты";
            this.tabSubjectPage.UseVisualStyleBackColor = true;
            //
            // subjectList
            //
            this.subjectList.CheckBoxes = true;
            this.subjectList.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1});
            this.subjectList.Dock = DockStyle.Fill;
            this.subjectList.ForbidEmptySelection = true;
            this.subjectList.HeaderStyle = ColumnHeaderStyle.None;
            this.subjectList.Location = new Point(3, 3);
            this.subjectList.Name = "subjectList";
            this.subjectList.Size = new Size(291, 275);
            this.subjectList.TabIndex = 14;
            this.subjectList.UseCompatibleStateImageBehavior = false;
            this.subjectList.View = View.Details;
            this.subjectList.ItemChecked += new ItemCheckedEventHandler(OnItemChecked);
            //
            // columnHeader1
            //
            this.columnHeader1.Width = 268;
            //
            // EditAllWeatherWarningFrm
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(309, 419);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbSeverity);
            this.Controls.Add(this.lblSeverity);
            this.Controls.Add(this.chkForUse);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.horizRule1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAllWeatherWarningFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Погодные предупреждения";
            this.Load += new EventHandler(OnLoad);
            this.tabControl.ResumeLayout(false);
            this.tabOblastPage.ResumeLayout(false);
            this.tabSubjectPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #region Control initialisation

        /// <summary>
        /// Builds one root per catalog category. Each leaf carries a code string in its Tag, and
        /// only such leaves are read back as selected codes. Intermediate nodes carry the category
        /// or cell object instead.
        /// </summary>
        void InitialiseTreeView()
        {
            //==============================================
            BosMon.Gui.TreeViewBeginEndUpdateHelper HelperOblastTree 
                =  new BosMon.Gui.TreeViewBeginEndUpdateHelper(oblastTree);
            try
            {
                //==============================================
                string[] codes = weatherWarning.GetSourceIds();

                // Array.IndexOf throws on a null array, so a missing id list becomes an empty one
                // and every leaf starts unchecked.
                if (codes == null)
                    codes = new string[0];

                foreach (ConfigCategory oblast in WeatherMonitorController.GetInstance().GetWarningCatalog().GetDestinationSetList())
                {
                    TreeNode oblastNode = new TreeNode(oblast.Name);
                    oblastNode.Tag = oblast;

                    // A cell with zero destinations adds no node at all.
                    foreach (CellInfo zone in oblast.Cells)
                    {
                        // A cell with exactly one destination is flattened into a single leaf
                        // under the category, with no intermediate cell node.
                        if (zone.Destinations.Count == 1)
                        {
                            ConfigOption zone_data = zone.Destinations[0];

                            TreeNode zoneNode = new TreeNode(zone_data.Name);
                            zoneNode.Tag = zone_data.Code;
                            zoneNode.Checked = Array.IndexOf(codes, zone_data.Code) >= 0;
                            oblastNode.Nodes.Add(zoneNode);
                        }
                        else if (zone.Destinations.Count > 1)
                        {
                            // With several destinations the cell gets its own node, tagged with
                            // the CellInfo object, and each destination becomes a checkable leaf
                            // beneath it.
                            TreeNode zoneNode = new TreeNode(zone.Name);
                            zoneNode.Tag = zone;

                            foreach (ConfigOption zone_data in zone.Destinations)
                            {
                                TreeNode zoneDataNode = new TreeNode(zone_data.Name);
                                zoneDataNode.Tag = zone_data.Code;
                                zoneDataNode.Checked = Array.IndexOf(codes, zone_data.Code) >= 0;
                                zoneNode.Nodes.Add(zoneDataNode);
                            }

                            oblastNode.Nodes.Add(zoneNode);
                        }
                    }

                    foreach (ConfigOption oData in oblast.SingleDestinations)
                    {
                        // Only single destinations whose Page is null are listed directly under
                        // the category.
                        if (oData.Page == null)
                        {
                            TreeNode oblastDataNode = new TreeNode(oData.Name);
                            oblastDataNode.Tag = oData.Code;
                            oblastDataNode.Checked = Array.IndexOf(codes, oData.Code) >= 0;
                            oblastNode.Nodes.Add(oblastDataNode);
                        }
                    }

                    oblastTree.Nodes.Add(oblastNode);
                }

                // Sorting by node text runs after every category is added, so the catalog's order
                // is not kept.
                oblastTree.Sort();
            }
            finally
            {
                // Disposed in finally so the helper is released even if reading the catalog throws
                // partway through.
                HelperOblastTree.Dispose();
            }
        }

        /// <summary>
        /// Lists every cell of every category as a checkable item inside a group named after its
        /// category. The item's Tag holds the cell Id, which is matched against the selection's
        /// ids.
        /// </summary>
        void InitialiseListView()
        {
            string[] codes = weatherWarning.GetSourceIds();

            BosMon.Gui.ListViewBeginEndUpdateHelper HelperSubjectList 
                = new BosMon.Gui.ListViewBeginEndUpdateHelper(subjectList);
            try
            {
                foreach (ConfigCategory oblast in WeatherMonitorController.GetInstance().GetWarningCatalog().GetDestinationSetList())
                {
                    ListViewGroup group = new ListViewGroup(oblast.Name);
                    subjectList.Groups.Add(group);

                    foreach (CellInfo zone in oblast.Cells)
                    {
                        ListViewItem item = new ListViewItem(zone.Name, group);
                        item.Tag = zone.Id;
                        // Here a null id list is handled by the guard instead of being replaced,
                        // leaving every item unchecked.
                        if (codes != null && Array.IndexOf(codes, zone.Id) > -1)
                            item.Checked = true;
                        subjectList.Items.Add(item);
                    }
                }
            }
            finally
            {
                HelperSubjectList.Dispose();
            }
        }

        /// <summary>
        /// Yields the Tag of every checked leaf node that carries a code string; parent nodes are
        /// only traversed, never returned. The stack makes the order depth-first and reversed
        /// relative to the tree.
        /// </summary>
        IEnumerable<string> GetSelectedOblastZones()
        {
            Stack<TreeNode> ptNodes = new Stack<TreeNode>();

            foreach (TreeNode oNode in oblastTree.Nodes)
            {
                ptNodes.Push(oNode);
            }

            while (ptNodes.Count > 0)
            {
                TreeNode node = ptNodes.Pop();

                // Nodes with children are expanded and never yielded themselves, whatever their
                // check state.
                if (node.Nodes.Count > 0)
                {
                    foreach (TreeNode childNode in node.Nodes)
                    {
                        ptNodes.Push(childNode);
                    }

                    continue;
                }

                // A category with no children reaches here as a leaf, but its Tag is a
                // ConfigCategory, so the string test keeps it out.
                if (node.Checked && node.Tag is string)
                    yield return (string)node.Tag;
            }
        }

        IEnumerable<string> GetSelectedSubjectTypes()
        {
            foreach (ListViewItem item in subjectList.CheckedItems)
            {
                yield return (string)item.Tag;
            }
        }

        /// <summary>
        /// Counts checked leaves with a string Tag below the given node by recursion, applying the
        /// same rule as GetSelectedOblastZones. For example, a category holding a cell node with
        /// three leaves, two of them checked, plus one checked direct leaf returns 3.
        /// </summary>
        int GetCheckedNodeCount(TreeNode paNode)
        {
            int count = 0;

            if (paNode.Nodes.Count > 0)
            {
                foreach (TreeNode node in paNode.Nodes)
                    count += GetCheckedNodeCount(node);
            }
            else
            {
                if (paNode.Checked && paNode.Tag is string)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// The first tab's caption gets the checked-leaf total in parentheses, for example " (3)",
        /// and falls back to the bare caption at zero.
        /// </summary>
        void AdjustTabPageText()
        {
            int AreasCount = 0;

            foreach (TreeNode ptNode in oblastTree.Nodes)
            {
                AreasCount += GetCheckedNodeCount(ptNode);
            }

            if (AreasCount == 0)
            {
                this.tabOblastPage.Text = "Районы";
                return;
            }

            this.tabOblastPage.Text = "Районы" + " (" + AreasCount.ToString() + ")";
        }

        void AdjustSubjPageText()
        {
            int SubjectTypesCount = subjectList.CheckedItems.Count;

            if (SubjectTypesCount == 0)
            {
                this.tabSubjectPage.Text = "Объекты";
                return;
            }

            this.tabSubjectPage.Text = "Объекты" + " (" + SubjectTypesCount.ToString() + ")";
        }

        /// <summary>
        /// Maps each enum value to a combo position. Any other value leaves the selection at -1,
        /// which OnLoad then replaces with 0.
        /// </summary>
        void InitialiseSeverity()
        {
            switch (weatherWarning.GetSeverity())
            {
                case WeatherWarningSeverity.Minor: this.cmbSeverity.SelectedIndex = 0;
                    break;
                case WeatherWarningSeverity.Moderate: this.cmbSeverity.SelectedIndex = 1;
                    break;
                case WeatherWarningSeverity.Severe: this.cmbSeverity.SelectedIndex = 2;
                    break;
                case WeatherWarningSeverity.Extreme: this.cmbSeverity.SelectedIndex = 3;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The reverse of InitialiseSeverity. An index outside 0 to 3 keeps the Minor default, but
        /// OnClickOK rejects -1 before this runs.
        /// </summary>
        void SetNewSeverity()
        {
            WeatherWarningSeverity newSeverity = WeatherWarningSeverity.Minor;

            switch (this.cmbSeverity.SelectedIndex)
            {
                case 0:
                    newSeverity = WeatherWarningSeverity.Minor;
                    break;

                case 1:
                    newSeverity = WeatherWarningSeverity.Moderate;
                    break;

                case 2:
                    newSeverity = WeatherWarningSeverity.Severe;
                    break;

                case 3:
                    newSeverity = WeatherWarningSeverity.Extreme;
                    break;
            }

            weatherWarning.SetSeverity(newSeverity);
        }

        bool ShowSeverityErrors()
        {
            if (this.cmbSeverity.SelectedIndex < 0)
            {
                BosMon.Gui.BosMonMessageBox.Show("Не выбран уровень опасности ЧС.", "Информация о типе ТС");
                return false;
            }
            return true;
        }

        void InitialiseForUse()
        {
            bool forUse = weatherWarning.IsEnabled();
            this.chkForUse.Checked = forUse;
        }

        void SetForUse()
        {
            bool forUse = chkForUse.Checked;
            weatherWarning.SetEnabled(forUse);
        }

        #endregion

        #endregion

        #region Event handlers
        void OnLoad(object sender, EventArgs e)
        {
            InitialiseTreeView();
            InitialiseListView();
            InitialiseSeverity();
            InitialiseForUse();
            AdjustTabPageText();
            AdjustSubjPageText();

            // Loading sets checkbox, combo and check states, which can raise the change handlers,
            // so the flag is cleared only after all of it.
            hasChanged = false;

            // This assignment raises SelectedIndexChanged after the flag was cleared, so a
            // selection with an unmapped severity opens as already changed.
            if (this.cmbSeverity.SelectedIndex == -1)
                this.cmbSeverity.SelectedIndex = 0;
        }

        void OnHasChanged(object sender, EventArgs e)
        {
            hasChanged = true;
        }

        void OnAfterItemCheck(object sender, ItemCheckEventArgs e)
        {
            hasChanged = true;
        }

        void OnAfterCheck(object sender, TreeViewEventArgs e)
        {
            hasChanged = true;
            AdjustTabPageText();
        }

        void OnClickOK(object sender, EventArgs e)
        {
            // An empty severity keeps the dialog open and writes nothing.
            if (!ShowSeverityErrors())
                return;

            if (hasChanged)
            {
                // The three write-backs run only together and only when a change was recorded.
                SetCodesFromDialog();

                SetNewSeverity();

                SetForUse();

                this.DialogResult = DialogResult.OK;
            }
            else
                this.DialogResult = DialogResult.Ignore;

            Close();
        }

        void OnClickCancel(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        void OnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            hasChanged = true;
            AdjustSubjPageText();
        }

        void OnChangeTabIndex(object sender, EventArgs e)
        {
            // Records the tab for the next dialog opened; the constructor reads it back.
            SavedTabIndex = tabControl.SelectedIndex;
        }

        #endregion

        #region SetCodes
        /// <summary>
        /// Codes from checked tree leaves come first, in the tree walk's reversed order, followed
        /// by the ids of checked list items. Duplicates are not removed. The combined array
        /// replaces the selection's previous ids.
        /// </summary>
        void SetCodesFromDialog()
        {
            List<string> codes = new List<string>(GetSelectedOblastZones());
            codes.AddRange(GetSelectedSubjectTypes());

            weatherWarning.SetSourceIds(codes.ToArray());
        }
        #endregion
    }
}
