using System;
using System.Windows.Forms;
using TelegramFilter.Filter;

namespace TelegramFilter.Gui
{
    /// <summary>
    /// Edits one filter item: its telegram type, show or hide, and the address, location and description patterns.
    /// FilterItem returns a new item; the one given is not changed.
    /// </summary>
    public class EditFilterItemDlg : Form
    {
        private static readonly string[] Types = { ZveiFilterItem.FILTER_TYPE, FmsFilterItem.FILTER_TYPE, PocsagFilterItem.FILTER_TYPE, BosMon.Data.Telegrams.Telegram.OBJECT_STATUS, BosMon.Data.Telegrams.Telegram.OBJECT_SDS };

        private readonly ComboBox m_type = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox m_show = new CheckBox { Text = "+", Checked = true };
        private readonly TextBox m_address = new TextBox();
        private readonly TextBox m_location = new TextBox();
        private readonly TextBox m_shortDescription = new TextBox();
        private readonly TextBox m_description = new TextBox();
        private FilterItem m_original;

        public EditFilterItemDlg(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Width = 320;
            Height = 260;
            m_type.Items.AddRange(Types);
            m_type.SelectedIndex = 0;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "X", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            foreach (Control c in new Control[] { m_type, m_show, m_address, m_location, m_shortDescription, m_description, ok, cancel })
            {
                c.Width = 280;
                panel.Controls.Add(c);
            }
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public FilterItem FilterItem
        {
            get
            {
                string type = (string)m_type.SelectedItem;
                FilterItem item = m_original != null && TypeOf(m_original) == type ? (FilterItem)m_original.Clone() : Create(type);
                item.Show = m_show.Checked;
                item.Address = m_address.Text;
                item.Location = m_location.Text;
                item.ShortDescription = m_shortDescription.Text;
                item.Description = m_description.Text;
                return item;
            }
            set
            {
                m_original = value;
                m_type.SelectedItem = TypeOf(value);
                m_show.Checked = value.Show;
                m_address.Text = value.Address;
                m_location.Text = value.Location;
                m_shortDescription.Text = value.ShortDescription;
                m_description.Text = value.Description;
            }
        }

        private static string TypeOf(FilterItem item)
        {
            // the serialized form starts with the type name
            return item.ToSerializedString().Split(';')[0];
        }

        private static FilterItem Create(string type)
        {
            switch (Array.IndexOf(Types, type))
            {
                case 0: return new ZveiFilterItem();
                case 1: return new FmsFilterItem();
                case 2: return new PocsagFilterItem();
                case 3: return new VehicleStatusFilterItem();
                default: return new SdsFilterItem();
            }
        }
    }
}
