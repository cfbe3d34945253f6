/*
 * Edits three range-alarm settings (telegram count, timeout and an address list) as text and turns
 * them into typed values on demand. Setters write values into the text boxes. Any text edit marks
 * the control as modified and flags the cached fields as stale, so the next getter call reruns
 * ValidateInput. ValidateInput parses all three boxes and then has RangeAlarmManager check the
 * combination. A parse or check failure surfaces as BosMonFormatException from ValidateInput or
 * from any getter. The Load handler clears both flags, so text set before the control loads does
 * not count as a user change.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon.Utils;
using BosMon.Gui;
using BosMon.Exceptions;
using PelneNor.RangeAlarm;

namespace PelneNor.Gui {
    public partial class RangeAlarmControl : UserControl {
        private int _numTelegrams;
        private int _timeout;
        private string[] _addresses;

        /// <summary>
        /// _modified tells callers about any edit since load. _modifiedQuery only says the cached
        /// fields lag behind the text, and a successful ValidateInput clears it.
        /// </summary>
        private bool _modified = false;
        private bool _modifiedQuery = false;

        public RangeAlarmControl() {
            InitializeComponent();
        }

        public bool Modified => _modified;
        public int NumTelegrams {
            get {
                if (_modifiedQuery) {
                    ValidateInput();
                }
                return _numTelegrams;
            }
            set {
                _numTelegrams = value;
                _textTelegrams.Text = value.ToString();
            }
        }
        public int Timeout {
            get {
                if (_modifiedQuery) {
                    ValidateInput();
                }
                return _timeout;
            }
            set {
                _timeout = value;
                // The stored value is 60000 times the number shown, using integer division: 300000
                // shows "5" and 90000 shows "1".
                _textTimeout.Text = (value / 60000).ToString();
            }
        }
        public string[] Addresses {
            get {
                if (_modifiedQuery) {
                    ValidateInput();
                }
                return _addresses;
            }
            set {
                _addresses = value;
                _textAddresses.Text = value == null ? string.Empty : string.Join(ResourceStrings.GetString(1302170440), value);
            }
        }

        private void ValidateTelegrams() {
            if (_textTelegrams.Text.Length == 0) {
                throw new BosMonFormatException(ResourceStrings.GetString(1302170432));
            }

            int tempNumTelegrams;
            // Non-numbers and anything below 1 are rejected, so "0" or "-3" fail just like "abc".
            if (!int.TryParse(_textTelegrams.Text, out tempNumTelegrams) || tempNumTelegrams <= 0) {
                throw new BosMonFormatException(ResourceStrings.GetString(1302170383));
            }

            _numTelegrams = tempNumTelegrams;
        }

        private void ValidateTimeout() {
            if (_textTimeout.Text.Length == 0) {
                throw new BosMonFormatException(ResourceStrings.GetString(1302170573));
            }

            int tempTimeout;
            if (!int.TryParse(_textTimeout.Text, out tempTimeout) || tempTimeout <= 0) {
                throw new BosMonFormatException(ResourceStrings.GetString(1302170525));
            }

            tempTimeout *= 60000;

            _timeout = tempTimeout;
        }

        private void ValidateAddresses() {
            // Empty pieces are dropped before trimming, so whitespace-only pieces survive as empty
            // strings: "a, ,b," yields "a", "", "b". Empty text gives an empty array, never null.
            _addresses = _textAddresses.Text
                .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Trim()).ToArray();
        }

        public void ValidateInput() {
            ValidateTelegrams();
            ValidateTimeout();
            ValidateAddresses();

            string errMsg;
            // All three fields are already overwritten at this point. If this check fails they
            // keep the new values, _modifiedQuery stays true, and the next getter validates again.
            if (!RangeAlarmManager.CheckConfiguration(ProcessingMode.Normal, _timeout, _numTelegrams, _addresses, out errMsg)) {
                throw new BosMonFormatException(errMsg);
            }

            _modifiedQuery = false;
        }

        private void RangeAlarmControl_Load(object sender, EventArgs e) {
            _modified = _modifiedQuery = false;
        }

        private void _textTelegrams_TextChanged(object sender, EventArgs e) {
            _modified = _modifiedQuery = true;
        }

        private void _textTimeout_TextChanged(object sender, EventArgs e) {
            _modified = _modifiedQuery = true;
        }

        private void _textAddresses_TextChanged(object sender, EventArgs e) {
            _modified = _modifiedQuery = true;
        }
    }
}
