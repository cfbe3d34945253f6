/*
 * Shows a read-only line "Groups: " followed by the display name of each stored group, joined with
 * "; ", where each name is looked up from its GSSI. SetGroups redraws only after the Load handler
 * has run, and Load itself renders whatever list was set before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TetraInput.Models;
using AddTelegramDescriptions;

sealed partial class GroupSummaryControl : UserControl
{
    Boolean loaded;
    IReadOnlyList<IGroupData> groups;

    public GroupSummaryControl()
    {
        InitializeComponent();
    }

    public IReadOnlyList<IGroupData> GetGroups()
    {
        return groups;
    }

    public void SetGroups(IReadOnlyList<IGroupData> groups)
    {
        this.groups = groups;

        if (loaded)
            UpdateDisplayText();
    }

    void UpdateDisplayText()
    {
        string groupText = String.Join("; ", GetGasIds(groups));
        textBoxGroups.Text = $"Groups: {groupText}";
    }

    /// <summary>
    /// Uses the long description first, then the short one, and falls back to the raw GSSI when no
    /// description exists or both are empty.
    /// </summary>
    string GetGroupName(string tsi)
    {
        BosMon.Data.Descriptions.TetraGssiDescription tgd = AddTelegramDescriptionsPlugin.GetTetraGssiDescription(tsi);
        if (tgd != null)
        {
            if (!String.IsNullOrEmpty(tgd.LongDescription))
                return tgd.LongDescription;
            if (!String.IsNullOrEmpty(tgd.ShortDescription))
                return tgd.ShortDescription;
        }
        return tsi;
    }

    IEnumerable<string> GetGasIds(IReadOnlyList<IGroupData> groups)
    {
        // A null list yields no names, so the box then shows just "Groups: ".
        if (groups == null)
            yield break;

        foreach (IGroupData group in groups)
        {
            yield return GetGroupName(group.Gssi);
        }
    }

    void GroupsOfGroupControl_Load(object sender, EventArgs e)
    {
        UpdateDisplayText();
        // Set after the first render so that later SetGroups calls refresh the text themselves.
        loaded = true;
    }
}
