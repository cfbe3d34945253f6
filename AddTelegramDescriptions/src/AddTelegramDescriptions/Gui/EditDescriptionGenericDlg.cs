using System;
using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Dialog around one edit control; OK builds the new description (SaveIntoNewItem) before closing.
	/// </summary>
	public class EditDescriptionGenericDlg<T> : Form where T : IDescription
	{
		public EditDescriptionGenericDlg(string topic, IEditDescriptionControl<T> control)
		{
			Control = control;
			Text = topic;
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			Control edit = (Control)control;
			edit.Dock = DockStyle.Fill;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) => Control.SaveIntoNewItem();
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(edit);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new System.Drawing.Size(Math.Max(edit.Width, 300), edit.Height + 40);
		}

		public IEditDescriptionControl<T> Control { get; private set; }
	}
}
