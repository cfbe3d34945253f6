/*
 * Modal dialog that edits one notification template: an address text, a set of checked telegram
 * sources and a filter list. The constructor gives the filter control a list built from the given
 * template, or an empty one. The Load handler fills the address box and the source checklist.
 * Control events set the shared modified flag. On OK, a new or changed entry is validated and
 * rebuilt by UpdateInputChannel into a fresh template, which GetResultFilter returns; after any
 * other outcome it returns the template passed in, which may be null.
 */
using System;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Gui;
using BosMon.Exceptions;

/// <summary>
/// Dialog for editing the address, the sources and the filters
/// </summary>
internal sealed class SourceFilterForm : Form
{

    #region instance variables

    /// <summary>
    /// Set by the address box, the source checklist and the filter control; OnButtonOkClicked reads
    /// it to decide whether the entry must be validated and rebuilt.
    /// </summary>
    private bool modified;
    private TelegramBridge bridge;
    /// <summary>
    /// The template passed in, or null for a new entry; replaced by a newly built template when OK
    /// succeeds.
    /// </summary>
    private NotificationTemplate inChannelParameter;

    #endregion


    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="bridge">bridge</param>
    /// <param name="template">template to edit, or null</param>
    public SourceFilterForm(TelegramBridge bridge, NotificationTemplate template)
    {
        if (bridge == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.bridge = bridge;
        this.inChannelParameter = template;
        InitializeComponent();

        // Default result, so closing the dialog by any path other than a successful OK reports
        // Cancel.
        this.DialogResult = DialogResult.Cancel;
        if (inChannelParameter != null)
        {
            // The filter control edits a new FilterList constructed from the template's filters;
            // the edits reach a template only through UpdateInputChannel.
            filterlistEdit.FilterList = new TelegramFilter.Filter.FilterList(
                inChannelParameter.GetFilterList());
        }
        else
        {
            filterlistEdit.FilterList = new TelegramFilter.Filter.FilterList();
        }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Returns the edited template
    /// </summary>
    /// <returns>edited template</returns>
    public NotificationTemplate GetResultFilter()
    {
        return inChannelParameter;
    }

    #endregion


    #region overridden methods

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion


    #region event handlers

    /// <summary>
    /// Called when the form is loaded
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">arguments</param>
    private void OnFormLoad(object sender, EventArgs e)
    {
        try
        {
            if (inChannelParameter != null)
            {
                this.inputAddressTextBox.Text = inChannelParameter.GetLabel();
            }

            FillInputSourceList();

            // Filling the text box and checking sources above fires TextChanged and ItemCheck,
            // which set modified; resetting it here makes only later user edits count.
            modified = false;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Called when the OK button is clicked
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">arguments</param>
    private void OnButtonOkClicked(object sender, EventArgs e)
    {
        try
        {
            // A new entry (null template) is always validated; an existing one only when something
            // was changed.
            if (modified || inChannelParameter == null)
            {
                if (!IsAddressValid())
                {
                    // Returning without Close keeps the dialog open so the input can be corrected;
                    // IsAddressValid has already shown the message.
                    return;
                }

                if (!AreFiltersValid())
                {
                    return;
                }

                UpdateInputChannel();
                DialogResult = DialogResult.OK;
            }
            else
            {
                // An existing entry with no changes closes with None rather than OK, and the
                // template is left as it was passed in.
                DialogResult = DialogResult.None;
            }
            Close();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Called when the Cancel button is clicked
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">arguments</param>
    private void OnButtonCancelClicked(object sender, EventArgs e)
    {
        try
        {
            Close();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Called when a source is checked or unchecked
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">arguments</param>
    private void OnSourceItemCheck(object sender, ItemCheckEventArgs e)
    {
        modified = true;
    }

    /// <summary>
    /// Called when the values are modified
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">arguments</param>
    private void InputParameterSelectionModified(object sender, EventArgs e)
    {
        modified = true;
    }
    #endregion


    #region private methods

    private void FillInputSourceList()
    {
        listviewTelegramInputSourceList.Items.Clear();
        listviewTelegramInputSourceList.BeginUpdate();
        try
        {
            // Each item's Tag keeps its ITelegramSource so UpdateInputChannel can read the Id back
            // from the checked items.
            foreach (ITelegramSource inputsource in TelegramBridge.GetEventProcessor().Sources)
            {
                SourceListItem listViewItem = new SourceListItem(inputsource.SourceDescription);
                listViewItem.Tag = inputsource;
                int index = listviewTelegramInputSourceList.Items.Add(listViewItem);
                if (inChannelParameter != null)
                {
                    // A source is checked when its Id appears in the template's id list; a null id
                    // list leaves every source unchecked.
                    if (inChannelParameter.GetIdList() != null
                        && Array.IndexOf<int>(inChannelParameter.GetIdList(), inputsource.Id) >= 0)
                    {
                        listviewTelegramInputSourceList.SetItemChecked(index, true);
                    }
                }
            }
        }
        finally
        {
            // EndUpdate runs in finally so the list redraws even if enumerating the sources
            // throws.
            listviewTelegramInputSourceList.EndUpdate();
        }
    }

    /// <summary>
    /// Builds a fresh template rather than changing the existing one; an existing template's Uid is
    /// passed on so the result keeps that identity.
    /// </summary>
    private void UpdateInputChannel()
    {
        NotificationTemplate configEntry;
        if (inChannelParameter == null)
        {
            configEntry = new NotificationTemplate();
        }
        else
        {
            configEntry = new NotificationTemplate(inChannelParameter.GetUid());
        }

        configEntry.SetLabel(inputAddressTextBox.Text);
        // Ids are collected in checked-item order; with no source checked the id list is an empty
        // array, not null.
        int[] inputSourceIds = new int[listviewTelegramInputSourceList.CheckedItems.Count];
        int i = 0;
        foreach (SourceListItem item in listviewTelegramInputSourceList.CheckedItems)
        {
            inputSourceIds[i++] = ((ITelegramSource)item.Tag).Id;
        }
        configEntry.SetIdList(inputSourceIds);

        // The edited filters are appended to the new template's own filter list.
        configEntry.GetFilterList().AddRange(filterlistEdit.FilterList);

        this.inChannelParameter = configEntry;
    }

    /// <summary>
    ///     Returns whether the TCP/IP Address (Mandatory) is valid
    /// </summary>
    /// <returns>true, if TCP/IP server address is valid; false, otherwise</returns>
    private bool IsAddressValid()
    {
        // On failure the message is shown and focus moves to the address box before false is
        // returned.
        if (false == HttpPages.Misc.IsUrlPartValid(inputAddressTextBox.Text))
        {
            BosMonMessageBox.Show(StringTable.Get(757344348));
            inputAddressTextBox.Focus();
            return false;
        }

        return true;
    }

    private bool AreFiltersValid()
    {
        return true;
    }

    #endregion


    #region windows generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label addressLabel;
    private System.Windows.Forms.TextBox inputAddressTextBox;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.CheckedListBox listviewTelegramInputSourceList;
    private System.Windows.Forms.GroupBox sourceGroupBox;
    private TelegramFilter.Gui.EditFilterListControl filterlistEdit;
    private System.Windows.Forms.Label hintLabel;

    /// <summary>
    /// Designer layout; the address box's TextChanged lambda, the list's ItemCheck and the filter
    /// control's FilterModified all set modified, and AcceptButton and CancelButton map Enter and
    /// Escape to OK and Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this.addressLabel = new System.Windows.Forms.Label();
        this.inputAddressTextBox = new System.Windows.Forms.TextBox();
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.listviewTelegramInputSourceList = new System.Windows.Forms.CheckedListBox();
        this.sourceGroupBox = new System.Windows.Forms.GroupBox();
        this.filterlistEdit = new TelegramFilter.Gui.EditFilterListControl();
        this.hintLabel = new System.Windows.Forms.Label();
        this.sourceGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // addressLabel
        // 
        this.addressLabel.AutoSize = true;
        this.addressLabel.Location = new System.Drawing.Point(3, 18);
        this.addressLabel.Name = StringTable.Get(757347715);
        this.addressLabel.Size = new System.Drawing.Size(38, 13);
        this.addressLabel.TabIndex = 0;
        this.addressLabel.Text = StringTable.Get(757347709);
        // 
        // inputAddressTextBox
        // 
        this.inputAddressTextBox.Location = new System.Drawing.Point(47, 15);
        this.inputAddressTextBox.Name = StringTable.Get(757347457);
        this.inputAddressTextBox.Size = new System.Drawing.Size(165, 20);
        this.inputAddressTextBox.TabIndex = 1;
        this.inputAddressTextBox.TextChanged += (sender, e) => { modified = true; };
        // 
        // okButton
        // 
        this.okButton.Location = new System.Drawing.Point(128, 396);
        this.okButton.Name = StringTable.Get(757346611);
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 2;
        this.okButton.Text = StringTable.Get(757346623);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.OnButtonOkClicked);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(209, 396);
        this.cancelButton.Name = StringTable.Get(757346643);
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 3;
        this.cancelButton.Text = StringTable.Get(757346627);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.OnButtonCancelClicked);
        // 
        // listviewTelegramInputSourceList
        // 
        this.listviewTelegramInputSourceList.FormattingEnabled = true;
        this.listviewTelegramInputSourceList.Location = new System.Drawing.Point(6, 19);
        this.listviewTelegramInputSourceList.Name = StringTable.Get(757344480);
        this.listviewTelegramInputSourceList.Size = new System.Drawing.Size(268, 94);
        this.listviewTelegramInputSourceList.TabIndex = 4;
        this.listviewTelegramInputSourceList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnSourceItemCheck);
        // 
        // sourceGroupBox
        // 
        this.sourceGroupBox.Controls.Add(this.listviewTelegramInputSourceList);
        this.sourceGroupBox.Location = new System.Drawing.Point(3, 46);
        this.sourceGroupBox.Name = StringTable.Get(757348394);
        this.sourceGroupBox.Size = new System.Drawing.Size(281, 129);
        this.sourceGroupBox.TabIndex = 5;
        this.sourceGroupBox.TabStop = false;
        this.sourceGroupBox.Text = StringTable.Get(757344471);
        // 
        // filterlistEdit
        // 
        this.filterlistEdit.FilterList = null;
        this.filterlistEdit.GridLines = false;
        this.filterlistEdit.Location = new System.Drawing.Point(3, 181);
        this.filterlistEdit.Name = StringTable.Get(757344447);
        this.filterlistEdit.Size = new System.Drawing.Size(281, 169);
        this.filterlistEdit.TabIndex = 0;
        this.filterlistEdit.FilterModified += new System.EventHandler(this.InputParameterSelectionModified);
        // 
        // hintLabel
        // 
        this.hintLabel.Location = new System.Drawing.Point(3, 357);
        this.hintLabel.Name = StringTable.Get(757348628);
        this.hintLabel.Size = new System.Drawing.Size(281, 36);
        this.hintLabel.TabIndex = 6;
        this.hintLabel.Text = StringTable.Get(757344412);
        // 
        // SourceFilterForm
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(285, 421);
        this.Controls.Add(this.hintLabel);
        this.Controls.Add(this.filterlistEdit);
        this.Controls.Add(this.sourceGroupBox);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.inputAddressTextBox);
        this.Controls.Add(this.addressLabel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringTable.Get(757344573);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringTable.Get(757344533);
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.sourceGroupBox.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
