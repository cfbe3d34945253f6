/*
 * Fixed dialog whose label and text box are built by InitializeComponent.
 */
using System.Windows.Forms;

namespace HttpServer.Gui
{
    public partial class ConfigureBmConnectDlg : Form
    {
        public ConfigureBmConnectDlg()
        {
            InitializeComponent();
        }
    }
}
