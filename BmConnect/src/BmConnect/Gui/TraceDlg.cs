/*
 * Trace viewer that, on each timer tick, moves newly buffered trace lines from the helper into its
 * text box. The text is also kept in a static log, so a dialog opened again starts with the
 * earlier output. Closing the dialog tells the helper to drop its reference to it.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.Prefs;

namespace BmConnect.Gui
{
    partial class TraceDlg : Form
    {
        /// <summary>
        /// Static, so it is shared by all instances and outlives each dialog; it is the only copy
        /// of the text that has already been drained from the helper.
        /// </summary>
        static StringBuilder s_log = new StringBuilder();
        BmConnectPluginHelper m_helper;

        public TraceDlg(BmConnectPluginHelper helper)
        {
            InitializeComponent();

            m_helper = helper;
        }


        /// <summary>
        /// The designer sets no interval, so the Windows Forms default of 100 ms applies.
        /// GetTrace(true) empties the helper buffer, which means each line is appended exactly
        /// once.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                String str = m_helper.GetTrace(true);
                if (str.Length > 0)
                {
                    s_log.Append(str);
                    traceTBox.AppendText(str);
                }
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }

        private void TraceDlg_Load(object sender, EventArgs e)
        {
            try
            {
                // The saved log is restored before the timer starts, so new lines are appended
                // after the old ones.
                traceTBox.Text = s_log.ToString();
                timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }

        private void clearBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears both the box and the static log, so a reopened dialog also starts empty;
                // lines still in the helper buffer are not affected.
                traceTBox.Text = "";
                s_log.Length = 0;
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }

        private void TraceDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Without this call, the helper would keep showing a closed form.
                m_helper.CloseTraceDialog();
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }
    }
}
