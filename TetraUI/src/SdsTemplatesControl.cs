/*
 * Lets the user manage SDS message templates and choose the default send port, working directly on
 * the static state of TetraInputPlugin. LoadSettings fills the list from the template store and
 * the combo box from the port list. Add, edit and delete go through a modal SdsTemplateForm or a
 * confirmation box and change the store at once, so SaveSettings writes back only the chosen port.
 * Each list row keeps an SdsTemplateItem in its Tag, which is how edit and delete find the
 * template behind a selected row. Changes in the list selection turn the edit and delete buttons
 * on or off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using TetraInput;
using TetraInput.Models;

internal sealed class SdsTemplatesControl : UserControl, IPreferencesUserControl
{
	private PluginHost Plugin;

	private System.ComponentModel.IContainer components;
	private BosMonListView listSdsTemplates;
	private ColumnHeader headerShortDescription;
	private ColumnHeader headerMsgType;
	private BosMonSectionBox sectionSdsTemplates;
	private Button buttonAddSdsTemplate;
	private Button buttonDeleteSdsTemplate;
	private Button buttonEditSdsTemplate;
	private ColumnHeader headerSdsText;
	private BosMonSectionBox sectionDefaultPort;
	private ComboBox comboBoxSdsDefaultPort;
	private Label label5;

	public SdsTemplatesControl(PluginHost plugin)
	{
		// The null check runs before InitializeComponent, so a missing host fails before any child
		// controls are created.
		this.Plugin = plugin ?? throw new BosMonArgumentNullException(nameof(plugin));
		InitializeComponent();
	}

	public HelpLink HelpLink
	{
		get
		{
			return HelpLink.CreateFromIdentifier("TetraInput", "plugin_tetra_getinput", "manual_tetra_getinput_prefs");
		}
	}

	/// <summary>
	/// Rebuilds the list, one item per port, with the port kept in Tag. The port to select is
	/// matched by ==, so if it is absent or null nothing is selected.
	/// </summary>
	private static void UpdateComboBoxTetraPorts(IEnumerable<ITetraPort> ports, ITetraPort selected, ComboBox box)
	{
		// Stays -1 when the port list is empty or holds no match, which leaves the box with no
		// selection.
		int selectedIndex = -1;

		box.Items.Clear();

		foreach (ITetraPort port in ports)
		{
			// The port object is kept in Tag so SaveSettings can read it back from whichever item
			// is selected.
			ComboBoxItem item = new ComboBoxItem(port.SourceDescription) { Tag = port };

			if (port == selected)
			{
				// Items.Add returns the new item's index. For example, if the selected port is the
				// third one listed, index 2 is captured here.
				selectedIndex = box.Items.Add(item);
				continue;
			}

			box.Items.Add(item);
		}

		// With no selection, SaveSettings keeps the current default port.
		if (selectedIndex >= 0)
		{
			box.SelectedIndex = selectedIndex;
		}
	}

	public void LoadSettings()
	{
		this.listSdsTemplates.Items.Clear();

		// With no template store, the list stays empty but the port box is still filled.
		BosMonConfigurationList<SdsTemplate> sdsTemplates = TetraInputPlugin.SdsTemplates;

		if (sdsTemplates != null)
		{
			foreach (SdsTemplate sdsTemplate in sdsTemplates)
			{
				// Each row wraps the very template object held by the store, so later edits and
				// removals act on that object.
				SdsTemplateItem item = new SdsTemplateItem(sdsTemplate);
				ListViewItem li = new ListViewItem(new string[] { string.Empty, string.Empty, string.Empty});
				this.SetListViewItemFromSdsTemplateEntry(li, item);
				this.listSdsTemplates.Items.Add(li);
			}
		}

		UpdateComboBoxTetraPorts(TetraInputPlugin.Ports, TetraInputPlugin.SdsDefaultPort, this.comboBoxSdsDefaultPort);
	}

	/// <summary>
	/// Saving always reports success. The default port changes only when an item is selected.
	/// </summary>
	public bool SaveSettings()
	{
		if (this.comboBoxSdsDefaultPort.SelectedItem != null)
		{
			// The cast holds because every item is built with a port in its Tag by
			// UpdateComboBoxTetraPorts.
			TetraInputPlugin.SdsDefaultPort = (ITetraPort)((ComboBoxItem)this.comboBoxSdsDefaultPort.SelectedItem).Tag;
		}

		return true;
	}

	/// <summary>
	/// The column texts are set by position, so the three-string constructor must give three
	/// subitems.
	/// </summary>
	private void SetListViewItemFromSdsTemplateEntry(ListViewItem li, SdsTemplateItem entry)
	{
		li.Tag = entry;
		// MessageTypeName throws for an unknown type, so one such template stops the loading of
		// rows in LoadSettings.
		li.SubItems[0].Text = MessageTypeName(entry.Template.MessageType);
		li.SubItems[1].Text = entry.Template.ShortDescription;
		li.SubItems[2].Text = entry.Template.Text;
	}

	/// <summary>
	/// Any selection enables both buttons. Edit and delete then act only when exactly one row is
	/// selected.
	/// </summary>
	private void UpdateSdsButtons()
	{
		if (this.listSdsTemplates.SelectedItems.Count == 0)
		{
			this.buttonEditSdsTemplate.Enabled = this.buttonDeleteSdsTemplate.Enabled = false;
			return;
		}

		this.buttonEditSdsTemplate.Enabled = this.buttonDeleteSdsTemplate.Enabled = true;
	}

	private void AddSdsTemplate()
	{
		// The new template reaches the store and the list only on OK; on any other result it is
		// discarded.
		SdsTemplate sdsTemplate = new SdsTemplate();

		using (SdsTemplateForm editSds = new SdsTemplateForm(sdsTemplate))
		{
			if (editSds.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The row is added even when there is no template store to add to.
				TetraInputPlugin.SdsTemplates?.Add(sdsTemplate);

				SdsTemplateItem item = new SdsTemplateItem(sdsTemplate);
				ListViewItem li = new ListViewItem(new string[] { string.Empty, string.Empty, string.Empty });
				this.SetListViewItemFromSdsTemplateEntry(li, item);
				this.listSdsTemplates.Items.Add(li);
			}
		}
	}

	private void EditSdsTemplate()
	{
		// This guard covers the double-click path too, so with several rows selected nothing
		// happens.
		if (this.listSdsTemplates.SelectedItems == null || this.listSdsTemplates.SelectedItems.Count != 1)
		{
			return;
		}

		// The dialog edits this template object itself, so on OK the same row is refreshed from
		// it.
		SdsTemplateItem entry = (SdsTemplateItem)this.listSdsTemplates.SelectedItems[0].Tag;

		using (SdsTemplateForm editSds = new SdsTemplateForm(entry.Template))
		{
			if (editSds.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The dialog is modal, so the row that is selected here is still the one that was
				// read before it opened.
				this.SetListViewItemFromSdsTemplateEntry(this.listSdsTemplates.SelectedItems[0], entry);
			}
		}
	}

	private void DeleteSdsTemplate()
	{
		if (this.listSdsTemplates.SelectedItems == null || this.listSdsTemplates.SelectedItems.Count != 1)
		{
			return;
		}

		// Only Yes deletes; No and Cancel leave both the store and the list unchanged.
		if (BosMonMessageBox.Show(Resources.TetraInputPreferences_MsgConfirmDeleteSdsTemplate, Resources.TetraInputPreferences_DeleteSdsTemplate, MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
		{
			// Removes the template from the store before removing the row, because the row's Tag
			// is what identifies it.
			TetraInputPlugin.SdsTemplates?.Remove(((SdsTemplateItem)this.listSdsTemplates.SelectedItems[0].Tag).Template);
			// The index comes from the same single-row selection whose template was just removed.
			this.listSdsTemplates.Items.RemoveAt(this.listSdsTemplates.SelectedIndices[0]);
		}
	}

	private void OnButtonAddSdsTemplateClick(object sender, EventArgs e)
	{
		this.AddSdsTemplate();
	}

	private void OnButtonEditSdsTemplateClick(object sender, EventArgs e)
	{
		this.EditSdsTemplate();
	}

	private void OnListSdsTemplatesDoubleClick(object sender, EventArgs e)
	{
		this.EditSdsTemplate();
	}

	protected override void Dispose(bool disposing)
	{
		// Only the component container is disposed here. The child controls are disposed through
		// base.Dispose.
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Sets up the layout. Edit and delete start disabled and are enabled by the
	/// SelectedIndexChanged handler once a row is selected.
	/// </summary>
	private void InitializeComponent()
	{
		this.listSdsTemplates = new BosMonListView();
		this.headerMsgType = new System.Windows.Forms.ColumnHeader();
		this.headerShortDescription = new System.Windows.Forms.ColumnHeader();
		this.headerSdsText = new System.Windows.Forms.ColumnHeader();
		this.sectionSdsTemplates = new BosMonSectionBox();
		this.buttonAddSdsTemplate = new System.Windows.Forms.Button();
		this.buttonDeleteSdsTemplate = new System.Windows.Forms.Button();
		this.buttonEditSdsTemplate = new System.Windows.Forms.Button();
		this.sectionDefaultPort = new BosMon.Gui.BosMonSectionBox();
		this.comboBoxSdsDefaultPort = new System.Windows.Forms.ComboBox();
		this.label5 = new System.Windows.Forms.Label();
		this.sectionSdsTemplates.ContentsPanel.SuspendLayout();
		this.sectionSdsTemplates.SuspendLayout();
		this.sectionDefaultPort.ContentsPanel.SuspendLayout();
		this.sectionDefaultPort.SuspendLayout();
		this.SuspendLayout();
		// 
		// listSdsTemplates
		// 
		this.listSdsTemplates.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.listSdsTemplates.AutoSizeLastColumn = true;
		this.listSdsTemplates.Columns.AddRange(new ColumnHeader[] {
        this.headerMsgType,
        this.headerShortDescription,
        this.headerSdsText});
		this.listSdsTemplates.DoubleClickActivation = false;
		this.listSdsTemplates.FullRowSelect = true;
		this.listSdsTemplates.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.listSdsTemplates.HideSelection = false;
		this.listSdsTemplates.Location = new System.Drawing.Point(4, 4);
		this.listSdsTemplates.Margin = new Padding(4);
		this.listSdsTemplates.Name = "listSdsTemplates";
		this.listSdsTemplates.Size = new System.Drawing.Size(596, 295);
		this.listSdsTemplates.TabIndex = 1;
		this.listSdsTemplates.UseCompatibleStateImageBehavior = false;
		this.listSdsTemplates.View = System.Windows.Forms.View.Details;
		this.listSdsTemplates.SelectedIndexChanged += new System.EventHandler((object sender2, EventArgs e2) => { this.UpdateSdsButtons(); });
		this.listSdsTemplates.DoubleClick += new System.EventHandler(this.OnListSdsTemplatesDoubleClick);
		// 
		// headerMsgType
		// 
		this.headerMsgType.Text = "Message Type";
		this.headerMsgType.Width = 100;
		// 
		// headerShortDescription
		// 
		this.headerShortDescription.Text = "Short Description";
		this.headerShortDescription.Width = 150;
		// 
		// headerSdsText
		// 
		this.headerSdsText.Text = "Message Text";
		this.headerSdsText.Width = 342;
		// 
		// sectionSdsTemplates
		// 
		this.sectionSdsTemplates.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
					| AnchorStyles.Left
					| AnchorStyles.Right;
		// 
		// sectionSdsTemplates.ContentsPanel
		// 
		this.sectionSdsTemplates.ContentsPanel.Controls.Add(this.buttonAddSdsTemplate);
		this.sectionSdsTemplates.ContentsPanel.Controls.Add(this.buttonDeleteSdsTemplate);
		this.sectionSdsTemplates.ContentsPanel.Controls.Add(this.buttonEditSdsTemplate);
		this.sectionSdsTemplates.ContentsPanel.Controls.Add(this.listSdsTemplates);
		this.sectionSdsTemplates.ContentsPanel.Dock = DockStyle.Fill;
		this.sectionSdsTemplates.ContentsPanel.Enabled = true;
		this.sectionSdsTemplates.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.sectionSdsTemplates.ContentsPanel.Name = "ContentsPanel";
		this.sectionSdsTemplates.ContentsPanel.Size = new System.Drawing.Size(604, 339);
		this.sectionSdsTemplates.ContentsPanel.TabIndex = 3;
		this.sectionSdsTemplates.ContentsPanel.Visible = true;
		this.sectionSdsTemplates.Location = new System.Drawing.Point(3, 88);
		this.sectionSdsTemplates.Name = "sectionSdsTemplates";
		this.sectionSdsTemplates.Size = new System.Drawing.Size(604, 367);
		this.sectionSdsTemplates.TabIndex = 2;
		this.sectionSdsTemplates.Title = "SDS Short Messages";
		// 
		// buttonAddSdsTemplate
		// 
		this.buttonAddSdsTemplate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.buttonAddSdsTemplate.Image = ImageResources.GetStartBitmap();
		this.buttonAddSdsTemplate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.buttonAddSdsTemplate.Location = new System.Drawing.Point(180, 307);
		this.buttonAddSdsTemplate.Margin = new Padding(4);
		this.buttonAddSdsTemplate.Name = "buttonAddSdsTemplate";
		this.buttonAddSdsTemplate.Size = new System.Drawing.Size(141, 28);
		this.buttonAddSdsTemplate.TabIndex = 9;
		this.buttonAddSdsTemplate.Text = "Add SDS...";
		this.buttonAddSdsTemplate.TextImageRelation = TextImageRelation.ImageBeforeText;
		this.buttonAddSdsTemplate.UseVisualStyleBackColor = true;
		this.buttonAddSdsTemplate.Click += new System.EventHandler(this.OnButtonAddSdsTemplateClick);
		// 
		// buttonDeleteSdsTemplate
		// 
		this.buttonDeleteSdsTemplate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.buttonDeleteSdsTemplate.Enabled = false;
		this.buttonDeleteSdsTemplate.Image = ImageResources.GetOpenBitmap();
		this.buttonDeleteSdsTemplate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.buttonDeleteSdsTemplate.Location = new System.Drawing.Point(472, 307);
		this.buttonDeleteSdsTemplate.Margin = new Padding(4);
		this.buttonDeleteSdsTemplate.Name = "buttonDeleteSdsTemplate";
		this.buttonDeleteSdsTemplate.Size = new System.Drawing.Size(128, 28);
		this.buttonDeleteSdsTemplate.TabIndex = 11;
		this.buttonDeleteSdsTemplate.Text = "Delete SDS";
		this.buttonDeleteSdsTemplate.TextImageRelation = TextImageRelation.ImageBeforeText;
		this.buttonDeleteSdsTemplate.UseVisualStyleBackColor = true;
		this.buttonDeleteSdsTemplate.Click += new System.EventHandler((object sender2, EventArgs e2) => { this.DeleteSdsTemplate(); });
		// 
		// buttonEditSdsTemplate
		// 
		this.buttonEditSdsTemplate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.buttonEditSdsTemplate.Enabled = false;
		this.buttonEditSdsTemplate.Image = ImageResources.GetCloseBitmap();
		this.buttonEditSdsTemplate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.buttonEditSdsTemplate.Location = new System.Drawing.Point(329, 307);
		this.buttonEditSdsTemplate.Margin = new Padding(4);
		this.buttonEditSdsTemplate.Name = "buttonEditSdsTemplate";
		this.buttonEditSdsTemplate.Size = new System.Drawing.Size(135, 28);
		this.buttonEditSdsTemplate.TabIndex = 10;
		this.buttonEditSdsTemplate.Text = "Edit SDS...";
		this.buttonEditSdsTemplate.TextImageRelation = TextImageRelation.ImageBeforeText;
		this.buttonEditSdsTemplate.UseVisualStyleBackColor = true;
		this.buttonEditSdsTemplate.Click += new System.EventHandler(this.OnButtonEditSdsTemplateClick);
		// 
		// sectionDefaultPort
		// 
		this.sectionDefaultPort.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		// 
		// sectionDefaultPort.ContentsPanel
		// 
		this.sectionDefaultPort.ContentsPanel.Controls.Add(this.comboBoxSdsDefaultPort);
		this.sectionDefaultPort.ContentsPanel.Controls.Add(this.label5);
		this.sectionDefaultPort.ContentsPanel.Dock = DockStyle.Fill;
		this.sectionDefaultPort.ContentsPanel.Enabled = true;
		this.sectionDefaultPort.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.sectionDefaultPort.ContentsPanel.Name = "ContentsPanel";
		this.sectionDefaultPort.ContentsPanel.Size = new System.Drawing.Size(602, 62);
		this.sectionDefaultPort.ContentsPanel.TabIndex = 3;
		this.sectionDefaultPort.ContentsPanel.Visible = true;
		this.sectionDefaultPort.Location = new System.Drawing.Point(3, 3);
		this.sectionDefaultPort.Name = "sectionDefaultPort";
		this.sectionDefaultPort.Size = new System.Drawing.Size(602, 90);
		this.sectionDefaultPort.TabIndex = 4;
		this.sectionDefaultPort.Title = "Send Options";
		// 
		// comboBoxSdsDefaultPort
		// 
		this.comboBoxSdsDefaultPort.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comboBoxSdsDefaultPort.FormattingEnabled = true;
		this.comboBoxSdsDefaultPort.Location = new System.Drawing.Point(131, 13);
		this.comboBoxSdsDefaultPort.Name = "comboBoxSdsDefaultPort";
		this.comboBoxSdsDefaultPort.Size = new System.Drawing.Size(203, 21);
		this.comboBoxSdsDefaultPort.TabIndex = 1;
		// 
		// label5
		// 
		this.label5.AutoSize = true;
		this.label5.Location = new System.Drawing.Point(3, 16);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(122, 15);
		this.label5.TabIndex = 0;
		this.label5.Text = "Default send device:";
		// 
		// SdsTemplatesControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.sectionDefaultPort);
		this.Controls.Add(this.sectionSdsTemplates);
		this.Name = "TetraInputPreferences";
		this.Size = new System.Drawing.Size(610, 455);
		this.sectionSdsTemplates.ContentsPanel.ResumeLayout(false);
		this.sectionSdsTemplates.ResumeLayout(false);
		this.sectionDefaultPort.ContentsPanel.ResumeLayout(false);
		this.sectionDefaultPort.ContentsPanel.PerformLayout();
		this.sectionDefaultPort.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Maps the four known message types to display text; any other value throws
	/// BosMonArgumentException.
	/// </summary>
	internal static string MessageTypeName(SDS_MESSAGE_TYPE messageType)
	{
		switch (messageType)
		{
			case SDS_MESSAGE_TYPE.TEXT_MESSAGE:
				return Resources.SdsMessageType_SDS_TL;

			case SDS_MESSAGE_TYPE.SIMPLE_MESSAGE:
				return Resources.SdsMessageType_SDS_TYPE1;

			case SDS_MESSAGE_TYPE.SIMPLE_IMMEDIATE_TEXTMESSAGE:
				return Resources.SdsMessageType_SDS_TYPE2;

			case SDS_MESSAGE_TYPE.IMMEDIATE_TEXTMESSAGE:
				return Resources.SdsMessageType_SDS_TYPE3;
		}

		throw new BosMonArgumentException(Resources.EUnknownSdsMsgType);
	}

	/// <summary>
	/// Serves as the row Tag and holds a readonly reference to the template that the dialogs edit
	/// in place.
	/// </summary>
	private sealed class SdsTemplateItem
	{
		public readonly SdsTemplate Template;

		public SdsTemplateItem(SdsTemplate template)
		{
			this.Template = template;
		}
	}
}
