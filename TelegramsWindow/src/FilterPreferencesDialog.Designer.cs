using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Data.Processors;
using HttpPages;
using BosMon.Data;

// main dialog
internal sealed partial class FilterPreferencesDialog : BosMon.BosMonPreferencesDialog2
{
	// dispose
	private void OnDispose(object sender, EventArgs e)
	{
		if(_fontAnzeige != null)
			_fontAnzeige.Dispose();
	}

	// GUI initialisations
	private void InitializeComponent()
	{
		// resources
		var resources = new MissingResourceManager(typeof(FilterPreferencesDialog));

		// controls
		this.panel1 = new System.Windows.Forms.Panel();
		this.buttonFilterEntryBottom = new System.Windows.Forms.Button();
		this.buttonFilterEntryTop = new System.Windows.Forms.Button();
		this.buttonFilterSettingsRemove = new System.Windows.Forms.Button();
		this.buttonFilterSettingsEdit = new System.Windows.Forms.Button();
		this.buttonFilterSettingsAdd = new System.Windows.Forms.Button();
		this.labelFilterCoarseDescr = new System.Windows.Forms.Label();
		this.comboBackground = new KnownColorComboBox();
		this.comboForeground = new KnownColorComboBox();
		this.label7 = new System.Windows.Forms.Label();
		this.label8 = new System.Windows.Forms.Label();
		this.listBoxActiveFilters = new System.Windows.Forms.ListBox();
		this.panelMain = new System.Windows.Forms.Panel();
		this.groupCaptions = new BosMon.Gui.BosMonSectionBox();
		this.editCaption = new System.Windows.Forms.TextBox();
		this.checkboxAutodetectMode = new System.Windows.Forms.CheckBox();
		this.editTime = new System.Windows.Forms.TextBox();
		this.labelTime = new System.Windows.Forms.Label();
		this.buttonFont = new System.Windows.Forms.Button();
		this.labelFontSize = new System.Windows.Forms.Label();
		this.checkBoxShowTime = new System.Windows.Forms.CheckBox();
		this.labelFontName = new System.Windows.Forms.Label();
		this.labelHint = new System.Windows.Forms.Label();
		this.label2 = new System.Windows.Forms.Label();
		this.checkboxShowType = new System.Windows.Forms.CheckBox();
		this.checkboxHideCaption = new System.Windows.Forms.CheckBox();
		this.label1 = new System.Windows.Forms.Label();
		this.checkboxHideNames = new System.Windows.Forms.CheckBox();
		this.comboTimestampType = new System.Windows.Forms.ComboBox();
		this.label4 = new System.Windows.Forms.Label();
		this.editWindowTitle = new System.Windows.Forms.TextBox();
		this.label3 = new System.Windows.Forms.Label();
		this.panelFilters = new System.Windows.Forms.Panel();
		this.label5 = new System.Windows.Forms.Label();
		this.editFilterEx = new TelegramFilter.Gui.EditFilterListControl2();
		this.panelInterface = new System.Windows.Forms.Panel();
		this.btnDown = new System.Windows.Forms.Button();
		this.lstSources = new System.Windows.Forms.CheckedListBox();
		this.btnUp = new System.Windows.Forms.Button();
		this.panelDataSources = new System.Windows.Forms.Panel();
		this.groupSources = new BosMon.Gui.BosMonSectionBox();
		this.checkboxShowOnlySelected = new System.Windows.Forms.CheckBox();
		this.checkboxAllSources = new System.Windows.Forms.CheckBox();
		this.groupFilter = new BosMon.Gui.BosMonSectionBox();
		this.lstSourcesAvailable = new System.Windows.Forms.CheckedListBox();
		this.panelSourcesNone = new System.Windows.Forms.Panel();
		this.lblNoSourcesAvailable = new System.Windows.Forms.Label();
		this.cbShowListColumns = new System.Windows.Forms.CheckBox();
		this.panel1.SuspendLayout();
		this.panelMain.SuspendLayout();
		this.groupCaptions.ContentsPanel.SuspendLayout();
		this.groupCaptions.SuspendLayout();
		this.panelFilters.SuspendLayout();
		this.panelInterface.SuspendLayout();
		this.panelDataSources.SuspendLayout();
		this.groupSources.ContentsPanel.SuspendLayout();
		this.groupSources.SuspendLayout();
		this.groupFilter.ContentsPanel.SuspendLayout();
		this.groupFilter.SuspendLayout();
		this.panelSourcesNone.SuspendLayout();
		this.SuspendLayout();
		// 
		// panel1
		// 
		this.panel1.Controls.Add(this.buttonFilterEntryBottom);
		this.panel1.Controls.Add(this.buttonFilterEntryTop);
		this.panel1.Controls.Add(this.buttonFilterSettingsRemove);
		this.panel1.Controls.Add(this.buttonFilterSettingsEdit);
		this.panel1.Controls.Add(this.buttonFilterSettingsAdd);
		this.panel1.Controls.Add(this.labelFilterCoarseDescr);
		this.panel1.Controls.Add(this.comboBackground);
		this.panel1.Controls.Add(this.comboForeground);
		this.panel1.Controls.Add(this.label7);
		this.panel1.Controls.Add(this.label8);
		this.panel1.Controls.Add(this.listBoxActiveFilters);
		this.panel1.Location = new System.Drawing.Point(91, 73);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(610, 455);
		this.panel1.TabIndex = 9;
		// 
		// buttonFilterEntryBottom
		// 
		this.buttonFilterEntryBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonFilterEntryBottom.Enabled = false;
		this.buttonFilterEntryBottom.Image = ((System.Drawing.Image)(resources.GetObject("buttonFilterEntryBottom.Image")));
		this.buttonFilterEntryBottom.Location = new System.Drawing.Point(450, 32);
		this.buttonFilterEntryBottom.Name = "buttonFilterEntryBottom";
		this.buttonFilterEntryBottom.Size = new System.Drawing.Size(28, 23);
		this.buttonFilterEntryBottom.TabIndex = 23;
		this.buttonFilterEntryBottom.UseVisualStyleBackColor = true;
		this.buttonFilterEntryBottom.Click += new System.EventHandler(this.BottomFilterButtonClicked);
		// 
		// buttonFilterEntryTop
		// 
		this.buttonFilterEntryTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonFilterEntryTop.Enabled = false;
		this.buttonFilterEntryTop.Image = ((System.Drawing.Image)(resources.GetObject("buttonFilterEntryTop.Image")));
		this.buttonFilterEntryTop.Location = new System.Drawing.Point(450, 3);
		this.buttonFilterEntryTop.Name = "buttonFilterEntryTop";
		this.buttonFilterEntryTop.Size = new System.Drawing.Size(28, 23);
		this.buttonFilterEntryTop.TabIndex = 22;
		this.buttonFilterEntryTop.UseVisualStyleBackColor = true;
		this.buttonFilterEntryTop.Click += new System.EventHandler(this.TopFilterButtonClicked);
		// 
		// buttonFilterSettingsRemove
		// 
		this.buttonFilterSettingsRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonFilterSettingsRemove.Enabled = false;
		this.buttonFilterSettingsRemove.Image = ImageResources.GetBitmap3();
		this.buttonFilterSettingsRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.buttonFilterSettingsRemove.Location = new System.Drawing.Point(349, 429);
		this.buttonFilterSettingsRemove.Name = "buttonFilterSettingsRemove";
		this.buttonFilterSettingsRemove.Size = new System.Drawing.Size(95, 23);
		this.buttonFilterSettingsRemove.TabIndex = 21;
		this.buttonFilterSettingsRemove.Text = "Entfernen";
		this.buttonFilterSettingsRemove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.buttonFilterSettingsRemove.UseVisualStyleBackColor = true;
		this.buttonFilterSettingsRemove.Click += new System.EventHandler(this.RemoveFilterButtonClicked);
		// 
		// buttonFilterSettingsEdit
		// 
		this.buttonFilterSettingsEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonFilterSettingsEdit.Enabled = false;
		this.buttonFilterSettingsEdit.Image = ImageResources.GetBitmap5();
		this.buttonFilterSettingsEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.buttonFilterSettingsEdit.Location = new System.Drawing.Point(234, 429);
		this.buttonFilterSettingsEdit.Name = "buttonFilterSettingsEdit";
		this.buttonFilterSettingsEdit.Size = new System.Drawing.Size(109, 23);
		this.buttonFilterSettingsEdit.TabIndex = 20;
		this.buttonFilterSettingsEdit.Text = "Bearbeiten";
		this.buttonFilterSettingsEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.buttonFilterSettingsEdit.UseVisualStyleBackColor = true;
		this.buttonFilterSettingsEdit.Click += new System.EventHandler(this.EditFilterButtonClicked);
		// 
		// buttonFilterSettingsAdd
		// 
		this.buttonFilterSettingsAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonFilterSettingsAdd.Image = ImageResources.GetBitmap1();
		this.buttonFilterSettingsAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.buttonFilterSettingsAdd.Location = new System.Drawing.Point(119, 429);
		this.buttonFilterSettingsAdd.Name = "buttonFilterSettingsAdd";
		this.buttonFilterSettingsAdd.Size = new System.Drawing.Size(109, 23);
		this.buttonFilterSettingsAdd.TabIndex = 19;
		this.buttonFilterSettingsAdd.Text = "Hinzufügen";
		this.buttonFilterSettingsAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.buttonFilterSettingsAdd.UseVisualStyleBackColor = true;
		this.buttonFilterSettingsAdd.Click += new System.EventHandler(this.AddFilterButtonClicked);
		// 
		// labelFilterCoarseDescr
		// 
		this.labelFilterCoarseDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.labelFilterCoarseDescr.AutoSize = true;
		this.labelFilterCoarseDescr.Location = new System.Drawing.Point(447, 155);
		this.labelFilterCoarseDescr.Name = "labelFilterCoarseDescr";
		this.labelFilterCoarseDescr.Size = new System.Drawing.Size(55, 13);
		this.labelFilterCoarseDescr.TabIndex = 18;
		this.labelFilterCoarseDescr.Text = "Adressierung";
		// 
		// comboBackground
		// 
		this.comboBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.comboBackground.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.comboBackground.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBackground.Enabled = false;
		this.comboBackground.FormattingEnabled = true;
		this.comboBackground.Location = new System.Drawing.Point(450, 235);
		this.comboBackground.Name = "comboBackground";
		this.comboBackground.Size = new System.Drawing.Size(156, 21);
		this.comboBackground.TabIndex = 17;
		this.comboBackground.SelectedIndexChanged += new System.EventHandler(this.ComboBackgroundSelectedIndexChanged);
		// 
		// comboForeground
		// 
		this.comboForeground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.comboForeground.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.comboForeground.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboForeground.Enabled = false;
		this.comboForeground.FormattingEnabled = true;
		this.comboForeground.Location = new System.Drawing.Point(450, 173);
		this.comboForeground.Name = "comboForeground";
		this.comboForeground.Size = new System.Drawing.Size(156, 21);
		this.comboForeground.TabIndex = 16;
		this.comboForeground.SelectedIndexChanged += new System.EventHandler(this.ComboForegroundSelectedIndexChanged);
		// 
		// label7
		// 
		this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.label7.AutoSize = true;
		this.label7.Location = new System.Drawing.Point(447, 217);
		this.label7.Name = "label7";
		this.label7.Size = new System.Drawing.Size(65, 13);
		this.label7.TabIndex = 13;
		this.label7.Text = "Vordergrund";
		// 
		// label8
		// 
		this.label8.AutoSize = true;
		this.label8.Location = new System.Drawing.Point(99, -58);
		this.label8.Name = "label8";
		this.label8.Size = new System.Drawing.Size(68, 13);
		this.label8.TabIndex = 12;
		this.label8.Text = "Filterposition:";
		// 
		// listBoxActiveFilters
		// 
		this.listBoxActiveFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		this.listBoxActiveFilters.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.listBoxActiveFilters.FormattingEnabled = true;
		this.listBoxActiveFilters.Location = new System.Drawing.Point(3, 3);
		this.listBoxActiveFilters.Name = "listBoxActiveFilters";
		this.listBoxActiveFilters.Size = new System.Drawing.Size(441, 420);
		this.listBoxActiveFilters.TabIndex = 11;
		this.listBoxActiveFilters.DrawItem += new System.Windows.Forms.DrawItemEventHandler((object sender, System.Windows.Forms.DrawItemEventArgs e) =>
		{
			try
			{
				// check if item is valid
				if (e.Index == -1)
					return;

				// either draw default background
				e.DrawBackground();

				// get item representing colored string
				var item = listBoxActiveFilters.Items[e.Index] as ColoredItem;
				if (item == null)
				{
					// draw plain string
					using (var plainBrush = new SolidBrush(e.ForeColor))
						e.Graphics.DrawString(listBoxActiveFilters.Items[e.Index].ToString(), this.Font, plainBrush, e.Bounds.Location);
				}
				else
				{
					// draw item with color
					using (var brush = new SolidBrush(item.GetForegroundColor()))
					using (var brushSolid = new SolidBrush(item.GetBackgroundColor()))
					{
						// draw default
						if ((e.State & DrawItemState.Selected) > 0)
						{
							using (var myBrush = new SolidBrush(e.ForeColor))
								e.Graphics.DrawString(listBoxActiveFilters.Items[e.Index].ToString(), e.Font, myBrush, e.Bounds.Location);
						}
						else
						{
							// draw colored string
							e.Graphics.FillRectangle(brushSolid, e.Bounds);
							e.Graphics.DrawString(listBoxActiveFilters.Items[e.Index].ToString(), e.Font, brush, e.Bounds.Location);
						}
					}
				}
				e.DrawFocusRectangle();
			}
			catch (Exception)
			{
			}
		});
		this.listBoxActiveFilters.SelectedIndexChanged += new System.EventHandler((sender, e) =>
		{
			// Einträge wählen
			if (listBoxActiveFilters.SelectedIndex > -1)
			{
				var item = (ColoredItem)listBoxActiveFilters.SelectedItem;
				var fc = item.GetForegroundColor();
				var bc = item.GetBackgroundColor();

				// Textfarbe
				int colorIndex = KnownColorTable.GetColorIndex(fc.ToKnownColor());
				comboForeground.SelectedIndex = colorIndex;

				// Hintergrundfarbe
				colorIndex = KnownColorTable.GetColorIndex(bc.ToKnownColor());
				comboBackground.SelectedIndex = colorIndex;
			}

			UpdateEvent();
		});
		this.listBoxActiveFilters.DoubleClick += (sender, e) => { EditFilterButtonClicked(sender, e); };
		// 
		// panelMain
		// 
		this.panelMain.Controls.Add(this.groupCaptions);
		this.panelMain.Controls.Add(this.editWindowTitle);
		this.panelMain.Controls.Add(this.label3);
		this.panelMain.Location = new System.Drawing.Point(142, 30);
		this.panelMain.Name = "panelMain";
		this.panelMain.Size = new System.Drawing.Size(610, 455);
		this.panelMain.TabIndex = 13;
		this.panelMain.Visible = false;
		// 
		// groupCaptions
		// 
		this.groupCaptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		// 
		// groupCaptions.ContentsPanel
		// 
		this.groupCaptions.ContentsPanel.Controls.Add(this.cbShowListColumns);
		this.groupCaptions.ContentsPanel.Controls.Add(this.editCaption);
		this.groupCaptions.ContentsPanel.Controls.Add(this.checkboxAutodetectMode);
		this.groupCaptions.ContentsPanel.Controls.Add(this.editTime);
		this.groupCaptions.ContentsPanel.Controls.Add(this.labelTime);
		this.groupCaptions.ContentsPanel.Controls.Add(this.buttonFont);
		this.groupCaptions.ContentsPanel.Controls.Add(this.labelFontSize);
		this.groupCaptions.ContentsPanel.Controls.Add(this.checkBoxShowTime);
		this.groupCaptions.ContentsPanel.Controls.Add(this.labelFontName);
		this.groupCaptions.ContentsPanel.Controls.Add(this.labelHint);
		this.groupCaptions.ContentsPanel.Controls.Add(this.label2);
		this.groupCaptions.ContentsPanel.Controls.Add(this.checkboxShowType);
		this.groupCaptions.ContentsPanel.Controls.Add(this.checkboxHideCaption);
		this.groupCaptions.ContentsPanel.Controls.Add(this.label1);
		this.groupCaptions.ContentsPanel.Controls.Add(this.checkboxHideNames);
		this.groupCaptions.ContentsPanel.Controls.Add(this.comboTimestampType);
		this.groupCaptions.ContentsPanel.Controls.Add(this.label4);
		this.groupCaptions.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.groupCaptions.ContentsPanel.Enabled = true;
		this.groupCaptions.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.groupCaptions.ContentsPanel.Name = "ContentsPanel";
		this.groupCaptions.ContentsPanel.Size = new System.Drawing.Size(604, 315);
		this.groupCaptions.ContentsPanel.TabIndex = 3;
		this.groupCaptions.ContentsPanel.Visible = true;
		this.groupCaptions.Location = new System.Drawing.Point(3, 46);
		this.groupCaptions.Margin = new System.Windows.Forms.Padding(4);
		this.groupCaptions.Name = "groupCaptions";
		this.groupCaptions.Size = new System.Drawing.Size(604, 343);
		this.groupCaptions.TabIndex = 38;
		this.groupCaptions.Title = "Überschrift";
		// 
		// editCaption
		// 
		this.editCaption.Location = new System.Drawing.Point(89, 174);
		this.editCaption.Name = "editCaption";
		this.editCaption.Size = new System.Drawing.Size(153, 20);
		this.editCaption.TabIndex = 34;
		// 
		// checkboxAutodetectMode
		// 
		this.checkboxAutodetectMode.AutoSize = true;
		this.checkboxAutodetectMode.Location = new System.Drawing.Point(3, 8);
		this.checkboxAutodetectMode.Name = "checkboxAutodetectMode";
		this.checkboxAutodetectMode.Size = new System.Drawing.Size(231, 17);
		this.checkboxAutodetectMode.TabIndex = 25;
		this.checkboxAutodetectMode.Text = "Anzeigeauswahl automatisch aktualisieren";
		this.checkboxAutodetectMode.UseVisualStyleBackColor = true;
		// 
		// editTime
		// 
		this.editTime.Enabled = false;
		this.editTime.Location = new System.Drawing.Point(155, 121);
		this.editTime.Name = "editTime";
		this.editTime.Size = new System.Drawing.Size(43, 20);
		this.editTime.TabIndex = 37;
		// 
		// labelTime
		// 
		this.labelTime.AutoSize = true;
		this.labelTime.Location = new System.Drawing.Point(1, 177);
		this.labelTime.Name = "labelTime";
		this.labelTime.Size = new System.Drawing.Size(75, 13);
		this.labelTime.TabIndex = 33;
		this.labelTime.Text = "Überschrift neu";
		// 
		// buttonFont
		// 
		this.buttonFont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonFont.Location = new System.Drawing.Point(518, 231);
		this.buttonFont.Name = "buttonFont";
		this.buttonFont.Size = new System.Drawing.Size(75, 23);
		this.buttonFont.TabIndex = 29;
		this.buttonFont.Text = "Ändern...";
		this.buttonFont.UseVisualStyleBackColor = true;
		this.buttonFont.Click += new System.EventHandler(this.FontButtonClick);
		// 
		// labelFontSize
		// 
		this.labelFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.labelFontSize.BackColor = System.Drawing.Color.White;
		this.labelFontSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.labelFontSize.Location = new System.Drawing.Point(558, 198);
		this.labelFontSize.Name = "labelFontSize";
		this.labelFontSize.Size = new System.Drawing.Size(35, 18);
		this.labelFontSize.TabIndex = 31;
		this.labelFontSize.Text = "▶";
		this.labelFontSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// checkBoxShowTime
		// 
		this.checkBoxShowTime.AutoSize = true;
		this.checkBoxShowTime.Location = new System.Drawing.Point(3, 31);
		this.checkBoxShowTime.Name = "checkBoxShowTime";
		this.checkBoxShowTime.Size = new System.Drawing.Size(169, 17);
		this.checkBoxShowTime.TabIndex = 22;
		this.checkBoxShowTime.Text = "Zeitstempel oberhalb anzeigen";
		this.checkBoxShowTime.UseVisualStyleBackColor = true;
		// 
		// labelFontName
		// 
		this.labelFontName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		this.labelFontName.BackColor = System.Drawing.Color.White;
		this.labelFontName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.labelFontName.Location = new System.Drawing.Point(89, 199);
		this.labelFontName.Name = "labelFontName";
		this.labelFontName.Size = new System.Drawing.Size(417, 17);
		this.labelFontName.TabIndex = 30;
		this.labelFontName.Text = "▶";
		this.labelFontName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// labelHint
		// 
		this.labelHint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.labelHint.AutoSize = true;
		this.labelHint.Location = new System.Drawing.Point(513, 201);
		this.labelHint.Name = "labelHint";
		this.labelHint.Size = new System.Drawing.Size(39, 13);
		this.labelHint.TabIndex = 28;
		this.labelHint.Text = "Größe:";
		// 
		// label2
		// 
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(204, 125);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(48, 13);
		this.label2.TabIndex = 36;
		this.label2.Text = "Minuten";
		// 
		// checkboxShowType
		// 
		this.checkboxShowType.AutoSize = true;
		this.checkboxShowType.Location = new System.Drawing.Point(3, 55);
		this.checkboxShowType.Name = "checkboxShowType";
		this.checkboxShowType.Size = new System.Drawing.Size(134, 17);
		this.checkboxShowType.TabIndex = 23;
		this.checkboxShowType.Text = "Anzeigen aktualisieren";
		this.checkboxShowType.UseVisualStyleBackColor = true;
		// 
		// checkboxHideCaption
		// 
		this.checkboxHideCaption.AutoSize = true;
		this.checkboxHideCaption.Location = new System.Drawing.Point(3, 124);
		this.checkboxHideCaption.Name = "checkboxHideCaption";
		this.checkboxHideCaption.Size = new System.Drawing.Size(146, 17);
		this.checkboxHideCaption.TabIndex = 35;
		this.checkboxHideCaption.Text = "Überschrift autom. blenden";
		this.checkboxHideCaption.UseVisualStyleBackColor = true;
		this.checkboxHideCaption.CheckedChanged += new System.EventHandler((sender, e) =>
		{
			editTime.Enabled = checkboxHideCaption.Checked;
		});
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(1, 201);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(52, 13);
		this.label1.TabIndex = 27;
		this.label1.Text = "Schriftart:";
		// 
		// checkboxHideNames
		// 
		this.checkboxHideNames.AutoSize = true;
		this.checkboxHideNames.Location = new System.Drawing.Point(3, 78);
		this.checkboxHideNames.Name = "checkboxHideNames";
		this.checkboxHideNames.Size = new System.Drawing.Size(122, 17);
		this.checkboxHideNames.TabIndex = 24;
		this.checkboxHideNames.Text = "Namen unterdrücken";
		this.checkboxHideNames.UseVisualStyleBackColor = true;
		// 
		// comboTimestampType
		// 
		this.comboTimestampType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboTimestampType.FormattingEnabled = true;
		this.comboTimestampType.Items.AddRange(new object[] {
    "Eingang",
    "Beide, Protokoll-Zeit hinten",
    "Beide, Eingangs-Zeit hinten"});
		this.comboTimestampType.Location = new System.Drawing.Point(89, 147);
		this.comboTimestampType.Name = "comboTimestampType";
		this.comboTimestampType.Size = new System.Drawing.Size(153, 21);
		this.comboTimestampType.TabIndex = 34;
		// 
		// label4
		// 
		this.label4.AutoSize = true;
		this.label4.Location = new System.Drawing.Point(0, 150);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(80, 13);
		this.label4.TabIndex = 33;
		this.label4.Text = "Zeitstempel für:";
		// 
		// editWindowTitle
		// 
		this.editWindowTitle.Location = new System.Drawing.Point(80, 13);
		this.editWindowTitle.Name = "editWindowTitle";
		this.editWindowTitle.Size = new System.Drawing.Size(257, 20);
		this.editWindowTitle.TabIndex = 20;
		// 
		// label3
		// 
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(4, 15);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(61, 13);
		this.label3.TabIndex = 19;
		this.label3.Text = "Fenstertitel:";
		// 
		// panelFilters
		// 
		this.panelFilters.Controls.Add(this.label5);
		this.panelFilters.Controls.Add(this.editFilterEx);
		this.panelFilters.Location = new System.Drawing.Point(1033, 76);
		this.panelFilters.Name = "panelFilters";
		this.panelFilters.Size = new System.Drawing.Size(610, 455);
		this.panelFilters.TabIndex = 18;
		// 
		// label5
		// 
		this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		this.label5.Location = new System.Drawing.Point(4, 429);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(603, 18);
		this.label5.TabIndex = 1;
		this.label5.Text = "Doppelklick auf Kriterium öffnet Editor...";
		// 
		// editFilterEx
		// 
		this.editFilterEx.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		this.editFilterEx.FilterList = null;
		this.editFilterEx.GridLines = false;
		this.editFilterEx.Location = new System.Drawing.Point(3, 3);
		this.editFilterEx.Margin = new System.Windows.Forms.Padding(4);
		this.editFilterEx.Name = "editFilterEx";
		this.editFilterEx.Size = new System.Drawing.Size(603, 406);
		this.editFilterEx.TabIndex = 0;
		// 
		// panelInterface
		// 
		this.panelInterface.Controls.Add(this.btnDown);
		this.panelInterface.Controls.Add(this.lstSources);
		this.panelInterface.Controls.Add(this.btnUp);
		this.panelInterface.Location = new System.Drawing.Point(953, 132);
		this.panelInterface.Name = "panelInterface";
		this.panelInterface.Size = new System.Drawing.Size(610, 455);
		this.panelInterface.TabIndex = 19;
		// 
		// btnDown
		// 
		this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnDown.Enabled = false;
		this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
		this.btnDown.Location = new System.Drawing.Point(579, 31);
		this.btnDown.Name = "btnDown";
		this.btnDown.Size = new System.Drawing.Size(28, 23);
		this.btnDown.TabIndex = 8;
		this.btnDown.UseVisualStyleBackColor = true;
		this.btnDown.Click += new System.EventHandler(this.BtnDownClick);
		// 
		// lstSources
		// 
		this.lstSources.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		this.lstSources.FormattingEnabled = true;
		this.lstSources.Location = new System.Drawing.Point(3, 3);
		this.lstSources.Name = "lstSources";
		this.lstSources.Size = new System.Drawing.Size(570, 439);
		this.lstSources.TabIndex = 7;
		this.lstSources.SelectedIndexChanged += new System.EventHandler(this.LstSourcesSelectedIndexChanged);
		// 
		// btnUp
		// 
		this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnUp.Enabled = false;
		this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
		this.btnUp.Location = new System.Drawing.Point(579, 3);
		this.btnUp.Name = "btnUp";
		this.btnUp.Size = new System.Drawing.Size(28, 23);
		this.btnUp.TabIndex = 6;
		this.btnUp.UseVisualStyleBackColor = true;
		this.btnUp.Click += new System.EventHandler(this.BtnUpClick);
		// 
		// panelDataSources
		// 
		this.panelDataSources.Controls.Add(this.groupSources);
		this.panelDataSources.Controls.Add(this.groupFilter);
		this.panelDataSources.Location = new System.Drawing.Point(1107, 12);
		this.panelDataSources.Name = "panelDataSources";
		this.panelDataSources.Size = new System.Drawing.Size(610, 455);
		this.panelDataSources.TabIndex = 20;
		// 
		// groupSources
		// 
		this.groupSources.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		// 
		// groupSources.ContentsPanel
		// 
		this.groupSources.ContentsPanel.Controls.Add(this.checkboxShowOnlySelected);
		this.groupSources.ContentsPanel.Controls.Add(this.checkboxAllSources);
		this.groupSources.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.groupSources.ContentsPanel.Enabled = true;
		this.groupSources.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.groupSources.ContentsPanel.Name = "ContentsPanel";
		this.groupSources.ContentsPanel.Size = new System.Drawing.Size(604, 65);
		this.groupSources.ContentsPanel.TabIndex = 3;
		this.groupSources.ContentsPanel.Visible = true;
		this.groupSources.Location = new System.Drawing.Point(3, 196);
		this.groupSources.Margin = new System.Windows.Forms.Padding(4);
		this.groupSources.Name = "groupSources";
		this.groupSources.Size = new System.Drawing.Size(604, 93);
		this.groupSources.TabIndex = 17;
		this.groupSources.Title = "Anzeige";
		// 
		// checkboxShowOnlySelected
		// 
		this.checkboxShowOnlySelected.AutoSize = true;
		this.checkboxShowOnlySelected.Location = new System.Drawing.Point(4, 35);
		this.checkboxShowOnlySelected.Name = "checkBoxShowOnlySelected";
		this.checkboxShowOnlySelected.Size = new System.Drawing.Size(246, 17);
		this.checkboxShowOnlySelected.TabIndex = 13;
		this.checkboxShowOnlySelected.Text = "Nur ausgewählte Telegramme im Fenster anzeigen";
		this.checkboxShowOnlySelected.UseVisualStyleBackColor = true;
		// 
		// checkboxAllSources
		// 
		this.checkboxAllSources.AutoSize = true;
		this.checkboxAllSources.Location = new System.Drawing.Point(3, 11);
		this.checkboxAllSources.Name = "checkBoxAllSources";
		this.checkboxAllSources.Size = new System.Drawing.Size(161, 17);
		this.checkboxAllSources.TabIndex = 12;
		this.checkboxAllSources.Text = "Alle Telegramme anzeigen";
		this.checkboxAllSources.UseVisualStyleBackColor = true;
		// 
		// groupFilter
		// 
		this.groupFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		// 
		// groupFilter.ContentsPanel
		// 
		this.groupFilter.ContentsPanel.Controls.Add(this.lstSourcesAvailable);
		this.groupFilter.ContentsPanel.Controls.Add(this.panelSourcesNone);
		this.groupFilter.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.groupFilter.ContentsPanel.Enabled = true;
		this.groupFilter.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.groupFilter.ContentsPanel.Name = "ContentsPanel";
		this.groupFilter.ContentsPanel.Size = new System.Drawing.Size(604, 159);
		this.groupFilter.ContentsPanel.TabIndex = 3;
		this.groupFilter.ContentsPanel.Visible = true;
		this.groupFilter.Location = new System.Drawing.Point(3, 3);
		this.groupFilter.Margin = new System.Windows.Forms.Padding(4);
		this.groupFilter.Name = "groupFilter";
		this.groupFilter.Size = new System.Drawing.Size(604, 187);
		this.groupFilter.TabIndex = 17;
		this.groupFilter.Title = "Gefundene Telegramme";
		// 
		// lstSourcesAvailable
		// 
		this.lstSourcesAvailable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
		this.lstSourcesAvailable.FormattingEnabled = true;
		this.lstSourcesAvailable.HorizontalScrollbar = true;
		this.lstSourcesAvailable.Location = new System.Drawing.Point(3, 3);
		this.lstSourcesAvailable.Name = "lstSourcesAvailable";
		this.lstSourcesAvailable.Size = new System.Drawing.Size(596, 154);
		this.lstSourcesAvailable.TabIndex = 11;
		// 
		// panelSourcesNone
		// 
		this.panelSourcesNone.BackColor = System.Drawing.SystemColors.Window;
		this.panelSourcesNone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.panelSourcesNone.Controls.Add(this.lblNoSourcesAvailable);
		this.panelSourcesNone.Location = new System.Drawing.Point(161, 29);
		this.panelSourcesNone.Name = "panelSourcesNone";
		this.panelSourcesNone.Size = new System.Drawing.Size(272, 94);
		this.panelSourcesNone.TabIndex = 0;
		this.panelSourcesNone.Visible = false;
		// 
		// lblNoSourcesAvailable
		// 
		this.lblNoSourcesAvailable.AutoSize = true;
		this.lblNoSourcesAvailable.Location = new System.Drawing.Point(26, 30);
		this.lblNoSourcesAvailable.Name = "lblNoSourcesAvailable";
		this.lblNoSourcesAvailable.Size = new System.Drawing.Size(226, 26);
		this.lblNoSourcesAvailable.TabIndex = 0;
		this.lblNoSourcesAvailable.Text = "Keine Telegramme in dieser Instanz vorhanden. \r\nEinige Optionen sind daher abgesc" +
			"hwächt.";
		this.lblNoSourcesAvailable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// cbShowListColumns
		// 
		this.cbShowListColumns.AutoSize = true;
		this.cbShowListColumns.Location = new System.Drawing.Point(3, 101);
		this.cbShowListColumns.Name = "cbShowListColumns";
		this.cbShowListColumns.Size = new System.Drawing.Size(260, 17);
		this.cbShowListColumns.TabIndex = 38;
		this.cbShowListColumns.Text = "Einzelne Quellen in Spalten entsprechend darstellen";
		this.cbShowListColumns.UseVisualStyleBackColor = true;
		// 
		// FilterPreferencesDialog
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.ClientSize = new System.Drawing.Size(784, 541);
		this.Controls.Add(this.panelMain);
		this.Controls.Add(this.panel1);
		this.Controls.Add(this.panelInterface);
		this.Controls.Add(this.panelDataSources);
		this.Controls.Add(this.panelFilters);
		this.Name = "AnzeigekacheloptionenDlg";
		this.OkButtonClick += new System.EventHandler(this.OkButtonClicked);
		this.CancelButtonClick += new System.EventHandler(this.CancelButtonClicked);
		this.Load += new System.EventHandler(this.OnDialogInit);
		this.Controls.SetChildIndex(this.panelFilters, 0);
		this.Controls.SetChildIndex(this.panelDataSources, 0);
		this.Controls.SetChildIndex(this.panelInterface, 0);
		this.Controls.SetChildIndex(this.panel1, 0);
		this.Controls.SetChildIndex(this.panelMain, 0);
		this.panel1.ResumeLayout(false);
		this.panel1.PerformLayout();
		this.panelMain.ResumeLayout(false);
		this.panelMain.PerformLayout();
		this.groupCaptions.ContentsPanel.ResumeLayout(false);
		this.groupCaptions.ContentsPanel.PerformLayout();
		this.groupCaptions.ResumeLayout(false);
		this.panelFilters.ResumeLayout(false);
		this.panelInterface.ResumeLayout(false);
		this.panelDataSources.ResumeLayout(false);
		this.groupSources.ContentsPanel.ResumeLayout(false);
		this.groupSources.ContentsPanel.PerformLayout();
		this.groupSources.ResumeLayout(false);
		this.groupFilter.ContentsPanel.ResumeLayout(false);
		this.groupFilter.ResumeLayout(false);
		this.panelSourcesNone.ResumeLayout(false);
		this.panelSourcesNone.PerformLayout();
		this.ResumeLayout(false);
	}
}
