using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// A list with a search line above it: the list shows those of Items in which a column contains
	/// the search text (ignoring case); Items keeps all of them with their checked state.
	/// </summary>
	public class BosMonFilterListControl : UserControl
	{
		private readonly TextBox m_searchTextBox = new TextBox { Dock = DockStyle.Fill };
		private readonly Button m_searchButton = new Button { Dock = DockStyle.Right, Width = 28, Text = "..." };
		private readonly BosMonListView m_listView = new BosMonListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, AutoSizeLastColumn = true };
		private IReadOnlyList<ListViewItem> m_items = new ListViewItem[0];
		private bool m_filling;

		public event EventHandler SearchClick;

		public event ItemCheckedEventHandler ItemChecked;

		public BosMonFilterListControl()
		{
			Panel searchPanel = new Panel { Dock = DockStyle.Top, Height = m_searchTextBox.Height };
			searchPanel.Controls.Add(m_searchTextBox);
			searchPanel.Controls.Add(m_searchButton);
			this.Controls.Add(m_listView);
			this.Controls.Add(searchPanel);
			m_searchTextBox.TextChanged += (sender, e) => this.Fill();
			m_searchButton.Click += (sender, e) => this.SearchClick?.Invoke(this, e);
			// Items shown again by the filter keep their state: only a user's change is passed on.
			m_listView.ItemChecked += (sender, e) => { if (!m_filling) this.ItemChecked?.Invoke(this, e); };
		}

		[DefaultValue(false)]
		public bool CheckBoxes { get => m_listView.CheckBoxes; set => m_listView.CheckBoxes = value; }

		[DefaultValue(true)]
		public bool ShowGroups { get => m_listView.ShowGroups; set => m_listView.ShowGroups = value; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListView.ColumnHeaderCollection Columns => m_listView.Columns;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListViewGroupCollection Groups => m_listView.Groups;

		[Browsable(false)]
		public string SearchText => m_searchTextBox.Text;

		public IReadOnlyList<ListViewItem> Items
		{
			get => m_items;
			set { m_items = value ?? new ListViewItem[0]; this.Fill(); }
		}

		private void Fill()
		{
			string filter = m_searchTextBox.Text;
			m_filling = true;
			using (m_listView.BeginEndUpdateHelper())
			{
				m_listView.Items.Clear();
				m_listView.Items.AddRange(m_items.Where(item => filter.Length == 0 ||
					item.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(sub => sub.Text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)).ToArray());
			}
			m_filling = false;
		}
	}
}
