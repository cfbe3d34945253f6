using System.Linq;
using System.Windows.Forms;
using BosMon.UserManagement;

namespace BosMon.Gui
{
	/// <summary>
	/// Picks tags from the access manager's account tags: those in Tags start checked; on OK Tags
	/// holds the checked ones.
	/// </summary>
	public class EditTagsDlg : Form
	{
		private readonly CheckedListBox m_tagsList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

		public EditTagsDlg()
		{
			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Top };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Top };
			Panel buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = okButton.Height + 12 };
			cancelButton.Location = new System.Drawing.Point(buttonPanel.Width - cancelButton.Width - 6, 6);
			okButton.Location = new System.Drawing.Point(cancelButton.Left - okButton.Width - 6, 6);
			buttonPanel.Controls.AddRange(new Control[] { okButton, cancelButton });
			this.Controls.Add(m_tagsList);
			this.Controls.Add(buttonPanel);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ClientSize = new System.Drawing.Size(300, 320);
			foreach (AccountTag tag in AccessManager.GetInstance().AccountTags)
				m_tagsList.Items.Add(tag);
		}

		public AccountTag[] Tags
		{
			get => m_tagsList.CheckedItems.Cast<AccountTag>().ToArray();
			set
			{
				for (int i = 0; i < m_tagsList.Items.Count; i++)
					m_tagsList.SetItemChecked(i, value != null && value.Any(tag => tag.Id == ((AccountTag)m_tagsList.Items[i]).Id));
			}
		}
	}
}
