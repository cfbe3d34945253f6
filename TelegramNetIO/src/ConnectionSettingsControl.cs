/*
 * Edits stored plugin settings. LoadSettings copies the database id, mode and archive count from
 * the server's config store into two combo boxes and a text box. SaveSettings writes them back and
 * restarts the server on a worker thread. The change handlers set the save flag, LoadSettings
 * clears it, and SaveSettings writes only while it is set. A one-second timer, started by
 * LoadSettings and stopped by SaveSettings, refreshes a count label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Gui;

internal sealed class ConnectionSettingsControl : UserControl, IPreferencesUserControl
{
    private readonly TelegramBridge server;

    /// <summary>
    /// Dirty flag; filling the controls in LoadSettings fires the change handlers too, so it is
    /// cleared there afterwards, leaving only user edits to trigger a write.
    /// </summary>
    private bool save;

    /// <summary>
    /// Owns the timer, which is created with it, so disposing it in Dispose also disposes the
    /// timer.
    /// </summary>
    private IContainer components;
    private Label labelTelegramDescriptionDb;
    private GroupBox groupTelegramDescriptionDb;
    private Panel panelPopup;
    private Label labelCmTrenutno;
    private Label labelPopupCount;
    private Label lServerPort;
    private Label lPopupCount;
    private TextBox numPort;
    private Label dbModeLabel;
    private ComboBox cbNotification;
    private Panel panelLogSessions;
    private Label labelLogNumberTerminal;
    private ComboBox dbsBox;
    private System.Windows.Forms.Timer timer;
    private GroupBox groupMobileEventsNotify;

    public ConnectionSettingsControl(TelegramBridge server)
    {
        if (server == null)
            throw new BosMonArgumentNullException();

        this.server = server;

        InitializeComponent();
    }

    /// <summary>
    /// Index 0 is disable, 1 popup and 2 short balloon; GetNotify inverts this mapping, so both
    /// must change together, and any other mode leaves the selection as it is.
    /// </summary>
    private void SetNotify(ProfileConfiguration.ConfigMode mode, ComboBox combobox)
    {
        switch (mode)
        {
            case ProfileConfiguration.ConfigMode.ANM_Disable:
                combobox.SelectedIndex = 0;
                return;

            case ProfileConfiguration.ConfigMode.ANM_ShortBallon:
                combobox.SelectedIndex = 2;
                return;

            case ProfileConfiguration.ConfigMode.ANM_Popup:
                combobox.SelectedIndex = 1;
                return;
        }
    }

    private ProfileConfiguration.ConfigMode GetNotify(ComboBox combobox)
    {
        switch (combobox.SelectedIndex)
        {
            case 1:
                return ProfileConfiguration.ConfigMode.ANM_Popup;

            case 2:
                return ProfileConfiguration.ConfigMode.ANM_ShortBallon;

            default:
                return ProfileConfiguration.ConfigMode.ANM_Disable;
        }
    }

    private void FillDbsComboBox(int selectedId, ComboBox combobox)
    {
        // Falls back to the first entry when no id matches; with no databases nothing is selected.
        int selection = 0;
        IBosMonDBConfiguration[] dbs = server.GetPluginHost().GetDatabases();

        combobox.BeginUpdate();

        try
        {
            combobox.Items.Clear();

            // Example: ids 4, 7, 9 with selectedId 7 select index 1; if two entries share the id
            // the later one wins, and an unmatched or negative id leaves index 0.
            for (int i = 0; i < dbs.Length; i++)
            {
                if (selectedId >= 0)
                    if (dbs[i].Id == selectedId)
                        selection = i;

                combobox.Items.Add(dbs[i]);
            }
        }
        finally
        {
            combobox.EndUpdate();
        }

        combobox.SelectedIndex = dbs.Length > 0 ? selection : -1;
    }

    /// <summary>
    /// Returns -1 when nothing is selected or the item is not a database configuration, the same
    /// value FillDbsComboBox treats as no preselection.
    /// </summary>
    private int GetSelectedDb(ComboBox combobox)
    {
        if (combobox.SelectedIndex >= 0)
            if (combobox.SelectedItem is IBosMonDBConfiguration database)
                return database.Id;

        return -1;
    }

    public void LoadSettings()
    {
        try
        {
            FillDbsComboBox(server.GetConfigStore().GetDatabaseId(), dbsBox);

            SetNotify(server.GetConfigStore().GetMode(), cbNotification);

            numPort.Text = server.GetConfigStore().GetArchiveCount().ToString();

            save = false;

            // Started only when loading succeeds; on an exception the error box is shown and the
            // timer stays off.
            timer.Start();
        }
        catch (Exception e)
        {
            BosMonErrorBox.Show(e);
        }
    }

    public bool SaveSettings()
    {
        // Non-numeric text in the port box answers invalid before anything is written or stopped.
        int count = 0;
        if (save && !int.TryParse(numPort.Text, out count))
            return false;

        timer.Stop();

        if (save)
        {
            ProfileConfiguration.ConfigMode mode = GetNotify(cbNotification);

            server.GetConfigStore().SetDatabaseId(GetSelectedDb(dbsBox));
            server.GetConfigStore().SetArchiveCount(count);
            server.GetConfigStore().SetMode(mode);

            // Runs without awaiting, so SaveSettings returns true before the server has finished
            // starting.
            Task.Run(UpdateNotificationMode);
        }

        return true;
    }

    public void Reset()
    {
    }

    private void CbNotificationSelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            if (cbNotification.SelectedIndex == 1)
            {
                groupMobileEventsNotify.Visible = true;
                panelLogSessions.Visible = true;
                panelPopup.Visible = false;
            }
            else if (cbNotification.SelectedIndex == 2)
            {
                groupMobileEventsNotify.Visible = true;
                panelLogSessions.Visible = false;
                panelPopup.Visible = true;
            }
            else
            {
                groupMobileEventsNotify.Visible = panelLogSessions.Visible = panelPopup.Visible = false;
            }

            save = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void PanelPreferencesLoad(object sender, EventArgs e)
    {
        // Puts both panels at the same spot; the mode handler shows at most one of them.
        panelLogSessions.Location = panelPopup.Location;
    }

    private void NumPortTextChanged(object sender, EventArgs e)
    {
        save = true;
    }

    private void TelegramDbSelectedIndexChanged(object sender, EventArgs e)
    {
        save = true;
    }

    /// <summary>
    /// Runs every 1000 ms; when the sender is not a DatabaseFailure the label keeps its last text.
    /// </summary>
    private void TimerTick(object sender, EventArgs e)
    {
        try
        {
            DatabaseFailure buffer = server.GetAlarmEventSender() as DatabaseFailure;

            if (buffer != null)
                labelCmTrenutno.Text = buffer.GetCount().ToString();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// The notify group starts hidden until a mode selection shows it, and handlers attached here
    /// also fire on later programmatic changes, such as those in LoadSettings.
    /// </summary>
    private void InitializeComponent()
    { 
        components = new Container();

        labelTelegramDescriptionDb = new Label();
        groupTelegramDescriptionDb = new GroupBox();
        dbModeLabel = new Label();
        cbNotification = new ComboBox();

        panelPopup = new Panel();
        labelPopupCount = new Label();
        lServerPort = new Label();
        lPopupCount = new Label();
        labelCmTrenutno = new Label();
        numPort = new TextBox();

        panelLogSessions = new Panel();
        labelLogNumberTerminal = new Label();
        dbsBox = new ComboBox();

        timer = new System.Windows.Forms.Timer(components);

        groupMobileEventsNotify = new GroupBox();

        groupTelegramDescriptionDb.SuspendLayout();
        panelPopup.SuspendLayout();
        panelLogSessions.SuspendLayout();
        groupMobileEventsNotify.SuspendLayout();
        SuspendLayout();
        
        labelTelegramDescriptionDb.Location = new Point(6, 16);
        labelTelegramDescriptionDb.Name = LanguageKeys.TelegramsDbDescriptionElementsLabelNote;
        labelTelegramDescriptionDb.Size = new Size(367, 31);
        labelTelegramDescriptionDb.TabIndex = 12;
        labelTelegramDescriptionDb.Text = LanguageKeys.TelegramsDbDescriptionElementsLabelNote;

        groupTelegramDescriptionDb.Controls.Add(labelTelegramDescriptionDb);
        groupTelegramDescriptionDb.Controls.Add(dbModeLabel);
        groupTelegramDescriptionDb.Controls.Add(cbNotification);
        groupTelegramDescriptionDb.Location = new Point(3, 3);
        groupTelegramDescriptionDb.Name = "groupDescriptionDb";
        groupTelegramDescriptionDb.Size = new Size(394, 110);

        groupTelegramDescriptionDb.TabIndex = 11;
        groupTelegramDescriptionDb.TabStop = false;
        groupTelegramDescriptionDb.Text = LanguageKeys.TelegramsDbDescriptionElements;

        dbModeLabel.AutoSize = true;
        dbModeLabel.Location = new Point(9, 60);
        dbModeLabel.Name = "labelDbMode";
        dbModeLabel.Size = new Size(76, 13);
        dbModeLabel.TabIndex = 6;
        dbModeLabel.Text = LanguageKeys.DatabaseStorageModeLabelText;

        cbNotification.DropDownStyle = ComboBoxStyle.DropDownList;
        cbNotification.FormattingEnabled = true;
        cbNotification.Items.AddRange(new object[] { LanguageKeys.Local, "Python", "SQLITE3" });
        cbNotification.Location = new Point(91, 57);
        cbNotification.Name = "comboDbs";
        cbNotification.Size = new Size(121, 21);
        cbNotification.TabIndex = 5;
        cbNotification.SelectedIndexChanged += CbNotificationSelectedIndexChanged;


        panelPopup.Controls.Add(labelCmTrenutno);
        panelPopup.Controls.Add(labelPopupCount);
        panelPopup.Controls.Add(lServerPort);
        panelPopup.Controls.Add(lPopupCount);
        panelPopup.Controls.Add(numPort);
        panelPopup.Location = new Point(8, 17);
        panelPopup.Name = "panelPopup";
        panelPopup.Size = new Size(356, 77);
        panelPopup.TabIndex = 7;

        labelCmTrenutno.Location = new Point(163, 53);
        labelCmTrenutno.Name = "labelCountPopup";
        labelCmTrenutno.Size = new Size(51, 13);
        labelCmTrenutno.TabIndex = 6;
        labelCmTrenutno.Text = string.Empty;

        labelPopupCount.AutoSize = true;
        labelPopupCount.Location = new Point(7, 53);
        labelPopupCount.Name = "maxPopup";
        labelPopupCount.Size = new Size(131, 13);
        labelPopupCount.TabIndex = 5;
        labelPopupCount.Text = LanguageKeys.MaximumPopupsCount;

        lServerPort.AutoSize = true;
        lServerPort.Location = new Point(169, 16);
        lServerPort.Name = "maxPopup";
        lServerPort.Size = new Size(46, 13);
        lServerPort.TabIndex = 3;
        lServerPort.Text = LanguageKeys.ServerPortLabelText;

        lPopupCount.AutoSize = true;
        lPopupCount.Location = new Point(3, 16);
        lPopupCount.Name = "maxPopup";
        lPopupCount.Size = new Size(73, 13);
        lPopupCount.TabIndex = 1;
        lPopupCount.Text = LanguageKeys.MaximumPopupsCountLabelText;

        numPort.Location = new Point(82, 13);
        numPort.Name = "numPort";
        numPort.Size = new Size(81, 20);
        numPort.TabIndex = 2;
        numPort.TextChanged += NumPortTextChanged;


        panelLogSessions.Controls.Add(labelLogNumberTerminal);
        panelLogSessions.Controls.Add(dbsBox);
        panelLogSessions.Location = new Point(8, 17);
        panelLogSessions.Name = "panelLog";
        panelLogSessions.Size = new Size(356, 63);
        panelLogSessions.TabIndex = 8;

        labelLogNumberTerminal.AutoSize = true;
        labelLogNumberTerminal.Location = new Point(3, 11);
        labelLogNumberTerminal.Name = "terminalCount";
        labelLogNumberTerminal.Size = new Size(157, 13);
        labelLogNumberTerminal.TabIndex = 17;
        labelLogNumberTerminal.Text = LanguageKeys.LogNumberOfServerTerminalsText;

        dbsBox.DropDownStyle = ComboBoxStyle.DropDownList;
        dbsBox.FormattingEnabled = true;
        dbsBox.Location = new Point(6, 39);
        dbsBox.Name = "logCount";
        dbsBox.Size = new Size(142, 21);
        dbsBox.TabIndex = 15;
        dbsBox.SelectedIndexChanged += TelegramDbSelectedIndexChanged;

        timer.Interval = 1000;
        timer.Tick += TimerTick;

        groupMobileEventsNotify.Controls.Add(panelPopup);
        groupMobileEventsNotify.Controls.Add(panelLogSessions);
        groupMobileEventsNotify.Location = new Point(4, 120);
        groupMobileEventsNotify.Name = "groupNotify";
        groupMobileEventsNotify.Size = new Size(393, 100);

        groupMobileEventsNotify.TabIndex = 12;
        groupMobileEventsNotify.TabStop = false;
        groupMobileEventsNotify.Text = LanguageKeys.MobileEventsNotification;
        groupMobileEventsNotify.Visible = false;

        AutoScaleDimensions = new SizeF(6.0F, 13.0F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(groupMobileEventsNotify);
        Controls.Add(groupTelegramDescriptionDb);
        Name = LanguageKeys.PreferencesPanel;
        Size = new Size(400, 350);

        Load += PanelPreferencesLoad;

        groupTelegramDescriptionDb.ResumeLayout(false);
        groupTelegramDescriptionDb.PerformLayout();
        panelPopup.ResumeLayout(false);
        panelPopup.PerformLayout();
        panelLogSessions.ResumeLayout(false);
        panelLogSessions.PerformLayout();
        groupMobileEventsNotify.ResumeLayout(false);
        ResumeLayout(false);
    }

    /// <summary>
    /// ConfigureAwait(false) lets the continuation run off the UI thread, and
    /// CancellationToken.None means the start cannot be cancelled.
    /// </summary>
    private async Task UpdateNotificationMode()
    {
        await server.StartAsync(CancellationToken.None).ConfigureAwait(false);
    }
}
