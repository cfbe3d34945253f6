/*
 * Edits the e-mail server settings of a PluginEMailConfiguration on a preferences page.
 * LoadSettings copies the configuration into the controls, the change handlers mark the page as
 * modified, and SaveSettings writes the controls back and then asks the helper to rebuild its
 * e-mail client. The stored password never goes into the text box: it is kept in the box's Tag,
 * the box shows a placeholder, and the password is written only after the user edits the box. The
 * test button saves first and then opens EMailTestDlg with the same helper, so the test uses the
 * settings as just saved.
 */
using System;
using BosMon.Gui;
using BosMon.Exceptions;
using TelegramsEvents.Prefs;
using System.Windows.Forms;

namespace TelegramsEvents.Gui {

    internal partial class EMailConfigControl : UserControl, IPreferencesUserControl {
        /// <summary>
        /// Positions of the entries in encryptionCombo in the order the designer adds them
        /// (Automatisch, Keine, STARTTLS, SSL/TLS). If the items are reordered, these values must
        /// be changed to match.
        /// </summary>
        private const int IDX_ENCRYPTION_AUTO = 0;
        private const int IDX_ENCRYPTION_NONE = 1;
        private const int IDX_ENCRYPTION_STARTTLS = 2;
        private const int IDX_ENCRYPTION_SSL = 3;

        public HelpLink HelpLink { get; } = HelpLink.CreateFromIdentifier("email", "cfg", "Hilfe");

        private PluginEMailConfiguration m_configuration;
        /// <summary>
        /// Set by passwordTBox_TextChanged. SaveSettings writes the password only when this is
        /// true, so the placeholder put in by LoadSettings is not stored while it stays untouched.
        /// </summary>
        private bool m_passwordModified = false;
        /// <summary>
        /// Set by every change handler. While it is false, SaveSettings leaves the configuration
        /// alone and returns true.
        /// </summary>
        private bool m_modified = false;
        private TelegramsEventsHelper m_helper = null;
        private TextBox mailPortTBox;
        private TextBox mailServerTBox;
        private Label label2;
        private Label label1;


        private TextBox passwordTBox;
        private TextBox usernameTBox;
        private Label label5;
        private Label label4;
        private TextBox mailFromTBox;
        private Label label3;
        private ComboBox encryptionCombo;
        private Label label6;
        private Label mailDefaultPortLabel;
        private Button testBtn;
        private BosMonSectionBox bosMonGroupBox1;
        private BosMonSectionCheckBox authCheckGroupBox;


        /// <summary>
        /// Leaves m_configuration and m_helper null, so LoadSettings, SaveSettings and the test
        /// button need the two-argument constructor.
        /// </summary>
        public EMailConfigControl() {
            this.InitializeComponent();
        }

        public EMailConfigControl(TelegramsEventsHelper helper, PluginEMailConfiguration configuration) {
            // Throws before InitializeComponent when either argument is null.
            if (helper == null || configuration == null) throw new BosMonArgumentNullException();

            this.InitializeComponent();
            this.m_helper = helper;
            this.m_configuration = configuration;
        }

        /// <summary>
        /// Maps a stored encryption type to its combo position. A value outside the four cases
        /// falls back to the Automatisch entry.
        /// </summary>
        private int GetEncryptionComboIdx(PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE encType) {
            switch (encType) {
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.NONE:
                    return IDX_ENCRYPTION_NONE;
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.AUTO:
                    return IDX_ENCRYPTION_AUTO;
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.SSL:
                    return IDX_ENCRYPTION_SSL;
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.STARTTLS:
                    return IDX_ENCRYPTION_STARTTLS;
            }

            return IDX_ENCRYPTION_AUTO;
        }

        /// <summary>
        /// Reverses GetEncryptionComboIdx for the four valid positions. Any other index, such as -1
        /// when nothing is selected, gives NONE, not AUTO.
        /// </summary>
        private PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE GetEncryptionType(int idx) {
            switch (idx) {
                case IDX_ENCRYPTION_NONE:
                    return PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.NONE;
                case IDX_ENCRYPTION_STARTTLS:
                    return PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.STARTTLS;
                case IDX_ENCRYPTION_SSL:
                    return PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.SSL;
                case IDX_ENCRYPTION_AUTO:
                    return PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.AUTO;
            }

            return PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.NONE;
        }

        public void LoadSettings() {
            this.mailFromTBox.Text = this.m_configuration.MailServerFrom;
            this.mailServerTBox.Text = this.m_configuration.MailServerName;
            this.mailPortTBox.Text = this.m_configuration.MailServerPort.ToString();

            this.authCheckGroupBox.Checked = this.m_configuration.MailServerAuthenticate;
            this.usernameTBox.Text = this.m_configuration.MailServerUserName;
            // The real password is kept in Tag; the box itself only gets a placeholder below.
            this.passwordTBox.Tag = this.m_configuration.MailServerPassword;
            // Setting this also fires encryptionCombo_SelectedIndexChanged, which updates the port
            // hint.
            this.encryptionCombo.SelectedIndex = GetEncryptionComboIdx(this.m_configuration.MailServerEncryptionType);

            if (string.IsNullOrEmpty(this.m_configuration.MailServerPassword)) {
                this.passwordTBox.Text = "";
            }
            else {
                this.passwordTBox.Text = "****";
            }

            // These resets must stay after all the control assignments above. Those assignments
            // fire the change handlers, which would otherwise leave the page marked as modified
            // and the "****" placeholder flagged as a new password.
            this.m_passwordModified = false;
            this.m_modified = false;
        }

        /// <summary>
        /// Returns false only when the port text is not an integer, e.g. "25a"; in that case
        /// nothing has been written to the configuration. In every other case it returns true.
        /// </summary>
        public bool SaveSettings() {
            if (this.m_modified) {
                int port;
                if (!int.TryParse(this.mailPortTBox.Text, out port)) {
                    BosMonErrorBox.Show("Ungültige Portnummer: " + this.mailPortTBox.Text);
                    return false;
                }

                // Pause Autospeichern, um die Einstellungen erst am Ende zu speichern.
                this.m_configuration.Storage.SuspendSave();
                try {
                    // Text fields are trimmed, but the password below is stored exactly as typed.
                    this.m_configuration.MailServerFrom = this.mailFromTBox.Text.Trim();
                    this.m_configuration.MailServerName = this.mailServerTBox.Text.Trim();
                    // The port text was parsed above. If a setter throws, the finally block
                    // still resumes saving.
                    this.m_configuration.MailServerPort = port;

                    this.m_configuration.MailServerAuthenticate = this.authCheckGroupBox.Checked;
                    this.m_configuration.MailServerUserName = this.usernameTBox.Text.Trim();
                    this.m_configuration.MailServerEncryptionType = GetEncryptionType(this.encryptionCombo.SelectedIndex);

                    if (this.m_passwordModified) {
                        this.m_configuration.MailServerPassword = this.passwordTBox.Text;
                    }
                }
                finally {
                    this.m_configuration.Storage.ResumeSave();
                }

                try {
                    // Runs after all values are assigned and saving has resumed. A failure is
                    // shown to the user but does not make SaveSettings fail.
                    this.m_helper.ReloadEMailClient();
                }
                catch (Exception x) {
                    BosMonErrorBox.Show("Fehler bei Initialisierung des E-Mail Clients: " + x.Message);
                }
            }

            return true;
        }

        public void ResetSettings() {
        }

        /// <summary>
        /// Only changes the port hint; the port box keeps its value. The default branch covers
        /// Automatisch and an index of -1.
        /// </summary>
        private void encryptionCombo_SelectedIndexChanged(object sender, EventArgs e) {
            switch (this.encryptionCombo.SelectedIndex) {
                case IDX_ENCRYPTION_NONE: this.mailDefaultPortLabel.Text = "Beispiel: 25 bzw. 587"; break;
                case IDX_ENCRYPTION_SSL: this.mailDefaultPortLabel.Text = "Standard: 465"; break;
                case IDX_ENCRYPTION_STARTTLS: this.mailDefaultPortLabel.Text = "Standard: 25 bzw. 587"; break;
                default: this.mailDefaultPortLabel.Text = "Beispiel: 25, 465 oder 587"; break;
            }
            this.m_modified = true;
        }

        private void passwordTBox_TextChanged(object sender, EventArgs e) {
            // Any edit counts as a new password, including clearing the box, so an empty box then
            // stores an empty password.
            this.m_passwordModified = true;
            this.m_modified = true;
        }

        private void mailFromTBox_TextChanged(object sender, EventArgs e) {
            this.m_modified = true;
        }

        private void mailServerTBox_TextChanged(object sender, EventArgs e) {
            this.m_modified = true;
        }

        private void mailPortTBox_TextChanged(object sender, EventArgs e) {
            this.m_modified = true;
        }

        private void usernameTBox_TextChanged(object sender, EventArgs e) {
            this.m_modified = true;
        }

        private void testBtn_Click(object sender, EventArgs e) {
            // Edits are saved first, so the dialog tests the current entries. An invalid port
            // stops here, after the error shown by SaveSettings.
            if (!SaveSettings()) return;

            // Checked after the reload done in SaveSettings; a null client is reported as
            // incomplete settings.
            if (m_helper.EMailClient == null) {
                BosMonMessageBox.Show("Einstellungen nicht vollständig", "Fehler");
            }
            else {
                EMailTestDlg dlg = new EMailTestDlg(m_helper);
                dlg.ShowDialog();
            }
        }

        private void authCheckGroupBox_CheckedChanged(object sender, EventArgs e) {
            this.m_modified = true;
        }


    }

}
