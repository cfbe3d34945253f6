using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// A section whose title is a radio button; checking it unchecks the other such sections of the
	/// same parent. The contents are enabled only while it is checked.
	/// </summary>
	public class BosMonSectionRadioButton : BosMonSectionBox
	{
		public event EventHandler CheckedChanged;

		public BosMonSectionRadioButton()
			: base(new RadioButton())
		{
			this.RadioButton.CheckedChanged += (sender, e) => {
				this.ContentsPanel.Enabled = this.RadioButton.Checked;
				if (this.RadioButton.Checked && this.Parent != null)
				{
					foreach (Control sibling in this.Parent.Controls)
					{
						if (sibling != this && sibling is BosMonSectionRadioButton other)
							other.Checked = false;
					}
				}
				this.CheckedChanged?.Invoke(this, e);
			};
			this.ContentsPanel.Enabled = false;
		}

		private RadioButton RadioButton => (RadioButton)this.TitleControl;

		[DefaultValue(false)]
		public bool Checked
		{
			get => this.RadioButton.Checked;
			set => this.RadioButton.Checked = value;
		}
	}
}
