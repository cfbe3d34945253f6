/*
 * Provides the web server's settings page: it loads stored server, database and file settings into
 * the controls, tracks edits, checks the input and writes it back. LoadSettings fills every group
 * and then clears the two change flags, rebuildServers and rebuildFiles. Nearly every edit handler
 * sets one of these flags again. SaveSettings writes back only the flagged groups. Server and
 * database changes restart the controller's listeners and related services, while file changes are
 * stored through the controller. A one-second timer, running while the panel is visible or UPnP is
 * switched on, refreshes the UPnP, relay and certificate renewal status fields.
 */
using HttpServer;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using BmConnect;
using BosMon;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using HttpServer.Gui;

// Disable missing XML comment warning
#pragma warning disable 1591
internal sealed class PreferencesPanel : UserControl, IPreferencesUserControl
{
    /// <summary>
    /// Base directory for the button and page images, built from an environment variable plus the
    /// same separator string that FindFile and DeleteFiles put between directory and file name.
    /// </summary>
    private readonly string webServerBaseDirectoryRoot = string.Concat(BosMonEnvironment.GetEnvironmentVariable(StringResolver.Resolve(-712204764)), StringResolver.Resolve(-712204775));

    /// <summary>
    /// Set by the server-related change handlers. When true, SaveSettings validates and saves the
    /// server and database groups and restarts the listeners.
    /// </summary>
    private bool rebuildServers;
    /// <summary>
    /// Set when the log path, backup path or an image changes. When true, SaveSettings saves the
    /// file group and calls StoreSettingsValues.
    /// </summary>
    private bool rebuildFiles;

    private ServerController controller;

    /// <summary>
    /// Fetched lazily from the BmConnect plugin the first time UPnP status is needed. It is reset
    /// to null when UPnP is unchecked, so the next check fetches it again.
    /// </summary>
    private IBmConnectUPnPHandler bmcUpnp;

    /// <summary>
    /// Starts empty, and LoadFileSettings overwrites it with FindFile's result, which is null when
    /// no candidate image exists.
    /// </summary>
    private string buttonImagePath = string.Empty;
    private string pageImagePath = string.Empty;

    private IContainer components;

    private readonly HelpLink link = HelpLink.CreateFromIdentifier(StringResolver.Resolve(-712204799), StringResolver.Resolve(-712204304), StringResolver.Resolve(-712204294));

    #region Controls
    private ToolTip toolTip;

    private HelpPictureBox helpSecurityScore;

    private Label lblSecurity;

    private Label lblScore;

    private ProgressBar securityStrength;

    private System.Windows.Forms.Timer statusTimer;

    private Label lblPageImage;

    private PictureBox pictureBoxPage;

    private TextBox txtBackupPath;

    private Label lblBackupPath;

    private Label lblButtonImage;

    private TextBox txtLogPath;

    private Label lblLogPath;

    private PictureBox pictureBoxButton;

    private LinkLabel linkOpenDocumentRoot;

    private Label lblDocumentRoot;

    private Button btnBrowseDocumentRoot;

    private TextBox txtDocumentRoot;

    private CheckBox chkEnableUPnP;

    private HelpPictureBox helpUPnP;

    private TextBox txtCertificatePath;

    private Button btnBrowseCertificate;

    private TextBox txtHttpsPort;

    private TextBox txtHttpPort;

    private ComboBox cmbDatabase;

    private Panel pnlDatabase;

    private Label lblDatabase;

    private TextBox txtRedirectUrl;

    private CheckBox chkRedirect;

    private Button btnHttpOptions;

    private LinkLabel linkCertificateHelp;

    private Button btnSelectClientCertificate;

    private TextBox txtClientCertificate;

    private Label lblHttpsPort;

    private Label lblHttpPort;

    private Label lblClientCertificate;

    private TextBox txtBmConnectStatus;

    private Label lblBmConnectStatus;

    private Button btnConfigureCertificate;

    private RadioButton rbFilesystemCertificate;

    private RadioButton rbAutomaticCertificate;

    private TextBox txtRenewalStatus;

    private BosMonSectionCheckBox sectionAllowRemote;

    private BosMonSectionCheckBox sectionBmConnect;

    private BosMonSectionCheckBox sectionHttps;

    private BosMonSectionCheckBox sectionHttp;

    private BosMonSectionBox sectionFiles;

    private Panel pnlContent;

    private BosMonSectionBox sectionUPnP;

    private BosMonSectionBox sectionDatabase;

    private RadioButton rbUseDatabase;

    private RadioButton rbInternalStorage;

    private RadioButton rbBmConnectManual;

    private RadioButton rbBmConnectAutomatic;

    private Panel pnlBmConnectStatus;

    private Panel pnlUPnPStatus;

    private TextBox txtUPnPStatus;

    private Label lblUPnPStatus;
    #endregion

    /// <summary>
    /// InitializeComponent runs first, so every control exists before the controller is stored and
    /// before LoadSettings can read settings into the controls.
    /// </summary>
    public PreferencesPanel(ServerController controller)
    {
        InitializeComponent();
        this.controller = controller;
    }

    #region IPreferencesUserControl members
    public HelpLink HelpLink
    {
        get
        {
            return link;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Builds the tooltip text by appending one message per weak spot: neither BmConnect nor HTTPS
    /// enabled, and HTTP enabled without redirect. If neither applies, a single positive message is
    /// used instead.
    /// </summary>
    private string GetSecurityHint()
    {
        string hint = string.Empty;
        if (!sectionBmConnect.Checked)
        {
            if (!sectionHttps.Checked)
            {
                hint += StringResolver.Resolve(-712204314);
            }
        }
        if (sectionHttp.Checked && !chkRedirect.Checked)
        {
            hint += StringResolver.Resolve(-712204389);
        }
        if (hint.Length == 0)
        {
            hint = StringResolver.Resolve(-712204525);
        }
        return hint;
    }

    /// <summary>
    /// Scores the chosen options. BmConnect gives 100, otherwise HTTPS gives 90, otherwise 0, and
    /// HTTP without redirect subtracts 40. Examples: HTTPS alone scores 90 (green, 100%), HTTPS
    /// plus plain HTTP scores 50 (yellow, 60%), and HTTP alone scores -40 (red, 10%).
    /// </summary>
    private void UpdateSecurityScore()
    {
        int score = 0;
        if (!sectionBmConnect.Checked)
        {
            // With no server type enabled there is nothing to rate, so the label is cleared and
            // the bar is set to zero.
            if (!sectionHttps.Checked && !sectionHttp.Checked)
            {
                lblScore.Text = string.Empty;
                ModifyProgressBarColor.SetState(securityStrength, ModifyProgressBarColor.Color.Green, 0);
                return;
            }
        }
        if (sectionBmConnect.Checked)
        {
            score = 100;
        }
        else if (sectionHttps.Checked)
        {
            score = 90;
        }
        if (sectionHttp.Checked && !chkRedirect.Checked)
        {
            score -= 40;
        }
        if (score >= 90)
        {
            lblScore.Text = StringResolver.Resolve(-712208143);
            ModifyProgressBarColor.SetState(securityStrength, ModifyProgressBarColor.Color.Green, 100);
            return;
        }
        if (score >= 50)
        {
            lblScore.Text = StringResolver.Resolve(-712208134);
            ModifyProgressBarColor.SetState(securityStrength, ModifyProgressBarColor.Color.Yellow, 60);
            return;
        }
        lblScore.Text = StringResolver.Resolve(-712208151);
        ModifyProgressBarColor.SetState(securityStrength, ModifyProgressBarColor.Color.Red, 10);
    }

    private void LoadDatabaseSettings()
    {
        LoadDatabaseMode();
        LoadDatabases();
    }

    /// <summary>
    /// Copies the stored values into the controls. Each setter fires the control's change handler,
    /// which is why LoadSettings resets the change flags afterwards. The client certificate keeps
    /// its file path in Tag and a readable description in Text.
    /// </summary>
    private void LoadServerSettings()
    {
        sectionHttp.Checked = controller.GetSettings().GetHttpEnabled();
        sectionHttps.Checked = controller.GetSettings().GetHttpsEnabled();
        sectionBmConnect.Checked = controller.GetSettings().GetEnableLogging();
        if (controller.GetSettings().GetServerEnabled())
        {
            rbBmConnectAutomatic.Checked = true;
        }
        else
        {
            rbBmConnectManual.Checked = true;
        }
        // The value from GetDebugMode drives the redirect checkbox, and the value from GetApiKey
        // fills the redirect URL box. SaveServerSettings writes them back through the matching
        // setters.
        chkRedirect.Checked = controller.GetSettings().GetDebugMode();
        txtRedirectUrl.Text = controller.GetSettings().GetApiKey();
        txtHttpPort.Text = controller.GetSettings().GetHttpPort().ToString();
        txtHttpsPort.Text = controller.GetSettings().GetHttpsPort().ToString();
        txtCertificatePath.Text = controller.GetSettings().GetHostName();
        sectionAllowRemote.Checked = controller.GetSettings().GetAllowRemote();
        txtDocumentRoot.Text = controller.GetSettings().GetDocumentRoot();
        chkEnableUPnP.Checked = controller.GetSettings().GetEnableCache();
        txtClientCertificate.Text = GetCertificateDescription(controller.GetSettings().GetCertificateName());
        txtClientCertificate.Tag = controller.GetSettings().GetCertificateName();
        if (controller.GetSettings().GetShowDetailedErrors())
        {
            rbFilesystemCertificate.Checked = true;
        }
        else
        {
            rbAutomaticCertificate.Checked = true;
        }
    }

    /// <summary>
    /// Any stored mode other than Internal selects the database radio button.
    /// </summary>
    private void LoadDatabaseMode()
    {
        if (controller.GetSettings().GetLogLevel() == ServerConfiguration.DatabaseMode.Internal)
        {
            rbInternalStorage.Checked = true;
        }
        else
        {
            rbUseDatabase.Checked = true;
        }
    }

    private void SaveDatabaseMode()
    {
        if (rbInternalStorage.Checked)
        {
            controller.GetSettings().SetLogLevel(ServerConfiguration.DatabaseMode.Internal);
        }
        else
        {
            controller.GetSettings().SetLogLevel(ServerConfiguration.DatabaseMode.Database);
        }
    }

    /// <summary>
    /// The stored value from GetMaxConnections is used as a database id, and a negative value means
    /// none. The index defaults to 0, so the first database is selected when no id matches. With no
    /// databases the selection becomes -1, and if several ids match, the last one wins.
    /// </summary>
    private void LoadDatabases()
    {
        int selectedIndex = 0;
        IBosMonDBConfiguration[] dbs = Instance.Host.GetDatabases();
        // BeginUpdate and EndUpdate stop the list from redrawing for each added item. The finally
        // block keeps drawing from staying suspended if filling the list throws.
        cmbDatabase.BeginUpdate();
        try
        {
            cmbDatabase.Items.Clear();
            for (int i = 0; i < dbs.Length; i++)
            {
                if (controller.GetSettings().GetMaxConnections() >= 0 && dbs[i].Id == controller.GetSettings().GetMaxConnections())
                {
                    selectedIndex = i;
                }
                cmbDatabase.Items.Add(dbs[i]);
            }
        }
        finally
        {
            cmbDatabase.EndUpdate();
        }
        cmbDatabase.SelectedIndex = dbs.Length > 0 ? selectedIndex : -1;
    }

    /// <summary>
    /// Stores the selected database's id, or -1 when nothing is selected or the item is not a
    /// database configuration.
    /// </summary>
    private void SaveSelectedDatabase()
    {
        if (cmbDatabase.SelectedIndex >= 0)
        {
            IBosMonDBConfiguration dbConf = cmbDatabase.SelectedItem as IBosMonDBConfiguration;
            if (dbConf != null)
            {
                controller.GetSettings().SetMaxConnections(dbConf.Id);
                return;
            }
        }
        controller.GetSettings().SetMaxConnections(-1);
    }

    /// <summary>
    /// Returns the certificate's simple name and expiration date for display. Any failure is logged
    /// and yields an empty string, so callers always get a string.
    /// </summary>
    private string GetCertificateDescription(string path)
    {
        try
        {
            X509Certificate2 certificate;
            try
            {
                // The first attempt passes the first five segments of the registration serial. If
                // that raises BosMonIOException, the load is retried with the full serial.
                certificate = controller.LoadCertificateFromFile(path, Instance.Host.GetRegistrationData().GetFirstFiveSegmentsOfSerial(), false, false, false);
            }
            catch (BosMonIOException)
            {
                certificate = controller.LoadCertificateFromFile(path, Instance.Host.GetRegistrationData().Serial, false, false, false);
            }
            string name = certificate.GetNameInfo(X509NameType.SimpleName, false);
            string expiration = certificate.GetExpirationDateString();
            return StringResolver.Resolve(-712208166) + name + StringResolver.Resolve(-712208183) + expiration;
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringResolver.Resolve(-712206317), StringResolver.Resolve(-712208196), ex);
        }
        return string.Empty;
    }

    /// <summary>
    /// For each image, takes the first candidate file name found in the base directory, or a
    /// placeholder image when none exists, and then loads the two path text boxes.
    /// </summary>
    private void LoadFileSettings()
    {
        buttonImagePath = FindFile(webServerBaseDirectoryRoot, new string[] { StringResolver.Resolve(-712208227), StringResolver.Resolve(-712208272), StringResolver.Resolve(-712208282), StringResolver.Resolve(-712208291) });
        if (buttonImagePath != null)
        {
            pictureBoxButton.Image = LoadImage(buttonImagePath);
        }
        else
        {
            pictureBoxButton.Image = DefaultImages.GetPlaceholderImage();
        }
        pageImagePath = FindFile(webServerBaseDirectoryRoot, new string[] { StringResolver.Resolve(-712208336), StringResolver.Resolve(-712208344), StringResolver.Resolve(-712208381), StringResolver.Resolve(-712207877) });
        if (pageImagePath != null)
        {
            pictureBoxPage.Image = LoadImage(pageImagePath);
        }
        else
        {
            pictureBoxPage.Image = DefaultImages.GetPlaceholderImage();
        }
        txtLogPath.Text = controller.GetSettings().GetLogPath();
        txtBackupPath.Text = controller.GetSettings().GetBackupPath();
    }

    /// <summary>
    /// Only copies the two paths into the settings and always returns true, so SaveSettings never
    /// stops at the file group.
    /// </summary>
    private bool SaveFileSettings()
    {
        controller.GetSettings().SetLogPath(txtLogPath.Text);
        controller.GetSettings().SetBackupPath(txtBackupPath.Text);
        return true;
    }

    private bool SaveDatabaseSettings()
    {
        SaveDatabaseMode();
        SaveSelectedDatabase();
        return true;
    }

    /// <summary>
    /// Validates user input for server settings and saves them.
    /// </summary>
    private bool SaveServerSettings()
    {
        // Starts from the stored ports, so a section that is switched off keeps its saved port
        // instead of whatever is in its text box.
        int httpPort = controller.GetSettings().GetHttpPort();
        int httpsPort = controller.GetSettings().GetHttpsPort();
        if (sectionHttp.Checked)
        {
            try
            {
                // ParsePort has already shown the error message by the time it throws, so this
                // only aborts the save.
                httpPort = ParsePort(txtHttpPort.Text, StringResolver.Resolve(-712207917), 1, 65535);
            }
            catch (Exception)
            {
                return false;
            }
        }
        if (sectionHttps.Checked)
        {
            try
            {
                httpsPort = ParsePort(txtHttpsPort.Text, StringResolver.Resolve(-712207966), 1, 65535);
            }
            catch (Exception)
            {
                return false;
            }
            // A file-based certificate must name an existing file. An empty path is rejected
            // before File.Exists is called.
            if (rbFilesystemCertificate.Checked)
            {
                if (txtCertificatePath.Text.Length == 0 || !File.Exists(txtCertificatePath.Text))
                {
                    BosMonMessageBox.Show(StringResolver.Resolve(-712208012));
                    return false;
                }
            }
        }
        // Checked only when both servers are on, since both would need their own port.
        if (httpPort == httpsPort && sectionHttp.Checked && sectionHttps.Checked)
        {
            BosMonMessageBox.Show(StringResolver.Resolve(-712208078));
            return false;
        }
        // With redirect enabled, the target must start with one of two accepted prefixes.
        // Otherwise the save is refused before any setting is written.
        if (sectionHttp.Checked && chkRedirect.Checked && !txtRedirectUrl.Text.StartsWith(StringResolver.Resolve(-712207631)) && !txtRedirectUrl.Text.StartsWith(StringResolver.Resolve(-712207617)))
        {
            BosMonMessageBox.Show(StringResolver.Resolve(-712207636));
            return false;
        }
        // All checks have passed at this point, so every server setting is written in one go. A
        // failed check above leaves all stored values untouched.
        controller.GetSettings().SetHttpEnabled(sectionHttp.Checked);
        controller.GetSettings().SetHttpsEnabled(sectionHttps.Checked);
        controller.GetSettings().SetEnableLogging(sectionBmConnect.Checked);
        controller.GetSettings().SetServerEnabled(rbBmConnectAutomatic.Checked);
        // Tag holds the certificate path set by loading or selecting a certificate. Anything else
        // in Tag is stored as an empty string.
        controller.GetSettings().SetCertificateName(txtClientCertificate.Tag is string ? (string)txtClientCertificate.Tag : string.Empty);
        controller.GetSettings().SetHttpPort(httpPort);
        controller.GetSettings().SetHttpsPort(httpsPort);
        controller.GetSettings().SetHostName(txtCertificatePath.Text);
        controller.GetSettings().SetAllowRemote(sectionAllowRemote.Checked);
        controller.GetSettings().SetDocumentRoot(txtDocumentRoot.Text);
        controller.GetSettings().SetEnableCache(chkEnableUPnP.Checked);
        controller.GetSettings().SetDebugMode(chkRedirect.Checked);
        controller.GetSettings().SetApiKey(txtRedirectUrl.Text);
        controller.GetSettings().SetShowDetailedErrors(rbFilesystemCertificate.Checked);
        return true;
    }

    /// <summary>
    /// An out-of-range value is turned into a FormatException so it takes the same path as
    /// unparsable text: the message is shown and the exception is rethrown. For example, "70000"
    /// fails the range check, "" fails to parse, and "99999999999" raises OverflowException.
    /// </summary>
    private int ParsePort(string text, string errorMessage, int minimum, int maximum)
    {
        try
        {
            int port = Convert.ToInt32(text);
            if (port < minimum || port > maximum)
            {
                throw new FormatException();
            }
            return port;
        }
        catch (FormatException)
        {
            BosMonMessageBox.Show(errorMessage);
            throw;
        }
        catch (OverflowException)
        {
            BosMonMessageBox.Show(errorMessage);
            throw;
        }
    }

    /// <summary>
    /// Removes each listed file that exists. With a null directory, the names are used as paths on
    /// their own.
    /// </summary>
    private void DeleteFiles(string directory, string[] fileNames)
    {
        foreach (string fileName in fileNames)
        {
            if (directory != null)
            {
                if (File.Exists(directory + StringResolver.Resolve(-712204775) + fileName))
                {
                    File.Delete(directory + StringResolver.Resolve(-712204775) + fileName);
                }
            }
            else if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
    }

    /// <summary>
    /// Returns the first existing candidate, in array order, as a full path, or null when none
    /// exists. With a null directory, each name is checked as a path on its own.
    /// </summary>
    private string FindFile(string directory, string[] fileNames)
    {
        foreach (string fileName in fileNames)
        {
            if (directory != null)
            {
                if (File.Exists(directory + StringResolver.Resolve(-712204775) + fileName))
                {
                    return directory + StringResolver.Resolve(-712204775) + fileName;
                }
            }
            else if (File.Exists(fileName))
            {
                return fileName;
            }
        }
        return null;
    }

    /// <summary>
    /// The flags are cleared last because filling the controls fires their change handlers, which
    /// set the flags. Without this, a save straight after loading would rewrite and restart
    /// everything.
    /// </summary>
    public void LoadSettings()
    {
        LoadServerSettings();
        LoadFileSettings();
        LoadDatabaseSettings();
        DisplayUPnPStatus();
        rebuildServers = false;
        rebuildFiles = false;
    }

    /// <summary>
    /// Server validation runs first. If it fails, false is returned and neither the database nor
    /// the file group is saved. The restarts run only after both server and database settings have
    /// been written, so the listeners pick up the new values.
    /// </summary>
    public bool SaveSettings()
    {
        if (rebuildServers)
        {
            if (!SaveServerSettings())
            {
                return false;
            }

            if (!SaveDatabaseSettings())
            {
                return false;
            }

            controller.RestartListeners();
            controller.RestartBmConnect();
            controller.OpenSessionStore(false);
        }

        if (rebuildFiles)
        {
            if (!SaveFileSettings())
            {
                return false;
            }

            controller.StoreSettingsValues();
        }

        return true;
    }

    public void ReservedHook()
    {
    }

    /// <summary>
    /// Reads the whole file into memory first, so the image does not keep the file on disk open.
    /// </summary>
    private Image LoadImage(string path)
    {
        return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
    }

    /// <summary>
    /// Shows one of three texts: UPnP off, UPnP on and the handler available, or UPnP on and the
    /// handler unavailable.
    /// </summary>
    private void DisplayUPnPStatus()
    {
        if (chkEnableUPnP.Checked)
        {
            if (bmcUpnp == null)
            {
                bmcUpnp = BmConnectPlugin.GetInstance().GetUPnPHandler();
            }
            if (bmcUpnp.IsAvailable())
            {
                txtUPnPStatus.Text = StringResolver.Resolve(-712207284);
                return;
            }
            txtUPnPStatus.Text = StringResolver.Resolve(-712207317);
            return;
        }
        txtUPnPStatus.Text = StringResolver.Resolve(-712206860);
    }
    #endregion

    #region Event handlers
    private void PreferencesPanel_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Validates as soon as focus leaves the field. On failure ParsePort has shown the message, and
    /// focus returns with the text selected for correction.
    /// </summary>
    private void txtHttpPort_Leave(object sender, EventArgs e)
    {
        try
        {
            ParsePort(txtHttpPort.Text, StringResolver.Resolve(-712207728), 1, 65535);
        }
        catch (Exception)
        {
            txtHttpPort.Focus();
            txtHttpPort.SelectAll();
        }
    }

    private void txtHttpsPort_Leave(object sender, EventArgs e)
    {
        try
        {
            ParsePort(txtHttpsPort.Text, StringResolver.Resolve(-712207822), 1, 65535);
        }
        catch (Exception)
        {
            txtHttpsPort.Focus();
            txtHttpsPort.SelectAll();
        }
    }

    /// <summary>
    /// Accepts only an existing file. Setting the path text fires its TextChanged handler, which
    /// flags the server group for saving.
    /// </summary>
    private void btnBrowseCertificate_Click(object sender, EventArgs e)
    {
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Title = StringResolver.Resolve(-712207401);
        ofd.Filter = StringResolver.Resolve(-712207440);
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            if (File.Exists(ofd.FileName))
            {
                txtCertificatePath.Text = ofd.FileName;
            }
        }
    }

    private void linkCertificateHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Passes a resolved string to Process.Start, so the shell opens it with its default
        // handler.
        System.Diagnostics.Process.Start(StringResolver.Resolve(-712207476));
    }

    private void txtHttpPort_TextChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    private void txtHttpsPort_TextChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    private void txtCertificatePath_TextChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    /// <summary>
    /// Uses a save dialog with an overwrite prompt. The chosen name goes into the text box, whose
    /// TextChanged handler enables the open link and flags the server group.
    /// </summary>
    private void btnBrowseDocumentRoot_Click(object sender, EventArgs e)
    {
        SaveFileDialog sfd = new SaveFileDialog();
        sfd.Title = StringResolver.Resolve(-712207555);
        sfd.OverwritePrompt = true;
        sfd.Filter = StringResolver.Resolve(-712207590);
        if (sfd.ShowDialog() == DialogResult.OK)
        {
            txtDocumentRoot.Text = sfd.FileName;
        }
    }

    /// <summary>
    /// Opens the document root through the shell, but only when the box is not empty.
    /// </summary>
    private void linkOpenDocumentRoot_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        if (!string.IsNullOrEmpty(txtDocumentRoot.Text))
        {
            System.Diagnostics.Process.Start(txtDocumentRoot.Text);
        }
    }

    private void helpSecurityScore_Click(object sender, EventArgs e)
    {
        // Shows the hint beside the security bar for 5000 ms.
        toolTip.Show(GetSecurityHint(), securityStrength, 5000);
    }

    /// <summary>
    /// Removes every candidate button image before copying the new file, so FindFile, which returns
    /// the first existing candidate, finds only the new one. The preview is loaded from the source
    /// file the user picked.
    /// </summary>
    private void pictureBoxButton_Click(object sender, EventArgs e)
    {
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.CheckFileExists = true;
        ofd.Filter = StringResolver.Resolve(-712207148);
        ofd.Title = StringResolver.Resolve(-712207201);
        ofd.RestoreDirectory = true;
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            DeleteFiles(webServerBaseDirectoryRoot, new string[] { StringResolver.Resolve(-712208227), StringResolver.Resolve(-712208272), StringResolver.Resolve(-712208282), StringResolver.Resolve(-712208291) });
            buttonImagePath = StringResolver.Resolve(-712207246) + Path.GetExtension(ofd.FileName);
            File.Copy(ofd.FileName, webServerBaseDirectoryRoot + buttonImagePath);
            pictureBoxButton.Image = LoadImage(ofd.FileName);
            rebuildFiles = true;
        }
    }

    private void pictureBoxPage_Click(object sender, EventArgs e)
    {
        rebuildFiles = true;
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.CheckFileExists = true;
        ofd.Filter = StringResolver.Resolve(-712207148);
        ofd.Title = StringResolver.Resolve(-712207259);
        ofd.RestoreDirectory = true;
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            // Deletes all page-image candidates, for the same reason as for the button image.
            DeleteFiles(webServerBaseDirectoryRoot, new string[] { StringResolver.Resolve(-712208336), StringResolver.Resolve(-712208344), StringResolver.Resolve(-712208381), StringResolver.Resolve(-712207877) });
            pageImagePath = StringResolver.Resolve(-712207272) + Path.GetExtension(ofd.FileName);
            File.Copy(ofd.FileName, webServerBaseDirectoryRoot + pageImagePath);
            pictureBoxPage.Image = LoadImage(ofd.FileName);
            rebuildFiles = true;
        }
    }

    private void txtLogPath_TextChanged(object sender, EventArgs e)
    {
        rebuildFiles = true;
    }

    private void txtBackupPath_TextChanged(object sender, EventArgs e)
    {
        rebuildFiles = true;
    }

    /// <summary>
    /// Runs every 1000 ms. Each status box is emptied when the controller returns no relay or
    /// renewer object.
    /// </summary>
    private void statusTimer_Tick(object sender, EventArgs e)
    {
        DisplayUPnPStatus();
        RenewalService relay = controller.GetBmConnectRelay();
        if (relay != null)
        {
            txtBmConnectStatus.Text = relay.GetStatus();
        }
        else
        {
            txtBmConnectStatus.Text = string.Empty;
        }
        CertificateRenewer renewer = controller.GetPlainRelay();
        if (renewer != null)
        {
            txtRenewalStatus.Text = renewer.GetLastStatus();
            return;
        }
        txtRenewalStatus.Text = string.Empty;
    }

    private void helpUPnP_Click(object sender, EventArgs e)
    {
        // Reuses the checkbox's own tooltip text and shows it for 10 seconds.
        toolTip.Show(toolTip.GetToolTip(chkEnableUPnP), chkEnableUPnP, 10000);
    }

    private void cmbDatabase_SelectedIndexChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    /// <summary>
    /// The URL box is editable only while redirect is on. The security score changes because
    /// redirect removes the 40-point penalty for plain HTTP.
    /// </summary>
    private void chkRedirect_CheckedChanged(object sender, EventArgs e)
    {
        txtRedirectUrl.Enabled = chkRedirect.Checked;
        rebuildServers = true;
        UpdateSecurityScore();
    }

    private void txtRedirectUrl_TextChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    private void btnHttpOptions_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The description is built before the path is stored. A certificate that fails to load still
    /// has its path kept in Tag, with an empty description.
    /// </summary>
    private void btnSelectClientCertificate_Click(object sender, EventArgs e)
    {
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Title = StringResolver.Resolve(-712207401);
        ofd.Filter = StringResolver.Resolve(-712207440);
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            if (File.Exists(ofd.FileName))
            {
                string description = GetCertificateDescription(ofd.FileName);
                txtClientCertificate.Tag = ofd.FileName;
                txtClientCertificate.Text = description;
                rebuildServers = true;
            }
        }
    }

    /// <summary>
    /// Runs the status timer only while the panel is shown, so there is no polling while it is
    /// hidden.
    /// </summary>
    private void PreferencesPanel_VisibleChanged(object sender, EventArgs e)
    {
        if (Visible)
        {
            statusTimer.Start();
        }
        else
        {
            statusTimer.Stop();
        }
    }

    /// <summary>
    /// Both radio buttons raise CheckedChanged on every switch, so only the newly checked one
    /// updates the controls. The renewal controls are enabled for the automatic option and the path
    /// controls for the file option.
    /// </summary>
    private void rbAutomaticCertificate_CheckedChanged(object sender, EventArgs e)
    {
        if (rbAutomaticCertificate.Checked)
        {
            btnConfigureCertificate.Enabled = txtRenewalStatus.Enabled = rbAutomaticCertificate.Checked;
            btnBrowseCertificate.Enabled = txtCertificatePath.Enabled = rbFilesystemCertificate.Checked;
        }
        rebuildServers = true;
    }

    private void rbFilesystemCertificate_CheckedChanged(object sender, EventArgs e)
    {
        if (rbFilesystemCertificate.Checked)
        {
            btnConfigureCertificate.Enabled = txtRenewalStatus.Enabled = rbAutomaticCertificate.Checked;
            btnBrowseCertificate.Enabled = txtCertificatePath.Enabled = rbFilesystemCertificate.Checked;
        }
        rebuildServers = true;
    }

    /// <summary>
    /// When the dialog returns OK, the section store's data file is deleted and the settings are
    /// saved at once. A failed delete is logged and does not stop the save.
    /// </summary>
    private void btnConfigureCertificate_Click(object sender, EventArgs e)
    {
        SettingsForm settingsForm = new SettingsForm(controller.GetSettings().GetSectionStore());
        if (settingsForm.ShowDialog() == DialogResult.OK)
        {
            try
            {
                File.Delete(controller.GetSettings().GetSectionStore().GetDataFilePath());
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringResolver.Resolve(-712206874), StringResolver.Resolve(-712206886), ex);
            }
            rebuildServers = true;
            SaveSettings();
        }
    }

    /// <summary>
    /// While the thumb is being dragged, the new value is applied at once so the content follows
    /// the thumb. The other axis keeps its current position.
    /// </summary>
    private void pnlContent_Scroll(object sender, ScrollEventArgs e)
    {
        Point autoscroll = pnlContent.AutoScrollPosition;
        Point scrollpos = new Point(autoscroll.X, pnlContent.AutoScrollPosition.Y);

        if (e.Type == ScrollEventType.ThumbTrack)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                scrollpos.X = e.NewValue;
            }
            else
            {
                scrollpos.Y = e.NewValue;
            }
            pnlContent.AutoScrollPosition = scrollpos;
        }
    }

    private void sectionHttp_CheckedChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
        UpdateSecurityScore();
    }

    private void sectionHttps_CheckedChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
        UpdateSecurityScore();
    }

    private void sectionBmConnect_CheckedChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
        UpdateSecurityScore();
    }

    private void sectionAllowRemote_CheckedChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    private void rbInternalStorage_CheckedChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    private void rbBmConnectManual_CheckedChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
    }

    /// <summary>
    /// The BmConnect status panel is usable only in automatic mode.
    /// </summary>
    private void rbBmConnectAutomatic_CheckedChanged(object sender, EventArgs e)
    {
        rebuildServers = true;
        pnlBmConnectStatus.Enabled = rbBmConnectAutomatic.Checked;
    }
    #endregion

    /// <summary>
    /// The components container owns the tooltip and the status timer, because both were created
    /// with it, so disposing it releases them.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out all controls, with layout suspended until every property is set, and
    /// wires the event handlers. Three handlers are inline. The UPnP checkbox starts the handler
    /// and the timer when checked, and stops and drops both when unchecked. The document root box
    /// enables its open link when it has text. The database radio button enables the database
    /// panel.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new MissingResourceManager(typeof(PreferencesPanel));
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.lblSecurity = new System.Windows.Forms.Label();
        this.chkEnableUPnP = new System.Windows.Forms.CheckBox();
        this.lblScore = new System.Windows.Forms.Label();
        this.securityStrength = new System.Windows.Forms.ProgressBar();
        this.statusTimer = new System.Windows.Forms.Timer(this.components);
        this.lblPageImage = new System.Windows.Forms.Label();
        this.pictureBoxPage = new System.Windows.Forms.PictureBox();
        this.txtBackupPath = new System.Windows.Forms.TextBox();
        this.lblBackupPath = new System.Windows.Forms.Label();
        this.lblButtonImage = new System.Windows.Forms.Label();
        this.txtLogPath = new System.Windows.Forms.TextBox();
        this.lblLogPath = new System.Windows.Forms.Label();
        this.pictureBoxButton = new System.Windows.Forms.PictureBox();
        this.helpUPnP = new BosMon.Gui.HelpPictureBox();
        this.pnlDatabase = new System.Windows.Forms.Panel();
        this.lblDatabase = new System.Windows.Forms.Label();
        this.cmbDatabase = new System.Windows.Forms.ComboBox();
        this.btnHttpOptions = new System.Windows.Forms.Button();
        this.sectionFiles = new BosMon.Gui.BosMonSectionBox();
        this.sectionAllowRemote = new BosMon.Gui.BosMonSectionCheckBox();
        this.linkOpenDocumentRoot = new System.Windows.Forms.LinkLabel();
        this.lblDocumentRoot = new System.Windows.Forms.Label();
        this.txtDocumentRoot = new System.Windows.Forms.TextBox();
        this.btnBrowseDocumentRoot = new System.Windows.Forms.Button();
        this.sectionBmConnect = new BosMon.Gui.BosMonSectionCheckBox();
        this.pnlBmConnectStatus = new System.Windows.Forms.Panel();
        this.lblBmConnectStatus = new System.Windows.Forms.Label();
        this.txtBmConnectStatus = new System.Windows.Forms.TextBox();
        this.rbBmConnectManual = new System.Windows.Forms.RadioButton();
        this.rbBmConnectAutomatic = new System.Windows.Forms.RadioButton();
        this.lblClientCertificate = new System.Windows.Forms.Label();
        this.txtClientCertificate = new System.Windows.Forms.TextBox();
        this.btnSelectClientCertificate = new System.Windows.Forms.Button();
        this.linkCertificateHelp = new System.Windows.Forms.LinkLabel();
        this.sectionHttps = new BosMon.Gui.BosMonSectionCheckBox();
        this.btnConfigureCertificate = new System.Windows.Forms.Button();
        this.rbAutomaticCertificate = new System.Windows.Forms.RadioButton();
        this.rbFilesystemCertificate = new System.Windows.Forms.RadioButton();
        this.btnBrowseCertificate = new System.Windows.Forms.Button();
        this.txtCertificatePath = new System.Windows.Forms.TextBox();
        this.txtRenewalStatus = new System.Windows.Forms.TextBox();
        this.txtHttpsPort = new System.Windows.Forms.TextBox();
        this.lblHttpsPort = new System.Windows.Forms.Label();
        this.sectionHttp = new BosMon.Gui.BosMonSectionCheckBox();
        this.lblHttpPort = new System.Windows.Forms.Label();
        this.txtRedirectUrl = new System.Windows.Forms.TextBox();
        this.txtHttpPort = new System.Windows.Forms.TextBox();
        this.chkRedirect = new System.Windows.Forms.CheckBox();
        this.helpSecurityScore = new BosMon.Gui.HelpPictureBox();
        this.pnlContent = new System.Windows.Forms.Panel();
        this.sectionDatabase = new BosMon.Gui.BosMonSectionBox();
        this.rbUseDatabase = new System.Windows.Forms.RadioButton();
        this.rbInternalStorage = new System.Windows.Forms.RadioButton();
        this.sectionUPnP = new BosMon.Gui.BosMonSectionBox();
        this.pnlUPnPStatus = new System.Windows.Forms.Panel();
        this.txtUPnPStatus = new System.Windows.Forms.TextBox();
        this.lblUPnPStatus = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPage)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxButton)).BeginInit();
        this.pnlDatabase.SuspendLayout();
        this.sectionFiles.ContentsPanel.SuspendLayout();
        this.sectionFiles.SuspendLayout();
        this.sectionAllowRemote.ContentsPanel.SuspendLayout();
        this.sectionAllowRemote.SuspendLayout();
        this.sectionBmConnect.ContentsPanel.SuspendLayout();
        this.sectionBmConnect.SuspendLayout();
        this.pnlBmConnectStatus.SuspendLayout();
        this.sectionHttps.ContentsPanel.SuspendLayout();
        this.sectionHttps.SuspendLayout();
        this.sectionHttp.ContentsPanel.SuspendLayout();
        this.sectionHttp.SuspendLayout();
        this.pnlContent.SuspendLayout();
        this.sectionDatabase.ContentsPanel.SuspendLayout();
        this.sectionDatabase.SuspendLayout();
        this.sectionUPnP.ContentsPanel.SuspendLayout();
        this.sectionUPnP.SuspendLayout();
        this.pnlUPnPStatus.SuspendLayout();
        this.SuspendLayout();
        this.lblSecurity.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this.lblSecurity.AutoSize = true;
        this.lblSecurity.Location = new System.Drawing.Point(4, 602);
        this.lblSecurity.Name = StringResolver.Resolve(-712206919);
        this.lblSecurity.Size = new System.Drawing.Size(57, 13);
        this.lblSecurity.TabIndex = 15;
        this.lblSecurity.Text = StringResolver.Resolve(-712206931);
        this.toolTip.SetToolTip(this.lblSecurity, resources.GetString(StringResolver.Resolve(-712206945)));
        this.chkEnableUPnP.AutoSize = true;
        this.chkEnableUPnP.Location = new System.Drawing.Point(3, 8);
        this.chkEnableUPnP.Name = StringResolver.Resolve(-712206981);
        this.chkEnableUPnP.Size = new System.Drawing.Size(250, 17);
        this.chkEnableUPnP.TabIndex = 12;
        this.chkEnableUPnP.Text = StringResolver.Resolve(-712207022);
        this.toolTip.SetToolTip(this.chkEnableUPnP, resources.GetString(StringResolver.Resolve(-712207064)));
        this.chkEnableUPnP.UseVisualStyleBackColor = true;
        this.chkEnableUPnP.CheckedChanged += new System.EventHandler((sender, e) =>
        {
            this.pnlUPnPStatus.Enabled = this.chkEnableUPnP.Checked;
            if (this.chkEnableUPnP.Checked)
            {
                if (this.bmcUpnp == null)
                {
                    this.bmcUpnp = BmConnectPlugin.GetInstance().GetUPnPHandler();
                }
                if (!this.bmcUpnp.IsRunning)
                {
                    this.bmcUpnp.Start();
                }
                this.statusTimer.Start();
            }
            else
            {
                this.statusTimer.Stop();
                if (this.bmcUpnp != null && this.bmcUpnp.IsRunning)
                {
                    this.bmcUpnp.Stop();
                }
                this.bmcUpnp = null;
            }
            DisplayUPnPStatus();
            this.rebuildServers = true;
        });
        this.lblScore.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this.lblScore.AutoSize = true;
        this.lblScore.Location = new System.Drawing.Point(67, 602);
        this.lblScore.Name = StringResolver.Resolve(-712207093);
        this.lblScore.Size = new System.Drawing.Size(14, 13);
        this.lblScore.TabIndex = 17;
        this.lblScore.Text = StringResolver.Resolve(-712206621);
        this.securityStrength.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.securityStrength.Location = new System.Drawing.Point(3, 618);
        this.securityStrength.Name = StringResolver.Resolve(-712206613);
        this.securityStrength.Size = new System.Drawing.Size(585, 16);
        this.securityStrength.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
        this.securityStrength.TabIndex = 16;
        this.statusTimer.Interval = 1000;
        this.statusTimer.Tick += new System.EventHandler(this.statusTimer_Tick);
        this.lblPageImage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.lblPageImage.AutoSize = true;
        this.lblPageImage.Location = new System.Drawing.Point(414, 105);
        this.lblPageImage.Name = StringResolver.Resolve(-712206651);
        this.lblPageImage.Size = new System.Drawing.Size(135, 13);
        this.lblPageImage.TabIndex = 7;
        this.lblPageImage.Text = StringResolver.Resolve(-712206669);
        this.pictureBoxPage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.pictureBoxPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pictureBoxPage.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pictureBoxPage.Image = DefaultImages.GetPlaceholderImage();
        this.pictureBoxPage.Location = new System.Drawing.Point(472, 123);
        this.pictureBoxPage.Name = StringResolver.Resolve(-712206699);
        this.pictureBoxPage.Size = new System.Drawing.Size(64, 64);
        this.pictureBoxPage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.pictureBoxPage.TabIndex = 5;
        this.pictureBoxPage.TabStop = false;
        this.pictureBoxPage.Click += new System.EventHandler(this.pictureBoxPage_Click);
        this.txtBackupPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtBackupPath.Location = new System.Drawing.Point(9, 123);
        this.txtBackupPath.Name = StringResolver.Resolve(-712206709);
        this.txtBackupPath.Size = new System.Drawing.Size(388, 20);
        this.txtBackupPath.TabIndex = 1;
        this.txtBackupPath.TextChanged += new System.EventHandler(this.txtBackupPath_TextChanged);
        this.lblBackupPath.AutoSize = true;
        this.lblBackupPath.Location = new System.Drawing.Point(6, 107);
        this.lblBackupPath.Name = StringResolver.Resolve(-712206745);
        this.lblBackupPath.Size = new System.Drawing.Size(127, 13);
        this.lblBackupPath.TabIndex = 0;
        this.lblBackupPath.Text = StringResolver.Resolve(-712206763);
        this.lblButtonImage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.lblButtonImage.AutoSize = true;
        this.lblButtonImage.Location = new System.Drawing.Point(425, 12);
        this.lblButtonImage.Name = StringResolver.Resolve(-712206798);
        this.lblButtonImage.Size = new System.Drawing.Size(130, 13);
        this.lblButtonImage.TabIndex = 4;
        this.lblButtonImage.Text = StringResolver.Resolve(-712206816);
        this.lblButtonImage.Visible = false;
        this.txtLogPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtLogPath.Location = new System.Drawing.Point(10, 30);
        this.txtLogPath.Name = StringResolver.Resolve(-712206847);
        this.txtLogPath.Size = new System.Drawing.Size(387, 20);
        this.txtLogPath.TabIndex = 3;
        this.txtLogPath.TextChanged += new System.EventHandler(this.txtLogPath_TextChanged);
        this.lblLogPath.AutoSize = true;
        this.lblLogPath.Location = new System.Drawing.Point(7, 12);
        this.lblLogPath.Name = StringResolver.Resolve(-712206345);
        this.lblLogPath.Size = new System.Drawing.Size(139, 13);
        this.lblLogPath.TabIndex = 2;
        this.lblLogPath.Text = StringResolver.Resolve(-712206363);
        this.pictureBoxButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.pictureBoxButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pictureBoxButton.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pictureBoxButton.Image = DefaultImages.GetPlaceholderImage();
        this.pictureBoxButton.Location = new System.Drawing.Point(471, 30);
        this.pictureBoxButton.Name = StringResolver.Resolve(-712206393);
        this.pictureBoxButton.Size = new System.Drawing.Size(64, 64);
        this.pictureBoxButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.pictureBoxButton.TabIndex = 0;
        this.pictureBoxButton.TabStop = false;
        this.pictureBoxButton.Visible = false;
        this.pictureBoxButton.Click += new System.EventHandler(this.pictureBoxButton_Click);
        this.helpUPnP.Location = new System.Drawing.Point(256, 9);
        this.helpUPnP.Margin = new System.Windows.Forms.Padding(0);
        this.helpUPnP.Name = StringResolver.Resolve(-712206408);
        this.helpUPnP.Size = new System.Drawing.Size(16, 16);
        this.helpUPnP.TabIndex = 21;
        this.helpUPnP.Click += new System.EventHandler<System.EventArgs>(this.helpUPnP_Click);
        this.pnlDatabase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlDatabase.Controls.Add(this.lblDatabase);
        this.pnlDatabase.Controls.Add(this.cmbDatabase);
        this.pnlDatabase.Enabled = false;
        this.pnlDatabase.Location = new System.Drawing.Point(0, 59);
        this.pnlDatabase.Name = StringResolver.Resolve(-712206445);
        this.pnlDatabase.Size = new System.Drawing.Size(573, 52);
        this.pnlDatabase.TabIndex = 17;
        this.lblDatabase.AutoSize = true;
        this.lblDatabase.Location = new System.Drawing.Point(8, 19);
        this.lblDatabase.Name = StringResolver.Resolve(-712206452);
        this.lblDatabase.Size = new System.Drawing.Size(63, 13);
        this.lblDatabase.TabIndex = 17;
        this.lblDatabase.Text = StringResolver.Resolve(-712206469);
        this.cmbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbDatabase.FormattingEnabled = true;
        this.cmbDatabase.Location = new System.Drawing.Point(84, 16);
        this.cmbDatabase.Name = StringResolver.Resolve(-712206486);
        this.cmbDatabase.Size = new System.Drawing.Size(226, 21);
        this.cmbDatabase.TabIndex = 16;
        this.cmbDatabase.SelectedIndexChanged += new System.EventHandler(this.cmbDatabase_SelectedIndexChanged);
        this.btnHttpOptions.Location = new System.Drawing.Point(479, 34);
        this.btnHttpOptions.Name = StringResolver.Resolve(-712206522);
        this.btnHttpOptions.Size = new System.Drawing.Size(75, 23);
        this.btnHttpOptions.TabIndex = 21;
        this.btnHttpOptions.Text = StringResolver.Resolve(-712206539);
        this.btnHttpOptions.UseVisualStyleBackColor = true;
        this.btnHttpOptions.Visible = false;
        this.btnHttpOptions.Click += new System.EventHandler(this.btnHttpOptions_Click);
        this.sectionFiles.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.sectionFiles.ContentsPanel.Controls.Add(this.lblPageImage);
        this.sectionFiles.ContentsPanel.Controls.Add(this.lblButtonImage);
        this.sectionFiles.ContentsPanel.Controls.Add(this.lblLogPath);
        this.sectionFiles.ContentsPanel.Controls.Add(this.pictureBoxPage);
        this.sectionFiles.ContentsPanel.Controls.Add(this.txtLogPath);
        this.sectionFiles.ContentsPanel.Controls.Add(this.txtBackupPath);
        this.sectionFiles.ContentsPanel.Controls.Add(this.pictureBoxButton);
        this.sectionFiles.ContentsPanel.Controls.Add(this.lblBackupPath);
        this.sectionFiles.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionFiles.ContentsPanel.Enabled = true;
        this.sectionFiles.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionFiles.ContentsPanel.Name = StringResolver.Resolve(-712206559);
        this.sectionFiles.ContentsPanel.Size = new System.Drawing.Size(582, 197);
        this.sectionFiles.ContentsPanel.TabIndex = 3;
        this.sectionFiles.ContentsPanel.Visible = true;
        this.sectionFiles.Location = new System.Drawing.Point(6, 882);
        this.sectionFiles.Name = StringResolver.Resolve(-712206574);
        this.sectionFiles.Size = new System.Drawing.Size(582, 225);
        this.sectionFiles.TabIndex = 19;
        this.sectionFiles.Title = StringResolver.Resolve(-712206584);
        this.sectionAllowRemote.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.sectionAllowRemote.Checked = false;
        this.sectionAllowRemote.ContentsPanel.Controls.Add(this.linkOpenDocumentRoot);
        this.sectionAllowRemote.ContentsPanel.Controls.Add(this.lblDocumentRoot);
        this.sectionAllowRemote.ContentsPanel.Controls.Add(this.txtDocumentRoot);
        this.sectionAllowRemote.ContentsPanel.Controls.Add(this.btnBrowseDocumentRoot);
        this.sectionAllowRemote.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionAllowRemote.ContentsPanel.Enabled = true;
        this.sectionAllowRemote.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionAllowRemote.ContentsPanel.Name = StringResolver.Resolve(-712206559);
        this.sectionAllowRemote.ContentsPanel.Size = new System.Drawing.Size(585, 79);
        this.sectionAllowRemote.ContentsPanel.TabIndex = 3;
        this.sectionAllowRemote.ContentsPanel.Visible = true;
        this.sectionAllowRemote.Location = new System.Drawing.Point(3, 480);
        this.sectionAllowRemote.Name = StringResolver.Resolve(-712210182);
        this.sectionAllowRemote.Size = new System.Drawing.Size(585, 107);
        this.sectionAllowRemote.TabIndex = 16;
        this.sectionAllowRemote.Title = StringResolver.Resolve(-712210218);
        this.sectionAllowRemote.CheckedChanged += new System.EventHandler(this.sectionAllowRemote_CheckedChanged);
        this.linkOpenDocumentRoot.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.linkOpenDocumentRoot.AutoSize = true;
        this.linkOpenDocumentRoot.Enabled = false;
        this.linkOpenDocumentRoot.Location = new System.Drawing.Point(453, 48);
        this.linkOpenDocumentRoot.Name = StringResolver.Resolve(-712210250);
        this.linkOpenDocumentRoot.Size = new System.Drawing.Size(104, 13);
        this.linkOpenDocumentRoot.TabIndex = 16;
        this.linkOpenDocumentRoot.TabStop = true;
        this.linkOpenDocumentRoot.Text = StringResolver.Resolve(-712210287);
        this.linkOpenDocumentRoot.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOpenDocumentRoot_LinkClicked);
        this.lblDocumentRoot.AutoSize = true;
        this.lblDocumentRoot.Location = new System.Drawing.Point(3, 12);
        this.lblDocumentRoot.Name = StringResolver.Resolve(-712210291);
        this.lblDocumentRoot.Size = new System.Drawing.Size(61, 13);
        this.lblDocumentRoot.TabIndex = 13;
        this.lblDocumentRoot.Text = StringResolver.Resolve(-712210312);
        this.txtDocumentRoot.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtDocumentRoot.Location = new System.Drawing.Point(78, 9);
        this.txtDocumentRoot.Name = StringResolver.Resolve(-712210325);
        this.txtDocumentRoot.Size = new System.Drawing.Size(461, 20);
        this.txtDocumentRoot.TabIndex = 14;
        this.txtDocumentRoot.TextChanged += new System.EventHandler((sender, e) =>
        {
            this.linkOpenDocumentRoot.Enabled = !string.IsNullOrEmpty(this.txtDocumentRoot.Text);
            this.rebuildServers = true;
        });
        this.btnBrowseDocumentRoot.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.btnBrowseDocumentRoot.Location = new System.Drawing.Point(545, 7);
        this.btnBrowseDocumentRoot.Name = StringResolver.Resolve(-712210368);
        this.btnBrowseDocumentRoot.Size = new System.Drawing.Size(29, 23);
        this.btnBrowseDocumentRoot.TabIndex = 15;
        this.btnBrowseDocumentRoot.Text = StringResolver.Resolve(-712210373);
        this.btnBrowseDocumentRoot.UseVisualStyleBackColor = true;
        this.btnBrowseDocumentRoot.Click += new System.EventHandler(this.btnBrowseDocumentRoot_Click);
        this.sectionBmConnect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.sectionBmConnect.Checked = false;
        this.sectionBmConnect.ContentsPanel.Controls.Add(this.pnlBmConnectStatus);
        this.sectionBmConnect.ContentsPanel.Controls.Add(this.rbBmConnectManual);
        this.sectionBmConnect.ContentsPanel.Controls.Add(this.rbBmConnectAutomatic);
        this.sectionBmConnect.ContentsPanel.Controls.Add(this.lblClientCertificate);
        this.sectionBmConnect.ContentsPanel.Controls.Add(this.txtClientCertificate);
        this.sectionBmConnect.ContentsPanel.Controls.Add(this.btnSelectClientCertificate);
        this.sectionBmConnect.ContentsPanel.Controls.Add(this.linkCertificateHelp);
        this.sectionBmConnect.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionBmConnect.ContentsPanel.Enabled = true;
        this.sectionBmConnect.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionBmConnect.ContentsPanel.Name = StringResolver.Resolve(-712206559);
        this.sectionBmConnect.ContentsPanel.Size = new System.Drawing.Size(585, 189);
        this.sectionBmConnect.ContentsPanel.TabIndex = 3;
        this.sectionBmConnect.ContentsPanel.Visible = true;
        this.sectionBmConnect.Location = new System.Drawing.Point(3, 258);
        this.sectionBmConnect.Name = StringResolver.Resolve(-712210395);
        this.sectionBmConnect.Size = new System.Drawing.Size(585, 217);
        this.sectionBmConnect.TabIndex = 2;
        this.sectionBmConnect.Title = StringResolver.Resolve(-712210432);
        this.sectionBmConnect.CheckedChanged += new System.EventHandler(this.sectionBmConnect_CheckedChanged);
        this.pnlBmConnectStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnlBmConnectStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlBmConnectStatus.Controls.Add(this.lblBmConnectStatus);
        this.pnlBmConnectStatus.Controls.Add(this.txtBmConnectStatus);
        this.pnlBmConnectStatus.Enabled = false;
        this.pnlBmConnectStatus.Location = new System.Drawing.Point(3, 130);
        this.pnlBmConnectStatus.Name = StringResolver.Resolve(-712209923);
        this.pnlBmConnectStatus.Size = new System.Drawing.Size(579, 45);
        this.pnlBmConnectStatus.TabIndex = 26;
        this.lblBmConnectStatus.AutoSize = true;
        this.lblBmConnectStatus.Location = new System.Drawing.Point(15, 15);
        this.lblBmConnectStatus.Name = StringResolver.Resolve(-712209967);
        this.lblBmConnectStatus.Size = new System.Drawing.Size(40, 13);
        this.lblBmConnectStatus.TabIndex = 0;
        this.lblBmConnectStatus.Text = StringResolver.Resolve(-712209956);
        this.txtBmConnectStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtBmConnectStatus.Location = new System.Drawing.Point(65, 12);
        this.txtBmConnectStatus.Name = StringResolver.Resolve(-712209974);
        this.txtBmConnectStatus.ReadOnly = true;
        this.txtBmConnectStatus.Size = new System.Drawing.Size(509, 20);
        this.txtBmConnectStatus.TabIndex = 1;
        this.rbBmConnectManual.AutoSize = true;
        this.rbBmConnectManual.Location = new System.Drawing.Point(4, 75);
        this.rbBmConnectManual.Name = StringResolver.Resolve(-712210010);
        this.rbBmConnectManual.Size = new System.Drawing.Size(214, 17);
        this.rbBmConnectManual.TabIndex = 17;
        this.rbBmConnectManual.TabStop = true;
        this.rbBmConnectManual.Text = StringResolver.Resolve(-712210044);
        this.rbBmConnectManual.UseVisualStyleBackColor = true;
        this.rbBmConnectManual.CheckedChanged += new System.EventHandler(this.rbBmConnectManual_CheckedChanged);
        this.rbBmConnectAutomatic.AutoSize = true;
        this.rbBmConnectAutomatic.Location = new System.Drawing.Point(4, 100);
        this.rbBmConnectAutomatic.Name = StringResolver.Resolve(-712210093);
        this.rbBmConnectAutomatic.Size = new System.Drawing.Size(230, 17);
        this.rbBmConnectAutomatic.TabIndex = 16;
        this.rbBmConnectAutomatic.TabStop = true;
        this.rbBmConnectAutomatic.Text = StringResolver.Resolve(-712210127);
        this.rbBmConnectAutomatic.UseVisualStyleBackColor = true;
        this.rbBmConnectAutomatic.CheckedChanged += new System.EventHandler(this.rbBmConnectAutomatic_CheckedChanged);
        this.lblClientCertificate.AutoSize = true;
        this.lblClientCertificate.Location = new System.Drawing.Point(3, 9);
        this.lblClientCertificate.Name = StringResolver.Resolve(-712210172);
        this.lblClientCertificate.Size = new System.Drawing.Size(113, 13);
        this.lblClientCertificate.TabIndex = 13;
        this.lblClientCertificate.Text = StringResolver.Resolve(-712209677);
        this.txtClientCertificate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtClientCertificate.Location = new System.Drawing.Point(6, 25);
        this.txtClientCertificate.Name = StringResolver.Resolve(-712209711);
        this.txtClientCertificate.ReadOnly = true;
        this.txtClientCertificate.Size = new System.Drawing.Size(487, 20);
        this.txtClientCertificate.TabIndex = 0;
        this.txtClientCertificate.Text = StringResolver.Resolve(-712209719);
        this.btnSelectClientCertificate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.btnSelectClientCertificate.Location = new System.Drawing.Point(497, 24);
        this.btnSelectClientCertificate.Name = StringResolver.Resolve(-712209752);
        this.btnSelectClientCertificate.Size = new System.Drawing.Size(75, 23);
        this.btnSelectClientCertificate.TabIndex = 1;
        this.btnSelectClientCertificate.Text = StringResolver.Resolve(-712209763);
        this.btnSelectClientCertificate.UseVisualStyleBackColor = true;
        this.btnSelectClientCertificate.Click += new System.EventHandler(this.btnSelectClientCertificate_Click);
        this.linkCertificateHelp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.linkCertificateHelp.AutoSize = true;
        this.linkCertificateHelp.Location = new System.Drawing.Point(489, 58);
        this.linkCertificateHelp.Name = StringResolver.Resolve(-712209779);
        this.linkCertificateHelp.Size = new System.Drawing.Size(71, 13);
        this.linkCertificateHelp.TabIndex = 12;
        this.linkCertificateHelp.TabStop = true;
        this.linkCertificateHelp.Text = StringResolver.Resolve(-712209820);
        this.linkCertificateHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCertificateHelp_LinkClicked);
        this.sectionHttps.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.sectionHttps.Checked = false;
        this.sectionHttps.ContentsPanel.Controls.Add(this.btnConfigureCertificate);
        this.sectionHttps.ContentsPanel.Controls.Add(this.rbAutomaticCertificate);
        this.sectionHttps.ContentsPanel.Controls.Add(this.rbFilesystemCertificate);
        this.sectionHttps.ContentsPanel.Controls.Add(this.btnBrowseCertificate);
        this.sectionHttps.ContentsPanel.Controls.Add(this.txtCertificatePath);
        this.sectionHttps.ContentsPanel.Controls.Add(this.txtRenewalStatus);
        this.sectionHttps.ContentsPanel.Controls.Add(this.txtHttpsPort);
        this.sectionHttps.ContentsPanel.Controls.Add(this.lblHttpsPort);
        this.sectionHttps.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionHttps.ContentsPanel.Enabled = true;
        this.sectionHttps.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionHttps.ContentsPanel.Name = StringResolver.Resolve(-712206559);
        this.sectionHttps.ContentsPanel.Size = new System.Drawing.Size(585, 99);
        this.sectionHttps.ContentsPanel.TabIndex = 3;
        this.sectionHttps.ContentsPanel.Visible = true;
        this.sectionHttps.Location = new System.Drawing.Point(3, 125);
        this.sectionHttps.Name = StringResolver.Resolve(-712209832);
        this.sectionHttps.Size = new System.Drawing.Size(585, 127);
        this.sectionHttps.TabIndex = 1;
        this.sectionHttps.Title = StringResolver.Resolve(-712209869);
        this.sectionHttps.CheckedChanged += new System.EventHandler(this.sectionHttps_CheckedChanged);
        this.btnConfigureCertificate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.btnConfigureCertificate.Location = new System.Drawing.Point(481, 34);
        this.btnConfigureCertificate.Name = StringResolver.Resolve(-712209880);
        this.btnConfigureCertificate.Size = new System.Drawing.Size(93, 23);
        this.btnConfigureCertificate.TabIndex = 15;
        this.btnConfigureCertificate.Text = StringResolver.Resolve(-712209917);
        this.btnConfigureCertificate.UseVisualStyleBackColor = true;
        this.btnConfigureCertificate.Click += new System.EventHandler(this.btnConfigureCertificate_Click);
        this.rbAutomaticCertificate.AutoSize = true;
        this.rbAutomaticCertificate.Location = new System.Drawing.Point(3, 37);
        this.rbAutomaticCertificate.Name = StringResolver.Resolve(-712209416);
        this.rbAutomaticCertificate.Size = new System.Drawing.Size(111, 17);
        this.rbAutomaticCertificate.TabIndex = 13;
        this.rbAutomaticCertificate.TabStop = true;
        this.rbAutomaticCertificate.Text = StringResolver.Resolve(-712209448);
        this.rbAutomaticCertificate.UseVisualStyleBackColor = true;
        this.rbAutomaticCertificate.CheckedChanged += new System.EventHandler(this.rbAutomaticCertificate_CheckedChanged);
        this.rbFilesystemCertificate.AutoSize = true;
        this.rbFilesystemCertificate.Location = new System.Drawing.Point(3, 62);
        this.rbFilesystemCertificate.Name = StringResolver.Resolve(-712209485);
        this.rbFilesystemCertificate.Size = new System.Drawing.Size(110, 17);
        this.rbFilesystemCertificate.TabIndex = 14;
        this.rbFilesystemCertificate.TabStop = true;
        this.rbFilesystemCertificate.Text = StringResolver.Resolve(-712209511);
        this.rbFilesystemCertificate.UseVisualStyleBackColor = true;
        this.rbFilesystemCertificate.CheckedChanged += new System.EventHandler(this.rbFilesystemCertificate_CheckedChanged);
        this.btnBrowseCertificate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.btnBrowseCertificate.Location = new System.Drawing.Point(481, 59);
        this.btnBrowseCertificate.Name = StringResolver.Resolve(-712209549);
        this.btnBrowseCertificate.Size = new System.Drawing.Size(27, 23);
        this.btnBrowseCertificate.TabIndex = 10;
        this.btnBrowseCertificate.Text = StringResolver.Resolve(-712210373);
        this.btnBrowseCertificate.UseVisualStyleBackColor = true;
        this.btnBrowseCertificate.Click += new System.EventHandler(this.btnBrowseCertificate_Click);
        this.txtCertificatePath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtCertificatePath.Location = new System.Drawing.Point(134, 61);
        this.txtCertificatePath.Name = StringResolver.Resolve(-712209566);
        this.txtCertificatePath.Size = new System.Drawing.Size(339, 20);
        this.txtCertificatePath.TabIndex = 9;
        this.txtCertificatePath.TextChanged += new System.EventHandler(this.txtCertificatePath_TextChanged);
        this.txtRenewalStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.txtRenewalStatus.Location = new System.Drawing.Point(134, 36);
        this.txtRenewalStatus.Name = StringResolver.Resolve(-712209580);
        this.txtRenewalStatus.ReadOnly = true;
        this.txtRenewalStatus.Size = new System.Drawing.Size(339, 20);
        this.txtRenewalStatus.TabIndex = 12;
        this.txtHttpsPort.Location = new System.Drawing.Point(134, 11);
        this.txtHttpsPort.Name = StringResolver.Resolve(-712209594);
        this.txtHttpsPort.Size = new System.Drawing.Size(62, 20);
        this.txtHttpsPort.TabIndex = 7;
        this.txtHttpsPort.TextChanged += new System.EventHandler(this.txtHttpsPort_TextChanged);
        this.txtHttpsPort.Leave += new System.EventHandler(this.txtHttpsPort_Leave);
        this.lblHttpsPort.AutoSize = true;
        this.lblHttpsPort.Location = new System.Drawing.Point(85, 14);
        this.lblHttpsPort.Name = StringResolver.Resolve(-712209606);
        this.lblHttpsPort.Size = new System.Drawing.Size(29, 13);
        this.lblHttpsPort.TabIndex = 10;
        this.lblHttpsPort.Text = StringResolver.Resolve(-712209623);
        this.sectionHttp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.sectionHttp.Checked = false;
        this.sectionHttp.ContentsPanel.Controls.Add(this.lblHttpPort);
        this.sectionHttp.ContentsPanel.Controls.Add(this.txtRedirectUrl);
        this.sectionHttp.ContentsPanel.Controls.Add(this.btnHttpOptions);
        this.sectionHttp.ContentsPanel.Controls.Add(this.txtHttpPort);
        this.sectionHttp.ContentsPanel.Controls.Add(this.chkRedirect);
        this.sectionHttp.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionHttp.ContentsPanel.Enabled = true;
        this.sectionHttp.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionHttp.ContentsPanel.Name = StringResolver.Resolve(-712206559);
        this.sectionHttp.ContentsPanel.Size = new System.Drawing.Size(585, 88);
        this.sectionHttp.ContentsPanel.TabIndex = 3;
        this.sectionHttp.ContentsPanel.Visible = true;
        this.sectionHttp.Location = new System.Drawing.Point(3, 3);
        this.sectionHttp.Name = StringResolver.Resolve(-712209643);
        this.sectionHttp.Size = new System.Drawing.Size(585, 116);
        this.sectionHttp.TabIndex = 0;
        this.sectionHttp.Title = StringResolver.Resolve(-712209651);
        this.sectionHttp.CheckedChanged += new System.EventHandler(this.sectionHttp_CheckedChanged);
        this.lblHttpPort.AutoSize = true;
        this.lblHttpPort.Location = new System.Drawing.Point(59, 12);
        this.lblHttpPort.Name = StringResolver.Resolve(-712209181);
        this.lblHttpPort.Size = new System.Drawing.Size(29, 13);
        this.lblHttpPort.TabIndex = 9;
        this.lblHttpPort.Text = StringResolver.Resolve(-712209623);
        this.txtRedirectUrl.Enabled = false;
        this.txtRedirectUrl.Location = new System.Drawing.Point(95, 37);
        this.txtRedirectUrl.Name = StringResolver.Resolve(-712209170);
        this.txtRedirectUrl.Size = new System.Drawing.Size(374, 20);
        this.txtRedirectUrl.TabIndex = 8;
        this.txtRedirectUrl.TextChanged += new System.EventHandler(this.txtRedirectUrl_TextChanged);
        this.txtHttpPort.Location = new System.Drawing.Point(95, 9);
        this.txtHttpPort.Name = StringResolver.Resolve(-712209209);
        this.txtHttpPort.Size = new System.Drawing.Size(62, 20);
        this.txtHttpPort.TabIndex = 6;
        this.txtHttpPort.TextChanged += new System.EventHandler(this.txtHttpPort_TextChanged);
        this.txtHttpPort.Leave += new System.EventHandler(this.txtHttpPort_Leave);
        this.chkRedirect.AutoSize = true;
        this.chkRedirect.Location = new System.Drawing.Point(3, 39);
        this.chkRedirect.Name = StringResolver.Resolve(-712209224);
        this.chkRedirect.Size = new System.Drawing.Size(85, 17);
        this.chkRedirect.TabIndex = 7;
        this.chkRedirect.Text = StringResolver.Resolve(-712209259);
        this.chkRedirect.UseVisualStyleBackColor = true;
        this.chkRedirect.CheckedChanged += new System.EventHandler(this.chkRedirect_CheckedChanged);
        this.helpSecurityScore.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.helpSecurityScore.Location = new System.Drawing.Point(591, 618);
        this.helpSecurityScore.Margin = new System.Windows.Forms.Padding(0);
        this.helpSecurityScore.Name = StringResolver.Resolve(-712209271);
        this.helpSecurityScore.Size = new System.Drawing.Size(16, 16);
        this.helpSecurityScore.TabIndex = 18;
        this.helpSecurityScore.Click += new System.EventHandler<System.EventArgs>(this.helpSecurityScore_Click);
        this.pnlContent.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnlContent.AutoScroll = true;
        this.pnlContent.Controls.Add(this.sectionDatabase);
        this.pnlContent.Controls.Add(this.sectionHttp);
        this.pnlContent.Controls.Add(this.sectionHttps);
        this.pnlContent.Controls.Add(this.sectionAllowRemote);
        this.pnlContent.Controls.Add(this.sectionBmConnect);
        this.pnlContent.Controls.Add(this.sectionUPnP);
        this.pnlContent.Controls.Add(this.sectionFiles);
        this.pnlContent.Location = new System.Drawing.Point(0, 0);
        this.pnlContent.Name = StringResolver.Resolve(-712209282);
        this.pnlContent.Size = new System.Drawing.Size(610, 596);
        this.pnlContent.TabIndex = 23;
        this.pnlContent.Scroll += new System.Windows.Forms.ScrollEventHandler(this.pnlContent_Scroll);
        this.sectionDatabase.ContentsPanel.Controls.Add(this.pnlDatabase);
        this.sectionDatabase.ContentsPanel.Controls.Add(this.rbUseDatabase);
        this.sectionDatabase.ContentsPanel.Controls.Add(this.rbInternalStorage);
        this.sectionDatabase.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionDatabase.ContentsPanel.Enabled = true;
        this.sectionDatabase.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionDatabase.ContentsPanel.Name = StringResolver.Resolve(-712206559);
        this.sectionDatabase.ContentsPanel.Size = new System.Drawing.Size(580, 114);
        this.sectionDatabase.ContentsPanel.TabIndex = 3;
        this.sectionDatabase.ContentsPanel.Visible = true;
        this.sectionDatabase.Location = new System.Drawing.Point(8, 720);
        this.sectionDatabase.Name = StringResolver.Resolve(-712209299);
        this.sectionDatabase.Size = new System.Drawing.Size(580, 142);
        this.sectionDatabase.TabIndex = 25;
        this.sectionDatabase.Title = StringResolver.Resolve(-712209339);
        this.rbUseDatabase.AutoSize = true;
        this.rbUseDatabase.Location = new System.Drawing.Point(0, 34);
        this.rbUseDatabase.Name = StringResolver.Resolve(-712209350);
        this.rbUseDatabase.Size = new System.Drawing.Size(271, 17);
        this.rbUseDatabase.TabIndex = 1;
        this.rbUseDatabase.TabStop = true;
        this.rbUseDatabase.Text = StringResolver.Resolve(-712209387);
        this.rbUseDatabase.UseVisualStyleBackColor = true;
        this.rbUseDatabase.CheckedChanged += new System.EventHandler((sender, e) =>
        {
            this.rebuildServers = true;
            this.pnlDatabase.Enabled = this.rbUseDatabase.Checked;
        });
        this.rbInternalStorage.AutoSize = true;
        this.rbInternalStorage.Location = new System.Drawing.Point(0, 9);
        this.rbInternalStorage.Name = StringResolver.Resolve(-712208916);
        this.rbInternalStorage.Size = new System.Drawing.Size(218, 17);
        this.rbInternalStorage.TabIndex = 0;
        this.rbInternalStorage.TabStop = true;
        this.rbInternalStorage.Text = StringResolver.Resolve(-712208954);
        this.rbInternalStorage.UseVisualStyleBackColor = true;
        this.rbInternalStorage.CheckedChanged += new System.EventHandler(this.rbInternalStorage_CheckedChanged);
        this.sectionUPnP.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.sectionUPnP.ContentsPanel.Controls.Add(this.pnlUPnPStatus);
        this.sectionUPnP.ContentsPanel.Controls.Add(this.chkEnableUPnP);
        this.sectionUPnP.ContentsPanel.Controls.Add(this.helpUPnP);
        this.sectionUPnP.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionUPnP.ContentsPanel.Enabled = true;
        this.sectionUPnP.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionUPnP.ContentsPanel.Name = StringResolver.Resolve(-712206559);
        this.sectionUPnP.ContentsPanel.Size = new System.Drawing.Size(585, 93);
        this.sectionUPnP.ContentsPanel.TabIndex = 3;
        this.sectionUPnP.ContentsPanel.Visible = true;
        this.sectionUPnP.Location = new System.Drawing.Point(3, 593);
        this.sectionUPnP.Name = StringResolver.Resolve(-712209003);
        this.sectionUPnP.Size = new System.Drawing.Size(585, 121);
        this.sectionUPnP.TabIndex = 24;
        this.sectionUPnP.Title = StringResolver.Resolve(-712209013);
        this.pnlUPnPStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlUPnPStatus.Controls.Add(this.txtUPnPStatus);
        this.pnlUPnPStatus.Controls.Add(this.lblUPnPStatus);
        this.pnlUPnPStatus.Enabled = false;
        this.pnlUPnPStatus.Location = new System.Drawing.Point(3, 33);
        this.pnlUPnPStatus.Name = StringResolver.Resolve(-712209029);
        this.pnlUPnPStatus.Size = new System.Drawing.Size(572, 52);
        this.pnlUPnPStatus.TabIndex = 22;
        this.txtUPnPStatus.Location = new System.Drawing.Point(58, 15);
        this.txtUPnPStatus.Name = StringResolver.Resolve(-712209045);
        this.txtUPnPStatus.ReadOnly = true;
        this.txtUPnPStatus.Size = new System.Drawing.Size(509, 20);
        this.txtUPnPStatus.TabIndex = 14;
        this.lblUPnPStatus.AutoSize = true;
        this.lblUPnPStatus.Location = new System.Drawing.Point(8, 18);
        this.lblUPnPStatus.Name = StringResolver.Resolve(-712209058);
        this.lblUPnPStatus.Size = new System.Drawing.Size(40, 13);
        this.lblUPnPStatus.TabIndex = 2;
        this.lblUPnPStatus.Text = StringResolver.Resolve(-712209956);
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.pnlContent);
        this.Controls.Add(this.helpSecurityScore);
        this.Controls.Add(this.lblSecurity);
        this.Controls.Add(this.lblScore);
        this.Controls.Add(this.securityStrength);
        this.Name = StringResolver.Resolve(-712206874);
        this.Size = new System.Drawing.Size(610, 637);
        this.Load += new System.EventHandler(this.PreferencesPanel_Load);
        this.VisibleChanged += new System.EventHandler(this.PreferencesPanel_VisibleChanged);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPage)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxButton)).EndInit();
        this.pnlDatabase.ResumeLayout(false);
        this.pnlDatabase.PerformLayout();
        this.sectionFiles.ContentsPanel.ResumeLayout(false);
        this.sectionFiles.ContentsPanel.PerformLayout();
        this.sectionFiles.ResumeLayout(false);
        this.sectionAllowRemote.ContentsPanel.ResumeLayout(false);
        this.sectionAllowRemote.ContentsPanel.PerformLayout();
        this.sectionAllowRemote.ResumeLayout(false);
        this.sectionBmConnect.ContentsPanel.ResumeLayout(false);
        this.sectionBmConnect.ContentsPanel.PerformLayout();
        this.sectionBmConnect.ResumeLayout(false);
        this.pnlBmConnectStatus.ResumeLayout(false);
        this.pnlBmConnectStatus.PerformLayout();
        this.sectionHttps.ContentsPanel.ResumeLayout(false);
        this.sectionHttps.ContentsPanel.PerformLayout();
        this.sectionHttps.ResumeLayout(false);
        this.sectionHttp.ContentsPanel.ResumeLayout(false);
        this.sectionHttp.ContentsPanel.PerformLayout();
        this.sectionHttp.ResumeLayout(false);
        this.pnlContent.ResumeLayout(false);
        this.sectionDatabase.ContentsPanel.ResumeLayout(false);
        this.sectionDatabase.ContentsPanel.PerformLayout();
        this.sectionDatabase.ResumeLayout(false);
        this.sectionUPnP.ContentsPanel.ResumeLayout(false);
        this.sectionUPnP.ContentsPanel.PerformLayout();
        this.sectionUPnP.ResumeLayout(false);
        this.pnlUPnPStatus.ResumeLayout(false);
        this.pnlUPnPStatus.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
