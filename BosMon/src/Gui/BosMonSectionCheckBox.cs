using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// A section whose title is a check box; the contents are enabled only while it is checked.
	/// </summary>
	public class BosMonSectionCheckBox : BosMonSectionBox
	{
		public event EventHandler CheckedChanged;

		public BosMonSectionCheckBox()
			: base(new CheckBox())
		{
			this.CheckBox.CheckedChanged += (sender, e) => {
				this.ContentsPanel.Enabled = this.CheckBox.Checked;
				this.CheckedChanged?.Invoke(this, e);
			};
			this.ContentsPanel.Enabled = false;
		}

		private CheckBox CheckBox => (CheckBox)this.TitleControl;

		[DefaultValue(false)]
		public bool Checked
		{
			get => this.CheckBox.Checked;
			set => this.CheckBox.Checked = value;
		}
	}
}
