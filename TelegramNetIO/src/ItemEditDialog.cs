/*
 * Dialog for editing a ConfigurationTemplate's label and enabled flag, with the name checked
 * against the other modules in a TelegramBridge. Load copies the template into the controls, and
 * the checkbox handler marks the form changed and enables the name group. Save rejects duplicate
 * names before writing back and setting DialogResult, and the caller then reads the template
 * through GetProfile.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Exceptions;

/// <summary>
/// Диалоговое окно редактирования фильтра телеграмм
/// </summary>
sealed class ItemEditDialog : Form
{
	private ConfigurationTemplate mFilter;
	private TelegramBridge mFilterList;
	private Boolean mFormChanged;
	private System.ComponentModel.IContainer components = null;
	private Label labelName;
	private TextBox textBoxName;
	private Button btnSave;
	private Button btnCancel;
	private Label labelKey;
	private Label labelKeyValue;
	private CheckBox checkBoxEnableFilter;
	private GroupBox groupBoxFilter;

	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="filterList">список имеющихся фильтров</param>
	/// <param name="filter">фильтр, котрый нужно редактировать</param>
	public ItemEditDialog(TelegramBridge filterList, ConfigurationTemplate filter)
	{
		// Both arguments are checked before InitializeComponent, so a failed check creates no
		// controls.
		if (filter == null)
		{
			throw new BosMonArgumentNullException();
		}

		if (filterList == null)
		{
			throw new BosMonArgumentNullException();
		}

		mFilter = filter;
		mFilterList = filterList;
		InitializeComponent();
	}

	/// <returns>измененный фильтр</returns>
	public ConfigurationTemplate GetProfile()
	{
		return mFilter;
	}

	/// <summary>
	/// Comparing by reference skips the template being edited. The name match ignores case, so
	/// "Alarm" clashes with "alarm".
	/// </summary>
	private void CheckFilterList()
	{
		foreach (IConnectionController controller in mFilterList.GetModules())
		{
			if ((controller.GetConfiguration() != mFilter) && (controller.GetConfiguration().GetLabel().Equals(textBoxName.Text, StringComparison.OrdinalIgnoreCase)))
			{
				throw new BosMonException("Фильтр с таким именем уже существует! Измените имя фильтра.");
			}
		}
	}

	private void btnSave_Click(object sender, EventArgs e)
	{
		// A duplicate name throws here before anything is written, so mFilter stays unchanged and
		// Close is not reached.
		CheckFilterList();

		// форма пытаетялсь что-то поменять в фильтре

		if (mFormChanged)
		{
			// Only the checkbox handler sets mFormChanged, so without a checkbox change the label
			// is not written and the result is Ignore.
			mFilter.SetLabel(textBoxName.Text);
			mFilter.SetEnabled(checkBoxEnableFilter.Checked);
			mFormChanged = false;
			DialogResult = DialogResult.OK;
		}
		else
		{
			DialogResult = DialogResult.Ignore;
		}

		Close();
	}

	private void btnCancel_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
		Close();
	}

	private void checkBox1_CheckedChanged(object sender, EventArgs e)
	{
		mFormChanged = true;
		groupBoxFilter.Enabled = checkBoxEnableFilter.Checked;
	}

	private void ItemEditDialog_Load(object sender, EventArgs e)
	{
		// Setting Checked to true for an enabled template raises CheckedChanged, which sets
		// mFormChanged and enables groupBoxFilter during Load.
		checkBoxEnableFilter.Checked = mFilter.GetEnabled();
		textBoxName.Text = mFilter.GetLabel();
	}

	private void textBoxName_TextChanged(object sender, EventArgs e)
	{
		// Shows a preview of the key, so "Pump" gives "filter_pump". The text box already forces
		// lower-case input.
		labelKeyValue.Text = "filter_" + textBoxName.Text.ToLower();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.labelName = new System.Windows.Forms.Label();
		this.textBoxName = new System.Windows.Forms.TextBox();
		this.btnSave = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.labelKey = new System.Windows.Forms.Label();
		this.labelKeyValue = new System.Windows.Forms.Label();
		this.checkBoxEnableFilter = new System.Windows.Forms.CheckBox();
		this.groupBoxFilter = new System.Windows.Forms.GroupBox();
		this.groupBoxFilter.SuspendLayout();
		this.SuspendLayout();
		// 
		// labelName
		// 
		this.labelName.AutoSize = true;
		this.labelName.Location = new System.Drawing.Point(5, 22);
		this.labelName.Name = "labelName";
		this.labelName.Size = new System.Drawing.Size(38, 13);
		this.labelName.TabIndex = 0;
		this.labelName.Text = "Имя:";
		// 
		// textBoxName
		// 
		this.textBoxName.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
		this.textBoxName.Location = new System.Drawing.Point(49, 19);
		this.textBoxName.Name = "textBoxName";
		this.textBoxName.Size = new System.Drawing.Size(100, 20);
		this.textBoxName.TabIndex = 1;
		this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
		// 
		// btnSave
		// 
		this.btnSave.Location = new System.Drawing.Point(124, 124);
		this.btnSave.Name = "btnSave";
		this.btnSave.Size = new System.Drawing.Size(75, 23);
		this.btnSave.TabIndex = 2;
		this.btnSave.Text = "Сохранить";
		this.btnSave.UseVisualStyleBackColor = true;
		this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(205, 124);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 3;
		this.btnCancel.Text = "Отмена";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
		// 
		// labelKey
		// 
		this.labelKey.AutoSize = true;
		this.labelKey.Location = new System.Drawing.Point(8, 56);
		this.labelKey.Name = "labelKey";
		this.labelKey.Size = new System.Drawing.Size(32, 13);
		this.labelKey.TabIndex = 4;
		this.labelKey.Text = "Ключ:";
		// 
		// labelKeyValue
		// 
		this.labelKeyValue.Location = new System.Drawing.Point(48, 56);
		this.labelKeyValue.Name = "labelKeyValue";
		this.labelKeyValue.Size = new System.Drawing.Size(223, 13);
		this.labelKeyValue.TabIndex = 5;
		this.labelKeyValue.Text = "filter_";
		// 
		// checkBoxEnableFilter
		// 
		this.checkBoxEnableFilter.AutoSize = true;
		this.checkBoxEnableFilter.Location = new System.Drawing.Point(14, 4);
		this.checkBoxEnableFilter.Name = "checkBoxEnableFilter";
		this.checkBoxEnableFilter.Size = new System.Drawing.Size(79, 17);
		this.checkBoxEnableFilter.TabIndex = 6;
		this.checkBoxEnableFilter.Text = "Включить";
		this.checkBoxEnableFilter.UseVisualStyleBackColor = true;
		this.checkBoxEnableFilter.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
		// 
		// groupBoxFilter
		// 
		this.groupBoxFilter.Controls.Add(this.textBoxName);
		this.groupBoxFilter.Controls.Add(this.labelName);
		this.groupBoxFilter.Controls.Add(this.labelKeyValue);
		this.groupBoxFilter.Controls.Add(this.labelKey);
		this.groupBoxFilter.Enabled = false;
		this.groupBoxFilter.Location = new System.Drawing.Point(3, 18);
		this.groupBoxFilter.Name = "groupBoxFilter";
		this.groupBoxFilter.Size = new System.Drawing.Size(277, 100);
		this.groupBoxFilter.TabIndex = 7;
		this.groupBoxFilter.TabStop = false;
		// 
		// ItemEditDialog
		// 
		this.AcceptButton = this.btnSave;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(292, 155);
		this.Controls.Add(this.checkBoxEnableFilter);
		this.Controls.Add(this.groupBoxFilter);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnSave);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ItemEditDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Свойства фильтра";
		this.Load += new System.EventHandler(this.ItemEditDialog_Load);
		this.groupBoxFilter.ResumeLayout(false);
		this.groupBoxFilter.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
