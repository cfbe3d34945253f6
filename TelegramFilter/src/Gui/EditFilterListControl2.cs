using System;
using System.Windows.Forms;
using TelegramFilter.Filter;

namespace TelegramFilter.Gui
{
    /// <summary>
    /// Shows a filter list in its order and lets the user add, edit, remove and move its items.
    /// Every change goes straight into the list and raises FilterModified.
    /// </summary>
    public class EditFilterListControl2 : UserControl
    {
        private readonly ListView m_list = new ListView();
        private readonly Button m_add = new Button();
        private readonly Button m_edit = new Button();
        private readonly Button m_remove = new Button();
        private readonly Button m_up = new Button();
        private readonly Button m_down = new Button();
        private IFilterList m_filterList;

        public event EventHandler FilterModified;

        public EditFilterListControl2()
        {
            m_list.View = View.Details;
            m_list.FullRowSelect = true;
            m_list.HideSelection = false;
            m_list.MultiSelect = false;
            m_list.HeaderStyle = ColumnHeaderStyle.None;
            m_list.Columns.Add(string.Empty, 400);
            m_list.Dock = DockStyle.Fill;
            m_list.SelectedIndexChanged += (s, e) => UpdateButtons();
            m_list.DoubleClick += (s, e) => EditItem();

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 90 };
            AddButton(buttons, m_add, "+", (s, e) => AddItem());
            AddButton(buttons, m_edit, "...", (s, e) => EditItem());
            AddButton(buttons, m_remove, "-", (s, e) => RemoveItem());
            AddButton(buttons, m_up, "^", (s, e) => MoveItem(-1));
            AddButton(buttons, m_down, "v", (s, e) => MoveItem(1));
            Controls.Add(m_list);
            Controls.Add(buttons);
            UpdateButtons();
        }

        private static void AddButton(Control parent, Button button, string text, EventHandler click)
        {
            button.Text = text;
            button.Click += click;
            parent.Controls.Add(button);
        }

        public IFilterList FilterList
        {
            get { return m_filterList; }
            set { m_filterList = value; RefreshList(-1); }
        }

        public bool GridLines
        {
            get { return m_list.GridLines; }
            set { m_list.GridLines = value; }
        }

        private int SelectedIndex => m_list.SelectedIndices.Count > 0 ? m_list.SelectedIndices[0] : -1;

        private void RefreshList(int select)
        {
            m_list.Items.Clear();
            if (m_filterList != null)
                foreach (FilterItem item in m_filterList)
                    m_list.Items.Add(item.ToString());
            if (select >= 0 && select < m_list.Items.Count)
                m_list.Items[select].Selected = true;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            int index = SelectedIndex;
            m_add.Enabled = m_filterList != null;
            m_edit.Enabled = m_remove.Enabled = index >= 0;
            m_up.Enabled = index > 0;
            m_down.Enabled = index >= 0 && index < m_list.Items.Count - 1;
        }

        private void Modified(int select)
        {
            RefreshList(select);
            FilterModified?.Invoke(this, EventArgs.Empty);
        }

        private void AddItem()
        {
            using (EditFilterItemDlg dlg = new EditFilterItemDlg(m_add.Text))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                m_filterList.Add(dlg.FilterItem);
                Modified(m_filterList.Count - 1);
            }
        }

        private void EditItem()
        {
            int index = SelectedIndex;
            if (index < 0)
                return;
            using (EditFilterItemDlg dlg = new EditFilterItemDlg(m_edit.Text))
            {
                dlg.FilterItem = m_filterList[index];
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                m_filterList.RemoveAt(index);
                m_filterList.Insert(index, dlg.FilterItem);
                Modified(index);
            }
        }

        private void RemoveItem()
        {
            int index = SelectedIndex;
            if (index < 0)
                return;
            m_filterList.RemoveAt(index);
            Modified(Math.Min(index, m_filterList.Count - 1));
        }

        private void MoveItem(int by)
        {
            int index = SelectedIndex;
            if (index < 0 || index + by < 0 || index + by >= m_filterList.Count)
                return;
            FilterItem item = m_filterList[index];
            m_filterList.RemoveAt(index);
            m_filterList.Insert(index + by, item);
            Modified(index + by);
        }
    }
}
