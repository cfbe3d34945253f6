using System.Windows.Forms;
using BosMon.UserManagement;

namespace BosMon.Gui
{
	/// <summary>
	/// Edits the name, description and group flag of AccountTag; they are written to it on OK only.
	/// </summary>
	public class EditTagDlg : Form
	{
		private readonly TextBox m_nameTextBox = new TextBox();
		private readonly TextBox m_descriptionTextBox = new TextBox();
		private readonly CheckBox m_isGroupCheckBox = new CheckBox { AutoSize = true };
		private IAccountTag m_accountTag;

		public EditTagDlg()
		{
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			m_nameTextBox.Dock = m_descriptionTextBox.Dock = DockStyle.Fill;
			table.Controls.Add(new Label { Text = "Name", AutoSize = true }, 0, 0);
			table.Controls.Add(m_nameTextBox, 1, 0);
			table.Controls.Add(new Label { Text = "Description", AutoSize = true }, 0, 1);
			table.Controls.Add(m_descriptionTextBox, 1, 1);
			table.Controls.Add(new Label { Text = "Group", AutoSize = true }, 0, 2);
			table.Controls.Add(m_isGroupCheckBox, 1, 2);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button okButton = new Button { Text = "OK" };
			okButton.Click += (sender, e) => {
				m_accountTag.Name = m_nameTextBox.Text;
				m_accountTag.Description = m_descriptionTextBox.Text;
				m_accountTag.IsGroup = m_isGroupCheckBox.Checked;
				this.DialogResult = DialogResult.OK;
			};
			buttons.Controls.AddRange(new Control[] { cancelButton, okButton });
			this.Controls.Add(table);
			this.Controls.Add(buttons);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ClientSize = new System.Drawing.Size(360, 140);
		}

		public IAccountTag AccountTag
		{
			get => m_accountTag;
			set
			{
				m_accountTag = value;
				m_nameTextBox.Text = value.Name;
				m_descriptionTextBox.Text = value.Description;
				m_isGroupCheckBox.Checked = value.IsGroup;
				m_nameTextBox.ReadOnly = m_descriptionTextBox.ReadOnly = !value.Editable;
			}
		}
	}
}
