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
			SetEditorControl(box);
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
