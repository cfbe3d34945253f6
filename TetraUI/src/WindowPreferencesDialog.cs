/*
 * Edits a DisplayConfiguration on two pages: a general page with the window title and font, and a
 * page of check boxes for the sources of the host's Tetra event processor. The Load handler fills
 * the controls from the configuration and then clears isModified, so only user edits count. OK
 * writes the checked source ids and the title back only when something changed. A chosen font goes
 * into the configuration at once, which is why closing after a font change reports OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;

internal sealed class WindowPreferencesDialog : BosMonPreferencesDialog2
{
	private DisplayConfiguration configuration;
	/// <summary>
	/// Set by title edits, check changes and a confirmed font choice.
	/// </summary>
	private bool isModified;
	/// <summary>
	/// True once a font has been written into the configuration; OnFormClosing then turns Cancel
	/// into OK.
	/// </summary>
	private bool isFontChanged;
	private IContainer components;
	private Panel dlgPage;
	private TextBox txtWindowTitle;
	private Label lblWindowTitleLabel;
	private Panel Panel1;
	private CheckedListBox clbSources;
	private Panel Panel3;
	private Label lblNoTetra;
	private BosMonSectionBox sbxListenedSources;
	private BosMonSectionBox sbxGeneral;
	private Button btnSelectFont;
	private Label lblFontSampleSize;
	private Label lblFontSampleFamily;
	private Label lblFontSampleHeader;
	private Label lblSecondaryColor;
	private Label lblFont;
	private ColorComboBox cboSecondaryColor;
	private Label lblPrimaryColor;
	private ColorComboBox cboPrimaryColor;

	public WindowPreferencesDialog(DisplayConfiguration configuration)
	{
		if (configuration == null)
		{
			throw new BosMonArgumentNullException(StringTable.afo(831894584));
		}
		this.configuration = configuration;
		this.InitializeComponent();
		HelpLink helpLink = HelpLink.CreateFromIdentifier(StringTable.afo(831891017), StringTable.afo(831895021), StringTable.afo(831895015));
		// Both pages share one help link; the first item is the general page, the second the
		// source list.
		base.SetItems((IEnumerable<PreferencesItem>)(new PreferencesItem[]
		{
			new PreferencesItem(StringTable.afo(831895035), (Image)ImageResources.GetStopBitmap(), this.dlgPage, helpLink),
			new PreferencesItem(StringTable.afo(831890418), (Image)ImageResources.GetChartBitmap(), this.Panel1, helpLink)
		}));
	}

	private static ComboBoxItem CreateSourceItem(ITetraSource source)
	{
		ComboBoxItem comboBoxItem = new ComboBoxItem();
		comboBoxItem.Text = source.SourceDescription;
		comboBoxItem.Tag = source;
		return comboBoxItem;
	}

	private IEnumerable<ComboBoxItem> GetSourceItems()
	{
		ITetraSourceCollection sources = Instance.Host.GetEventProcessor<ITetraEventProcessor>(StringTable.afo(831894680)).Sources;
		return Enumerable.Select<ITetraSource, ComboBoxItem>((IEnumerable<ITetraSource>)sources, CreateSourceItem);
	}

	private void FillSourceList()
	{
		// With no sources, the list is hidden and Panel3 with its message is shown instead.
		if (((ICollection<ITetraSource>)Instance.Host.GetEventProcessor<ITetraEventProcessor>(StringTable.afo(831894680)).Sources).Count > 0)
		{
			this.clbSources.Visible = true;
			this.Panel3.Visible = false;
			using (new ListBoxBeginEndUpdateHelper(this.clbSources))
			{
				this.clbSources.Items.Clear();
				foreach (ComboBoxItem comboBoxItem in this.GetSourceItems())
				{
					int index = this.clbSources.Items.Add(comboBoxItem);
					// Null ids leave every item unchecked. With ids {3} and sources with Id 1 and
					// 3, only the second item is checked.
					if (this.configuration.GetChannelIds() == null)
					{
						continue;
					}
					if (Array.IndexOf<int>(this.configuration.GetChannelIds(), ((ITetraSource)comboBoxItem.Tag).Id) >= 0)
					{
						this.clbSources.SetItemChecked(index, true);
					}
				}
			}
			return;
		}
		this.clbSources.Visible = false;
		this.Panel3.Visible = true;
	}

	private void LoadWindowSettings()
	{
		// The cast throws InvalidCastException unless the configuration is a
		// BosMonFormConfiguration.
		this.txtWindowTitle.Text = ((BosMonFormConfiguration)this.configuration).WindowTitle;
		this.lblFontSampleFamily.Text = this.configuration.GetFont().FontFamily.Name;
		// The sample keeps family and style but uses the default control size; the real size is
		// shown in lblFontSampleSize.
		this.lblFontSampleFamily.Font = new Font(this.configuration.GetFont().FontFamily, Control.DefaultFont.Size, this.configuration.GetFont().Style);
		this.lblFontSampleSize.Text = this.configuration.GetFont().Size.ToString();
	}

	private bool ValidateSettings()
	{
		return true;
	}

	private void SaveWindowSettings()
	{
		((BosMonFormConfiguration)this.configuration).WindowTitle = this.txtWindowTitle.Text;
	}

	private void SaveSourceSelection()
	{
		// Each checked item's Tag holds the source set in CreateSourceItem. No checked items store
		// an empty array.
		IEnumerable<ComboBoxItem> checkedItems = Enumerable.Cast<ComboBoxItem>(this.clbSources.CheckedItems);
		IEnumerable<int> ids = Enumerable.Select<ComboBoxItem, int>(checkedItems, item => ((ITetraSource)item.Tag).Id);
		this.configuration.SetChannelIds(Enumerable.ToArray<int>(ids));
	}

	private void OnOkButtonClick(Object sender, EventArgs e)
	{
		// An unchanged dialog saves nothing but still returns OK.
		if (this.isModified)
		{
			if (!this.ValidateSettings())
			{
				return;
			}
			this.SaveSourceSelection();
			this.SaveWindowSettings();
		}
		base.DialogResult = DialogResult.OK;
		base.Close();
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		// The font is already in the configuration, so the caller must see OK to apply it.
		if (this.isFontChanged && base.DialogResult == DialogResult.Cancel)
		{
			base.DialogResult = DialogResult.OK;
		}
		base.OnFormClosing(e);
	}

	private void OnCancelButtonClick(Object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
		base.Close();
	}

	protected override void Dispose(Boolean disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The ItemCheck handler unchecks every other item when one becomes checked, so at most one
	/// source stays selected. It copies CheckedIndices first because unchecking changes that
	/// collection. The colour controls are created disabled.
	/// </summary>
	private void InitializeComponent()
	{
		this.dlgPage = new Panel();
		this.sbxGeneral = new BosMonSectionBox();
		this.btnSelectFont = new Button();
		this.lblFontSampleSize = new Label();
		this.lblFontSampleFamily = new Label();
		this.lblFontSampleHeader = new Label();
		this.lblSecondaryColor = new Label();
		this.lblFont = new Label();
		this.cboSecondaryColor = new ColorComboBox();
		this.lblPrimaryColor = new Label();
		this.cboPrimaryColor = new ColorComboBox();
		this.txtWindowTitle = new TextBox();
		this.lblWindowTitleLabel = new Label();
		this.Panel1 = new Panel();
		this.sbxListenedSources = new BosMonSectionBox();
		this.clbSources = new CheckedListBox();
		this.Panel3 = new Panel();
		this.lblNoTetra = new Label();
		this.dlgPage.SuspendLayout();
		this.sbxGeneral.ContentsPanel.SuspendLayout();
		this.sbxGeneral.SuspendLayout();
		this.Panel1.SuspendLayout();
		this.sbxListenedSources.ContentsPanel.SuspendLayout();
		this.sbxListenedSources.SuspendLayout();
		this.Panel3.SuspendLayout();
		base.SuspendLayout();
		this.dlgPage.Controls.Add(this.sbxGeneral);
		this.dlgPage.Controls.Add(this.txtWindowTitle);
		this.dlgPage.Controls.Add(this.lblWindowTitleLabel);
		this.dlgPage.Location = new Point(100, 97);
		this.dlgPage.Name = StringTable.afo(831894975);
		this.dlgPage.Size = new Size(610, 455);
		this.dlgPage.TabIndex = 8;
		this.sbxGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.sbxGeneral.ContentsPanel.Controls.Add(this.btnSelectFont);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.lblFontSampleSize);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.lblFontSampleFamily);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.lblFontSampleHeader);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.lblSecondaryColor);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.lblFont);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.cboSecondaryColor);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.lblPrimaryColor);
		this.sbxGeneral.ContentsPanel.Controls.Add(this.cboPrimaryColor);
		this.sbxGeneral.ContentsPanel.Dock = DockStyle.Fill;
		this.sbxGeneral.ContentsPanel.Enabled = true;
		this.sbxGeneral.ContentsPanel.Location = new Point(0, 28);
		this.sbxGeneral.ContentsPanel.Name = StringTable.afo(831893775);
		this.sbxGeneral.ContentsPanel.Size = new Size(604, 151);
		this.sbxGeneral.ContentsPanel.TabIndex = 3;
		this.sbxGeneral.ContentsPanel.Visible = true;
		this.sbxGeneral.Location = new Point(3, 43);
		this.sbxGeneral.Name = StringTable.afo(831890391);
		this.sbxGeneral.Size = new Size(604, 179);
		this.sbxGeneral.TabIndex = 39;
		this.sbxGeneral.Title = StringTable.afo(831890365);
		this.btnSelectFont.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.btnSelectFont.Location = new Point(520, 106);
		this.btnSelectFont.Name = StringTable.afo(831890354);
		this.btnSelectFont.Size = new Size(75, 23);
		this.btnSelectFont.TabIndex = 41;
		this.btnSelectFont.Text = StringTable.afo(831890333);
		this.btnSelectFont.UseVisualStyleBackColor = true;
		this.btnSelectFont.Click += (sender, e) =>
		{
			FontDialog fontDialog = new FontDialog();
			fontDialog.Font = this.configuration.GetFont();
			fontDialog.ShowColor = false;
			fontDialog.ShowEffects = false;
			fontDialog.ShowApply = false;
			using (fontDialog)
			{
				if (fontDialog.ShowDialog() == DialogResult.OK)
				{
					this.configuration.SetFont(fontDialog.Font);
					this.lblFontSampleFamily.Text = this.configuration.GetFont().FontFamily.Name;
					this.lblFontSampleFamily.Font = new Font(this.configuration.GetFont().FontFamily, Control.DefaultFont.Size, this.configuration.GetFont().Style);
					this.lblFontSampleSize.Text = this.configuration.GetFont().Size.ToString();
					this.isFontChanged = true;
					this.isModified = true;
				}
			}
		};
		this.lblFontSampleSize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.lblFontSampleSize.BackColor = Color.White;
		this.lblFontSampleSize.BorderStyle = BorderStyle.FixedSingle;
		this.lblFontSampleSize.Location = new Point(560, 72);
		this.lblFontSampleSize.Name = StringTable.afo(831890258);
		this.lblFontSampleSize.Size = new Size(35, 18);
		this.lblFontSampleSize.TabIndex = 43;
		this.lblFontSampleSize.Text = StringTable.afo(831890236);
		this.lblFontSampleSize.TextAlign = ContentAlignment.MiddleCenter;
		this.lblFontSampleFamily.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.lblFontSampleFamily.BackColor = Color.White;
		this.lblFontSampleFamily.BorderStyle = BorderStyle.FixedSingle;
		this.lblFontSampleFamily.Location = new Point(125, 75);
		this.lblFontSampleFamily.Name = StringTable.afo(831889652);
		this.lblFontSampleFamily.Size = new Size(379, 17);
		this.lblFontSampleFamily.TabIndex = 42;
		this.lblFontSampleFamily.Text = StringTable.afo(831890236);
		this.lblFontSampleFamily.TextAlign = ContentAlignment.MiddleCenter;
		this.lblFontSampleHeader.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.lblFontSampleHeader.AutoSize = true;
		this.lblFontSampleHeader.Location = new Point(510, 75);
		this.lblFontSampleHeader.Name = StringTable.afo(831889541);
		this.lblFontSampleHeader.Size = new Size(44, 15);
		this.lblFontSampleHeader.TabIndex = 40;
		this.lblFontSampleHeader.Text = StringTable.afo(831889560);
		this.lblSecondaryColor.Enabled = false;
		this.lblSecondaryColor.Location = new Point(6, 44);
		this.lblSecondaryColor.Name = StringTable.afo(831889519);
		this.lblSecondaryColor.Size = new Size(113, 15);
		this.lblSecondaryColor.TabIndex = 32;
		this.lblSecondaryColor.Text = StringTable.afo(831889533);
		this.lblSecondaryColor.TextAlign = ContentAlignment.TopRight;
		this.lblFont.Location = new Point(9, 75);
		this.lblFont.Name = StringTable.afo(831896709);
		this.lblFont.Size = new Size(110, 15);
		this.lblFont.TabIndex = 39;
		this.lblFont.Text = StringTable.afo(831889477);
		this.lblFont.TextAlign = ContentAlignment.TopRight;
		this.cboSecondaryColor.DrawMode = DrawMode.OwnerDrawFixed;
		this.cboSecondaryColor.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cboSecondaryColor.FormattingEnabled = true;
		this.cboSecondaryColor.Enabled = false;
		this.cboSecondaryColor.Location = new Point(125, 41);
		this.cboSecondaryColor.Name = StringTable.afo(831889442);
		this.cboSecondaryColor.Size = new Size(149, 21);
		this.cboSecondaryColor.TabIndex = 33;
		this.lblPrimaryColor.Enabled = false;
		this.lblPrimaryColor.Location = new Point(6, 14);
		this.lblPrimaryColor.Name = StringTable.afo(831889895);
		this.lblPrimaryColor.Size = new Size(113, 15);
		this.lblPrimaryColor.TabIndex = 34;
		this.lblPrimaryColor.Text = StringTable.afo(831889914);
		this.lblPrimaryColor.TextAlign = ContentAlignment.TopRight;
		this.cboPrimaryColor.DrawMode = DrawMode.OwnerDrawFixed;
		this.cboPrimaryColor.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cboPrimaryColor.FormattingEnabled = true;
		this.cboPrimaryColor.Enabled = false;
		this.cboPrimaryColor.Location = new Point(125, 11);
		this.cboPrimaryColor.Name = StringTable.afo(831889861);
		this.cboPrimaryColor.Size = new Size(149, 21);
		this.cboPrimaryColor.TabIndex = 35;
		this.txtWindowTitle.Location = new Point(128, 17);
		this.txtWindowTitle.Name = StringTable.afo(831894890);
		this.txtWindowTitle.Size = new Size(228, 20);
		this.txtWindowTitle.TabIndex = 1;
		this.txtWindowTitle.TextChanged += (sender, e) =>
		{
			this.isModified = true;
		};
		this.lblWindowTitleLabel.Location = new Point(6, 20);
		this.lblWindowTitleLabel.Name = StringTable.afo(831894906);
		this.lblWindowTitleLabel.Size = new Size(116, 15);
		this.lblWindowTitleLabel.TabIndex = 0;
		this.lblWindowTitleLabel.Text = StringTable.afo(831894857);
		this.lblWindowTitleLabel.TextAlign = ContentAlignment.TopRight;
		this.Panel1.Controls.Add(this.sbxListenedSources);
		this.Panel1.Location = new Point(835, 12);
		this.Panel1.Name = StringTable.afo(831889837);
		this.Panel1.Size = new Size(610, 455);
		this.Panel1.TabIndex = 21;
		this.sbxListenedSources.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.sbxListenedSources.ContentsPanel.Controls.Add(this.clbSources);
		this.sbxListenedSources.ContentsPanel.Controls.Add(this.Panel3);
		this.sbxListenedSources.ContentsPanel.Dock = DockStyle.Fill;
		this.sbxListenedSources.ContentsPanel.Enabled = true;
		this.sbxListenedSources.ContentsPanel.Location = new Point(0, 28);
		this.sbxListenedSources.ContentsPanel.Name = StringTable.afo(831893775);
		this.sbxListenedSources.ContentsPanel.Size = new Size(604, 421);
		this.sbxListenedSources.ContentsPanel.TabIndex = 3;
		this.sbxListenedSources.ContentsPanel.Visible = true;
		this.sbxListenedSources.Location = new Point(3, 3);
		this.sbxListenedSources.Name = StringTable.afo(831893784);
		this.sbxListenedSources.Size = new Size(604, 449);
		this.sbxListenedSources.TabIndex = 15;
		this.sbxListenedSources.Title = StringTable.afo(831889854);
		this.clbSources.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.clbSources.FormattingEnabled = true;
		this.clbSources.HorizontalScrollbar = true;
		this.clbSources.Location = new Point(0, 8);
		this.clbSources.Name = StringTable.afo(831889689);
		this.clbSources.Size = new Size(601, 409);
		this.clbSources.TabIndex = 11;
		this.clbSources.ItemCheck += (sender, e) =>
		{
			this.isModified = true;
			if (e.NewValue == CheckState.Checked)
			{
				foreach (int index in Enumerable.ToArray<int>(Enumerable.Cast<int>(this.clbSources.CheckedIndices)))
				{
					if (index != e.Index)
					{
						this.clbSources.SetItemChecked(index, false);
					}
				}
			}
		};
		this.Panel3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.Panel3.BackColor = SystemColors.Window;
		this.Panel3.BorderStyle = BorderStyle.FixedSingle;
		this.Panel3.Controls.Add(this.lblNoTetra);
		this.Panel3.Location = new Point(169, 160);
		this.Panel3.Name = StringTable.afo(831889823);
		this.Panel3.Size = new Size(272, 94);
		this.Panel3.TabIndex = 0;
		this.Panel3.Visible = false;
		this.lblNoTetra.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.lblNoTetra.AutoSize = true;
		this.lblNoTetra.Location = new Point(5, 30);
		this.lblNoTetra.Name = StringTable.afo(831889770);
		this.lblNoTetra.Size = new Size(262, 30);
		this.lblNoTetra.TabIndex = 0;
		this.lblNoTetra.Text = StringTable.afo(831889784);
		this.lblNoTetra.TextAlign = ContentAlignment.MiddleCenter;
		base.AutoScaleDimensions = new SizeF(6.0f, 13.0f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(784, 541);
		base.Controls.Add(this.Panel1);
		base.Controls.Add(this.dlgPage);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.Name = StringTable.afo(831891024);
		base.OkButtonClick += OnOkButtonClick;
		base.CancelButtonClick += OnCancelButtonClick;
		this.Load += (sender, e) =>
		{
			this.LoadWindowSettings();
			this.FillSourceList();
			this.isModified = false;
		};
		base.Controls.SetChildIndex(this.dlgPage, 0);
		base.Controls.SetChildIndex(this.Panel1, 0);
		this.dlgPage.ResumeLayout(false);
		this.dlgPage.PerformLayout();
		this.sbxGeneral.ContentsPanel.ResumeLayout(false);
		this.sbxGeneral.ContentsPanel.PerformLayout();
		this.sbxGeneral.ResumeLayout(false);
		this.Panel1.ResumeLayout(false);
		this.sbxListenedSources.ContentsPanel.ResumeLayout(false);
		this.sbxListenedSources.ResumeLayout(false);
		this.Panel3.ResumeLayout(false);
		this.Panel3.PerformLayout();
		base.ResumeLayout(false);
	}
}
