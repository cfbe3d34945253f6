/*
 * Dialog that edits an AlertSettings object for weather warnings: window title, selected
 * destination and severity cell IDs, minimum severity and an always-treat-as-new flag. On Load it
 * fills the controls from the settings and from the catalog of WeatherMonitorController, refreshes
 * the tab-label counts, and then clears the changed flag that the filling events had set. A tile
 * list on the left switches between two overlapping panels, and the last chosen panel and inner
 * tab are kept in static fields for the next instance. The button with text "$OK" (cancelButton)
 * validates, writes all sections back only if something changed, and closes with OK or Ignore.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;

internal sealed class WarningSettingsForm : Form
{
    /// <summary>
    /// Settings object that the Load handler reads and the save methods write back; the constructor
    /// rejects null, so no later method checks it.
    /// </summary>
    private AlertSettings configuration;

    /// <summary>
    /// Set by every input's change event and cleared at the end of the Load handler, because
    /// filling the controls fires those same events; it decides whether saving happens and whether
    /// the result is OK or Ignore.
    /// </summary>
    private bool changed;

    /// <summary>
    /// Auto-remembered last selected mode.
    /// </summary>
    private static int selectedMode;

    /// <summary>
    /// Index of the inner tab (destinations or severities), kept across instances like selectedMode
    /// and restored by the constructor if still in range.
    /// </summary>
    private static int selectedTab;

    /// <summary>
    /// Owns modeImages and is disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Two tiles: index 0 shows generalTab and index 1 shows weatherSectionsTab;
    /// ForbidEmptySelection and MultiSelect false keep the selection at one item.
    /// </summary>
    private BosMon.Gui.BosMonListView modeListView;

    private BosMon.Gui.HorizRule horizRule1;

    /// <summary>
    /// Carries DialogResult.Cancel and has no click handler, so it closes the dialog without
    /// saving.
    /// </summary>
    private System.Windows.Forms.Button okButton;

    /// <summary>
    /// Its click handler is the save path: a failed ValidateInput returns and leaves the dialog
    /// open; otherwise the four Save methods run only if changed is set.
    /// </summary>
    private System.Windows.Forms.Button cancelButton;

    private System.Windows.Forms.ImageList modeImages;

    private System.Windows.Forms.Panel generalTab;

    private BosMon.Gui.HorizRule horizRule2;

    private System.Windows.Forms.TextBox titleTextBox;

    private System.Windows.Forms.Label label1;

    /// <summary>
    /// Hidden label whose location serves as the common position of both panels.
    /// </summary>
    private System.Windows.Forms.Label label3;

    private System.Windows.Forms.Panel weatherSectionsTab;

    /// <summary>
    /// Drop-down list whose item index 0 to 3 maps to Minor, Moderate, Severe and Extreme in
    /// LoadMonitoredSeverity and SaveMonitoredSeverity.
    /// </summary>
    private System.Windows.Forms.ComboBox monitoredMinSeverity;

    private System.Windows.Forms.Label label5;

    private System.Windows.Forms.CheckBox alwaysTreatEventsAsNew;

    private System.Windows.Forms.Label hintTelegram;

    /// <summary>
    /// Tree of weather destinations to display.
    /// </summary>
    private CheckableTreeView treeView;

    private System.Windows.Forms.TabControl modeTabs;

    /// <summary>
    /// Its Text is rewritten with the checked-destination count by UpdateDestinationsTabLabel.
    /// </summary>
    private System.Windows.Forms.TabPage destinationsTab;

    private System.Windows.Forms.TabPage severitiesTab;

    /// <summary>
    /// Checkable list with one group per catalog category and one item per cell, each Tag holding
    /// the cell Id.
    /// </summary>
    private BosMon.Gui.BosMonListView severityListView;

    private System.Windows.Forms.ColumnHeader columnHeader1;

    public WarningSettingsForm(AlertSettings configuration)
    {
        if (configuration == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.configuration = configuration;

        this.InitializeComponent();

        // Puts both panels at the same spot so that toggling Visible in
        // modeListView_SelectedIndexChanged swaps them in place.
        this.generalTab.Location = this.weatherSectionsTab.Location = this.label3.Location;

        // Select remembered mode if there is one
        if (this.modeListView.Items.Count > selectedMode && selectedMode >= 0)
        {
            // Selecting the item raises SelectedIndexChanged, which makes the matching panel
            // visible; the range checks guard against a stored index beyond the current item
            // count.
            this.modeListView.Items[selectedMode].Selected = true;
        }

        if (this.modeTabs.TabPages.Count > selectedTab && selectedTab >= 0)
        {
            // Setting SelectedIndex fires modeTabs_SelectedIndexChanged, which stores the same
            // value back.
            this.modeTabs.SelectedIndex = selectedTab;
        }
    }

    private void LoadCurrentSettings()
    {
        this.titleTextBox.Text = this.configuration.WindowTitle;
    }

    private void LoadDestinations()
    {
        // Selected IDs are shared with LoadSeverities, because SaveMonitoredDestinations writes
        // both kinds into one array.
        string[] destinations = this.configuration.GetSelectedCellIds();
        this.treeView.SuspendLayout();
        try
        {
            // Get destination tree
            foreach (ConfigCategory set in WeatherMonitorController.GetInstance().GetWarningCatalog().GetDestinationSetList())
            {
                // Add the branches of this source set to the tree
                TreeNode setNode = new TreeNode(set.Name);
                // Node tags tell the kinds apart: a set node holds its ConfigCategory, a page node
                // its CellInfo, and only destination leaves hold a code string, which is what
                // GetDestinationsAdded and CountCheckedNodes test for.
                setNode.Tag = set;

                // Loop trough the individual pages, add this source set node to the tree
                foreach (CellInfo page in set.Cells)
                {
                    // A page with exactly one destination is flattened into the set; a page with
                    // zero destinations gets no node at all.
                    if (page.Destinations.Count == 1)
                    {
                        // A page with a single destination is added as a plain destination node
                        ConfigOption weatherInfo = page.Destinations[0];
                        TreeNode destNode = new TreeNode(weatherInfo.Name);
                        destNode.Tag = weatherInfo.Code;
                        destNode.Checked = Array.IndexOf<string>(destinations, weatherInfo.Code) >= 0;
                        setNode.Nodes.Add(destNode);
                    }
                    else if (page.Destinations.Count > 1)
                    {
                        // Add a page node, but only if it has destinations
                        TreeNode pageNode = new TreeNode(page.Name);
                        pageNode.Tag = page;

                        foreach (ConfigOption weatherInfo in page.Destinations)
                        {
                            TreeNode destNode = new TreeNode(weatherInfo.Name);
                            destNode.Tag = weatherInfo.Code;
                            destNode.Checked = Array.IndexOf<string>(destinations, weatherInfo.Code) >= 0;
                            pageNode.Nodes.Add(destNode);
                        }

                        setNode.Nodes.Add(pageNode);
                    }
                }

                // Add the individual destinations
                foreach (ConfigOption destination in set.SingleDestinations)
                {
                    // Add a weather info node, but only if it doesn't have a page
                    if (destination.Page == null)
                    {
                        TreeNode destNode = new TreeNode(destination.Name);
                        destNode.Tag = destination.Code;
                        destNode.Checked = Array.IndexOf<string>(destinations, destination.Code) >= 0;
                        setNode.Nodes.Add(destNode);
                    }
                }

                this.treeView.Nodes.Add(setNode);
            }
            // Sorting happens after all nodes are added, so the display order differs from catalog
            // order.
            this.treeView.Sort();
        }
        finally
        {
            this.treeView.ResumeLayout();
        }
    }


    private void LoadSeverities()
    {
        string[] severities = this.configuration.GetSelectedCellIds();
        this.severityListView.SuspendLayout();
        try
        {
            foreach (ConfigCategory severity in WeatherMonitorController.GetInstance().GetWarningCatalog().GetDestinationSetList())
            {
                // One group per category, for example a category with three cells yields a group
                // of three checkable items.
                ListViewGroup group = new ListViewGroup(severity.Name);
                this.severityListView.Groups.Add(group);
                foreach (CellInfo classification in severity.Cells)
                {
                    ListViewItem item = new ListViewItem(classification.Name, group);
                    item.Tag = classification.Id;
                    // An item starts checked when its Id appears in the stored selection; a null
                    // selection leaves all unchecked.
                    if (severities != null && Array.IndexOf<string>(severities, classification.Id) > -1)
                    {
                        item.Checked = true;
                    }

                    this.severityListView.Items.Add(item);
                }
            }
        }
        finally
        {
            this.severityListView.ResumeLayout();
        }
    }

    private IEnumerable<string> GetSeveritiesAdded()
    {
        foreach (ListViewItem item in this.severityListView.CheckedItems)
        {
            // Yields in CheckedItems order.
            yield return (string)item.Tag;
        }
    }

    /// <summary>
    /// This is an iterative depth-first walk that yields only checked leaves. Checked set or page
    /// nodes are ignored, and so is a leaf whose Tag is no code string (a set without cells). Because of the stack, codes come
    /// out in reverse sibling order, not in display order.
    /// </summary>
    private IEnumerable<string> GetDestinationsAdded()
    {
        Stack<TreeNode> stack = new Stack<TreeNode>();
        foreach (TreeNode node in this.treeView.Nodes)
        {
            stack.Push(node);
        }
        while (stack.Count > 0)
        {
            TreeNode tn = stack.Pop();
            if (tn.Nodes.Count > 0)
            {
                foreach (TreeNode tn2 in tn.Nodes)
                {
                    stack.Push(tn2);
                }
            }
            else if (tn.Checked && tn.Tag is string)
            {
                yield return (string)tn.Tag;
            }
        }
    }

    /// <summary>
    /// Counts the checked leaf nodes below the given branch.
    /// </summary>
    private int CountCheckedNodes(TreeNode branch)
    {
        int n = 0;
        // A node with children is counted only through its leaves, even if the node itself is
        // checked; a set with a two-destination page where one leaf is checked yields 1.
        if (branch.Nodes.Count > 0)
        {
            foreach (TreeNode node in branch.Nodes)
            {
                n += this.CountCheckedNodes(node);
            }
        }
        else if (branch.Checked && branch.Tag is string)
        {
            n++;
        }
        return n;
    }

    /// <summary>
    /// Updates the destinations tab label to show how many destinations are currently selected.
    /// </summary>
    private void UpdateDestinationsTabLabel()
    {
        int n = 0;

        // Recounts the whole tree on each call, since treeView_AfterCheck calls this for every
        // single check change.
        foreach (TreeNode node in this.treeView.Nodes)
        {
            n += this.CountCheckedNodes(node);
        }

        if (n == 0)
        {
            this.destinationsTab.Text = "$Destinations";
        }
        else
        {
            // With three checked leaves this produces "$Destinations (3) ", including the trailing
            // space.
            this.destinationsTab.Text = "$Destinations (" + n.ToString() + ") ";
        }
    }

    /// <summary>
    /// Updates the severities tab label to show how many severities are currently selected.
    /// </summary>
    private void UpdateSeveritiesTabLabel()
    {
        int n = this.severityListView.CheckedItems.Count;
        if (n == 0)
        {
            this.severitiesTab.Text = "$Severities";
        }
        else
        {
            this.severitiesTab.Text = "$Severities (" + n.ToString() + ") ";
        }
    }

    private void SaveGeneralTab()
    {
        this.configuration.WindowTitle = this.titleTextBox.Text;
    }

    private void SaveMonitoredDestinations()
    {
        // Destination codes come first, then severity Ids, and both go into the single array
        // stored by SetSelectedCellIds.
        System.Collections.Generic.List<string> destinations = new System.Collections.Generic.List<string>(this.GetDestinationsAdded());
        destinations.AddRange(this.GetSeveritiesAdded());
        this.configuration.SetSelectedCellIds(destinations.ToArray());
    }

    private void LoadMonitoredSeverity()
    {
        // A severity outside the four cases leaves the combo box unselected, which ValidateInput
        // then reports before any save.
        switch (this.configuration.GetMinimumSeverity())
        {
            case WeatherInformation.WeatherWarningSeverity.Minor:
                this.monitoredMinSeverity.SelectedIndex = 0;
                break;

            case WeatherInformation.WeatherWarningSeverity.Moderate:
                this.monitoredMinSeverity.SelectedIndex = 1;
                break;

            case WeatherInformation.WeatherWarningSeverity.Severe:
                this.monitoredMinSeverity.SelectedIndex = 2;
                break;

            case WeatherInformation.WeatherWarningSeverity.Extreme:
                this.monitoredMinSeverity.SelectedIndex = 3;
                break;
        }
    }

    private void SaveMonitoredSeverity()
    {
        // Minor is the fallback for any index outside 0 to 3; ValidateInput already rules out -1.
        WeatherInformation.WeatherWarningSeverity severity = WeatherInformation.WeatherWarningSeverity.Minor;
        switch (this.monitoredMinSeverity.SelectedIndex)
        {
            case 0:
                severity = WeatherInformation.WeatherWarningSeverity.Minor;
                break;
            case 1:
                severity = WeatherInformation.WeatherWarningSeverity.Moderate;
                break;
            case 2:
                severity = WeatherInformation.WeatherWarningSeverity.Severe;
                break;
            case 3:
                severity = WeatherInformation.WeatherWarningSeverity.Extreme;
                break;
        }
        this.configuration.SetMinimumSeverity(severity);
    }

    private void LoadAlwaysTreatAsNew()
    {
        bool alwaysTreatAsNew = this.configuration.GetAlwaysTreatEventsAsNew();
        this.alwaysTreatEventsAsNew.Checked = alwaysTreatAsNew;
    }

    private void SaveAlwaysTreatAsNew()
    {
        bool alwaysTreatAsNew = this.alwaysTreatEventsAsNew.Checked;
        this.configuration.SaveAlwaysTreatEventsAsNew(alwaysTreatAsNew);
    }

    private bool ValidateInput()
    {
        // SelectedIndex is -1 when LoadMonitoredSeverity matched no case and the user picked
        // nothing.
        if (this.monitoredMinSeverity.SelectedIndex < 0)
        {
            BosMonMessageBox.Show("dialog.weather.missingSeverity", "dialog.titleError");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called when the selection in the list of modes changes.
    /// </summary>
    private void modeListView_SelectedIndexChanged(object sender, EventArgs eventArgs)
    {
        // Both panels are hidden first, so only the one for the selected index ends up visible,
        // and none when nothing is selected.
        this.generalTab.Visible = false;
        this.weatherSectionsTab.Visible = false;
        // selecting nothing is actually possible programmatically (but users can't do that anymore)
        if (this.modeListView.SelectedIndices.Count == 1)
        {
            int index = this.modeListView.SelectedIndices[0];
            switch (index)
            {
                case 0:
                    this.generalTab.Visible = true;
                    break;
                case 1:
                    this.weatherSectionsTab.Visible = true;
                    break;
            }
            // Only a single selection updates the remembered mode; an empty selection keeps the
            // previous value.
            selectedMode = this.modeListView.SelectedIndices[0];
        }
    }

    private void titleTextBox_TextChanged(object sender, EventArgs eventArgs)
    {
        this.changed = true;
    }

    private void alwaysTreatEventsAsNew_CheckedChanged(object sender, EventArgs eventArgs)
    {
        this.changed = true;
    }

    private void treeView_AfterCheck(object sender, TreeViewEventArgs eventArgs)
    {
        this.changed = true;
        // Each check change refreshes the count in the destinations tab label.
        this.UpdateDestinationsTabLabel();
    }

    private void severityListView_ItemChecked(object sender, ItemCheckedEventArgs eventArgs)
    {
        this.changed = true;
        // Also fires while LoadSeverities checks items, which is why the Load handler clears
        // changed afterwards.
        this.UpdateSeveritiesTabLabel();
    }

    private void modeTabs_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Remembered in the static field so the next dialog instance reopens the same inner tab.
        WarningSettingsForm.selectedTab = this.modeTabs.SelectedIndex;
    }

    protected override void Dispose(bool disposing)
    {
        // components is only non-null after InitializeComponent has run.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Loads the setup form components.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Windows.Forms.ListViewItem weatherMode = new System.Windows.Forms.ListViewItem("dialog.weather.modeGeneral", 0);
        System.Windows.Forms.ListViewItem sectionsMode = new System.Windows.Forms.ListViewItem("dialog.weather.modeWeatherSections", 1);
        System.ComponentModel.ComponentResourceManager resources = new MissingResourceManager(typeof(WarningSettingsForm));
        this.modeListView = new BosMon.Gui.BosMonListView();
        this.modeImages = new System.Windows.Forms.ImageList(this.components);
        this.horizRule1 = new BosMon.Gui.HorizRule();
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.generalTab = new System.Windows.Forms.Panel();
        this.horizRule2 = new BosMon.Gui.HorizRule();
        this.titleTextBox = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.weatherSectionsTab = new System.Windows.Forms.Panel();
        this.modeTabs = new System.Windows.Forms.TabControl();
        this.destinationsTab = new System.Windows.Forms.TabPage();
        this.treeView = new CheckableTreeView();
        this.severitiesTab = new System.Windows.Forms.TabPage();
        this.severityListView = new BosMon.Gui.BosMonListView();
        this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this.hintTelegram = new System.Windows.Forms.Label();
        this.monitoredMinSeverity = new System.Windows.Forms.ComboBox();
        this.label5 = new System.Windows.Forms.Label();
        this.alwaysTreatEventsAsNew = new System.Windows.Forms.CheckBox();
        this.generalTab.SuspendLayout();
        this.weatherSectionsTab.SuspendLayout();
        this.modeTabs.SuspendLayout();
        this.destinationsTab.SuspendLayout();
        this.severitiesTab.SuspendLayout();
        this.SuspendLayout();
        // 
        // modeListView
        // 
        this.modeListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.modeListView.Dock = System.Windows.Forms.DockStyle.Left;
        this.modeListView.ForbidEmptySelection = true;
        this.modeListView.GridLines = true;
        this.modeListView.HideSelection = false;
        this.modeListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
        weatherMode,
        sectionsMode});
        this.modeListView.LargeImageList = this.modeImages;
        this.modeListView.Location = new System.Drawing.Point(0, 0);
        this.modeListView.MultiSelect = false;
        this.modeListView.Name = "modeListView";
        this.modeListView.Size = new System.Drawing.Size(105, 430);
        this.modeListView.TabIndex = 1;
        this.modeListView.TileSize = new System.Drawing.Size(100, 60);
        this.modeListView.UseCompatibleStateImageBehavior = false;
        this.modeListView.View = System.Windows.Forms.View.Tile;
        this.modeListView.SelectedIndexChanged += new System.EventHandler(this.modeListView_SelectedIndexChanged);
        // 
        // modeImages
        // 
        this.modeImages.Images.AddRange(MissingResourceManager.BlankImages(2)); // the image stream (resource modeImages.ImageStream) is not in the source
        this.modeImages.TransparentColor = System.Drawing.Color.Transparent;
        this.modeImages.Images.SetKeyName(0, "General.png");
        this.modeImages.Images.SetKeyName(1, "Weather.png");
        // 
        // horizRule1
        // 
        this.horizRule1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.horizRule1.Location = new System.Drawing.Point(112, 384);
        this.horizRule1.Name = "horizRule1";
        this.horizRule1.Size = new System.Drawing.Size(272, 2);
        this.horizRule1.TabIndex = 14;
        // 
        // okButton
        // 
        this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.okButton.Location = new System.Drawing.Point(336, 395);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 13;
        this.okButton.Text = "$Cancel";
        this.okButton.UseVisualStyleBackColor = true;
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cancelButton.Location = new System.Drawing.Point(255, 395);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 12;
        this.cancelButton.Text = "$OK";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(delegate(object sender, EventArgs eventArgs)
        {
            if (!this.ValidateInput())
            {
                return;
            }

            if (this.changed)
            {
                this.SaveGeneralTab();
                this.SaveMonitoredDestinations();
                this.SaveMonitoredSeverity();
                this.SaveAlwaysTreatAsNew();

                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Ignore;
            }
            this.Close();
        });
        // 
        // generalTab
        // 
        this.generalTab.Controls.Add(this.horizRule2);
        this.generalTab.Controls.Add(this.titleTextBox);
        this.generalTab.Controls.Add(this.label1);
        this.generalTab.Location = new System.Drawing.Point(423, 4);
        this.generalTab.Name = "generalTab";
        this.generalTab.Size = new System.Drawing.Size(300, 374);
        this.generalTab.TabIndex = 15;
        // 
        // horizRule2
        // 
        this.horizRule2.Location = new System.Drawing.Point(7, 48);
        this.horizRule2.Name = "horizRule2";
        this.horizRule2.Size = new System.Drawing.Size(230, 2);
        this.horizRule2.TabIndex = 2;
        // 
        // titleTextBox
        // 
        this.titleTextBox.Location = new System.Drawing.Point(50, 17);
        this.titleTextBox.Name = "titleTextBox";
        this.titleTextBox.Size = new System.Drawing.Size(228, 20);
        this.titleTextBox.TabIndex = 1;
        this.titleTextBox.TextChanged += new System.EventHandler(this.titleTextBox_TextChanged);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(10, 20);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(30, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "$Title";
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(113, 0);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(75, 13);
        this.label3.TabIndex = 16;
        this.label3.Text = "label3";
        this.label3.Visible = false;
        // 
        // weatherSectionsTab
        // 
        this.weatherSectionsTab.Controls.Add(this.modeTabs);
        this.weatherSectionsTab.Controls.Add(this.hintTelegram);
        this.weatherSectionsTab.Controls.Add(this.monitoredMinSeverity);
        this.weatherSectionsTab.Controls.Add(this.label5);
        this.weatherSectionsTab.Controls.Add(this.alwaysTreatEventsAsNew);
        this.weatherSectionsTab.Location = new System.Drawing.Point(111, 4);
        this.weatherSectionsTab.Name = "weatherSectionsTab";
        this.weatherSectionsTab.Size = new System.Drawing.Size(306, 374);
        this.weatherSectionsTab.TabIndex = 17;
        // 
        // modeTabs
        // 
        this.modeTabs.Controls.Add(this.destinationsTab);
        this.modeTabs.Controls.Add(this.severitiesTab);
        this.modeTabs.Location = new System.Drawing.Point(0, 48);
        this.modeTabs.Name = "modeTabs";
        this.modeTabs.SelectedIndex = 0;
        this.modeTabs.Size = new System.Drawing.Size(305, 307);
        this.modeTabs.TabIndex = 15;
        this.modeTabs.SelectedIndexChanged += new System.EventHandler(this.modeTabs_SelectedIndexChanged);
        // 
        // destinationsTab
        // 
        this.destinationsTab.Controls.Add(this.treeView);
        this.destinationsTab.Location = new System.Drawing.Point(4, 22);
        this.destinationsTab.Name = "destinationsTab";
        this.destinationsTab.Padding = new System.Windows.Forms.Padding(3);
        this.destinationsTab.Size = new System.Drawing.Size(297, 281);
        this.destinationsTab.TabIndex = 0;
        this.destinationsTab.Text = "$Destinations";
        this.destinationsTab.UseVisualStyleBackColor = true;
        // 
        // treeView
        // 
        this.treeView.DoNotDeleteOnExit = true;
        this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.treeView.FullRowSelect = true;
        this.treeView.Location = new System.Drawing.Point(3, 3);
        this.treeView.Name = "treeView";
        this.treeView.Size = new System.Drawing.Size(291, 275);
        this.treeView.TabIndex = 15;
        this.treeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCheck);
        // 
        // severitiesTab
        // 
        this.severitiesTab.Controls.Add(this.severityListView);
        this.severitiesTab.Location = new System.Drawing.Point(4, 22);
        this.severitiesTab.Name = "severitiesTab";
        this.severitiesTab.Padding = new System.Windows.Forms.Padding(3);
        this.severitiesTab.Size = new System.Drawing.Size(297, 281);
        this.severitiesTab.TabIndex = 1;
        this.severitiesTab.Text = "$Severities";
        this.severitiesTab.UseVisualStyleBackColor = true;
        // 
        // severityListView
        // 
        this.severityListView.CheckBoxes = true;
        this.severityListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.columnHeader1});
        this.severityListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.severityListView.ForbidEmptySelection = true;
        this.severityListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.severityListView.Location = new System.Drawing.Point(3, 3);
        this.severityListView.Name = "severityListView";
        this.severityListView.Size = new System.Drawing.Size(291, 275);
        this.severityListView.TabIndex = 14;
        this.severityListView.UseCompatibleStateImageBehavior = false;
        this.severityListView.View = System.Windows.Forms.View.Details;
        this.severityListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.severityListView_ItemChecked);
        // 
        // columnHeader1
        // 
        this.columnHeader1.Width = 268;
        // 
        // hintTelegram
        // 
        this.hintTelegram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.hintTelegram.AutoSize = true;
        this.hintTelegram.Location = new System.Drawing.Point(71, 358);
        this.hintTelegram.Name = "hintTelegram";
        this.hintTelegram.Size = new System.Drawing.Size(232, 13);
        this.hintTelegram.TabIndex = 14;
        this.hintTelegram.Text = "$Currently unusable";
        // 
        // monitoredMinSeverity
        // 
        this.monitoredMinSeverity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.monitoredMinSeverity.FormattingEnabled = true;
        this.monitoredMinSeverity.Items.AddRange(new object[] {
        "$Minor",
        "$Moderate",
        "$Severe",
        "$Extreme"});
        this.monitoredMinSeverity.Location = new System.Drawing.Point(78, 2);
        this.monitoredMinSeverity.Name = "monitoredMinSeverity";
        this.monitoredMinSeverity.Size = new System.Drawing.Size(220, 21);
        this.monitoredMinSeverity.TabIndex = 12;
        this.monitoredMinSeverity.SelectedIndexChanged += new System.EventHandler(delegate(Object o, System.EventArgs e)
        {
            this.changed = true;
        });
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Location = new System.Drawing.Point(2, 5);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(73, 13);
        this.label5.TabIndex = 11;
        this.label5.Text = "$MinimumSeverity";
        // 
        // alwaysTreatEventsAsNew
        // 
        this.alwaysTreatEventsAsNew.AutoSize = true;
        this.alwaysTreatEventsAsNew.Location = new System.Drawing.Point(78, 29);
        this.alwaysTreatEventsAsNew.Name = "alwaysTreatEventsAsNew";
        this.alwaysTreatEventsAsNew.Size = new System.Drawing.Size(123, 17);
        this.alwaysTreatEventsAsNew.TabIndex = 10;
        this.alwaysTreatEventsAsNew.Text = "$Always treat as new";
        this.alwaysTreatEventsAsNew.UseVisualStyleBackColor = true;
        this.alwaysTreatEventsAsNew.CheckedChanged += new System.EventHandler(this.alwaysTreatEventsAsNew_CheckedChanged);
        // 
        // WeatherSetup
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(424, 430);
        this.Controls.Add(this.weatherSectionsTab);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.generalTab);
        this.Controls.Add(this.horizRule1);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.modeListView);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "WeatherSetup";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "$Weather alerts";
        this.Load += new System.EventHandler(delegate(object sender, EventArgs eventArgs)
               {
                   this.LoadCurrentSettings();
                   this.LoadDestinations();
                   this.LoadSeverities();

                   this.LoadMonitoredSeverity();
                   this.LoadAlwaysTreatAsNew();

                   this.UpdateDestinationsTabLabel();
                   this.UpdateSeveritiesTabLabel();

                   this.changed = false;
               });
        this.generalTab.ResumeLayout(false);
        this.generalTab.PerformLayout();
        this.weatherSectionsTab.ResumeLayout(false);
        this.weatherSectionsTab.PerformLayout();
        this.modeTabs.ResumeLayout(false);
        this.destinationsTab.ResumeLayout(false);
        this.severitiesTab.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
