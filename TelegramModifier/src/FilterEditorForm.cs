/*
 * Lets the user edit the list of FilterConfiguration entries held by the module's settings store.
 * On load, the entries are placed in the lModifiers list box. Selecting one copies its values into
 * the detail controls. Edits set isDirty, and PersistPendingChanges writes them back into
 * selectedModifier when a text box loses focus, the selection changes, the test input changes,
 * Export runs or the form closes. Adding, reordering and importing change only the list box and
 * set listChanged; on closing, that flag makes the form rewrite the settings store from the list
 * box and ask the module to refresh its filters. Export and import use an XML configuration
 * storage with sections named Modifier0, Modifier1 and so on, plus a count.
 */
using System;

using System.Collections;
using System.IO;
using System.Windows.Forms;

using System.Collections.Generic;

using System.Linq;

using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;

using TelegramFilter.Filter;
using TelegramFilter.Gui;

internal sealed partial class FilterEditorForm : Form
{
    /// <summary>
    /// Settings store from the module; LoadModifiers reads its filter list and StoreModifiers
    /// replaces it.
    /// </summary>
    private readonly FilterSectionStore settings;
    private readonly TelegramModifierModule module;

    /// <summary>
    /// Set by the change and leave handlers when the detail controls may hold values not yet
    /// written into selectedModifier.
    /// </summary>
    private bool isDirty = false;
    /// <summary>
    /// Set when entries are added, imported or reordered; checked on closing to decide whether the
    /// settings store is rewritten.
    /// </summary>
    private bool listChanged = false;

    /// <summary>
    /// The entry the detail controls describe. PersistPendingChanges writes into this field rather
    /// than the list box's current item, so pending edits land on the entry they were made for.
    /// </summary>
    private FilterConfiguration selectedModifier;
    /// <summary>
    /// -1 while nothing is selected.
    /// </summary>
    private int selectedModifierIndex = -1;

    /// <summary>
    /// While true, lModifiers_SelectedIndexChanged returns at once, so the item swaps in
    /// SwapModifiers neither persist nor reload anything.
    /// </summary>
    private bool updatingUI = false;


    /// <summary>
    /// Opens a FilterEditorForm
    /// </summary>
    /// <param name="module">The owning module</param>
    public FilterEditorForm(TelegramModifierModule module)
    {
        if (null == module)
        {
            throw new BosMonArgumentNullException(nameof(module));
        }

        this.module = module;
        // A null store from the module is reported as an internal error instead of failing later.
        settings = module.GetSettings() ?? throw new BosMonInternalException(nameof(settings));

        InitializeComponent();
    }

    /// <summary>
    /// Swaps the items at a and b and keeps the selection on the same object. For example, if the
    /// selection is at 2 and 2 is swapped with 1, the selection moves to 1. The selection handler
    /// is suppressed here, so callers run it afterwards.
    /// </summary>
    private void SwapModifiers(int a, int b)
    {
        int selected = lModifiers.SelectedIndex;
        object o1 = lModifiers.Items[a];
        object o2 = lModifiers.Items[b];
        if (selected == a)
        {
            selected = b;
        }
        else if (selected == b)
        {
            selected = a;
        }

        // The finally block resets the guard even if an item assignment throws, so later selection
        // changes are not ignored.
        updatingUI = true;
        try
        {
            lModifiers.Items[a] = o2;
            lModifiers.Items[b] = o1;
            lModifiers.SelectedIndex = selected;
        }
        finally
        {
            updatingUI = false;
        }
    }

    /// <summary>
    /// Appends a new default entry and selects it. Selecting it raises the selection handler unless
    /// updatingUI is set.
    /// </summary>
    private void AddModifier()
    {
        FilterConfiguration modifier = new FilterConfiguration();
        int index = lModifiers.Items.Add(modifier);
        lModifiers.SelectedIndex = index;
    }

    /// <summary>
    /// After removal, the selection stays at the same index, which now holds the following entry.
    /// If the last entry was removed, the new last entry is selected. For example, removing index 2
    /// of 3 selects index 1. An emptied list gets no selection.
    /// </summary>
    private void RemoveSelectedModifier()
    {
        int selected = lModifiers.SelectedIndex;
        if (selected >= 0)
        {
            lModifiers.Items.RemoveAt(selected);
            if (selected < lModifiers.Items.Count)
            {
                lModifiers.SelectedIndex = selected;
            }
            else
            {
                if (lModifiers.Items.Count > 0)
                {
                    lModifiers.SelectedIndex = lModifiers.Items.Count - 1;
                }
            }
        }
    }

    /// <summary>
    /// Replaces the settings' filter list with the list box items in display order. Cast yields the
    /// same object references, so edits made through selectedModifier are included.
    /// </summary>
    private void StoreModifiers()
    {
        settings.GetFilters().Clear();
        IEnumerable<FilterConfiguration> modifiers = lModifiers.Items.Cast<FilterConfiguration>();
        settings.GetFilters().AddRange(modifiers);
    }

    /// <summary>
    /// Fills the list box with the very objects held by the settings' filter list, so later edits
    /// to an entry change that object directly.
    /// </summary>
    private void LoadModifiers()
    {
        lModifiers.Items.Clear();
        FilterConfiguration modifier;
        foreach (FilterConfiguration mod in settings.GetFilters())
        {
            modifier = mod;
            lModifiers.Items.Add(modifier);
        }
    }

    /// <summary>
    /// Copies an entry's values into the controls, and a null entry leaves them untouched. The Text
    /// source kind checks rRewrite and any other kind checks rExecute. cbLongDateTime shows the
    /// inverse of ignore-case. Setting the controls can raise their change handlers, which is why
    /// the selection handler clears isDirty afterwards.
    /// </summary>
    private void ShowForModifier(FilterConfiguration modifier)
    {
        if (null != modifier)
        {
            if (FilterConfiguration.ReplacementSource.Text == modifier.GetSourceKind())
            {
                rRewrite.Checked = true;
            }
            else
            {
                rExecute.Checked = true;
            }
            tName.Text = modifier.GetPattern();
            tStdIn.Text = modifier.GetReplacement();
            cbUseRegex.Checked = modifier.GetUseRegex();
            tExecutable.Text = modifier.GetFilePath();
            cbDisableModifications.Checked = modifier.GetStopOnFirstChange();
            cbLongDateTime.Checked = !modifier.GetIgnoreCase();
            if (null != eflModifierFilter)
            {
                eflModifierFilter.FilterList = modifier.GetFilterList();
            }
        }
    }

    /// <summary>
    /// Writes the controls' values into the selected modifier (the inverse of ShowForModifier). The
    /// source kind is set last: its reload compiles the rules with all the new values and options.
    /// </summary>
    private void PersistPendingChanges()
    {
        FilterConfiguration modifier = selectedModifier;
        if (null == modifier)
        {
            return;
        }
        try
        {
            modifier.SetUseRegex(cbUseRegex.Checked);
            modifier.SetStopOnFirstChange(cbDisableModifications.Checked);
            modifier.SetIgnoreCase(!cbLongDateTime.Checked);
            // Text values are written only when they differ, while the check box options are
            // written every time.
            if (modifier.GetPattern() != tName.Text)
            {
                modifier.SetPattern(tName.Text);
            }
            if (modifier.GetReplacement() != tStdIn.Text)
            {
                modifier.SetReplacement(tStdIn.Text);
            }
            if (modifier.GetFilePath() != tExecutable.Text)
            {
                modifier.SetFilePath(tExecutable.Text);
            }
            modifier.SetSourceKind(rRewrite.Checked ? FilterConfiguration.ReplacementSource.Text : FilterConfiguration.ReplacementSource.File);
        }
        catch (Exception ex)
        {
            // If a setter throws, the error is shown and the label is still refreshed with
            // whatever values were applied before the failure.
            BosMonErrorBox.Show(ex);
        }
        label4.Text = modifier.ToString();
    }

    /// <summary>
    /// Offers all entries, together with the list box's selected ones, in a checked dialog, then
    /// writes each checked entry to its own numbered section of a new XML storage.
    /// </summary>
    private void Export()
    {
        CheckedItemsDialog exportOptions = new CheckedItemsDialog(lModifiers.Items.Cast<FilterConfiguration>().ToArray(), lModifiers.SelectedItems.Cast<FilterConfiguration>().ToArray(), false);
        if (exportOptions.ShowDialog() == DialogResult.OK)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.OverwritePrompt = true;
            sfd.Title = "Select target location for modifiers...";
            sfd.Filter = @"XML files (*.xml)|*.xml|All files (*.*)|*.*";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                _ = sfd.FileName;

                int count = 0;
                IBosMonConfigurationStorage exportStorage = BosMonConfigurationFactory.CreateStorage("Telegram Filter Modifiers", sfd.FileName, "TelegramModifierEntry");
                foreach (FilterConfiguration modifier in exportOptions.GetCheckedItems())
                {
                    // SetStorage is applied to a clone, so this loop leaves the live entry's
                    // storage binding unchanged.
                    FilterConfiguration prepared = modifier.Clone();
                    IBosMonConfigurationStorage cfg = exportStorage.AddSection("Modifier" + count.ToString());
                    prepared.SetStorage(cfg);
                    count = count + 1;
                }

                // The count tells Import how many numbered sections to read.
                exportStorage.Write("Modifiers", count.ToString());
                exportStorage.Save();

                BosMonMessageBox.Show("Export completed successfully. Please note, that the above process did not export the \"Player File List\" used by the \"Automatically Record Radio\" functionality in \"TelegramDV Monitor\".", "Export completed");
            }
        }
    }

    /// <summary>
    /// Reads entries from an XML storage, lets the user check which to keep, and appends the
    /// checked ones to the list.
    /// </summary>
    private void Import()
    {
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Title = "Select target location for modifiers...";
        ofd.CheckFileExists = true;
        ofd.Filter = @"XML files (*.xml)|*.xml|All files (*.*)|*.*";
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            if (!File.Exists(ofd.FileName))
            {
                BosMonMessageBox.Show("Unable to locate specified file.", "Import failed");
            }
            _ = ofd.FileName;

            IBosMonConfigurationStorage importStorage;
            importStorage = BosMonConfigurationFactory.CreateStorage("Telegram Filter Modifiers", ofd.FileName, "TelegramModifierEntry");
            importStorage.Load();

            List<FilterConfiguration> pendingImports = new List<FilterConfiguration>();
            // Sections are read from Modifier0 upward and reading stops at the first missing one.
            // For example, with a count of 3 where only Modifier0 and Modifier2 exist, only
            // Modifier0 is imported.
            int count = importStorage.ReadInteger("Modifiers", 0);
            for (int i = 0; i < count; i++)
            {
                string section = "Modifier" + i;
                if (!importStorage.SectionExists(section))
                {
                    break;
                }

                pendingImports.Add(new FilterConfiguration(importStorage.GetSection(string.Format("Modifier{0}", i))));
            }

            if (pendingImports.Count == 0)
            {
                BosMonMessageBox.Show("No valid modifiers found within specified file.", "Import failed");
                return;
            }

            CheckedItemsDialog importOptions = new CheckedItemsDialog(pendingImports.ToArray(), true);
            if (importOptions.ShowDialog() == DialogResult.OK)
            {
                foreach (FilterConfiguration modifier in importOptions.GetCheckedItems())
                {
                    // Each kept entry is detached from the file's storage before it joins the
                    // list.
                    modifier.SetStorage(null);
                    lModifiers.Items.Add(modifier);
                }
                // Makes closing the form store the imported entries.
                listChanged = true;
            }
        }
    }

    private void rAction_CheckedChanged(object sender, EventArgs e)
    {
        isDirty = true;
    }

    /// <summary>
    /// Pending edits are persisted first, while selectedModifier still points at the previously
    /// shown entry. Then the new entry is shown, the move buttons are enabled according to its
    /// position, and isDirty is cleared, because filling the controls may have set it.
    /// </summary>
    private void lModifiers_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (updatingUI)
        {
            return;
        }

        if (isDirty)
        {
            PersistPendingChanges();
        }

        if (lModifiers.SelectedIndex >= 0)
        {
            selectedModifier = (FilterConfiguration)lModifiers.SelectedItem;
            selectedModifierIndex = lModifiers.SelectedIndex;

            panelWarning.Visible = true;
            pDetails.Visible = true;
            label4.Text = selectedModifier.ToString();
            bRemove.Enabled = true;
            bClone.Enabled = true;
            bMoveUp.Enabled = lModifiers.SelectedIndex > 0;
            bMoveDown.Enabled = lModifiers.SelectedIndex < (lModifiers.Items.Count - 1);

            ShowForModifier(selectedModifier);
            txtStdInReview.Text = string.Empty;
            isDirty = false;
        }
        else
        {
            selectedModifierIndex = -1;
            selectedModifier = null;

            panelWarning.Visible = false;
            pDetails.Visible = false;
            bRemove.Enabled = false;
            bMoveUp.Enabled = false;
            bMoveDown.Enabled = false;
            bClone.Enabled = false;
        }
    }

    private void bDisableModifications_CheckedChanged(object sender, EventArgs e)
    {
        isDirty = true;
    }

    private void tName_TextChanged(object sender, EventArgs e)
    {
        isDirty = true;
    }

    /// <summary>
    /// Selecting index 0 runs the selection handler. Both flags are then reset so the initial
    /// filling is not counted as an edit.
    /// </summary>
    private void EditFilterForm_Load(object sender, EventArgs e)
    {
        LoadModifiers();

        if (lModifiers.Items.Count > 0)
        {
            lModifiers.SelectedIndex = 0;
        }

        isDirty = false;
        listChanged = false;
    }

    private void tName_Leave(object sender, EventArgs e)
    {
        if (isDirty)
        {
            PersistPendingChanges();
            isDirty = false;
        }
    }

    private void tStdIn_Leave(object sender, EventArgs e)
    {
        if (isDirty)
        {
            PersistPendingChanges();
            isDirty = false;
        }
    }

    /// <summary>
    /// Pending edits are persisted before Apply, so the preview uses the current control values.
    /// </summary>
    private void txtStdInInput_TextChanged(object sender, EventArgs e)
    {
        if (isDirty)
        {
            PersistPendingChanges();
            isDirty = false;
        }

        if (null != selectedModifier)
        {
            txtStdInReview.Text = selectedModifier.Apply(txtStdInInput.Text);
        }
    }

    private void bClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void bAdd_Click(object sender, EventArgs e)
    {
        AddModifier();
        ShowForModifier(selectedModifier);
        lModifiers_SelectedIndexChanged(sender, e);

        // Makes closing the form store the added entry.
        listChanged = true;
    }

    /// <summary>
    /// Pending detail edits are written first so that StoreModifiers and RefreshFilters see them.
    /// The store is rewritten only when the list itself changed.
    /// </summary>
    private void EditFilterForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (isDirty)
        {
            PersistPendingChanges();
            isDirty = false;
        }
        if (listChanged)
        {
            StoreModifiers();
            listChanged = false;
            module.RefreshFilters();
        }
    }

    /// <summary>
    /// The selection handler is run explicitly because updatingUI suppressed it during the swap; it
    /// updates the move buttons for the new position.
    /// </summary>
    private void bMoveUp_Click(object sender, EventArgs e)
    {
        if (lModifiers.SelectedIndex > 0)
        {
            SwapModifiers(lModifiers.SelectedIndex, lModifiers.SelectedIndex - 1);
            listChanged = true;
            lModifiers_SelectedIndexChanged(sender, e);
        }
    }

    private void bMoveDown_Click(object sender, EventArgs e)
    {
        if (lModifiers.SelectedIndex < lModifiers.Items.Count - 1)
        {
            SwapModifiers(lModifiers.SelectedIndex, lModifiers.SelectedIndex + 1);
            listChanged = true;
            lModifiers_SelectedIndexChanged(sender, e);
        }
    }

    /// <summary>
    /// The chosen path is copied only if the file exists.
    /// </summary>
    private void bExecutableBrowse_Click(object sender, EventArgs e)
    {
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Title = "Select target location for modifiers...";
        ofd.Filter = @"All files (*.*)|*.*";
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            if (File.Exists(ofd.FileName))
            {
                tExecutable.Text = ofd.FileName;
            }
        }
    }

    private void bExportButton_Click(object sender, EventArgs e)
    {
        ContextMenuStrip menu = new ContextMenuStrip();
        menu.Items.Add("Import...", null, (s, a) => Import());
        // Export persists pending edits first so the clones carry the current values; isDirty is
        // left set.
        menu.Items.Add("Export...", null, (s, a) => { PersistPendingChanges(); Export(); });
        menu.Show(toolStrip1, bExportButton.Bounds.Left, bExportButton.Bounds.Bottom);
    }

    /// <summary>
    /// Shared leave handler that marks the detail controls as possibly changed.
    /// </summary>
    private void dirty_LeaveControl(object sender, EventArgs e)
    {
        isDirty = true;
    }

    /// <summary>
    /// Cleanup pending resources
    /// </summary>
    /// <param name="disposing">True when disposing</param>
    protected override void Dispose(bool disposing)
    {
        // Designer components are released only on an explicit dispose.
        if (disposing)
        {
            components?.Dispose();
        }
        base.Dispose(disposing);
    }
}
