/*
 * A dialog that lets the user choose TETRA ISSI descriptions, either by typing one ISSI or by
 * checking entries in a filterable list. The constructor copies the caller's selection into
 * _selectedDescriptions; list check events keep that list in sync while the dialog is open. The OK
 * handler replaces it with the typed ISSI plus the original selection when the list tab is not
 * active. GetSelectedDescriptions returns the result after the dialog closes. Window size and the
 * active tab are stored in static fields, so the next dialog instance reopens with them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Gui;

/// <summary>
/// Dialog form for picking TETRA ISSI descriptions and maybe also adding one by its ISSI
/// </summary>
sealed partial class DescriptionPickerForm : Form
{
    /// <summary>
    /// Source of every row in the list and of the entry looked up by typed ISSI; the constructor
    /// rejects a null cache.
    /// </summary>
    private readonly AddTelegramDescriptions.TetraIssiCache _issiCache;
    private static Size? _savedSize;
    private List<TetraIssiDescription> _selectedDescriptions;
    private readonly TetraIssiDescription[] _originalSelectedDescriptions;
    private string _filter = string.Empty;

    public DescriptionPickerForm(TetraIssiDescription[] originalSelectedDescriptions)
    {
        _issiCache = AddTelegramDescriptionsController.GetInstance().GetTetraIssiProvider().LocationDescriptions;
        if (_issiCache == null)
            throw new BosMonArgumentNullException(ResourceStrings.GetString(401569479));

        _originalSelectedDescriptions = originalSelectedDescriptions;
        // A separate list, so check changes never alter the caller's array, and OK can rebuild
        // from the untouched originals.
        _selectedDescriptions = new List<TetraIssiDescription>(originalSelectedDescriptions);
        InitializeComponent();
    }

    /// <summary>
    /// Static, so the last active tab carries over to the next dialog; it is applied in the Load
    /// handler.
    /// </summary>
    private static bool _issiTabSelected = true;

    public TetraIssiDescription[] GetSelectedDescriptions()
    {
        return _selectedDescriptions.ToArray();
    }

    private void FillList(bool changeColumnsSize)
    {
        using var lvbeuh = new ListViewBeginEndUpdateHelper(_listView);
        // Rebuilds every row from the cache, so rows reflect the current filter and selection.
        _listView.Items.Clear();
        foreach (TetraIssiDescription d in _issiCache)
        {
            if (d.IsEmpty())
                continue;
            // A row stays when the filter is empty or occurs, ignoring case, in the address, the
            // Opta, or the parent's long description.
            if (_filter.Length > 0 && d.Address.IndexOf(_filter, StringComparison.OrdinalIgnoreCase) < 0 && d.Opta.IndexOf(_filter, StringComparison.OrdinalIgnoreCase) < 0 &&
                (d.Parent == null || d.Parent.LongDescription.IndexOf(_filter, StringComparison.OrdinalIgnoreCase) < 0))
                continue;
            ListViewItem lvi = new ListViewItem(new string?[] { d.Address, d.Opta, TetraIssiDescription.GenNonNullString(d.Parent?.LongDescription) }) { Tag = d, Group = GetGroupForTetraIssiDescription(d), Checked = _selectedDescriptions.Contains(d) };

            _listView.Items.Add(lvi);
        }

        if (changeColumnsSize)
            _listView.AutoResizeColumnsByContentAndHeader();
    }

    private void _tbIssi_TextChanged(object sender, EventArgs e)
    {

    }

    private void _tbIssi_Leave(object sender, EventArgs e)
    {
        // Left-pads with zeros to eight characters, e.g. "1234" becomes "00001234"; longer text is
        // unchanged.
        _tbIssi.Text = _tbIssi.Text.PadLeft(8, '0');
    }

    private void _btOK_Click(object sender, EventArgs e)
    {
        if (!_rbListTab.Checked)
        {
            // Invalid ISSI text throws instead of closing the dialog.
            if (_rrIssiTab.Checked && TetraIssiDescription.IsAddressValid(_tbIssi.Text))
            {
                TetraIssiDescription d = _issiCache.GetByIssiText(_tbIssi.Text);
                // A non-empty Opta overwrites the value on the cached entry itself.
                if (_tbOpta.Text.Length > 0)
                    d.Opta = _tbOpta.Text;
                // Starts again from the original selection, dropping any checks made in the list,
                // then adds the typed entry once.
                _selectedDescriptions = new List<TetraIssiDescription>(_originalSelectedDescriptions);
                if (!_selectedDescriptions.Contains(d))
                    _selectedDescriptions.Add(d);
            }
            else
                throw new BosMonFormatException(ResourceStrings.GetString(401569505));
        }

        DialogResult = DialogResult.OK;
        Close();
    }

    private void _btCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();

    }

    private void _listView_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
        TetraIssiDescription d = e.Item.Tag as TetraIssiDescription;
        // The Contains test keeps the selection free of duplicates when a checked row is checked
        // again.
        if (e.Item.Checked && !_selectedDescriptions.Contains(d))
            _selectedDescriptions.Add(d);
        if (!e.Item.Checked)
            _selectedDescriptions.Remove(d);
    }

    private void _rbIssiTab_CheckedChanged(object sender, EventArgs e)
    {
        if (_rrIssiTab.Checked)
        {
            _issiTabSelected = true;
            _rbListTab.Checked = false;
        }
    }

    private void _btClearFilter_Click(object sender, EventArgs e)
    {
        _textBoxSearch.Text = string.Empty;
    }

    private void _textBoxSearch_TextChanged(object sender, EventArgs e)
    {
        _btClearFilter.Enabled = _textBoxSearch.Text.Length > 0;
        _filter = _textBoxSearch.Text;
        FillList(false);
    }

    private void DescriptionPickerForm_Load(object sender, EventArgs e)
    {
        if (_savedSize != null)
            Size = _savedSize.Value;
        FillList(true);
        // Groups start collapsed after the first fill, which also sizes the columns to their
        // content.
        _listView.SetGroupCollapse(BosMonListView.GroupState.AllCollapsed);
        if (_issiTabSelected)
            _rrIssiTab.Checked = true;
        else
            _rbListTab.Checked = true;
    }

    private void DescriptionPickerForm_ResizeEnd(object sender, EventArgs e)
    {
        _savedSize = Size;
    }

    private ListViewGroup GetGroupForTetraIssiDescription(TetraIssiDescription d)
    {
        if (d.Parent == null)
            return _listView.Groups[1];
        // Group 1 holds entries without a parent, group 0 selected entries, group 2 all others.
        return _listView.Groups[_selectedDescriptions.Contains(d) ? 0 : 2];
    }

    private void _rbListTab_CheckedChanged(object sender, EventArgs e)
    {
        if (_rbListTab.Checked)
        {
            _issiTabSelected = false;
            _rrIssiTab.Checked = false;
        }
    }

    private void _llCheckAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Only rows that pass the current filter change; each change goes through the ItemChecked
        // handler into the selection.
        foreach (ListViewItem l in _listView.Items)
            l.Checked = true;
    }

    private void _llUncheckAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        foreach (ListViewItem l in _listView.Items)
            l.Checked = false;
    }
}
