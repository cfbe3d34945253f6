#nullable enable
using System.Linq;

internal sealed class ConnectionsForm
    : System.Windows.Forms.Form
{
    #region Instance Fields ///////////////////////////////////////////////////

    private ActionSettings settings;
    private bool modified;

    #region Windows Form Fields

    private System.ComponentModel.IContainer components;
    
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.CheckBox enabledCheckBox;
    private System.Windows.Forms.GroupBox accountGroupBox;
    private System.Windows.Forms.TextBox apiKeyTextBox;
    private System.Windows.Forms.Label apiKeyLabel;
    private System.Windows.Forms.GroupBox proxyGroupBox;

    private System.Windows.Forms.TextBox proxyPasswordTextBox;
    private System.Windows.Forms.TextBox proxyUserTextBox;
    private System.Windows.Forms.TextBox proxyAddressTextBox;
    private System.Windows.Forms.Label proxyPasswordLabel;
    private System.Windows.Forms.Label proxyUserLabel;
    private System.Windows.Forms.Label proxyAddressLabel;
    private System.Windows.Forms.GroupBox connectionsGroupBox;
    private System.Windows.Forms.Panel connectionsPanel;
    private System.Windows.Forms.Button editButton;
    private BosMon.Gui.BosMonListView connectionsListView;
    private System.Windows.Forms.ColumnHeader identifierColumnHeader;
    private System.Windows.Forms.ColumnHeader displayColumnHeader;
    private System.Windows.Forms.Button removeButton;
    private System.Windows.Forms.Button addButton;
    private System.Windows.Forms.Button refreshGroupsButton;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage settingsTabPage;
    private System.Windows.Forms.TabPage connectionsTabPage;
    private System.Windows.Forms.CheckBox useDefaultCredentialsCheckBox;
    private System.Windows.Forms.Label proxyPortLabel;
    private System.Windows.Forms.TextBox proxyPortTextBox;
    private System.Windows.Forms.LinkLabel registerLinkLabel;
    private System.Windows.Forms.CheckBox useSystemProxyCheckBox;

    #endregion

    #endregion

    #region Instance Constructors /////////////////////////////////////////////

    public
    ConnectionsForm(

        PluginEventRouter  configurator,
        ActionSettings     dmeConnector)
    {
        this.InitializeComponent();

        this.settings = dmeConnector;

        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }

    #endregion

    #region Instance Methods //////////////////////////////////////////////////

    private void LoadSettings()
    {
        this.enabledCheckBox.Checked = this.settings.Enabled;

        this.apiKeyTextBox.Text = this.settings.GetApiKey();
        this.proxyAddressTextBox.Text = this.settings.GetProxyAddress();
        this.proxyUserTextBox.Text = this.settings.GetProxyUser();
        this.proxyPortTextBox.Text = this.settings.GetProxyPort();
        this.proxyPasswordTextBox.Text = this.settings.GetProxyPassword();
        this.useDefaultCredentialsCheckBox.Checked = this.settings.GetUseDefaultCredentials();
        this.useSystemProxyCheckBox.Checked = this.settings.GetUseSystemProxy();
    }

    private void
    ValidateSettings()
    {
        if (string.IsNullOrEmpty(
                this.apiKeyTextBox.Text))
        {
            throw new System.Exception(
                StringDecoder.GetString(1148698060));
        }
    }

    private void
    SaveSettings()
    {
        this.settings.Enabled = this.enabledCheckBox.Checked;

        this.settings.SetApiKey(this.apiKeyTextBox.Text);
        this.settings.SetProxyAddress(this.proxyAddressTextBox.Text);
        this.settings.SetProxyUser(this.proxyUserTextBox.Text);
        this.settings.SetProxyPassword(this.proxyPasswordTextBox.Text);
        this.settings.SetProxyPort(this.proxyPortTextBox.Text);
        this.settings.SetUseDefaultCredentials(this.useDefaultCredentialsCheckBox.Checked);
        this.settings.SetUseSystemProxy(this.useSystemProxyCheckBox.Checked);
    }

    #region Event Handlers

    private void 
    OnCancelButtonClick(

        object      sender,
        System.EventArgs  e)
    {
        this.Close();
    }

    private void
    OnOkButtonClick(

        object      sender,
        System.EventArgs  e)
    {
        this.ValidateSettings();
        this.StoreConnections();
        this.SaveSettings();

        this.DialogResult = System.Windows.Forms.DialogResult.OK;

        this.Close();
    }

    private void
    OnEnabledCheckedChanged(

        object      sender,
        System.EventArgs  e)
    {
        this.tabControl.Enabled = this.enabledCheckBox.Checked;
    }

    private void
    OnFormLoad(

        object      sender,
        System.EventArgs  e)
    {
        this.LoadSettings();

        this.FillConnections();

        if (this.apiKeyTextBox.Text.Length == 0)
        {
            this.tabControl.SelectedTab = this.settingsTabPage;
            this.apiKeyTextBox.Focus();
        }
    }

    private void
    UpdateItem(
        System.Windows.Forms.ListViewItem  item,
        ConnectionEntry                  responseRule)
    {
        BosMon.BosMonClasses.Host.GetAccessManager();

        if (item.SubItems.Count < 2)
            item.SubItems.Add(string.Empty);

        item.SubItems[0].Text = 
            responseRule.GetIdentifier().ToString();

        item.SubItems[1].Text =
            responseRule.GetDisplayText();
    }

    private string[]
    GetIdentifiers()
    {
        return System.Linq.Enumerable.ToArray<string>(
                    from System.Windows.Forms.ListViewItem item in this.connectionsListView.Items
                    select ((ConnectionEntry)item.Tag).GetIdentifier());
    }

    private void
    OnAddButtonClick(
        object                  sender,
        System.EventArgs        e)
    {
        var responseRule = new ConnectionEntry();

        var group =
            ConnectionFactory.CreateGroupsClient(
                this.apiKeyTextBox.Text);

        var dlg =
            new GroupSelectionDialog(
                this.settings,
                responseRule,
                group,
                this.GetIdentifiers());

        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            return;

        var item =
            new System.Windows.Forms.ListViewItem(
                new []
                {
                    responseRule.GetIdentifier().ToString(),
                    responseRule.GetDisplayText()
                })
            {
                Tag = responseRule
            };

        this.UpdateItem(item, responseRule);

        this.connectionsListView.Items.Add(item);

        this.modified = true;
    }

    private void
    OnEditButtonClick(
        object                  sender,
        System.EventArgs        e)
    {
        if (this.connectionsListView.SelectedItems.Count == 0)
            return;

        var item =
            this.connectionsListView.SelectedItems[0];

        var responseRule = 
            (ConnectionEntry)item.Tag;

        var group =
            ConnectionFactory.CreateGroupsClient(
                this.apiKeyTextBox.Text);

        var dlg = 
            new GroupSelectionDialog(
                this.settings, 
                responseRule, 
                group,
                this.GetIdentifiers());

        if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return;

        this.UpdateItem(item, responseRule);

        this.modified = true;
    }

    private void
    OnRemoveButtonClick(
        object                  sender,
        System.EventArgs        e)
    {
        if (this.connectionsListView.SelectedItems.Count == 0)
            return;

        if (
            BosMon.Gui.BosMonMessageBox.Show(
                StringDecoder.GetString(1148698100),
                StringDecoder.GetString(1148697915),
                System.Windows.Forms.MessageBoxButtons.YesNoCancel) 
            != System.Windows.Forms.DialogResult.Yes)
        {
            return;
        }

        foreach (System.Windows.Forms.ListViewItem item in this.connectionsListView.SelectedItems)
        {
            this.connectionsListView.Items.Remove(item);
            this.modified = true;
        }
    }

    private async void
    OnRefreshGroupsButtonClick(
        object                  sender,
        System.EventArgs        e)
    {
        try
        {
            await this.RefreshGroupsAsync();
        }
        catch (System.Exception ex)
        {
            BosMon.Gui.BosMonMessageBox.Show(ex.Message);
            return;
        }

        BosMon.Gui.BosMonMessageBox.Show(
            StringDecoder.GetString(1148697992),
            StringDecoder.GetString(1148698024));
    }

    private async System.Threading.Tasks.Task
    RefreshGroupsAsync()
    {
        var data =
            await ConnectionFactory.CreateGroupsClient(
                    this.apiKeyTextBox.Text)
                .GetGroupsWithWaitAsync();

        this.settings.SetGroupsInfo(data);

        using var lvUpdate =
            new BosMon.Gui.ListViewBeginEndUpdateHelper(
                this.connectionsListView);

        foreach (System.Windows.Forms.ListViewItem item in this.connectionsListView.Items)
            this.UpdateItem(item, (ConnectionEntry)item.Tag);
    }

    private void
    FillConnections()
    {
        using (this.connectionsListView.BeginEndUpdateHelper())
        {
            this.connectionsListView.Items.Clear();

            if (this.settings.GetCommands() != null)
            {
                foreach (ConnectionEntry entry in this.settings.GetCommands())
                {
                    var item =
                        new System.Windows.Forms.ListViewItem(
                            new[]
                            {
                                string.Empty,
                                string.Empty
                            })
                        {
                            Tag = entry
                        };

                    this.UpdateItem(item, entry);

                    this.connectionsListView.Items.Add(item);
                }
            }
        }
    }

    private void
    StoreConnections()
    {
        if (this.connectionsListView.Items.Count == 0)
            this.settings.SetCommands(null);

        this.settings.SetCommands(
            System.Linq.Enumerable.ToArray(
                System.Linq.Enumerable.Select(
                    from System.Windows.Forms.ListViewItem item in this.connectionsListView.Items
                    select (ConnectionEntry)item.Tag, entry => entry)));
    }

    private void
    OnApiKeyTextChanged(
        object                  sender,
        System.EventArgs        e)
    {
        this.refreshGroupsButton.Enabled =
            this.apiKeyTextBox.Text.Length > 0;
    }

    private void
    OnApiKeyLeave(
        object                  sender,
        System.EventArgs        e)
    {
        if (this.apiKeyTextBox.Text.Length == 0)
        {
            BosMon.Gui.BosMonMessageBox.Show(
                StringDecoder.GetString(1148697929));

            this.apiKeyTextBox.Focus();
        }
    }

    private void
    OnConnectionsSelectedIndexChanged(
        object                  sender,
        System.EventArgs        e)
    {
        if (this.connectionsListView.SelectedItems.Count == 0)
        {
            this.editButton.Enabled = false;
            this.removeButton.Enabled = false;
            return;
        }

        if (this.connectionsListView.SelectedItems.Count == 1)
        {
            this.editButton.Enabled = true;
            this.removeButton.Enabled = true;
            return;
        }

        if (this.connectionsListView.SelectedItems.Count > 1)
        {
            this.removeButton.Enabled = true;
            this.editButton.Enabled = false;
        }
    }

    private void
    OnUseDefaultCredentialsCheckedChanged(
        object                  sender,
        System.EventArgs        e)
    {
        this.modified = true;
    }

    private void
    OnProxyUserTextChanged(
        object                  sender,
        System.EventArgs        e)
    {
        this.modified = true;
    }

    private void
    OnProxyPasswordTextChanged(
        object                  sender,
        System.EventArgs        e)
    {
        this.modified = true;
    }

    private void
    OnRegisterLinkClicked(
        object                                      sender,
        System.Windows.Forms.LinkLabelLinkClickedEventArgs    e)
    {
        System.Diagnostics.Process.Start(
            StringDecoder.GetString(1148697732));
    }

    private void
    OnUseSystemProxyCheckedChanged(
        object                  sender,
        System.EventArgs        e)
    {
        if (this.useSystemProxyCheckBox.Checked)
        {
            this.useDefaultCredentialsCheckBox.Enabled = false;
            this.useDefaultCredentialsCheckBox.Checked = false;
        }
        else
        {
            this.useDefaultCredentialsCheckBox.Enabled = true;
        }

        this.modified = true;
    }

    #endregion
    protected override void
    Dispose(
        bool    disposing)
    {
        if (disposing && (this.components != null))
            this.components.Dispose();

        base.Dispose(disposing);
    }

    #region Windows Form Code

    private void
    InitializeComponent()
    {
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.enabledCheckBox = new System.Windows.Forms.CheckBox();
        this.accountGroupBox = new System.Windows.Forms.GroupBox();
        this.registerLinkLabel = new System.Windows.Forms.LinkLabel();
        this.apiKeyTextBox = new System.Windows.Forms.TextBox();
        this.apiKeyLabel = new System.Windows.Forms.Label();
        this.proxyGroupBox = new System.Windows.Forms.GroupBox();
        this.proxyPortLabel = new System.Windows.Forms.Label();
        this.proxyPortTextBox = new System.Windows.Forms.TextBox();
        this.useDefaultCredentialsCheckBox = new System.Windows.Forms.CheckBox();
        this.proxyPasswordTextBox = new System.Windows.Forms.TextBox();
        this.proxyUserTextBox = new System.Windows.Forms.TextBox();
        this.proxyAddressTextBox = new System.Windows.Forms.TextBox();
        this.proxyPasswordLabel = new System.Windows.Forms.Label();
        this.proxyUserLabel = new System.Windows.Forms.Label();
        this.proxyAddressLabel = new System.Windows.Forms.Label();
        this.connectionsGroupBox = new System.Windows.Forms.GroupBox();
        this.connectionsPanel = new System.Windows.Forms.Panel();
        this.editButton = new System.Windows.Forms.Button();
        this.connectionsListView = new BosMon.Gui.BosMonListView();
        this.identifierColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.displayColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.removeButton = new System.Windows.Forms.Button();
        this.addButton = new System.Windows.Forms.Button();
        this.refreshGroupsButton = new System.Windows.Forms.Button();
        this.tabControl = new System.Windows.Forms.TabControl();
        this.connectionsTabPage = new System.Windows.Forms.TabPage();
        this.settingsTabPage = new System.Windows.Forms.TabPage();
        this.useSystemProxyCheckBox = new System.Windows.Forms.CheckBox();
        this.accountGroupBox.SuspendLayout();
        this.proxyGroupBox.SuspendLayout();
        this.connectionsGroupBox.SuspendLayout();
        this.connectionsPanel.SuspendLayout();
        this.tabControl.SuspendLayout();
        this.connectionsTabPage.SuspendLayout();
        this.settingsTabPage.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Location = new System.Drawing.Point(349, 352);
        this.okButton.Name = StringDecoder.GetString(1148697760);
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 22;
        this.okButton.Text = StringDecoder.GetString(1148697780);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.OnOkButtonClick);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(433, 352);
        this.cancelButton.Name = StringDecoder.GetString(1148697805);
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 23;
        this.cancelButton.Text = StringDecoder.GetString(1148697821);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
        // 
        // enabledCheckBox
        // 
        this.enabledCheckBox.AutoSize = true;
        this.enabledCheckBox.Location = new System.Drawing.Point(13, 11);
        this.enabledCheckBox.Name = StringDecoder.GetString(1148697837);
        this.enabledCheckBox.Size = new System.Drawing.Size(82, 17);
        this.enabledCheckBox.TabIndex = 0;
        this.enabledCheckBox.Text = StringDecoder.GetString(1148697845);
        this.enabledCheckBox.UseVisualStyleBackColor = true;
        this.enabledCheckBox.CheckedChanged += new System.EventHandler(this.OnEnabledCheckedChanged);
        // 
        // accountGroupBox
        // 
        this.accountGroupBox.Controls.Add(this.registerLinkLabel);
        this.accountGroupBox.Controls.Add(this.apiKeyTextBox);
        this.accountGroupBox.Controls.Add(this.apiKeyLabel);
        this.accountGroupBox.Location = new System.Drawing.Point(6, 6);
        this.accountGroupBox.Name = StringDecoder.GetString(1148697600);
        this.accountGroupBox.Size = new System.Drawing.Size(476, 73);
        this.accountGroupBox.TabIndex = 8;
        this.accountGroupBox.TabStop = false;
        this.accountGroupBox.Text = StringDecoder.GetString(1148697647);
        // 
        // registerLinkLabel
        // 
        this.registerLinkLabel.AutoSize = true;
        this.registerLinkLabel.Location = new System.Drawing.Point(9, 49);
        this.registerLinkLabel.Name = StringDecoder.GetString(1148697656);
        this.registerLinkLabel.Size = new System.Drawing.Size(451, 13);
        this.registerLinkLabel.TabIndex = 11;
        this.registerLinkLabel.TabStop = true;
        this.registerLinkLabel.Text = StringDecoder.GetString(1148697673);
        this.registerLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnRegisterLinkClicked);
        // 
        // apiKeyTextBox
        // 
        this.apiKeyTextBox.Location = new System.Drawing.Point(148, 19);
        this.apiKeyTextBox.Name = StringDecoder.GetString(1148698532);
        this.apiKeyTextBox.Size = new System.Drawing.Size(315, 20);
        this.apiKeyTextBox.TabIndex = 10;
        this.apiKeyTextBox.TextChanged += new System.EventHandler(this.OnApiKeyTextChanged);
        this.apiKeyTextBox.Leave += new System.EventHandler(this.OnApiKeyLeave);
        // 
        // apiKeyLabel
        // 
        this.apiKeyLabel.AutoSize = true;
        this.apiKeyLabel.Location = new System.Drawing.Point(6, 22);
        this.apiKeyLabel.Name = StringDecoder.GetString(1148698550);
        this.apiKeyLabel.Size = new System.Drawing.Size(136, 13);
        this.apiKeyLabel.TabIndex = 9;
        this.apiKeyLabel.Text = StringDecoder.GetString(1148698564);
        // 
        // proxyGroupBox
        // 
        this.proxyGroupBox.Controls.Add(this.useSystemProxyCheckBox);
        this.proxyGroupBox.Controls.Add(this.proxyPortLabel);
        this.proxyGroupBox.Controls.Add(this.proxyPortTextBox);
        this.proxyGroupBox.Controls.Add(this.useDefaultCredentialsCheckBox);
        this.proxyGroupBox.Controls.Add(this.proxyPasswordTextBox);
        this.proxyGroupBox.Controls.Add(this.proxyUserTextBox);
        this.proxyGroupBox.Controls.Add(this.proxyAddressTextBox);
        this.proxyGroupBox.Controls.Add(this.proxyPasswordLabel);
        this.proxyGroupBox.Controls.Add(this.proxyUserLabel);
        this.proxyGroupBox.Controls.Add(this.proxyAddressLabel);
        this.proxyGroupBox.Location = new System.Drawing.Point(6, 85);
        this.proxyGroupBox.Name = StringDecoder.GetString(1148698599);
        this.proxyGroupBox.Size = new System.Drawing.Size(476, 199);
        this.proxyGroupBox.TabIndex = 12;
        this.proxyGroupBox.TabStop = false;
        this.proxyGroupBox.Text = StringDecoder.GetString(1148698610);
        // 
        // proxyPortLabel
        // 
        this.proxyPortLabel.AutoSize = true;
        this.proxyPortLabel.Location = new System.Drawing.Point(77, 86);
        this.proxyPortLabel.Name = StringDecoder.GetString(1148698370);
        this.proxyPortLabel.Size = new System.Drawing.Size(24, 13);
        this.proxyPortLabel.TabIndex = 17;
        this.proxyPortLabel.Text = StringDecoder.GetString(1148698391);
        // 
        // proxyPortTextBox
        // 
        this.proxyPortTextBox.Location = new System.Drawing.Point(109, 83);
        this.proxyPortTextBox.Name = StringDecoder.GetString(1148698410);
        this.proxyPortTextBox.Size = new System.Drawing.Size(354, 20);
        this.proxyPortTextBox.TabIndex = 18;
        // 
        // useDefaultCredentialsCheckBox
        // 
        this.useDefaultCredentialsCheckBox.AutoSize = true;
        this.useDefaultCredentialsCheckBox.Location = new System.Drawing.Point(80, 144);
        this.useDefaultCredentialsCheckBox.Name = StringDecoder.GetString(1148698421);
        this.useDefaultCredentialsCheckBox.Size = new System.Drawing.Size(188, 17);
        this.useDefaultCredentialsCheckBox.TabIndex = 21;
        this.useDefaultCredentialsCheckBox.Text = StringDecoder.GetString(1148698457);
        this.useDefaultCredentialsCheckBox.UseVisualStyleBackColor = true;
        this.useDefaultCredentialsCheckBox.CheckedChanged += new System.EventHandler(this.OnUseDefaultCredentialsCheckedChanged);
        // 
        // proxyPasswordTextBox
        // 
        this.proxyPasswordTextBox.Location = new System.Drawing.Point(109, 109);
        this.proxyPasswordTextBox.Name = StringDecoder.GetString(1148698482);
        this.proxyPasswordTextBox.Size = new System.Drawing.Size(354, 20);
        this.proxyPasswordTextBox.TabIndex = 20;
        this.proxyPasswordTextBox.TextChanged += new System.EventHandler(this.OnProxyPasswordTextChanged);
        // 
        // proxyUserTextBox
        // 
        this.proxyUserTextBox.Location = new System.Drawing.Point(109, 57);
        this.proxyUserTextBox.Name = StringDecoder.GetString(1148698268);
        this.proxyUserTextBox.Size = new System.Drawing.Size(354, 20);
        this.proxyUserTextBox.TabIndex = 16;
        this.proxyUserTextBox.TextChanged += new System.EventHandler(this.OnProxyUserTextChanged);
        // 
        // proxyAddressTextBox
        // 
        this.proxyAddressTextBox.Location = new System.Drawing.Point(109, 31);
        this.proxyAddressTextBox.Name = StringDecoder.GetString(1148698286);
        this.proxyAddressTextBox.Size = new System.Drawing.Size(354, 20);
        this.proxyAddressTextBox.TabIndex = 14;
        this.proxyAddressTextBox.TextChanged += new System.EventHandler((sender, e) => this.modified = true);
        // 
        // proxyPasswordLabel
        // 
        this.proxyPasswordLabel.AutoSize = true;
        this.proxyPasswordLabel.Location = new System.Drawing.Point(50, 112);
        this.proxyPasswordLabel.Name = StringDecoder.GetString(1148698301);
        this.proxyPasswordLabel.Size = new System.Drawing.Size(51, 13);
        this.proxyPasswordLabel.TabIndex = 19;
        this.proxyPasswordLabel.Text = StringDecoder.GetString(1148698290);
        // 
        // proxyUserLabel
        // 
        this.proxyUserLabel.AutoSize = true;
        this.proxyUserLabel.Location = new System.Drawing.Point(15, 60);
        this.proxyUserLabel.Name = StringDecoder.GetString(1148698307);
        this.proxyUserLabel.Size = new System.Drawing.Size(86, 13);
        this.proxyUserLabel.TabIndex = 15;
        this.proxyUserLabel.Text = StringDecoder.GetString(1148698320);
        // 
        // proxyAddressLabel
        // 
        this.proxyAddressLabel.AutoSize = true;
        this.proxyAddressLabel.Location = new System.Drawing.Point(21, 34);
        this.proxyAddressLabel.Name = StringDecoder.GetString(1148698360);
        this.proxyAddressLabel.Size = new System.Drawing.Size(80, 13);
        this.proxyAddressLabel.TabIndex = 13;
        this.proxyAddressLabel.Text = StringDecoder.GetString(1148698125);
        // 
        // connectionsGroupBox
        // 
        this.connectionsGroupBox.Controls.Add(this.connectionsPanel);
        this.connectionsGroupBox.Controls.Add(this.refreshGroupsButton);
        this.connectionsGroupBox.Location = new System.Drawing.Point(6, 6);
        this.connectionsGroupBox.Name = StringDecoder.GetString(1148698139);
        this.connectionsGroupBox.Size = new System.Drawing.Size(486, 278);
        this.connectionsGroupBox.TabIndex = 2;
        this.connectionsGroupBox.TabStop = false;
        this.connectionsGroupBox.Text = StringDecoder.GetString(1148698155);
        // 
        // connectionsPanel
        // 
        this.connectionsPanel.Controls.Add(this.editButton);
        this.connectionsPanel.Controls.Add(this.connectionsListView);
        this.connectionsPanel.Controls.Add(this.removeButton);
        this.connectionsPanel.Controls.Add(this.addButton);
        this.connectionsPanel.Location = new System.Drawing.Point(5, 19);
        this.connectionsPanel.Name = StringDecoder.GetString(1148698169);
        this.connectionsPanel.Size = new System.Drawing.Size(481, 216);
        this.connectionsPanel.TabIndex = 22;
        // 
        // editButton
        // 
        this.editButton.Enabled = false;
        this.editButton.Location = new System.Drawing.Point(3, 183);
        this.editButton.Name = StringDecoder.GetString(1148698186);
        this.editButton.Size = new System.Drawing.Size(75, 23);
        this.editButton.TabIndex = 4;
        this.editButton.Text = StringDecoder.GetString(1148698200);
        this.editButton.UseVisualStyleBackColor = true;
        this.editButton.Visible = false;
        this.editButton.Click += new System.EventHandler(this.OnEditButtonClick);
        // 
        // connectionsListView
        // 
        this.connectionsListView.AutoSizeLastColumn = true;
        this.connectionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.identifierColumnHeader,
            this.displayColumnHeader});
        this.connectionsListView.DoubleClickActivation = false;
        this.connectionsListView.ForbidEmptySelection = true;
        this.connectionsListView.FullRowSelect = true;
        this.connectionsListView.Location = new System.Drawing.Point(1, 0);
        this.connectionsListView.Name = StringDecoder.GetString(1148698212);
        this.connectionsListView.Size = new System.Drawing.Size(474, 177);
        this.connectionsListView.TabIndex = 3;
        this.connectionsListView.UseCompatibleStateImageBehavior = false;
        this.connectionsListView.View = System.Windows.Forms.View.Details;
        this.connectionsListView.SelectedIndexChanged += new System.EventHandler(this.OnConnectionsSelectedIndexChanged);
        // 
        // identifierColumnHeader
        // 
        this.identifierColumnHeader.Text = StringDecoder.GetString(1148696975);
        this.identifierColumnHeader.Width = 116;
        // 
        // displayColumnHeader
        // 
        this.displayColumnHeader.Text = StringDecoder.GetString(1148696989);
        this.displayColumnHeader.Width = 354;
        // 
        // removeButton
        // 
        this.removeButton.Enabled = false;
        this.removeButton.Location = new System.Drawing.Point(400, 183);
        this.removeButton.Name = StringDecoder.GetString(1148696976);
        this.removeButton.Size = new System.Drawing.Size(75, 23);
        this.removeButton.TabIndex = 6;
        this.removeButton.Text = StringDecoder.GetString(1148696997);
        this.removeButton.UseVisualStyleBackColor = true;
        this.removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
        // 
        // addButton
        // 
        this.addButton.Location = new System.Drawing.Point(319, 183);
        this.addButton.Name = StringDecoder.GetString(1148697014);
        this.addButton.Size = new System.Drawing.Size(75, 23);
        this.addButton.TabIndex = 5;
        this.addButton.Text = StringDecoder.GetString(1148697035);
        this.addButton.UseVisualStyleBackColor = true;
        this.addButton.Click += new System.EventHandler(this.OnAddButtonClick);
        // 
        // refreshGroupsButton
        // 
        this.refreshGroupsButton.Enabled = false;
        this.refreshGroupsButton.Location = new System.Drawing.Point(352, 241);
        this.refreshGroupsButton.Name = StringDecoder.GetString(1148697047);
        this.refreshGroupsButton.Size = new System.Drawing.Size(128, 23);
        this.refreshGroupsButton.TabIndex = 7;
        this.refreshGroupsButton.Text = StringDecoder.GetString(1148698024);
        this.refreshGroupsButton.UseVisualStyleBackColor = true;
        this.refreshGroupsButton.Click += new System.EventHandler(this.OnRefreshGroupsButtonClick);
        // 
        // tabControl
        // 
        this.tabControl.Controls.Add(this.connectionsTabPage);
        this.tabControl.Controls.Add(this.settingsTabPage);
        this.tabControl.Location = new System.Drawing.Point(6, 34);
        this.tabControl.Name = StringDecoder.GetString(1148697085);
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new System.Drawing.Size(506, 316);
        this.tabControl.TabIndex = 1;
        // 
        // connectionsTabPage
        // 
        this.connectionsTabPage.Controls.Add(this.connectionsGroupBox);
        this.connectionsTabPage.Location = new System.Drawing.Point(4, 22);
        this.connectionsTabPage.Name = StringDecoder.GetString(1148696847);
        this.connectionsTabPage.Padding = new System.Windows.Forms.Padding(3);
        this.connectionsTabPage.Size = new System.Drawing.Size(498, 290);
        this.connectionsTabPage.TabIndex = 1;
        this.connectionsTabPage.Text = StringDecoder.GetString(1148696862);
        this.connectionsTabPage.UseVisualStyleBackColor = true;
        // 
        // settingsTabPage
        // 
        this.settingsTabPage.Controls.Add(this.accountGroupBox);
        this.settingsTabPage.Controls.Add(this.proxyGroupBox);
        this.settingsTabPage.Location = new System.Drawing.Point(4, 22);
        this.settingsTabPage.Name = StringDecoder.GetString(1148696878);
        this.settingsTabPage.Padding = new System.Windows.Forms.Padding(3);
        this.settingsTabPage.Size = new System.Drawing.Size(498, 290);
        this.settingsTabPage.TabIndex = 0;
        this.settingsTabPage.Text = StringDecoder.GetString(1148696893);
        this.settingsTabPage.UseVisualStyleBackColor = true;
        // 
        // useSystemProxyCheckBox
        // 
        this.useSystemProxyCheckBox.AutoSize = true;
        this.useSystemProxyCheckBox.Location = new System.Drawing.Point(80, 167);
        this.useSystemProxyCheckBox.Name = StringDecoder.GetString(1148696905);
        this.useSystemProxyCheckBox.Size = new System.Drawing.Size(137, 17);
        this.useSystemProxyCheckBox.TabIndex = 22;
        this.useSystemProxyCheckBox.Text = StringDecoder.GetString(1148696936);
        this.useSystemProxyCheckBox.UseVisualStyleBackColor = true;
        this.useSystemProxyCheckBox.CheckedChanged += new System.EventHandler(this.OnUseSystemProxyCheckedChanged);
        // 
        // ConnectionsForm
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(515, 385);
        this.Controls.Add(this.tabControl);
        this.Controls.Add(this.enabledCheckBox);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringDecoder.GetString(1148696717);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringDecoder.GetString(1148696726);
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.accountGroupBox.ResumeLayout(false);
        this.accountGroupBox.PerformLayout();
        this.proxyGroupBox.ResumeLayout(false);
        this.proxyGroupBox.PerformLayout();
        this.connectionsGroupBox.ResumeLayout(false);
        this.connectionsPanel.ResumeLayout(false);
        this.tabControl.ResumeLayout(false);
        this.connectionsTabPage.ResumeLayout(false);
        this.settingsTabPage.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    #endregion
}
