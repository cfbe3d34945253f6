// XPTable stand-in (see README, "XPTable"): no copy holds the combo-box or colour editors (031's status table uses
// them: its StatusChoiceEditor and ColorEditor); written from those callers over the linked CellEditor: a drop-down
// list in the cell, whose choice goes into the cell's text (or, for colours, its Data).
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace XPTable.Editors
{
	public class ComboBoxCellEditor : CellEditor
	{
		public ComboBoxCellEditor()
		{
			ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
			box.SelectionChangeCommitted += (s, e) => GetEditTarget()?.StopEditing();
			// as the text editor: Return keeps the choice, Escape drops it, leaving the box keeps it (the dialog's
			// default button takes the focus for Return, which ends the edit and goes back to the table); on the key's
			// press, as the table's own keys: Mono at times posts no character for Escape
			box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) GetEditTarget()?.StopEditing(); else if (e.KeyCode == Keys.Escape) GetEditTarget()?.CancelEditing(); };
			box.LostFocus += (s, e) => GetEditTarget()?.StopEditing();
			SetEditorControl(box);
		}

		/// <summary>A press in the dropped-down list (a window of its own) chooses there, where the list's mouse-up
		/// commits the choice; it does not end the edit.</summary>
		public override bool ProcessMouseMessage(Control target, WindowMessage msg, long wParam, long lParam)
		{
			return !ComboBox.DroppedDown && base.ProcessMouseMessage(target, msg, wParam, lParam);
		}

		public ComboBox ComboBox => (ComboBox)GetEditorControl();
		/// <summary>The choices offered.</summary>
		public ComboBox.ObjectCollection Items => ComboBox.Items;

		protected override void SetEditorBounds(Rectangle bounds)
		{
			ComboBox.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height);
		}

		protected override void SetEditValue()
		{
			ComboBox.SelectedItem = Items.Cast<object>().FirstOrDefault(i => i.ToString() == GetEditItem().Text);
		}

		protected override void SetCellValue()
		{
			if (ComboBox.SelectedItem != null)
				editItem.Text = ComboBox.SelectedItem.ToString();
		}

		public override void StartEditing()
		{
			base.StartEditing();
			ComboBox.Focus();
		}
	}

	/// <summary>Chooses a cell's colour from the named colours.</summary>
	public class ColorCellEditor : ComboBoxCellEditor
	{
		public ColorCellEditor()
		{
			foreach (KnownColor known in typeof(KnownColor).GetEnumValues())
			{
				Color color = Color.FromKnownColor(known);
				if (!color.IsSystemColor)
					Items.Add(color);
			}
		}

		protected override void SetEditValue()
		{
			ComboBox.SelectedItem = GetEditItem().Data is Color color ? Items.Cast<Color>().FirstOrDefault(c => c.ToArgb() == color.ToArgb()) : (object)null;
		}

		protected override void SetCellValue()
		{
			if (ComboBox.SelectedItem != null)
				editItem.Data = (Color)ComboBox.SelectedItem;
		}
	}
}
