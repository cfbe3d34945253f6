using System;
using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Base of the controls that edit one description of a telegram (the telegram details page):
	/// number, location (where m_useLocation), short and long text. The number box takes only the
	/// keys the subclass allows and is completed and shown formatted when it is left.
	/// </summary>
	public abstract class EditDescriptionRecordsControl : UserControl
	{
		protected readonly TextBox numberTBox = new TextBox { Dock = DockStyle.Fill };
		protected readonly TextBox locationTBox = new TextBox { Dock = DockStyle.Fill };
		protected readonly TextBox shortDescrTBox = new TextBox { Dock = DockStyle.Fill };
		protected readonly TextBox longDescrTBox = new TextBox { Dock = DockStyle.Fill };
		protected readonly HelpProvider helpProvider = new HelpProvider();
		private readonly Label locationLabel = new Label { Text = "Ort", AutoSize = true, Anchor = AnchorStyles.Left };
		protected bool m_useLocation;
		protected IDescription m_item;
		private bool modified;

		protected EditDescriptionRecordsControl(IDescription item, bool addressReadOnly)
		{
			m_item = item;
			Width = 420;
			Height = 120;
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			table.Controls.Add(new Label { Text = "Nummer", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			table.Controls.Add(numberTBox, 1, 0);
			table.Controls.Add(locationLabel, 0, 1);
			table.Controls.Add(locationTBox, 1, 1);
			table.Controls.Add(new Label { Text = "Kurzbeschreibung", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
			table.Controls.Add(shortDescrTBox, 1, 2);
			table.Controls.Add(new Label { Text = "Beschreibung", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
			table.Controls.Add(longDescrTBox, 1, 3);
			Controls.Add(table);
			numberTBox.ReadOnly = addressReadOnly;
			if (item != null) {
				numberTBox.Text = item.GetFormattedAddress();
				// The unformatted address; CreateNewItem takes it when the number was not edited.
				numberTBox.Tag = item.Address;
				locationTBox.Text = (item as IDescriptionWithLocation)?.Location;
				shortDescrTBox.Text = item.ShortDescription;
				longDescrTBox.Text = item.LongDescription;
			}
			numberTBox.KeyPress += (s, e) => e.Handled = !IsAddressKeyAllowed(e.KeyChar);
			numberTBox.TextChanged += (s, e) => { modified = true; numberTBox.Tag = null; };
			numberTBox.Leave += (s, e) => {
				string address = CompleteAddress(numberTBox.Text);
				if (IsAddressValid(address)) {
					numberTBox.Text = GetFormattedAddress(address);
					numberTBox.Tag = address;
				}
			};
			foreach (TextBox box in new[] { locationTBox, shortDescrTBox, longDescrTBox })
				box.TextChanged += (s, e) => modified = true;
		}

		protected override void OnLoad(EventArgs e)
		{
			locationLabel.Visible = locationTBox.Visible = m_useLocation;
			base.OnLoad(e);
		}

		public bool IsModified()
		{
			return modified;
		}

		/// <summary>Completes the typed number; the subclasses then build the new description into m_item.</summary>
		public virtual void CreateNewItem()
		{
			if (numberTBox.Tag == null)
				numberTBox.Tag = CompleteAddress(numberTBox.Text);
		}

		protected abstract string CompleteAddress(string s);

		protected abstract bool IsAddressValid(string address);

		protected abstract string GetFormattedAddress(string s);

		protected abstract bool IsAddressKeyAllowed(char keyChar);
	}
}
