/*
 * Shows a two-part picker for radio addresses: a recent-recipients list on top and a filterable
 * tree of organisations and their vehicles below. The list holds at most 10 entries, newest first.
 * It is loaded in the constructor from a static plugin property and written back only by
 * AddRecipientToHistory and AddRecipientsToHistory. The tree is rebuilt from the plugin's vehicle
 * descriptions on Load and on every filter change. Tree ticks are kept by address in a set, so
 * they survive rebuilds. Ticks in either part feed CheckedItems and raise ItemChecked, while
 * clicks, double clicks and Enter raise ItemClick with addresses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BosMon.Data.Descriptions;
using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Gui;
using TetraInput.Models;
using TetraInput.Utils;

namespace TetraUI.Gui
{
    /// <summary>
    /// The layout built in InitializeComponent is a horizontal split, with the history list in the
    /// upper panel and the filter box, expand/collapse links and tree in the lower one.
    /// </summary>
    public class VehiclesTreeView : UserControl
    {
        /// <summary>
        /// Exposed through StaticId and passed to the history load and save calls.
        /// </summary>
        private int _staticId;
        /// <summary>
        /// Addresses ticked in the tree, keyed by address rather than by node, so a rebuild can
        /// restore the ticks. Adding an address twice leaves one entry.
        /// </summary>
        private readonly HashSet<string> _selected = new HashSet<string>();
        /// <summary>
        /// Only stored by the setter. It reaches the filter box in Load, and the box writes it back
        /// on each change.
        /// </summary>
        private string _filterText;

        /// <summary>
        /// Backing delegates for the two public events. The handlers below invoke them directly and
        /// skip the call when no one subscribed.
        /// </summary>
        private EventHandler<VehicleClickEventArgs> _itemClick;
        private EventHandler<VehicleCheckEventArgs> _itemChecked;

        /// <summary>
        /// Setting this after Load has no visible effect until the filter box changes, because only
        /// Load copies it into the box.
        /// </summary>
        public string FilterText
        {
            get { return _filterText; }
            set { _filterText = value; }
        }

        /// <summary>
        /// Issi is the list item's text for history checks and the vehicle's Address for tree
        /// checks.
        /// </summary>
        public class VehicleCheckEventArgs
        {
            public readonly string Issi;
            public readonly bool Checked;
            public VehicleCheckEventArgs(bool @checked, string issi)
            {
                Checked = @checked;
                Issi = issi;
            }
        }

        /// <summary>
        /// Holds one address for a list click, a leaf double click or Enter, and every child
        /// address for a group double click.
        /// </summary>
        public class VehicleClickEventArgs
        {
            public readonly string[] Issis;
            public VehicleClickEventArgs(string[] issis)
            {
                Issis = issis;
            }
        }

        /// <summary>
        /// Raised by a history click, a tree double click, and Enter in the filter box when check
        /// boxes are off.
        /// </summary>
        public event EventHandler<VehicleClickEventArgs> ItemClick
        {
            add { _itemClick += value; }
            remove { _itemClick -= value; }
        }

        /// <summary>
        /// Raised for history items through the list's own ItemChecked event and for tree leaves
        /// from AfterCheck.
        /// </summary>
        public event EventHandler<VehicleCheckEventArgs> ItemChecked
        {
            add { _itemChecked += value; }
            remove { _itemChecked -= value; }
        }

        /// <summary>
        /// Yields checked history entries first, then every address ticked in the tree. An address
        /// checked in both places appears twice.
        /// </summary>
        public IEnumerable<string> CheckedItems
        {
            get
            {
                // As an iterator, this reads both collections only while the caller enumerates. A
                // tree tick in that time changes _selected, and the HashSet enumerator then
                // throws.
                foreach (var calledParty in this.vehiclesListView.CheckedItems)
                {
                    yield return ((ListViewItem)calledParty).Text;
                }

                foreach (var selected in _selected)
                {
                    yield return selected;
                }
            }
        }

        /// <summary>
        /// The getter reads only the list, so the two controls are assumed to stay in step through
        /// this setter. The value also decides what Enter does in the filter box.
        /// </summary>
        public bool CheckBoxes
        {
            get { return this.vehiclesListView.CheckBoxes; }
            set
            {
                this.vehiclesListView.CheckBoxes = value;
                this.vehiclesTreeView.CheckBoxes = value;
            }
        }

        public VehiclesTreeView()
        {
            // Must run first, because the history load writes into vehiclesListView, which it
            // creates.
            InitializeComponent();

            if (!this.DesignMode)
            {
                // This runs in the constructor, before a caller could set StaticId, so it always
                // sees 0. In any case the id is not used by the history methods.
                InitVehicleHistory(_staticId, this.vehiclesListView);
            }
        }

        /// <summary>
        /// Moves or inserts the single address at the top, then writes the whole list back to the
        /// shared property.
        /// </summary>
        public void AddRecipientToHistory(string address)
        {
            UpdateVehicleHistory(address, this.vehiclesListView);
            SaveVehicleHistory(_staticId, this.vehiclesListView);
        }

        /// <summary>
        /// Each address goes to the top in turn, so the last one ends first. For example, "1" then
        /// "2" gives "00000002", "00000001". The list is saved once, after all of them.
        /// </summary>
        public void AddRecipientsToHistory(IEnumerable<string> addresses)
        {
            foreach (string address in addresses)
            {
                UpdateVehicleHistory(address, this.vehiclesListView);
            }

            SaveVehicleHistory(_staticId, this.vehiclesListView);
        }

        /// <summary>
        /// Items are appended in stored order, so the first stored address lands at index 0,
        /// matching the newest-first order that SaveVehicleHistory writes. Stored strings are shown
        /// as they are, with no padding step here.
        /// </summary>
        private static void InitVehicleHistory(int stationId, ListView listView)
        {
            // The history is shared through a static plugin property, so every instance of this
            // control reads and writes the same list.
            var calledParties = TetraInput.TetraInputPlugin.SdsRecentRecipients;
            if (calledParties != null)
            {
                // Newest first
                foreach (var calledParty in calledParties)
                {
                    // The second column shows the Opta of the description looked up by the
                    // address's SSI.
                    var tetraIssiDescription = AddTelegramDescriptionsPlugin.GetTetraIssiDescription(TsiUtils.GetSsi(calledParty));
                    listView.Items.Add(new ListViewItem(new[] { calledParty, tetraIssiDescription.Opta }) { Tag = calledParty });
                }
            }
        }

        /// <summary>
        /// Replaces the shared property with every item's text in display order, index 0 first.
        /// Check states are not saved.
        /// </summary>
        private static void SaveVehicleHistory(int stationId, ListView listView)
        {
            // Select all and save
            var callParties = listView.Items.Cast<ListViewItem>()
                .Select(o => o.Text).ToArray();
            TetraInput.TetraInputPlugin.SdsRecentRecipients = callParties;
        }

        /// <summary>
        /// Puts one address at the top of the list and trims it to 10. The caller decides whether
        /// to save.
        /// </summary>
        private static void UpdateVehicleHistory(string calledParty, ListView listView)
        {
            // Addresses are stored left-padded to 8 digits, for example "4711" becomes "00004711".
            // Equal numbers written with a different padding then match an existing entry.
            calledParty = calledParty.PadLeft(8, '0');

            // An address already in the history is moved to the top, keeping its check state,
            // rather than added again.
            var callerItem = listView.Items.Cast<ListViewItem>().Where(o => o.Text == calledParty).FirstOrDefault();
            if (callerItem != null)
            {
                listView.Items.Remove(callerItem);
                listView.Items.Insert(0, callerItem);
            }
            else
            {
                // Only a new entry looks up its description. A moved entry keeps the text it
                // already shows.
                var tetraIssiDescription = AddTelegramDescriptionsPlugin.GetTetraIssiDescription(TsiUtils.GetSsi(calledParty));

                listView.Items.Insert(0, new ListViewItem(new[] { calledParty, tetraIssiDescription.Opta }) { Tag = calledParty });
            }

            // The history keeps at most 10 entries. Newest is at index 0, so anything past index 9
            // is dropped.
            while (listView.Items.Count > 10)
            {
                // Remove the oldest
                listView.Items.RemoveAt(10);
            }
        }

        /// <summary>
        /// Read and written only by this control, which passes it to the history methods.
        /// </summary>
        public int StaticId
        {
            get { return _staticId; }
            set { _staticId = value; }
        }

        /// <summary>
        /// Falls back from the short description to the long one, then to the bare address.
        /// </summary>
        private string GetNodeText(IDescription item)
        {
            // Used for organisation nodes. Unlike the vehicle overload, it adds no address suffix
            // and has no Opta step.
            if (item.ShortDescription.Length > 0)
            {
                return item.GetDisplayShortDescription();
            }

            if (item.LongDescription.Length > 0)
            {
                return item.GetDisplayLongDescription();
            }

            return item.Address;
        }
        /// <summary>
        /// Vehicle labels always end with the address, so vehicles with the same description can
        /// still be told apart. The first non-empty of short description, long description and Opta
        /// is used.
        /// </summary>
        private string GetNodeText(TetraIssiDescription item)
        {
            string text = string.Empty;

            if (item.ShortDescription.Length > 0)
            {
                text = item.GetDisplayShortDescription() + " - " + item.Address;
            }
            else if (item.LongDescription.Length > 0)
            {
                text = item.GetDisplayLongDescription() + " - " + item.Address;
            }
            else if (item.Opta.Length > 0)
            {
                text = item.Opta + " - " + item.Address;
            }
            else
            {
                text = item.Address;
            }
            return text;
        }
        /// <summary>
        /// Each VehicleDescription yields at most one top-level node, and only its
        /// TetraIssiDescription children count as vehicles. The filter is read from the text box,
        /// not from FilterText.
        /// </summary>
        private void PopulateVehiclesTree(TreeView treeView, IEnumerable<VehicleDescription> vehicleTrees)
        {
            // BeginUpdate and EndUpdate in a finally block keep the control from redrawing as each
            // node is added, even if building throws.
            treeView.BeginUpdate();
            try
            {
                treeView.Nodes.Clear();

                if (vehicleTrees != null)
                {
                    string filterText = this.vehiclesFilterTextBox.Text;

                    foreach (var vehicles in vehicleTrees)
                    {
                        // Trails the loop by one vehicle, so a vehicle's node is created only once
                        // the next vehicle shows the organisation has more than one.
                        TetraIssiDescription vehicle;

                        if (vehicles.Descriptions.Count == 0)
                        {
                            // Unlikely to happen, as these are only created from
                            // descriptions
                            continue;
                        }

                        TreeNode organisationNode = null;
                        int count = 0;
                        bool match = true;

                        // The organisation is tested first, on its own short description, long
                        // description and location. Opta and address are tested only on vehicles.
                        if (filterText.Length > 0)
                        {
                            match = vehicles.GetDisplayShortDescription()
                                .IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0
                                || vehicles.GetDisplayLongDescription()
                                .IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0
                                || vehicles.GetDisplayLocation()
                                .IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0;
                        }

                        vehicle = null;
                        foreach (IDescriptionWithParent child in vehicles.Descriptions)
                        {
                            if (child is TetraIssiDescription)
                            {
                                var childVehicle = (TetraIssiDescription)child;
                                count++;
                                // Once the organisation or any earlier vehicle matched, later
                                // vehicles are not tested, and every vehicle of a matching
                                // organisation is shown. An empty filter leaves match true, so
                                // nothing is filtered.
                                if (!match)
                                {
                                    match |= childVehicle.GetDisplayShortDescription().IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0
                                        || childVehicle.GetDisplayLongDescription().IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0
                                        || childVehicle.GetDisplayLocation().IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0
                                        || childVehicle.Opta.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0
                                        || childVehicle.Address.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0;
                                }
                                // The first vehicle only creates the organisation node. From the
                                // second vehicle on, the previous vehicle is added as a child, so
                                // with three vehicles two are added here and the third after the
                                // loop.
                                if (count == 1)
                                {
                                    // The cast picks the IDescription overload at compile time, so
                                    // the organisation text never gets the vehicle-style " -
                                    // address" suffix here.
                                    organisationNode = new TreeNode(GetNodeText(vehicles as IDescription));
                                }
                                else
                                {
                                    // Adds the previous vehicle, which was held back during the
                                    // last iteration.
                                    organisationNode.Nodes.Add(CreateNode(vehicle));
                                }
                                // After the loop this holds the last vehicle. A single-vehicle
                                // organisation uses it for its Tag and suffix.
                                vehicle = childVehicle;
                            }
                        }

                        // An organisation with no TetraIssiDescription children has count 0 and is
                        // never added, even when it matches.
                        if (match)
                        {
                            if (count == 1)
                            {
                                // A single-vehicle organisation is shown as one leaf. The Tag and
                                // the " - address" suffix make it behave like a vehicle node in
                                // AfterCheck and double click.
                                organisationNode.Tag = vehicle;
                                organisationNode.Checked = _selected.Contains(vehicle.Address);
                                organisationNode.Text += " - " + vehicle.Address;
                                treeView.Nodes.Add(organisationNode);
                            }
                            else if (count > 1)
                            {
                                organisationNode.Nodes.Add(CreateNode(vehicle));

                                // The parent starts checked only if every child is in _selected.
                                // This is set before the node joins the tree.
                                organisationNode.Checked = organisationNode.Nodes.Cast<TreeNode>().All(o => o.Checked);
                                // Top-level nodes are added in description order, but the designer
                                // sets Sorted on the tree, so they are shown sorted by text.
                                treeView.Nodes.Add(organisationNode);
                            }
                        }
                    }
                }

                // Expand and collapse are only enabled when the tree has something in it.
                this.vehiclesExpandLinkLabel.Enabled
                    = this.vehiclesCollapseLinkLabel.Enabled
                    = treeView.Nodes.Count > 0;

                // A non-empty filter shows every match expanded. Without a filter, nodes stay
                // collapsed after a rebuild.
                if (!string.IsNullOrEmpty(this.vehiclesFilterTextBox.Text))
                {
                    // Runs inside BeginUpdate, so expansion is drawn together with the rebuilt
                    // nodes.
                    treeView.ExpandAll();
                }

            }
            finally
            {
                // Redraw resumes here whether building finished or threw.
                treeView.EndUpdate();
            }
        }

        /// <summary>
        /// The node is not yet in a tree when Checked is set, so restoring the tick from _selected
        /// does not go through AfterCheck or raise ItemChecked.
        /// </summary>
        private TreeNode CreateNode(TetraIssiDescription vehicle)
        {
            var node = new TreeNode(GetNodeText(vehicle));
            node.Tag = vehicle;
            node.Checked = _selected.Contains(vehicle.Address);
            return node;
        }

        /// <summary>
        /// Fetches fresh descriptions on every call. Filtering always starts from the plugin's full
        /// set, not from the current tree.
        /// </summary>
        private void PopulateVehiclesTree()
        {
            // A null result leaves the current tree as it is instead of clearing it.
            var descriptions = AddTelegramDescriptionsPlugin.GetVehicleDescriptions(false);
            if (descriptions != null)
            {
                PopulateVehiclesTree(this.vehiclesTreeView, descriptions);
            }
        }

        /// <summary>
        /// Runs before the control is first shown, so a FilterText set by the caller after
        /// construction is applied here.
        /// </summary>
        private void vehiclesControl_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(FilterText))
            {
                // Setting the text raises TextChanged, which already rebuilds the tree, so the
                // rebuild below happens a second time.
                this.vehiclesFilterTextBox.Text = FilterText;
            }

            // VS designer may not load plugins
            if (!this.DesignMode)
            {
                PopulateVehiclesTree();
            }
        }

        /// <summary>
        /// Expands group nodes. Single-vehicle organisations are leaves and are unaffected.
        /// </summary>
        private void vehiclesExpandLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.vehiclesTreeView.ExpandAll();
        }

        private void vehiclesCollapseLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.vehiclesTreeView.CollapseAll();
        }

        /// <summary>
        /// Keeps FilterText in step with the box, so reading it later returns what the user typed.
        /// </summary>
        private void vehiclesFilterTextBox_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke rebuilds the whole tree from the plugin's descriptions.
            FilterText = this.vehiclesFilterTextBox.Text;
            // The clear button is usable only while there is text to clear.
            this.vehiclesFilterClearButton.Enabled = this.vehiclesFilterTextBox.Text.Length > 0;
            PopulateVehiclesTree();
        }

        private void vehiclesFilterClearButton_Click(object sender, EventArgs e)
        {
            // Clearing the box goes through TextChanged, which disables this button again and
            // rebuilds the unfiltered tree.
            this.vehiclesFilterTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Marking Enter as an input key sends it to this box's KeyDown instead of letting the form
        /// handle it as a dialog key. With check boxes on and an empty box, Enter is left to the
        /// form.
        /// </summary>
        private void vehiclesFilterTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Intercept Enter key
            if (e.KeyCode == Keys.Return && CheckBoxes && this.vehiclesFilterTextBox.Text.Length > 0)
            {
                e.IsInputKey = true;
            }
        }

        private void vehiclesFilterTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter can arrive here without the preview step when check boxes are off. That path
            // sends the raw typed text as an address.
            if (e.KeyCode == Keys.Return)
            {
                // Suppressing the key press stops the text box from beeping or inserting a
                // character for Enter.
                e.SuppressKeyPress = true;

                // With check boxes on, Enter adds the typed address to the history list and ticks
                // it instead of raising a click.
                if (CheckBoxes)
                {
                    try
                    {
                        CustomVehicleAdd(this.vehiclesFilterTextBox.Text);
                    }
                    catch (BosMonFormatException ex)
                    {
                        // Shown with this control as owner. The typed text stays in the box so it
                        // can be corrected.
                        MessageBox.Show(this, ex.Message);
                    }
                }
                else
                {
                    // Handle Enter key like double click
                    _itemClick?.Invoke(this,
                        new VehicleClickEventArgs(
                            new string[] { this.vehiclesFilterTextBox.Text }));
                }
            }
        }

        /// <summary>
        /// Parses the typed text as an address, puts it at the top of the history, ticks it and
        /// clears the filter. Parsing comes first, so bad input changes nothing.
        /// </summary>
        private void CustomVehicleAdd(string text)
        {
            // Input that cannot be parsed throws, the KeyDown handler reports it, and the filter
            // text stays in place.
            if (!TsiUtils.TryParseCalledParty(
                text, out string ad, out CALLED_PARTY_IDENTITY_TYPE adType))
            {
                throw new BosMonFormatException("Incorrect address format '" + text + "'");
            }

            // The hand-typed address goes only into the list, not into the saved history. It is
            // saved only when a caller uses AddRecipient(s)ToHistory.
            UpdateVehicleHistory(ad, this.vehiclesListView);

            // UpdateVehicleHistory always leaves the parsed address at index 0, so this checks the
            // entry just added or moved. Checking it raises ItemChecked.
            this.vehiclesListView.Items[0].Checked = true;
            // Clearing after a successful add restores the unfiltered tree through TextChanged.
            this.vehiclesFilterTextBox.Text = string.Empty;
        }

        /// <summary>
        /// The list allows only one selection, so SelectedItems[0] is the clicked row. Its text is
        /// the padded address, not the description.
        /// </summary>
        private void vehiclesListView_Click(object sender, EventArgs e)
        {
            if (this.vehiclesListView.SelectedItems.Count == 0)
            {
                return;
            }

            // Copying the delegate first keeps the null check and the call on the same instance if
            // a handler is removed in between.
            var itemClick = _itemClick;
            if (itemClick == null)
            {
                return;
            }

            itemClick(
                this,
                new VehicleClickEventArgs(
                    new string[] { this.vehiclesListView.SelectedItems[0].Text }));
        }

        /// <summary>
        /// Relays every check change in the history list, including the one made in code by
        /// CustomVehicleAdd.
        /// </summary>
        private void vehiclesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            var itemChecked = _itemChecked;
            if (itemChecked == null)
            {
                return;
            }
            itemChecked(
                this,
                new VehicleCheckEventArgs(
                    ((ListViewItem)e.Item).Checked, ((ListViewItem)e.Item).Text));
        }

        /// <summary>
        /// Keeps parent and child ticks consistent and mirrors leaf ticks into _selected. Only
        /// leaves raise ItemChecked.
        /// </summary>
        private void vehiclesTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Nodes.Count > 0)
            {
                // Update children
                if (e.Action != TreeViewAction.Unknown)
                {
                    // Captured before the loop because each child's AfterCheck recomputes the
                    // parent. When ticking a group of three, the first child sets the parent back
                    // to unchecked (one of three), and only the third sets it to checked again.
                    bool @checked = e.Node.Checked;
                    foreach (TreeNode child in e.Node.Nodes)
                    {
                        // Each assignment raises AfterCheck for the child leaf. That updates
                        // _selected and raises ItemChecked for each address.
                        child.Checked = @checked;
                    }
                }
            }
            else
            {
                // Any node without children is treated as a vehicle, including the collapsed
                // single-vehicle organisation nodes.
                var ad = ((TetraIssiDescription)e.Node.Tag).Address;
                if (e.Node.Checked)
                {
                    // A tick on a second node with the same address leaves one entry. Unticking
                    // either node removes it.
                    _selected.Add(ad);
                }
                else
                {
                    _selected.Remove(ad);
                }

                // Update parent
                if (e.Node.Parent != null)
                {
                    // This sets the parent from code with action Unknown, so the children above
                    // are left as they are.
                    e.Node.Parent.Checked = e.Node.Parent.Nodes.Cast<TreeNode>().All(o => o.Checked);
                }

                // Raised last, so a handler reading CheckedItems already sees the updated
                // _selected.
                this._itemChecked?.Invoke(this, new VehicleCheckEventArgs(e.Node.Checked, ad));
            }
        }

        /// <summary>
        /// Only direct children are collected. Groups here are one level deep, as
        /// PopulateVehiclesTree builds them.
        /// </summary>
        private void vehiclesTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Nodes.Count == 0)
            {
                // A leaf can also be a single-vehicle organisation, whose Tag is its only vehicle.
                var calledParty = (TetraIssiDescription)e.Node.Tag;
                if (_itemClick != null)
                {
                    _itemClick(this,
                        new VehicleClickEventArgs(new string[] { calledParty.Address }));
                }
            }
            else
            {
                // Addresses are sent in the order the children appear in the sorted tree.
                if (_itemClick != null)
                {
                    // Double-clicking a group sends all of its children's addresses in one event.
                    _itemClick(this,
                        new VehicleClickEventArgs(e.Node.Nodes
                        .Cast<TreeNode>().Select(o => ((TetraIssiDescription)o.Tag).Address).ToArray()));
                }
            }
        }

        /// <summary>
        /// Only components is disposed here. The child controls are handled by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The nested section boxes and split container are suspended first and resumed in reverse
        /// at the end, so layout runs once. The expand, collapse and clear controls start disabled
        /// until a rebuild or typed text enables them.
        /// </summary>
        private void InitializeComponent()
        {
            this.vehiclesFilterClearButton = new System.Windows.Forms.Button();
            this.vehiclesFilterTextBox = new System.Windows.Forms.TextBox();
            this.vehiclesFilterLabel = new System.Windows.Forms.Label();
            this.vehiclesTreeView = new System.Windows.Forms.TreeView();
            this.vehiclesListView = new BosMon.Gui.BosMonListView();
            this.vehicleColumnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.vehicleColumnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.vehiclesHistorySectionBox = new BosMon.Gui.BosMonSectionBox();
            this.vehiclesFilterSectionBox = new BosMon.Gui.BosMonSectionBox();
            this.vehiclesSplitContainer = new System.Windows.Forms.SplitContainer();
            this.vehiclesExpandLinkLabel = new System.Windows.Forms.LinkLabel();
            this.vehiclesCollapseLinkLabel = new System.Windows.Forms.LinkLabel();
            this.vehiclesHistorySectionBox.ContentsPanel.SuspendLayout();
            this.vehiclesHistorySectionBox.SuspendLayout();
            this.vehiclesFilterSectionBox.ContentsPanel.SuspendLayout();
            this.vehiclesFilterSectionBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vehiclesSplitContainer)).BeginInit();
            this.vehiclesSplitContainer.Panel1.SuspendLayout();
            this.vehiclesSplitContainer.Panel2.SuspendLayout();
            this.vehiclesSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // vehiclesCollapseLinkLabel
            // 
            this.vehiclesCollapseLinkLabel.AutoSize = true;
            this.vehiclesCollapseLinkLabel.Enabled = false;
            this.vehiclesCollapseLinkLabel.Location = new System.Drawing.Point(83, 50);
            this.vehiclesCollapseLinkLabel.Name = "vehiclesCollapseLinkLabel";
            this.vehiclesCollapseLinkLabel.Size = new System.Drawing.Size(69, 15);
            this.vehiclesCollapseLinkLabel.TabIndex = 44;
            this.vehiclesCollapseLinkLabel.TabStop = true;
            this.vehiclesCollapseLinkLabel.Text = "Pakolimo visus";
            this.vehiclesCollapseLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.vehiclesCollapseLinkLabel_LinkClicked);
            // 
            // vehiclesExpandLinkLabel
            // 
            this.vehiclesExpandLinkLabel.AutoSize = true;
            this.vehiclesExpandLinkLabel.Enabled = false;
            this.vehiclesExpandLinkLabel.Location = new System.Drawing.Point(3, 50);
            this.vehiclesExpandLinkLabel.Name = "vehiclesExpandLinkLabel";
            this.vehiclesExpandLinkLabel.Size = new System.Drawing.Size(71, 15);
            this.vehiclesExpandLinkLabel.TabIndex = 43;
            this.vehiclesExpandLinkLabel.TabStop = true;
            this.vehiclesExpandLinkLabel.Text = "Isskleisti visus";
            this.vehiclesExpandLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.vehiclesExpandLinkLabel_LinkClicked);
            // 
            // vehiclesFilterClearButton
            // 
            this.vehiclesFilterClearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.vehiclesFilterClearButton.Enabled = false;
            this.vehiclesFilterClearButton.Image = global::ImageResources.GetRefreshBitmap();
            this.vehiclesFilterClearButton.Location = new System.Drawing.Point(155, 5);
            this.vehiclesFilterClearButton.Name = "vehiclesFilterClearButton";
            this.vehiclesFilterClearButton.Size = new System.Drawing.Size(31, 23);
            this.vehiclesFilterClearButton.TabIndex = 42;
            this.vehiclesFilterClearButton.UseVisualStyleBackColor = true;
            this.vehiclesFilterClearButton.Click += new System.EventHandler(this.vehiclesFilterClearButton_Click);
            // 
            // vehiclesFilterTextBox
            // 
            this.vehiclesFilterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vehiclesFilterTextBox.Location = new System.Drawing.Point(33, 7);
            this.vehiclesFilterTextBox.Name = "vehiclesFilterTextBox";
            this.vehiclesFilterTextBox.Size = new System.Drawing.Size(119, 20);
            this.vehiclesFilterTextBox.TabIndex = 41;
            this.vehiclesFilterTextBox.TextChanged += new System.EventHandler(this.vehiclesFilterTextBox_TextChanged);
            this.vehiclesFilterTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.vehiclesFilterTextBox_KeyDown);
            this.vehiclesFilterTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.vehiclesFilterTextBox_PreviewKeyDown);
            // 
            // vehiclesFilterLabel
            // 
            this.vehiclesFilterLabel.AutoSize = true;
            this.vehiclesFilterLabel.Location = new System.Drawing.Point(3, 10);
            this.vehiclesFilterLabel.Name = "vehiclesFilterLabel";
            this.vehiclesFilterLabel.Size = new System.Drawing.Size(24, 15);
            this.vehiclesFilterLabel.TabIndex = 40;
            this.vehiclesFilterLabel.Text = "filtras";
            // 
            // vehiclesTreeView
            // 
            this.vehiclesTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vehiclesTreeView.Location = new System.Drawing.Point(0, 68);
            this.vehiclesTreeView.Name = "vehiclesTreeView";
            this.vehiclesTreeView.Sorted = true;
            this.vehiclesTreeView.Size = new System.Drawing.Size(189, 167);
            this.vehiclesTreeView.TabIndex = 39;
            this.vehiclesTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.vehiclesTreeView_AfterCheck);
            this.vehiclesTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.vehiclesTreeView_NodeMouseDoubleClick);
            // 
            // vehiclesListView
            // 
            this.vehiclesListView.AutoSizeLastColumn = true;
            this.vehiclesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.vehicleColumnHeader1,
            this.vehicleColumnHeader2});
            this.vehiclesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vehiclesListView.DoubleClickActivation = false;
            this.vehiclesListView.FullRowSelect = true;
            this.vehiclesListView.MultiSelect = false;
            this.vehiclesListView.HideSelection = false;
            this.vehiclesListView.Location = new System.Drawing.Point(0, 0);
            this.vehiclesListView.Name = "vehiclesListView";
            this.vehiclesListView.Size = new System.Drawing.Size(189, 113);
            this.vehiclesListView.TabIndex = 46;
            this.vehiclesListView.UseCompatibleStateImageBehavior = false;
            this.vehiclesListView.View = System.Windows.Forms.View.Details;
            this.vehiclesListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.vehiclesListView_ItemChecked);
            this.vehiclesListView.Click += new System.EventHandler(this.vehiclesListView_Click);
            // 
            // vehicleColumnHeader1
            // 
            this.vehicleColumnHeader1.Text = "ISSI";
            // 
            // vehicleColumnHeader2
            // 
            this.vehicleColumnHeader2.Text = "Aprašas";
            this.vehicleColumnHeader2.Width = 125;
            // 
            // vehiclesHistorySectionBox
            // 
            // 
            // vehiclesHistorySectionBox.ContentsPanel
            // 
            this.vehiclesHistorySectionBox.ContentsPanel.Controls.Add(this.vehiclesListView);
            this.vehiclesHistorySectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vehiclesHistorySectionBox.ContentsPanel.Enabled = true;
            this.vehiclesHistorySectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.vehiclesHistorySectionBox.ContentsPanel.Name = "sectionBoxShortContentsPanel";
            this.vehiclesHistorySectionBox.ContentsPanel.Size = new System.Drawing.Size(189, 113);
            this.vehiclesHistorySectionBox.ContentsPanel.TabIndex = 3;
            this.vehiclesHistorySectionBox.ContentsPanel.Visible = true;
            this.vehiclesHistorySectionBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vehiclesHistorySectionBox.Location = new System.Drawing.Point(0, 0);
            this.vehiclesHistorySectionBox.Name = "vehiclesHistorySectionBox";
            this.vehiclesHistorySectionBox.Size = new System.Drawing.Size(189, 141);
            this.vehiclesHistorySectionBox.TabIndex = 47;
            this.vehiclesHistorySectionBox.Title = "sectionBoxShortTitle";
            // 
            // vehiclesFilterSectionBox
            // 
            // 
            // vehiclesFilterSectionBox.ContentsPanel
            // 
            this.vehiclesFilterSectionBox.ContentsPanel.Controls.Add(this.vehiclesExpandLinkLabel);
            this.vehiclesFilterSectionBox.ContentsPanel.Controls.Add(this.vehiclesFilterLabel);
            this.vehiclesFilterSectionBox.ContentsPanel.Controls.Add(this.vehiclesFilterClearButton);
            this.vehiclesFilterSectionBox.ContentsPanel.Controls.Add(this.vehiclesFilterTextBox);
            this.vehiclesFilterSectionBox.ContentsPanel.Controls.Add(this.vehiclesTreeView);
            this.vehiclesFilterSectionBox.ContentsPanel.Controls.Add(this.vehiclesCollapseLinkLabel);
            this.vehiclesFilterSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vehiclesFilterSectionBox.ContentsPanel.Enabled = true;
            this.vehiclesFilterSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.vehiclesFilterSectionBox.ContentsPanel.Name = "sectionBoxShortContentsPanel";
            this.vehiclesFilterSectionBox.ContentsPanel.Size = new System.Drawing.Size(189, 235);
            this.vehiclesFilterSectionBox.ContentsPanel.TabIndex = 3;
            this.vehiclesFilterSectionBox.ContentsPanel.Visible = true;
            this.vehiclesFilterSectionBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vehiclesFilterSectionBox.Location = new System.Drawing.Point(0, 0);
            this.vehiclesFilterSectionBox.Name = "vehiclesFilterSectionBox";
            this.vehiclesFilterSectionBox.Size = new System.Drawing.Size(189, 263);
            this.vehiclesFilterSectionBox.TabIndex = 48;
            this.vehiclesFilterSectionBox.Title = "radiofonų tinklas";
            // 
            // vehiclesSplitContainer
            // 
            this.vehiclesSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vehiclesSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.vehiclesSplitContainer.Name = "vehiclesSplitContainer";
            this.vehiclesSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // vehiclesSplitContainer.Panel1
            // 
            this.vehiclesSplitContainer.Panel1.Controls.Add(this.vehiclesHistorySectionBox);
            // 
            // vehiclesSplitContainer.Panel2
            // 
            this.vehiclesSplitContainer.Panel2.Controls.Add(this.vehiclesFilterSectionBox);
            this.vehiclesSplitContainer.Size = new System.Drawing.Size(189, 408);
            this.vehiclesSplitContainer.SplitterDistance = 141;
            this.vehiclesSplitContainer.TabIndex = 45;
            // 
            // VehiclesTreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vehiclesSplitContainer);
            this.Name = "VehiclesTreeView";
            this.Size = new System.Drawing.Size(189, 408);
            this.Load += new System.EventHandler(this.vehiclesControl_Load);
            this.vehiclesHistorySectionBox.ContentsPanel.ResumeLayout(false);
            this.vehiclesHistorySectionBox.ResumeLayout(false);
            this.vehiclesFilterSectionBox.ContentsPanel.ResumeLayout(false);
            this.vehiclesFilterSectionBox.ContentsPanel.PerformLayout();
            this.vehiclesFilterSectionBox.ResumeLayout(false);
            this.vehiclesSplitContainer.Panel1.ResumeLayout(false);
            this.vehiclesSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vehiclesSplitContainer)).EndInit();
            this.vehiclesSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.LinkLabel vehiclesCollapseLinkLabel;
        private System.Windows.Forms.LinkLabel vehiclesExpandLinkLabel;
        private System.Windows.Forms.Button vehiclesFilterClearButton;
        private System.Windows.Forms.TextBox vehiclesFilterTextBox;
        private System.Windows.Forms.Label vehiclesFilterLabel;
        /// <summary>
        /// Filled only by PopulateVehiclesTree. Its ticks are mirrored into _selected.
        /// </summary>
        private System.Windows.Forms.TreeView vehiclesTreeView;
        /// <summary>
        /// The recent-recipients history. Item text is the address and is what gets saved.
        /// </summary>
        private BosMon.Gui.BosMonListView vehiclesListView;
        private System.Windows.Forms.ColumnHeader vehicleColumnHeader1;
        private System.Windows.Forms.ColumnHeader vehicleColumnHeader2;
        private BosMon.Gui.BosMonSectionBox vehiclesHistorySectionBox;
        private BosMon.Gui.BosMonSectionBox vehiclesFilterSectionBox;
        /// <summary>
        /// Its top panel holds the history section and its bottom panel the filter section, divided
        /// at a fixed initial distance.
        /// </summary>
        private System.Windows.Forms.SplitContainer vehiclesSplitContainer;
    }
}
