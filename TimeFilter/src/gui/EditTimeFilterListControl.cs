using System;
using System.Windows.Forms;
using TimeFilter.Filter;

namespace TimeFilter.gui
{
    /// <summary>
    /// Shows a time filter list and lets the user add, edit, remove and move its items.
    /// Every change goes straight into the list and raises FilterModified.
    /// </summary>
    public class EditTimeFilterListControl : UserControl
    {
        private readonly ListBox m_list = new ListBox { Dock = DockStyle.Fill };
        private ITimeFilterList m_filterList;

        public event EventHandler FilterModified;

        public bool GridLines { get; set; }

        public TimeFilterPlugin TimeFilterPlugin { get; set; }

        public EditTimeFilterListControl()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 90 };
            AddButton(buttons, "+", (s, e) => EditItem(-1));
            AddButton(buttons, "...", (s, e) => EditItem(m_list.SelectedIndex));
            AddButton(buttons, "-", (s, e) => RemoveItem());
            AddButton(buttons, "^", (s, e) => MoveItem(-1));
            AddButton(buttons, "v", (s, e) => MoveItem(1));
            m_list.DoubleClick += (s, e) => EditItem(m_list.SelectedIndex);
            Controls.Add(m_list);
            Controls.Add(buttons);
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            Button button = new Button { Text = text };
            button.Click += click;
            parent.Controls.Add(button);
        }

        public ITimeFilterList FilterList
        {
            get { return m_filterList; }
            set { m_filterList = value; RefreshList(-1); }
        }

        private void RefreshList(int select)
        {
            m_list.Items.Clear();
            if (m_filterList != null)
                foreach (ITimeFilterItem item in m_filterList)
                    m_list.Items.Add(item.ToString());
            if (select < m_list.Items.Count)
                m_list.SelectedIndex = select;
        }

        private void Modified(int select)
        {
            RefreshList(select);
            FilterModified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Edits the item at <paramref name="index"/>, or adds a new one for -1.
        /// </summary>
        private void EditItem(int index)
        {
            if (m_filterList == null || index >= m_filterList.Count)
                return;
            ITimeFilterItem item = index < 0 ? new TimeFilterItem() : (ITimeFilterItem)m_filterList[index].Clone();
            using (EditTimeFilterItemDlg dlg = new EditTimeFilterItemDlg(item))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            if (index < 0)
                m_filterList.Add(item);
            else
                m_filterList[index] = item;
            Modified(index < 0 ? m_filterList.Count - 1 : index);
        }

        private void RemoveItem()
        {
            int index = m_list.SelectedIndex;
            if (m_filterList == null || index < 0)
                return;
            m_filterList.RemoveAt(index);
            Modified(Math.Min(index, m_filterList.Count - 1));
        }

        private void MoveItem(int by)
        {
            int index = m_list.SelectedIndex;
            if (m_filterList == null || index < 0 || index + by < 0 || index + by >= m_filterList.Count)
                return;
            ITimeFilterItem item = m_filterList[index];
            m_filterList.RemoveAt(index);
            m_filterList.Insert(index + by, item);
            Modified(index + by);
        }
    }
}
