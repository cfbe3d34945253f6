using System.Windows.Forms;
using TimeFilter.Filter;

namespace TimeFilter.gui
{
    /// <summary>
    /// Dialog around the time filter list editor; the list is changed in place.
    /// </summary>
    public class EditTimeFilterListDlg : Form
    {
        public EditTimeFilterListDlg(TimeFilterPlugin plugin, ITimeFilterList filterList)
        {
            Width = 520;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(new EditTimeFilterListControl { Dock = DockStyle.Fill, FilterList = filterList });
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
