/*
 * A modal dialog that edits one ConfigurationSetting in three modes: a block builder whose rules
 * are buttons in a flow panel, a raw regular expression, and a script template. Alongside these
 * sits a grid of prefix, suffix, delimiter and note values. The caller passes a setting in through
 * SetProfile before showing the form. Load copies it into the controls through ApplyProfile and
 * FillSettingsGrid. OK builds a fresh setting with BuildProfile plus the grid values, which
 * GetProfile then returns. Rule buttons carry their Rule in Tag, so the panel's children are the
 * rule list itself, and the mode combo picks which of the stacked sections is visible.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using BosMon.Gui;

sealed class ProfileEditorForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Holds the setting given to SetProfile, then the newly built one after OK; null makes Load
	/// select the first mode and fill the grid with default values.
	/// </summary>
	private ConfigurationSetting profile;
	/// <summary>
	/// The rule button last pressed; set on MouseDown and cleared on MouseUp or once a drag starts,
	/// so non-null means a drag may still begin.
	/// </summary>
	private Control dragControl;
	/// <summary>
	/// Press position in the pressed button's client coordinates, the same frame as the MouseMove
	/// arguments it is compared with.
	/// </summary>
	private Point dragStart;

	/// <summary>
	/// Owns the tooltip, so Dispose releases it through this container.
	/// </summary>
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.Button cancelButton;
	private System.Windows.Forms.Label auxLabel;
	private System.Windows.Forms.TextBox auxTextBox;
	private System.Windows.Forms.Button addAnyButton;
	private System.Windows.Forms.Button addEndButton;
	private System.Windows.Forms.Button addTextButton;
	private System.Windows.Forms.Button addFieldButton;
	private System.Windows.Forms.FlowLayoutPanel rulesPanel;
	private System.Windows.Forms.TextBox patternTextBox;
	private System.Windows.Forms.Button testButton;
	private System.Windows.Forms.TextBox testTextBox;
	private System.Windows.Forms.Button addCustomButton;
	private System.Windows.Forms.Label rulesHintLabel;
	private System.Windows.Forms.Label patternHintLabel;
	private GroupBox testGroupBox;
	private Button showExpressionButton;
	private System.Windows.Forms.Button createPatternButton;
	private TableLayoutPanel ruleButtonsTable;
	private ToolTip toolTip;
	private DataGridView settingsGrid;
	private DataGridViewTextBoxColumn nameColumn;
	private DataGridViewTextBoxColumn valueColumn;
	private ComboBox modeComboBox;
	private Label modeLabel;
	private TextBox scriptTextBox;
	private Button runScriptButton;
	private Button createScriptButton;
	private Label patternInfoLabel;
	private Label scriptInfoLabel;
	private System.Windows.Forms.TextBox literalTextBox;
	private System.Windows.Forms.Label literalLabel;
	private BosMonSectionBox patternSection;
	private BosMonSectionBox settingsSection;
	private BosMonSectionBox scriptSection;
	private BosMonSectionBox rulesSection;
	private Panel contentPanel;
	private Panel headerPanel;
	private LinkLabel helpLinkLabel;
	private Label headerLabel;

	public ProfileEditorForm()
	{
		this.InitializeComponent();
		// Shrinks the design-time client size so the off-screen test box, aux controls and parked
		// sections are cut off from view.
		this.Size = new Size(473, 592);
		
		
		// Giving all three sections the rules section's size keeps the content area from changing
		// when the mode switches.
		this.patternSection.Size  = this.scriptSection.Size  = this.rulesSection.Size;
		// The script and pattern sections start off-screen at design-time positions; this stacks
		// them on the rules section inside contentPanel so only the mode switch decides which one
		// shows.
		this.scriptSection.Location = this.patternSection.Location = this.rulesSection.Location;
		
		// Adding a control to a new collection removes it from its old parent, so these move from
		// the form into contentPanel, and the copied location becomes relative to contentPanel.
		this.contentPanel.Controls.Add(this.scriptSection);
		this.contentPanel.Controls.Add(this.patternSection);
	}

	/// <summary>
	/// Returns the input setting until OK is pressed; after Cancel it is still the object that
	/// SetProfile received.
	/// </summary>
	public ConfigurationSetting GetProfile()
	{
		return this.profile;
	}

	/// <summary>
	/// Only Load reads this, so it must be called before the form is first shown; null is accepted.
	/// </summary>
	public void SetProfile(ConfigurationSetting setting)
	{
		this.profile = setting;
	}

	/// <summary>
	/// Clearing first means a second call rebuilds the four rows instead of appending duplicates.
	/// </summary>
	private void FillSettingsGrid()
	{
		this.settingsGrid.Rows.Clear();
		// Pairs of caption and value, flattened; the loop below reads two entries per row, so the
		// array length must stay even. With no profile, the first value row uses a lookup string
		// and the rest are empty.
		string[] values = new string[]
		{
			StringLookup.GetString(-1907466428), 
			(this.profile == null) ? StringLookup.GetString(-1907466383) : this.profile.GetPrefix(), 
			StringLookup.GetString(-1907466393), 
			(this.profile == null) ? string.Empty : this.profile.GetSuffix(), 
			StringLookup.GetString(-1907468138), 
			(this.profile == null) ? string.Empty : this.profile.GetDelimiter(), 
			StringLookup.GetString(-1907468132), 
			(this.profile == null) ? string.Empty : this.profile.GetNote()
		};
		// With eight entries i steps 0, 2, 4, 6 and stops at 8, giving four rows of caption and
		// value.
		int i = 0;
		while (i < values.Length)
		{
			DataGridViewTextBoxCell dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
			dataGridViewTextBoxCell.Value = values[i++];
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);
			dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
			dataGridViewTextBoxCell.Value = values[i++];
			dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);
			this.settingsGrid.Rows.Add(dataGridViewRow);
		}
	}

	/// <summary>
	/// Dereferences setting without a null check, so Load only calls it for a non-null profile.
	/// Setting SelectedIndex fires ModeComboBox_SelectedIndexChanged, which shows the matching
	/// section; a mode not listed leaves the index unchanged.
	/// </summary>
	private void ApplyProfile(ConfigurationSetting setting)
	{
		this.patternTextBox.Text = setting.GetPattern();
		this.literalTextBox.Text = setting.GetLiteral();
		this.scriptTextBox.Text = setting.GetTemplate();
		// A null rule array leaves the panel as it is, and any blocks already in it are kept.
		if (setting.GetRules() != null)
		{
			this.ShowRules(setting.GetRules());
		}
		// Combo index and mode are mapped both here and in BuildProfile; the indexes 0, 1, 2 must
		// follow the item order added in InitializeComponent.
		switch (setting.GetMode())
		{
			case ConfigurationSetting.ConfigMode.Builder:
				this.modeComboBox.SelectedIndex = 0;
				break;
			case ConfigurationSetting.ConfigMode.Pattern:
				this.modeComboBox.SelectedIndex = 1;
				break;
			case ConfigurationSetting.ConfigMode.Script:
				this.modeComboBox.SelectedIndex = 2;
				break;
		}
	}

	/// <summary>
	/// Prefix, suffix, delimiter and note are not set here; OkButton_Click adds them from the grid.
	/// Text box contents are copied exactly as typed.
	/// </summary>
	private ConfigurationSetting BuildProfile()
	{
		ConfigurationSetting result = new ConfigurationSetting();
		result.SetRules(this.CollectRules());
		result.SetPattern(this.patternTextBox.Text);
		result.SetLiteral(this.literalTextBox.Text);
		result.SetTemplate(this.scriptTextBox.Text);
		// If nothing is selected (index -1) the mode is never set, so the result keeps whatever
		// default the new setting object has.
		switch (this.modeComboBox.SelectedIndex)
		{
			case 0:
				result.SetMode(ConfigurationSetting.ConfigMode.Builder);
				break;
			case 1:
				result.SetMode(ConfigurationSetting.ConfigMode.Pattern);
				break;
			case 2:
				result.SetMode(ConfigurationSetting.ConfigMode.Script);
				break;
		}
		return result;
	}

	/// <summary>
	/// Replaces every block with one button per rule, in array order; a null array would throw,
	/// which is why ApplyProfile checks first.
	/// </summary>
	private void ShowRules(ConfigurationSetting.Rule[] rules)
	{
		this.rulesPanel.Controls.Clear();
		ConfigurationSetting.Rule[] array = rules;
		for (int i = 0; i < array.Length; i++)
		{
			ConfigurationSetting.Rule rule = array[i];
			this.AddRuleButton(rule);
		}
	}

	/// <summary>
	/// Returns a new array on each call; an empty panel gives an empty array, which BuildExpression
	/// then receives from the pattern and script buttons.
	/// </summary>
	private ConfigurationSetting.Rule[] CollectRules()
	{
		List<ConfigurationSetting.Rule> list = new List<ConfigurationSetting.Rule>();
		// The panel holds only buttons made by AddRuleButton, each carrying its Rule in Tag; the
		// panel's child order is the rule order, so dragging a button reorders the rules.
		foreach (Button button in this.rulesPanel.Controls)
		{
			ConfigurationSetting.Rule item = (ConfigurationSetting.Rule)button.Tag;
			list.Add(item);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Each block gets its own click and mouse handlers, so any block can be deleted or dragged,
	/// and it is appended last in the panel.
	/// </summary>
	private void AddRuleButton(ConfigurationSetting.Rule rule, string caption)
	{
		Button button = new Button();
		button.BackColor = this.BackColor;
		button.Text = caption;
		button.Tag = rule;
		button.AutoSize = true;
		button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		button.Click += this.RuleButton_Click;
		button.MouseDown += this.RuleButton_MouseDown;
		button.MouseUp += this.RuleButton_MouseUp;
		button.MouseMove += this.RuleButton_MouseMove;
		this.rulesPanel.Controls.Add(button);
	}

	/// <summary>
	/// Picks a caption by rule kind. A kind matched by no case adds no button, so CollectRules will
	/// not return that rule on the next save. The lookup ids compared for two Field values are also
	/// the group names read in TestButton_Click.
	/// </summary>
	private void AddRuleButton(ConfigurationSetting.Rule rule)
	{
		switch (rule.GetKind())
		{
			case ItemKind.Any:
				this.AddRuleButton(rule, StringLookup.GetString(-1907468147));
				return;
			case ItemKind.End:
				this.AddRuleButton(rule, StringLookup.GetString(-1907468125));
				return;
			case ItemKind.Field:
			{
				string value = rule.GetValue();
				// Field values not in this list still get a button, with a generic caption, so
				// unknown fields stay visible and are saved back unchanged.
				if (value == StringLookup.GetString(-1907468077))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467894));
				}
				else if (value == StringLookup.GetString(-1907468059))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907466428));
				}
				else if (value == StringLookup.GetString(-1907468287))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907468138));
				}
				else if (value == StringLookup.GetString(-1907468095))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907468132));
				}
				else if (value == StringLookup.GetString(-1907468253))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467848));
				}
				else if (value == StringLookup.GetString(-1907468206))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467861));
				}
				else if (value == StringLookup.GetString(-1907468265))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467814));
				}
				else if (value == StringLookup.GetString(-1907468172))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467836));
				}
				else if (value == StringLookup.GetString(-1907468238))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467785));
				}
				else if (value == StringLookup.GetString(-1907468185))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467804));
				}
				else if (value == StringLookup.GetString(-1907468217))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907468012));
				}
				else if (value == StringLookup.GetString(-1907468041))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907468019));
				}
				else if (value == StringLookup.GetString(-1907467881))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467994));
				}
				else
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467942));
				}
				return;
			}
			case ItemKind.Text:
				// Unlike Custom, an empty text value gets no placeholder; AddTextButton_Click
				// drops empty entries, but rules loaded through ApplyProfile are not checked.
				this.AddRuleButton(rule, rule.GetValue());
				return;
			case ItemKind.Custom:
				// An empty custom value would give a zero-width auto-sized button, so a
				// placeholder caption is used while the rule keeps its empty value.
				if (string.IsNullOrEmpty(rule.GetValue()))
				{
					this.AddRuleButton(rule, StringLookup.GetString(-1907467968));
				}
				else
				{
					this.AddRuleButton(rule, rule.GetValue());
				}
				break;
			default:
				return;
		}
	}

	private void AddRuleButton(ItemKind kind, string value, string caption)
	{
		this.AddRuleButton(new ConfigurationSetting.Rule(kind, value), caption);
	}

	private void RuleButton_MouseMove(object sender, MouseEventArgs e)
	{
		// Dragging starts only after the pointer moves more than 10 pixels on either axis, so a
		// plain click still reaches RuleButton_Click and removes the block. Clearing dragControl
		// afterwards stops one press from starting a second drag.
		if (this.dragControl != null && (Math.Abs(e.X - this.dragStart.X) > 10 || Math.Abs(e.Y - this.dragStart.Y) > 10))
		{
			// DoDragDrop runs a modal loop and returns only after the drop or cancel, so the
			// panel's DragDrop handler has already reordered the buttons when this returns.
			this.dragControl.DoDragDrop(new ProfileEditorForm.DragPayload(this.dragControl), DragDropEffects.Move);
			this.dragControl = null;
		}
	}

	/// <summary>
	/// Releasing before the 10-pixel threshold cancels the pending drag, and the following Click
	/// removes the block.
	/// </summary>
	private void RuleButton_MouseUp(object sender, MouseEventArgs e)
	{
		this.dragControl = null;
	}

	/// <summary>
	/// Any rule button can be the sender; e.X and e.Y are relative to that button.
	/// </summary>
	private void RuleButton_MouseDown(object sender, MouseEventArgs e)
	{
		this.dragControl = (Control)sender;
		this.dragStart = new Point(e.X, e.Y);
	}

	/// <summary>
	/// A click on a block deletes it; there is no confirmation.
	/// </summary>
	private void RuleButton_Click(object sender, EventArgs e)
	{
		Button value = (Button)sender;
		this.rulesPanel.Controls.Remove(value);
	}

	/// <summary>
	/// Runs once before the form first appears. Selecting index 0 fires the mode handler, so only
	/// the rules section shows for a new profile.
	/// </summary>
	private void ProfileEditorForm_Load(object sender, EventArgs e)
	{
		if (this.profile != null)
		{
			this.ApplyProfile(this.profile);
		}
		else
		{
			this.modeComboBox.SelectedIndex = 0;
		}
		this.FillSettingsGrid();
	}

	/// <summary>
	/// Grid cells can hold null when nothing was ever assigned, and null is mapped to an empty
	/// string so each setter receives a string.
	/// </summary>
	private string CellText(object value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		return value.ToString();
	}

	private void OkButton_Click(object sender, EventArgs e)
	{
		// A new setting object replaces the one passed to SetProfile, so callers must read the
		// result through GetProfile after the dialog closes rather than keep their own reference.
		this.profile = this.BuildProfile();
		// Row order here must match the pair order in FillSettingsGrid: prefix, suffix, delimiter,
		// note. The grid forbids adding or deleting rows, so indexes 0 to 3 are always present
		// after Load.
		this.profile.SetPrefix(this.CellText(this.settingsGrid.Rows[0].Cells[1].Value));
		this.profile.SetSuffix(this.CellText(this.settingsGrid.Rows[1].Cells[1].Value));
		this.profile.SetDelimiter(this.CellText(this.settingsGrid.Rows[2].Cells[1].Value));
		this.profile.SetNote(this.CellText(this.settingsGrid.Rows[3].Cells[1].Value));
		// DialogResult is set before Close so ShowDialog returns OK to the caller.
		base.DialogResult = DialogResult.OK;
		base.Close();
	}

	/// <summary>
	/// Leaves profile untouched, so GetProfile still returns the setting passed in; the button's
	/// own DialogResult is also Cancel.
	/// </summary>
	private void CancelButton_Click(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
		base.Close();
	}

	/// <summary>
	/// An Any rule carries no value, and its block goes to the end of the panel.
	/// </summary>
	private void AddAnyButton_Click(object sender, EventArgs e)
	{
		this.AddRuleButton(new ConfigurationSetting.Rule(ItemKind.Any));
	}

	/// <summary>
	/// Cancelling the dialog adds nothing; a non-empty entry becomes a Text block whose caption is
	/// the entered text.
	/// </summary>
	private void AddTextButton_Click(object sender, EventArgs e)
	{
		TextRuleInputDialog dialog = new TextRuleInputDialog();
		dialog.Location = Cursor.Position;
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			string value = dialog.GetEnteredValue();
			// An empty entry is dropped rather than added as a zero-length text block.
			if (value.Length == 0)
			{
				return;
			}
			this.AddRuleButton(new ConfigurationSetting.Rule(ItemKind.Text, value));
		}
	}

	private void TestButton_Click(object sender, EventArgs e)
	{
		// The pattern is compiled each time; the Regex constructor throws on an invalid expression
		// and nothing here catches it. On success the test box is overwritten with two named
		// groups, and a name not in the pattern yields an empty value.
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(this.patternTextBox.Text);
		System.Text.RegularExpressions.Match match = regex.Match(this.testTextBox.Text);
		if (match.Success)
		{
			// Writes a caption, the first group's value, a separator and the second group's value,
			// replacing the sample text, so a second test runs against this output.
			this.testTextBox.Text = StringLookup.GetString(-1907467910) + match.Groups[StringLookup.GetString(-1907468287)].Value + StringLookup.GetString(-1907467625) + match.Groups[StringLookup.GetString(-1907468095)].Value;
		}
		else
		{
			this.testTextBox.Text = StringLookup.GetString(-1907467641);
		}
	}

	private void RulesPanel_DragEnter(object sender, DragEventArgs e)
	{
		// Only this form's own payload type is accepted, so drops from other windows or
		// applications are refused.
		if (e.Data.GetDataPresent(typeof(ProfileEditorForm.DragPayload)))
		{
			e.Effect = DragDropEffects.Move;
			return;
		}
		e.Effect = DragDropEffects.None;
	}

	private void CreateScriptButton_Click(object sender, EventArgs e)
	{
		// Existing script text is only overwritten after a Yes; No and Cancel both leave it alone.
		if (this.scriptTextBox.Text.Length > 0 && BosMonMessageBox.Show(StringLookup.GetString(-1907467389), StringLookup.GetString(-1907467751), MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
		{
			return;
		}
		// The built expression is inserted into a script template at a marker, after a string
		// substitution so it fits inside the template.
		string str = ConfigurationSetting.BuildExpression(this.CollectRules()).Replace(StringLookup.GetString(-1907467326), StringLookup.GetString(-1907467318));
		this.scriptTextBox.Text = StringLookup.GetString(-1907467279).Replace(StringLookup.GetString(-1907473144), str);
		// Switching to index 2 shows the script section through the combo handler; the rule blocks
		// are left in place.
		this.modeComboBox.SelectedIndex = 2;
		BosMonMessageBox.Show(StringLookup.GetString(-1907473098), StringLookup.GetString(-1907467669));
	}

	/// <summary>
	/// The check uses ColumnIndex, not DisplayIndex, so even after the user reorders columns
	/// (AllowUserToOrderColumns is on) the caption column stays locked.
	/// </summary>
	private void SettingsGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
	{
		// Column 0 holds the fixed captions; only the value column may be edited.
		if (e.ColumnIndex == 0)
		{
			e.Cancel = true;
		}
	}

	private void ModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		// All three sections are hidden first so exactly one is visible for indexes 0 to 2, and
		// none for any other index.
		this.scriptSection.Visible = false;
		this.patternSection.Visible = false;
		this.rulesSection.Visible = false;
		// The header mirrors the selected mode's caption.
		this.headerLabel.Text = this.modeComboBox.Text;
		switch (this.modeComboBox.SelectedIndex)
		{
			case 0:
				this.rulesSection.Visible = true;
				return;
			case 1:
				this.patternSection.Visible = true;
				return;
			case 2:
				this.scriptSection.Visible = true;
				return;
			default:
				return;
		}
	}
	/// <summary>
	/// Releases the component container; the controls in Controls are disposed by the base form.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Besides layout, wires several handlers inline. The rules panel's DragDrop takes the button
	/// under the drop point and moves the dragged one to its index, minus one when the dragged
	/// button sat earlier. For example, with [A,B,C,D], dropping A on D gives index 3 - 1 = 2, so
	/// the order becomes [B,C,A,D] and A lands just before D. Dropping on empty space gives
	/// IndexOf(null) = -1, and SetChildIndex with -1 moves the button to the end. The three
	/// sections start at x = 907 and beyond, on a 1317-wide client area that the constructor cuts
	/// down.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.auxLabel = new Label();
		this.auxTextBox = new TextBox();
		this.testButton = new Button();
		this.testTextBox = new TextBox();
		this.testGroupBox = new GroupBox();
		this.showExpressionButton = new Button();
		this.toolTip = new ToolTip(this.components);
		this.modeComboBox = new ComboBox();
		this.modeLabel = new Label();
		this.contentPanel = new Panel();
		this.settingsSection = new BosMonSectionBox();
		this.settingsGrid = new DataGridView();
		this.nameColumn = new DataGridViewTextBoxColumn();
		this.valueColumn = new DataGridViewTextBoxColumn();
		this.rulesSection = new BosMonSectionBox();
		this.createScriptButton = new Button();
		this.rulesHintLabel = new Label();
		this.ruleButtonsTable = new TableLayoutPanel();
		this.addFieldButton = new Button();
		this.addTextButton = new Button();
		this.addAnyButton = new Button();
		this.addCustomButton = new Button();
		this.addEndButton = new Button();
		this.createPatternButton = new Button();
		this.rulesPanel = new FlowLayoutPanel();
		this.headerPanel = new Panel();
		this.helpLinkLabel = new LinkLabel();
		this.headerLabel = new Label();
		this.scriptSection = new BosMonSectionBox();
		this.runScriptButton = new Button();
		this.scriptTextBox = new TextBox();
		this.literalTextBox = new System.Windows.Forms.TextBox();
		this.literalLabel = new System.Windows.Forms.Label();
		this.scriptInfoLabel = new System.Windows.Forms.Label();
		this.patternSection = new BosMonSectionBox();
		this.patternHintLabel = new System.Windows.Forms.Label();
		this.patternInfoLabel = new System.Windows.Forms.Label();
		this.patternTextBox = new System.Windows.Forms.TextBox();
		this.testGroupBox.SuspendLayout();
		this.contentPanel.SuspendLayout();
		this.settingsSection.ContentsPanel.SuspendLayout();
		this.settingsSection.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.settingsGrid)).BeginInit();
		this.rulesSection.ContentsPanel.SuspendLayout();
		this.rulesSection.SuspendLayout();
		this.ruleButtonsTable.SuspendLayout();
		this.headerPanel.SuspendLayout();
		this.scriptSection.ContentsPanel.SuspendLayout();
		this.scriptSection.SuspendLayout();
		this.patternSection.ContentsPanel.SuspendLayout();
		this.patternSection.SuspendLayout();
		this.SuspendLayout();
		this.okButton.Location = new System.Drawing.Point(297, 518);
		this.okButton.Name = StringLookup.GetString(-1907469161);
		this.okButton.Size = new System.Drawing.Size(75, 23);
		this.okButton.TabIndex = 0;
		this.okButton.Text = StringLookup.GetString(-1907469181);
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new EventHandler(this.OkButton_Click);
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(378, 518);
		this.cancelButton.Name = StringLookup.GetString(-1907469174);
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 1;
		this.cancelButton.Text = StringLookup.GetString(-1907469126);
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
		this.auxLabel.AutoSize = true;
		this.auxLabel.Location = new System.Drawing.Point(1439, 184);
		this.auxLabel.Name = StringLookup.GetString(-1907467037);
		this.auxLabel.Size = new System.Drawing.Size(43, 15);
		this.auxLabel.TabIndex = 2;
		this.auxLabel.Text = StringLookup.GetString(-1907472758);
		this.auxTextBox.Location = new System.Drawing.Point(1483, 181);
		this.auxTextBox.Name = StringLookup.GetString(-1907472715);
		this.auxTextBox.Size = new System.Drawing.Size(252, 20);
		this.auxTextBox.TabIndex = 3;
		this.auxTextBox.Text = StringLookup.GetString(-1907472730);
		this.testButton.Location = new System.Drawing.Point(350, 19);
		this.testButton.Name = StringLookup.GetString(-1907472869);
		this.testButton.Size = new System.Drawing.Size(75, 23);
		this.testButton.TabIndex = 18;
		this.testButton.Text = StringLookup.GetString(-1907472892);
		this.testButton.UseVisualStyleBackColor = true;
		this.testButton.Click += new EventHandler(this.TestButton_Click);
		this.testTextBox.Location = new System.Drawing.Point(7, 19);
		this.testTextBox.Multiline = true;
		this.testTextBox.Name = StringLookup.GetString(-1907472847);
		this.testTextBox.Size = new System.Drawing.Size(337, 65);
		this.testTextBox.TabIndex = 19;
		this.testGroupBox.Controls.Add(this.showExpressionButton);
		this.testGroupBox.Controls.Add(this.testTextBox);
		this.testGroupBox.Controls.Add(this.testButton);
		this.testGroupBox.Location = new System.Drawing.Point(1505, 280);
		this.testGroupBox.Name = StringLookup.GetString(-1907472864);
		this.testGroupBox.Size = new System.Drawing.Size(436, 100);
		this.testGroupBox.TabIndex = 24;
		this.testGroupBox.TabStop = false;
		this.testGroupBox.Text = StringLookup.GetString(-1907466914);
		this.showExpressionButton.Location = new System.Drawing.Point(350, 48);
		this.showExpressionButton.Name = StringLookup.GetString(-1907472816);
		this.showExpressionButton.Size = new System.Drawing.Size(75, 23);
		this.showExpressionButton.TabIndex = 20;
		this.showExpressionButton.Text = StringLookup.GetString(-1907472823);
		this.showExpressionButton.UseVisualStyleBackColor = true;
		this.showExpressionButton.Click += delegate(object sender, EventArgs e)
		{
			string text = ConfigurationSetting.BuildExpression(this.CollectRules());
			this.testTextBox.Text = StringLookup.GetString(-1907467599) + text;
		};
		this.modeComboBox.BackColor = SystemColors.Window;
		this.modeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.modeComboBox.FormattingEnabled = true;
		this.modeComboBox.Items.AddRange(new object[]
		{
			StringLookup.GetString(-1907472771),
			StringLookup.GetString(-1907472489),
			StringLookup.GetString(-1907472497)
		});
		this.modeComboBox.Location = new System.Drawing.Point(57, 3);
		this.modeComboBox.Name = StringLookup.GetString(-1907472471);
		this.modeComboBox.Size = new System.Drawing.Size(189, 21);
		this.modeComboBox.TabIndex = 26;
		this.modeComboBox.SelectedIndexChanged += new EventHandler(this.ModeComboBox_SelectedIndexChanged);
		this.modeLabel.AutoSize = true;
		this.modeLabel.Location = new System.Drawing.Point(3, 6);
		this.modeLabel.Name = StringLookup.GetString(-1907468908);
		this.modeLabel.Size = new System.Drawing.Size(48, 15);
		this.modeLabel.TabIndex = 27;
		this.modeLabel.Text = StringLookup.GetString(-1907472423);
		this.contentPanel.BackColor = SystemColors.Window;
		this.contentPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.contentPanel.Controls.Add(this.settingsSection);
		this.contentPanel.Controls.Add(this.rulesSection);
		this.contentPanel.Location = new System.Drawing.Point(3, 66);
		this.contentPanel.Name = StringLookup.GetString(-1907468827);
		this.contentPanel.Size = new System.Drawing.Size(450, 446);
		this.contentPanel.TabIndex = 33;
		this.settingsSection.BackColor = SystemColors.Window;
		this.settingsSection.ContentsPanel.Controls.Add(this.settingsGrid);
		this.settingsSection.ContentsPanel.Dock = DockStyle.Fill;
		this.settingsSection.ContentsPanel.Enabled = true;
		this.settingsSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.settingsSection.ContentsPanel.Name = StringLookup.GetString(-1907469030);
		this.settingsSection.ContentsPanel.Size = new System.Drawing.Size(442, 108);
		this.settingsSection.ContentsPanel.TabIndex = 3;
		this.settingsSection.ContentsPanel.Visible = true;
		this.settingsSection.Location = new System.Drawing.Point(3, 305);
		this.settingsSection.Name = StringLookup.GetString(-1907466246);
		this.settingsSection.Size = new System.Drawing.Size(442, 136);
		this.settingsSection.TabIndex = 32;
		this.settingsSection.Title = StringLookup.GetString(-1907472444);
		this.settingsGrid.AllowUserToAddRows = false;
		this.settingsGrid.AllowUserToDeleteRows = false;
		this.settingsGrid.AllowUserToOrderColumns = true;
		this.settingsGrid.AllowUserToResizeColumns = false;
		this.settingsGrid.AllowUserToResizeRows = false;
		this.settingsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.settingsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		this.settingsGrid.BackgroundColor = SystemColors.Window;
		this.settingsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.settingsGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
		this.settingsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.settingsGrid.Columns.AddRange(new DataGridViewColumn[]
		{
			this.nameColumn,
			this.valueColumn
		});
		this.settingsGrid.EditMode = DataGridViewEditMode.EditOnEnter;
		this.settingsGrid.Location = new System.Drawing.Point(3, 6);
		this.settingsGrid.MultiSelect = false;
		this.settingsGrid.Name = StringLookup.GetString(-1907472404);
		this.settingsGrid.RowHeadersVisible = false;
		this.settingsGrid.RowHeadersWidth = 51;
		this.settingsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		this.settingsGrid.Size = new System.Drawing.Size(436, 98);
		this.settingsGrid.TabIndex = 26;
		this.settingsGrid.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.SettingsGrid_CellBeginEdit);
		this.settingsGrid.VisibleChanged += delegate(object sender, EventArgs e)
		{
			foreach (DataGridViewRow row in this.settingsGrid.Rows)
			{
				row.Height = 18;
			}
		};
		this.nameColumn.FillWeight = 50.76142f;
		this.nameColumn.HeaderText = StringLookup.GetString(-1907472639);
		this.nameColumn.MinimumWidth = 6;
		this.nameColumn.Name = StringLookup.GetString(-1907472626);
		this.valueColumn.FillWeight = 149.2386f;
		this.valueColumn.HeaderText = StringLookup.GetString(-1907472595);
		this.valueColumn.MinimumWidth = 6;
		this.valueColumn.Name = StringLookup.GetString(-1907472574);
		this.rulesSection.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.rulesSection.BackColor = SystemColors.Window;
		this.rulesSection.ContentsPanel.Controls.Add(this.createScriptButton);
		this.rulesSection.ContentsPanel.Controls.Add(this.rulesHintLabel);
		this.rulesSection.ContentsPanel.Controls.Add(this.ruleButtonsTable);
		this.rulesSection.ContentsPanel.Controls.Add(this.createPatternButton);
		this.rulesSection.ContentsPanel.Controls.Add(this.rulesPanel);
		this.rulesSection.ContentsPanel.Dock = DockStyle.Fill;
		this.rulesSection.ContentsPanel.Enabled = true;
		this.rulesSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.rulesSection.ContentsPanel.Name = StringLookup.GetString(-1907469030);
		this.rulesSection.ContentsPanel.Size = new System.Drawing.Size(442, 268);
		this.rulesSection.ContentsPanel.TabIndex = 3;
		this.rulesSection.ContentsPanel.Visible = true;
		this.rulesSection.Location = new System.Drawing.Point(3, 3);
		this.rulesSection.Name = StringLookup.GetString(-1907472543);
		this.rulesSection.Size = new System.Drawing.Size(442, 296);
		this.rulesSection.TabIndex = 31;
		this.rulesSection.Title = StringLookup.GetString(-1907474274);
		this.createScriptButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
		this.createScriptButton.Location = new System.Drawing.Point(219, 244);
		this.createScriptButton.Name = StringLookup.GetString(-1907474294);
		this.createScriptButton.Size = new System.Drawing.Size(220, 23);
		this.createScriptButton.TabIndex = 14;
		this.createScriptButton.Text = StringLookup.GetString(-1907474265);
		this.createScriptButton.UseVisualStyleBackColor = true;
		this.createScriptButton.Click += new EventHandler(this.CreateScriptButton_Click);
		this.rulesHintLabel.AutoSize = true;
		this.rulesHintLabel.Location = new System.Drawing.Point(0, 154);
		this.rulesHintLabel.Name = StringLookup.GetString(-1907469380);
		this.rulesHintLabel.Size = new System.Drawing.Size(258, 15);
		this.rulesHintLabel.TabIndex = 0;
		this.rulesHintLabel.Text = StringLookup.GetString(-1907474237);
		this.ruleButtonsTable.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.ruleButtonsTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
		this.ruleButtonsTable.ColumnCount = 5;
		this.ruleButtonsTable.ColumnStyles.Add(new ColumnStyle());
		this.ruleButtonsTable.ColumnStyles.Add(new ColumnStyle());
		this.ruleButtonsTable.ColumnStyles.Add(new ColumnStyle());
		this.ruleButtonsTable.ColumnStyles.Add(new ColumnStyle());
		this.ruleButtonsTable.ColumnStyles.Add(new ColumnStyle());
		this.ruleButtonsTable.Controls.Add(this.addFieldButton, 1, 0);
		this.ruleButtonsTable.Controls.Add(this.addTextButton, 2, 0);
		this.ruleButtonsTable.Controls.Add(this.addAnyButton, 0, 0);
		this.ruleButtonsTable.Controls.Add(this.addCustomButton, 3, 0);
		this.ruleButtonsTable.Controls.Add(this.addEndButton, 4, 0);
		this.ruleButtonsTable.Location = new System.Drawing.Point(3, 172);
		this.ruleButtonsTable.Name = StringLookup.GetString(-1907474409);
		this.ruleButtonsTable.RowCount = 1;
		this.ruleButtonsTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		this.ruleButtonsTable.Size = new System.Drawing.Size(436, 37);
		this.ruleButtonsTable.TabIndex = 13;
		this.addFieldButton.Anchor = AnchorStyles.None;
		this.addFieldButton.Location = new System.Drawing.Point(86, 7);
		this.addFieldButton.Name = StringLookup.GetString(-1907474417);
		this.addFieldButton.Size = new System.Drawing.Size(75, 23);
		this.addFieldButton.TabIndex = 8;
		this.addFieldButton.Text = StringLookup.GetString(-1907474375);
		this.addFieldButton.UseVisualStyleBackColor = true;
		this.addFieldButton.Click += delegate(object sender, EventArgs e)
		{
			ChoiceForm choiceForm = new ChoiceForm();
			choiceForm.Location = Cursor.Position;
			if (choiceForm.ShowDialog() == DialogResult.OK)
			{
				this.AddRuleButton(new ConfigurationSetting.Rule(ItemKind.Field, choiceForm.GetSelectedChoice()));
			}
		};
		this.addTextButton.Anchor = AnchorStyles.None;
		this.addTextButton.Location = new System.Drawing.Point(168, 7);
		this.addTextButton.Name = StringLookup.GetString(-1907474389);
		this.addTextButton.Size = new System.Drawing.Size(75, 23);
		this.addTextButton.TabIndex = 7;
		this.addTextButton.Text = StringLookup.GetString(-1907474347);
		this.addTextButton.UseVisualStyleBackColor = true;
		this.addTextButton.Click += new EventHandler(this.AddTextButton_Click);
		this.addAnyButton.Anchor = AnchorStyles.None;
		this.addAnyButton.Location = new System.Drawing.Point(4, 7);
		this.addAnyButton.Name = StringLookup.GetString(-1907474358);
		this.addAnyButton.Size = new System.Drawing.Size(75, 23);
		this.addAnyButton.TabIndex = 5;
		this.addAnyButton.Text = StringLookup.GetString(-1907474316);
		this.addAnyButton.UseVisualStyleBackColor = true;
		this.addAnyButton.Click += new EventHandler(this.AddAnyButton_Click);
		this.addCustomButton.Anchor = AnchorStyles.None;
		this.addCustomButton.Location = new System.Drawing.Point(250, 7);
		this.addCustomButton.Name = StringLookup.GetString(-1907474326);
		this.addCustomButton.Size = new System.Drawing.Size(75, 23);
		this.addCustomButton.TabIndex = 11;
		this.addCustomButton.Text = StringLookup.GetString(-1907474028);
		this.addCustomButton.UseVisualStyleBackColor = true;
		this.addCustomButton.Click += delegate(object sender, EventArgs e)
		{
			InputDialog inputDialog = new InputDialog();
			inputDialog.Location = Cursor.Position;
			if (inputDialog.ShowDialog() == DialogResult.OK)
			{
				this.AddRuleButton(new ConfigurationSetting.Rule(ItemKind.Custom, inputDialog.GetResultText()));
			}
		};
		this.addEndButton.Anchor = AnchorStyles.None;
		this.addEndButton.Location = new System.Drawing.Point(344, 7);
		this.addEndButton.Name = StringLookup.GetString(-1907474037);
		this.addEndButton.Size = new System.Drawing.Size(75, 23);
		this.addEndButton.TabIndex = 6;
		this.addEndButton.Text = StringLookup.GetString(-1907473995);
		this.addEndButton.UseVisualStyleBackColor = true;
		this.addEndButton.Click += delegate(object sender, EventArgs e)
		{
			this.AddRuleButton(new ConfigurationSetting.Rule(ItemKind.End));
		};
		this.createPatternButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
		this.createPatternButton.Location = new System.Drawing.Point(219, 215);
		this.createPatternButton.Name = StringLookup.GetString(-1907474011);
		this.createPatternButton.Size = new System.Drawing.Size(220, 23);
		this.createPatternButton.TabIndex = 12;
		this.createPatternButton.Text = StringLookup.GetString(-1907473956);
		this.createPatternButton.UseVisualStyleBackColor = true;
		this.createPatternButton.Click += delegate(object sender, EventArgs e)
		{
			if (this.patternTextBox.Text.Length > 0 && BosMonMessageBox.Show(StringLookup.GetString(-1907467613), StringLookup.GetString(-1907467751), MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
			{
				return;
			}
			string text = ConfigurationSetting.BuildExpression(this.CollectRules());
			this.patternTextBox.Text = text;
			this.modeComboBox.SelectedIndex = 1;
			BosMonMessageBox.Show(StringLookup.GetString(-1907467725), StringLookup.GetString(-1907467669));
		};
		this.rulesPanel.AllowDrop = true;
		this.rulesPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.rulesPanel.AutoScroll = true;
		this.rulesPanel.BackColor = SystemColors.Window;
		this.rulesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.rulesPanel.Location = new System.Drawing.Point(3, 4);
		this.rulesPanel.Name = StringLookup.GetString(-1907473948);
		this.rulesPanel.Size = new System.Drawing.Size(436, 147);
		this.rulesPanel.TabIndex = 9;
		this.rulesPanel.DragDrop += delegate(object sender, DragEventArgs e)
		{
			Control control = ((ProfileEditorForm.DragPayload)e.Data.GetData(typeof(ProfileEditorForm.DragPayload))).DraggedControl;
			Point point = this.rulesPanel.PointToClient(new Point(e.X, e.Y));
			Control childAtPoint = this.rulesPanel.GetChildAtPoint(point);
			int index = this.rulesPanel.Controls.IndexOf(childAtPoint);
			if (this.rulesPanel.Controls.IndexOf(control) < index)
			{
				index--;
			}
			this.rulesPanel.Controls.SetChildIndex(control, index);
		};
		this.rulesPanel.DragEnter += new DragEventHandler(this.RulesPanel_DragEnter);
		this.headerPanel.BackColor = Color.LightSteelBlue;
		this.headerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.headerPanel.Controls.Add(this.helpLinkLabel);
		this.headerPanel.Controls.Add(this.headerLabel);
		this.headerPanel.Location = new System.Drawing.Point(3, 30);
		this.headerPanel.Name = StringLookup.GetString(-1907474147);
		this.headerPanel.Size = new System.Drawing.Size(450, 37);
		this.headerPanel.TabIndex = 35;
		this.helpLinkLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
		this.helpLinkLabel.Font = new System.Drawing.Font(StringLookup.GetString(-1907474164), 11.78182f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.helpLinkLabel.Location = new System.Drawing.Point(294, 5);
		this.helpLinkLabel.Name = StringLookup.GetString(-1907474135);
		this.helpLinkLabel.Size = new System.Drawing.Size(151, 23);
		this.helpLinkLabel.TabIndex = 1;
		this.helpLinkLabel.TabStop = true;
		this.helpLinkLabel.Text = StringLookup.GetString(-1907474083);
		this.helpLinkLabel.TextAlign = ContentAlignment.MiddleRight;
		this.helpLinkLabel.Visible = false;
		this.headerLabel.Font = new System.Drawing.Font(StringLookup.GetString(-1907474164), 11.78182f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.headerLabel.Location = new System.Drawing.Point(3, 6);
		this.headerLabel.Name = StringLookup.GetString(-1907474063);
		this.headerLabel.Size = new System.Drawing.Size(285, 23);
		this.headerLabel.TabIndex = 0;
		this.headerLabel.Text = StringLookup.GetString(-1907468741);
		this.scriptSection.BackColor = SystemColors.Window;
		this.scriptSection.ContentsPanel.Controls.Add(this.runScriptButton);
		this.scriptSection.ContentsPanel.Controls.Add(this.scriptTextBox);
		this.scriptSection.ContentsPanel.Controls.Add(this.literalTextBox);
		this.scriptSection.ContentsPanel.Controls.Add(this.literalLabel);
		this.scriptSection.ContentsPanel.Controls.Add(this.scriptInfoLabel);
		this.scriptSection.ContentsPanel.Dock = DockStyle.Fill;
		this.scriptSection.ContentsPanel.Enabled = true;
		this.scriptSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.scriptSection.ContentsPanel.Name = StringLookup.GetString(-1907469030);
		this.scriptSection.ContentsPanel.Size = new System.Drawing.Size(442, 267);
		this.scriptSection.ContentsPanel.TabIndex = 3;
		this.scriptSection.ContentsPanel.Visible = true;
		this.scriptSection.Location = new System.Drawing.Point(907, 13);
		this.scriptSection.Name = StringLookup.GetString(-1907474078);
		this.scriptSection.Size = new System.Drawing.Size(442, 295);
		this.scriptSection.TabIndex = 30;
		this.scriptSection.Title = StringLookup.GetString(-1907473765);
		this.runScriptButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
		this.runScriptButton.Location = new System.Drawing.Point(364, 241);
		this.runScriptButton.Name = StringLookup.GetString(-1907473786);
		this.runScriptButton.Size = new System.Drawing.Size(75, 23);
		this.runScriptButton.TabIndex = 1;
		this.runScriptButton.Text = StringLookup.GetString(-1907466914);
		this.runScriptButton.UseVisualStyleBackColor = true;
		this.runScriptButton.Click += delegate(object sender, EventArgs e)
		{
			new ScriptRunner(this.scriptTextBox.Text);
			BosMonMessageBox.Show(StringLookup.GetString(-1907473080), StringLookup.GetString(-1907473045));
		};
		this.scriptTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.scriptTextBox.Location = new System.Drawing.Point(3, 28);
		this.scriptTextBox.Multiline = true;
		this.scriptTextBox.Name = StringLookup.GetString(-1907473744);
		this.scriptTextBox.ScrollBars = ScrollBars.Vertical;
		this.scriptTextBox.Size = new System.Drawing.Size(436, 186);
		this.scriptTextBox.TabIndex = 0;
		this.literalTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.literalTextBox.Location = new System.Drawing.Point(95, 3);
		this.literalTextBox.Name = StringLookup.GetString(-1907473753);
		this.literalTextBox.Size = new System.Drawing.Size(344, 20);
		this.literalTextBox.TabIndex = 28;
		this.literalLabel.AutoSize = true;
		this.literalLabel.Location = new System.Drawing.Point(3, 6);
		this.literalLabel.Name = StringLookup.GetString(-1907469267);
		this.literalLabel.Size = new System.Drawing.Size(86, 15);
		this.literalLabel.TabIndex = 27;
		this.literalLabel.Text = StringLookup.GetString(-1907473725);
		this.scriptInfoLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.scriptInfoLabel.Location = new System.Drawing.Point(3, 217);
		this.scriptInfoLabel.Name = StringLookup.GetString(-1907469751);
		this.scriptInfoLabel.Size = new System.Drawing.Size(436, 21);
		this.scriptInfoLabel.TabIndex = 26;
		this.scriptInfoLabel.Text = StringLookup.GetString(-1907473673);
		this.scriptInfoLabel.TextAlign = ContentAlignment.MiddleCenter;
		this.patternSection.BackColor = SystemColors.Window;
		this.patternSection.ContentsPanel.Controls.Add(this.patternHintLabel);
		this.patternSection.ContentsPanel.Controls.Add(this.patternInfoLabel);
		this.patternSection.ContentsPanel.Controls.Add(this.patternTextBox);
		this.patternSection.ContentsPanel.Dock = DockStyle.Fill;
		this.patternSection.ContentsPanel.Enabled = true;
		this.patternSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.patternSection.ContentsPanel.Name = StringLookup.GetString(-1907469030);
		this.patternSection.ContentsPanel.Size = new System.Drawing.Size(442, 267);
		this.patternSection.ContentsPanel.TabIndex = 3;
		this.patternSection.ContentsPanel.Visible = true;
		this.patternSection.Location = new System.Drawing.Point(907, 345);
		this.patternSection.Name = StringLookup.GetString(-1907473861);
		this.patternSection.Size = new System.Drawing.Size(442, 295);
		this.patternSection.TabIndex = 29;
		this.patternSection.Title = StringLookup.GetString(-1907474274);
		this.patternHintLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.patternHintLabel.Location = new System.Drawing.Point(3, 224);
		this.patternHintLabel.Name = StringLookup.GetString(-1907468546);
		this.patternHintLabel.Size = new System.Drawing.Size(436, 43);
		this.patternHintLabel.TabIndex = 24;
		this.patternHintLabel.Text = StringLookup.GetString(-1907473834);
		this.patternInfoLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.patternInfoLabel.Location = new System.Drawing.Point(3, 183);
		this.patternInfoLabel.Name = StringLookup.GetString(-1907469192);
		this.patternInfoLabel.Size = new System.Drawing.Size(439, 35);
		this.patternInfoLabel.TabIndex = 25;
		this.patternInfoLabel.Text = StringLookup.GetString(-1907473457);
		this.patternTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.patternTextBox.Location = new System.Drawing.Point(3, 4);
		this.patternTextBox.Multiline = true;
		this.patternTextBox.Name = StringLookup.GetString(-1907473598);
		this.patternTextBox.Size = new System.Drawing.Size(439, 176);
		this.patternTextBox.TabIndex = 17;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(1317, 545);
		base.Controls.Add(this.modeLabel);
		base.Controls.Add(this.headerPanel);
		base.Controls.Add(this.modeComboBox);
		base.Controls.Add(this.contentPanel);
		base.Controls.Add(this.scriptSection);
		base.Controls.Add(this.patternSection);
		base.Controls.Add(this.testGroupBox);
		base.Controls.Add(this.auxTextBox);
		base.Controls.Add(this.auxLabel);
		base.Controls.Add(this.cancelButton);
		base.Controls.Add(this.okButton);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = StringLookup.GetString(-1907473540);
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = StringLookup.GetString(-1907471214);
		base.Load += new EventHandler(this.ProfileEditorForm_Load);
		this.testGroupBox.ResumeLayout(false);
		this.testGroupBox.PerformLayout();
		this.contentPanel.ResumeLayout(false);
		this.settingsSection.ContentsPanel.ResumeLayout(false);
		this.settingsSection.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.settingsGrid)).EndInit();
		this.rulesSection.ContentsPanel.ResumeLayout(false);
		this.rulesSection.ContentsPanel.PerformLayout();
		this.rulesSection.ResumeLayout(false);
		this.ruleButtonsTable.ResumeLayout(false);
		this.headerPanel.ResumeLayout(false);
		this.scriptSection.ContentsPanel.ResumeLayout(false);
		this.scriptSection.ContentsPanel.PerformLayout();
		this.scriptSection.ResumeLayout(false);
		this.patternSection.ContentsPanel.ResumeLayout(false);
		this.patternSection.ContentsPanel.PerformLayout();
		this.patternSection.ResumeLayout(false);
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	/// <summary>
	/// Wrapped in a private type so DragEnter can recognise drags started by this form by type
	/// alone.
	/// </summary>
	private sealed class DragPayload
	{
		/// <summary>
		/// The rule button being dragged; drags only start from rule buttons, so it is always a
		/// child of rulesPanel when DragDrop calls SetChildIndex on it.
		/// </summary>
		public readonly Control DraggedControl;
		public DragPayload(Control control)
		{
			this.DraggedControl = control;
		}
	}
}
