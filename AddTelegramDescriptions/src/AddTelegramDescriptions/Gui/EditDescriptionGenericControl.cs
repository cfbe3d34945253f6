using System;
using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Edits address, (optionally) location, short and long description of a description; the
	/// factory builds the new description from those four texts.
	/// </summary>
	public class EditDescriptionGenericControl<T> : EditDescriptionControl, IEditDescriptionControl<T> where T : IDescription
	{
		private readonly Func<string, string, string, string, T> factory;
		protected readonly TableLayoutPanel Table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
		protected readonly TextBox AddressBox = new TextBox { Dock = DockStyle.Fill };
		protected readonly TextBox LocationBox = new TextBox { Dock = DockStyle.Fill };
		protected readonly TextBox ShortBox = new TextBox { Dock = DockStyle.Fill };
		protected readonly TextBox LongBox = new TextBox { Dock = DockStyle.Fill };

		public EditDescriptionGenericControl(T item, bool addressReadOnly, bool withLocation, Func<string, string, string, string, T> factory)
		{
			this.factory = factory;
			Item = item;
			Width = 420;
			Height = 140;
			Table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			AddRow("Adresse", AddressBox);
			if (withLocation)
				AddRow("Ort", LocationBox);
			AddRow("Kurzbeschreibung", ShortBox);
			AddRow("Beschreibung", LongBox);
			Controls.Add(Table);
			AddressBox.ReadOnly = addressReadOnly;
			if (item != null) {
				AddressBox.Text = item.Address;
				LocationBox.Text = (item as IDescriptionWithLocation)?.Location;
				ShortBox.Text = item.ShortDescription;
				LongBox.Text = item.LongDescription;
			}
			foreach (TextBox box in new[] { AddressBox, LocationBox, ShortBox, LongBox })
				box.TextChanged += (s, e) => SetModified();
		}

		protected void AddRow(string label, Control control)
		{
			Table.RowCount++;
			Table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, Table.RowCount - 1);
			Table.Controls.Add(control, 1, Table.RowCount - 1);
		}

		T IEditDescriptionControl<T>.Item
		{
			get { return (T)Item; }
		}

		public override void SaveIntoNewItem()
		{
			Item = factory(AddressBox.Text, LocationBox.Text, ShortBox.Text, LongBox.Text);
		}
	}
}
