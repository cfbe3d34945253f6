/*
 * Dialog that shows a RangeAlarmConfiguration in a RangeAlarmControl and writes the edited values
 * back into that same object when OK is pressed.
 */
using BosMon.Exceptions;
using BosMon.Gui;
using PelneNor.RangeAlarm;
using System.Windows.Forms;

namespace PelneNor.Gui {
    public partial class RangeAlarmDlg : Form {
        private RangeAlarmConfiguration _configuration;

        public RangeAlarmDlg(RangeAlarmConfiguration configuration) {
            _configuration = configuration ?? throw new BosMonArgumentNullException(ResourceStrings.GetString(1302170339));

            InitializeComponent();

            // These setters fire TextChanged, but the control's Load handler clears the modified
            // flags afterwards, so the dialog opens as unmodified.
            _rangeAlarmCtrl.Addresses = _configuration.Addresses;
            _rangeAlarmCtrl.Timeout = _configuration.Timeout;
            _rangeAlarmCtrl.NumTelegrams = _configuration.NumTelegrams;
        }

        public bool Modified => _rangeAlarmCtrl.Modified;

        private void _btnOk_Click(object sender, System.EventArgs e) {
            // If validation throws, the handler stops here, which leaves the configuration
            // untouched and the dialog open.
            _rangeAlarmCtrl.ValidateInput();
            _configuration.Addresses = _rangeAlarmCtrl.Addresses;
            _configuration.Timeout = _rangeAlarmCtrl.Timeout;
            _configuration.NumTelegrams = _rangeAlarmCtrl.NumTelegrams;
            // Values are copied back even when nothing changed; the result is OK only if the user
            // edited a field.
            this.DialogResult = _rangeAlarmCtrl.Modified ? DialogResult.OK : DialogResult.Cancel;
            this.Close();
        }

        private void _btnCancel_Click(object sender, System.EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
