/*
 * Shows regions and their groups in a tree, filtered by text the user types, and passes the GSSI
 * of a double-clicked group node to the handlers added through AddRegionPicked. Filter text is
 * kept per plan id in a static dictionary shared by every instance, so a filter typed for one plan
 * comes back when a control for that plan loads again. SetSelectedKey should precede SetRegions so
 * the tree is built with that plan's filter. SetRegions and each filter change rebuild the whole
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TetraInput.Models;

sealed partial class RegionTreeControl : UserControl
{
    /// <summary>
    /// Every plan id in use needs an entry here, which the constructor and SetSelectedKey add,
    /// because UpdateTree and the handlers index it directly and would throw without one.
    /// </summary>
    static readonly Dictionary<int, string> filterTexts = new Dictionary<int, string>();

    EventHandler<GroupSelectedEventArgs> groupSelected;
    IReadOnlyDictionary<string, RegionInfo> _regions;
    int _planId;

    // Ctor ----------------------------

    public RegionTreeControl()
    {
        InitializeComponent();

        // _planId is still 0 at this point, so this seeds the entry for plan 0, which is used
        // until SetSelectedKey is called.
        if (!filterTexts.ContainsKey(_planId))
            filterTexts.Add(_planId, String.Empty);
    }

    // Public API ----------------------

    public void AddRegionPicked(EventHandler<GroupSelectedEventArgs> handler)
    {
        EventHandler<GroupSelectedEventArgs> current = groupSelected;
        EventHandler<GroupSelectedEventArgs> expected;
        // Lock-free add: the loop retries when another thread replaced groupSelected between the
        // read and the exchange, so no subscription is lost.
        do
        {
            expected = current;
            EventHandler<GroupSelectedEventArgs> newVal = (EventHandler<GroupSelectedEventArgs>)Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref groupSelected, newVal, expected);
        } while (current != expected);
    }

    public void RemoveRegionPicked(EventHandler<GroupSelectedEventArgs> handler)
    {
        EventHandler<GroupSelectedEventArgs> current = groupSelected;
        EventHandler<GroupSelectedEventArgs> expected;
        do
        {
            expected = current;
            EventHandler<GroupSelectedEventArgs> newVal = (EventHandler<GroupSelectedEventArgs>)Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref groupSelected, newVal, expected);
        } while (current != expected);
    }

    public sealed class GroupSelectedEventArgs
    {
        public readonly String Gssi;

        public GroupSelectedEventArgs(String gssi)
        {
            this.Gssi = gssi;
        }
    }

    public int GetSelectedKey()
    {
        return _planId;
    }

    public void SetSelectedKey(int planId)
    {
        _planId = planId;

        if (!filterTexts.ContainsKey(_planId))
            filterTexts.Add(_planId, String.Empty);
    }

    public IReadOnlyDictionary<string, RegionInfo> GetRegions()
    {
        return _regions;
    }

    public void SetRegions(IReadOnlyDictionary<string, RegionInfo> regions)
    {
        _regions = regions;
        UpdateTree(treeViewRegions, _regions);
    }

    public void ExpandAllNodes()
    {
        treeViewRegions.ExpandAll();
    }

    public void CollapseAllNodes()
    {
        treeViewRegions.CollapseAll();
    }

    // Helpers -------------------------

    void UpdateTree(TreeView treeView, IReadOnlyDictionary<string, RegionInfo> regions)
    {
        treeView.BeginUpdate();

        try
        {
            treeView.Nodes.Clear();

            if (regions != null && regions.Count > 0)
            {
                string filterText = filterTexts[_planId];

                foreach (RegionInfo region in regions.Values)
                {
                    TreeNode regionNode = new TreeNode(region.Name);

                    // A group is kept when there is no filter or when its name, SSI or region name
                    // contains the filter; for example, filter "north" keeps every group of region
                    // "North" even if no group name contains that word.
                    foreach (GroupAndRegion group in region.Groups.Values)
                    {
                        if (filterText.Length <= 0 || // no filter
                            MatchesFilter(filterText, region.Name, group.Name, group.Gtsi))
                        {
                            TreeNode groupNode = new TreeNode(group.Name)
                            {
                                Tag = group.Gtsi
                            };

                            regionNode.Nodes.Add(groupNode);
                        }
                    }

                    // Regions left with no groups after filtering are left out of the tree.
                    if (regionNode.Nodes.Count > 0)
                        treeView.Nodes.Add(regionNode);
                }

                // The expand and collapse links follow whether any regions were given, not whether
                // any node passed the filter.
                linkLabelExpandAll.Enabled = linkLabelCollapseAll.Enabled = true;
            }
            else
            {
                linkLabelExpandAll.Enabled = linkLabelCollapseAll.Enabled = false;
            }

            // With an active filter every node is expanded, so matching groups show at once.
            if (!String.IsNullOrEmpty(filterTexts[_planId]))
                treeView.ExpandAll();
        }
        finally
        {
            // EndUpdate runs in finally so the tree repaints again even if building it throws.
            treeView.EndUpdate();
        }
    }

    /// <summary>
    /// Case-insensitive substring test on the group name, then the SSI part of the GTSI, then the
    /// region name, stopping at the first match.
    /// </summary>
    internal static Boolean MatchesFilter(String filterText, String regionName, String groupName, String gtsi)
    {
        return ContainsIgnoreCase(groupName, filterText) ||
            ContainsIgnoreCase(TetraInput.Utils.TsiUtils.GetSsi(gtsi), filterText) ||
            ContainsIgnoreCase(regionName, filterText);
    }

    internal static Boolean ContainsIgnoreCase(String self, String text)
    {
        // A null field counts as empty, so it matches only an empty filter.
        if (self == null)
            self = String.Empty;

        return self.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    // Event Handlers ------------------

    void RegionFilterControl_Load(object sender, EventArgs e)
    {
        textBoxFilter.Text = filterTexts[_planId];
    }

    void TreeViewRegions_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        string gssi;

        // Only group nodes carry a GTSI tag; region nodes have none, so double-clicking them
        // raises nothing.
        if ((gssi = e.Node.Tag as string) != null)
        {
            groupSelected?.Invoke(this, new GroupSelectedEventArgs(gssi));
        }
    }

    void TextBoxFilter_TextChanged(object sender, EventArgs e)
    {
        filterTexts[_planId] = textBoxFilter.Text;
        buttonClearFilter.Enabled = filterTexts[_planId].Length > 0;
        UpdateTree(treeViewRegions, _regions);
    }

    void ButtonClearFilter_Click(object sender, EventArgs e)
    {
        // Clearing the text raises TextChanged, which resets the stored filter, disables this
        // button and rebuilds the tree.
        textBoxFilter.Text = String.Empty;
    }

    void LinkLabelExpandAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        treeViewRegions.ExpandAll();
    }

    void LinkLabelCollapseAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        treeViewRegions.CollapseAll();
    }
}
