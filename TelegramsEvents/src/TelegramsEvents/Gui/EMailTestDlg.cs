/*
 * Modal dialog that sends one test message through the helper's e-mail client, using the
 * configured sender and the recipient and text typed in. The recipient text is kept between
 * openings in a static field, restored on Load and stored on FormClosing.
 */
using System;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.Exceptions;
using System.Threading;

namespace TelegramsEvents.Gui {
    internal partial class EMailTestDlg : Form {

        private readonly TelegramsEventsHelper m_helper;
        /// <summary>
        /// Static, so every instance shares it for the lifetime of the process.
        /// </summary>
        private static string m_recipients = "";

        public EMailTestDlg(TelegramsEventsHelper helper) {
            if (helper == null) throw new BosMonArgumentNullException(nameof(helper));
            this.m_helper = helper;
            InitializeComponent();
        }

        private async void sendBtn_Click(object sender, EventArgs e) {
            
            try {
                sendingCircle.Visible = true;
                sendingLabel.Visible = true;

                // The token cancels the send after 5000 ms.
                await m_helper.EMailClient.SendAsync(m_helper.Configuration.EMailConfiguration.MailServerFrom, this.recipientsTBox.Text, "Testnachricht", this.messageTBox.Text, new CancellationTokenSource(5000).Token);

                BosMonMessageBox.Show("Nachricht erfolgreich versandt", "E-Mail versenden");
            }
            catch(Exception x) {
                // Only one level of InnerException is unwrapped before rethrowing.
                if (x.InnerException != null) x = x.InnerException;
                throw x;
            }
            finally {
                sendingCircle.Visible = false;
                sendingLabel.Visible = false;
            }
        }

        private void EMailTestDlg_Load(object sender, EventArgs e) {
            this.recipientsTBox.Text = m_recipients;
        }

        private void EMailTestDlg_FormClosing(object sender, FormClosingEventArgs e) {
            m_recipients = this.recipientsTBox.Text;
        }
    }
}
