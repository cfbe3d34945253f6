using System.Windows.Forms;
using TelegramFilter.Filter;

namespace TelegramFilter.Gui
{
    /// <summary>
    /// Dialog around the filter list editor; the list is changed in place.
    /// </summary>
    public class EditFilterListDlg : Form
    {
        public EditFilterListDlg(FilterList filterList)
        {
            Width = 520;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            EditFilterListControl control = new EditFilterListControl { Dock = DockStyle.Fill, FilterList = filterList };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(control);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
