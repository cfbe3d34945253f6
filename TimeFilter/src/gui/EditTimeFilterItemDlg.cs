using System;
using System.Windows.Forms;
using TimeFilter.Filter;

namespace TimeFilter.gui
{
    /// <summary>
    /// Edits one time filter item: negation, day and week type, and the five ranges with their switches.
    /// The item is changed when the dialog closes with OK.
    /// </summary>
    public class EditTimeFilterItemDlg : Form
    {
        private readonly CheckBox[] m_enable = new CheckBox[5];
        private readonly NumericUpDown[] m_from = new NumericUpDown[5];
        private readonly NumericUpDown[] m_to = new NumericUpDown[5];
        private readonly CheckBox m_negated = new CheckBox { Text = "!" };
        private readonly ComboBox m_dayType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(DayTypes)) };
        private readonly ComboBox m_weekType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(WeekTypes)) };

        public EditTimeFilterItemDlg(ITimeFilterItem item)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Width = 360;
            Height = 340;
            bool[] enabled = { item.EnableDay, item.EnableMonth, item.EnableWeek, item.EnableHour, item.EnableMinute };
            Tuple<int, int>[] ranges = { item.Day, item.Month, item.Week, item.Hour, item.Minute };
            int[] max = { 366, 12, 53, 23, 59 };
            string[] names = { "D", "M", "W", "h", "m" };
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3 };
            table.Controls.Add(m_negated);
            table.Controls.Add(m_dayType);
            table.Controls.Add(m_weekType);
            for (int i = 0; i < 5; i++)
            {
                m_enable[i] = new CheckBox { Text = names[i], Checked = enabled[i] };
                m_from[i] = new NumericUpDown { Maximum = max[i], Value = ranges[i].Item1 };
                m_to[i] = new NumericUpDown { Maximum = max[i], Value = ranges[i].Item2 };
                table.Controls.Add(m_enable[i]);
                table.Controls.Add(m_from[i]);
                table.Controls.Add(m_to[i]);
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "X", DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
            m_negated.Checked = item.Negated;
            Load += (s, e) => { m_dayType.SelectedItem = item.DayType; m_weekType.SelectedItem = item.WeekType; };
            FormClosing += (s, e) =>
            {
                if (DialogResult != DialogResult.OK)
                    return;
                item.Negated = m_negated.Checked;
                item.DayType = (DayTypes)m_dayType.SelectedItem;
                item.WeekType = (WeekTypes)m_weekType.SelectedItem;
                item.EnableDay = m_enable[0].Checked; item.Day = Range(0);
                item.EnableMonth = m_enable[1].Checked; item.Month = Range(1);
                item.EnableWeek = m_enable[2].Checked; item.Week = Range(2);
                item.EnableHour = m_enable[3].Checked; item.Hour = Range(3);
                item.EnableMinute = m_enable[4].Checked; item.Minute = Range(4);
            };
        }

        private Tuple<int, int> Range(int i)
        {
            return Tuple.Create((int)m_from[i].Value, (int)m_to[i].Value);
        }
    }
}
