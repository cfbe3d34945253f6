/*
 * Preferences page showing a database choice, a checked list of telegram sources and an enabled
 * box with a retention interval. LoadSettings fills each control from the controller's settings.
 * Any edit event sets changed, and SaveSettings writes the database, sources and interval only
 * when it is set, then notifies the controller. Intervals are converted between seconds and the
 * Swedish combo texts by TimeSpanToComboString and ComboStringToTimespan.
 */
using System;
using System.Linq;
using System.Windows.Forms;

internal sealed class SourceSettingsControl : UserControl, BosMon.Gui.IPreferencesUserControl
{
    #region Private fields.

    /// <summary>
    /// Supplies the settings object and receives OnConfigurationChanged after a save.
    /// </summary>
    private readonly VehicleLocationController telegramStatisticsPlugin;
    /// <summary>
    /// Fetched once in the constructor; loads and saves all go through this object.
    /// </summary>
    private readonly BosMonSettings config;

    /// <summary>
    /// Has the configuration been modified?
    /// </summary>
    private bool changed;

    private readonly BosMon.Gui.HelpLink bosMonHelpLink = BosMon.Gui.HelpLink.CreateFromIdentifier(PluginInfo.FriendlyName, "BosMon_Help_VehicleLocationManager_Configuration", "Files/BosMon_Help_VehicleLocationManager_Configuration.htm");

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lbl_dbServer;
    private System.Windows.Forms.ComboBox cb_dbServer;
    private System.Windows.Forms.CheckedListBox clb_vehicles;
    private System.Windows.Forms.Button btn_intervalHelp;
    private System.Windows.Forms.Label lbl_interval;
    private System.Windows.Forms.Label lbl_vehicles;
    private System.Windows.Forms.Label lbl_description;
    private System.Windows.Forms.ComboBox cb_interval;
    private System.Windows.Forms.Panel pnl_main;
    private BosMon.Gui.BosMonSectionBox sb_database;
    private BosMon.Gui.BosMonSectionBox sb_vehicles;
    private BosMon.Gui.BosMonSectionCheckBox cb_enabled;

    #endregion Private fields.

    #region Constructor.

    internal SourceSettingsControl(VehicleLocationController telegramStatisticsPlugin)
    {
        this.telegramStatisticsPlugin = telegramStatisticsPlugin ?? throw new BosMon.Exceptions.BosMonArgumentNullException(nameof(telegramStatisticsPlugin));
        config = this.telegramStatisticsPlugin.GetConfiguration();

        InitializeComponent();
    }

    #endregion Constructor.

    #region Implementation of IPreferencesUserControl.

    public BosMon.Gui.HelpLink HelpLink => bosMonHelpLink;

    /// <summary>
    /// Retrieve a list of defined database configurations, and put it in cb_dbServer.
    /// </summary>
    private void GetAllDatabases()
    {
        // Stays -1 when no listed database has the stored id, leaving the combo unselected.
        int selectedIndex = -1;

        BosMon.DBManagement.IBosMonDBConfiguration[] bosMonDBConfigurations
            = BosMon.Instance.Host.GetDatabases();

        // GetSourceLimit holds the id of the selected database configuration.
        int selectedDatabaseId = config.GetSourceLimit();

        // BeginUpdate with EndUpdate in the finally block stops redraws during the refill, and
        // EndUpdate runs even if adding items throws.
        cb_dbServer.BeginUpdate();
        try
        {
            cb_dbServer.Items.Clear();
            foreach (BosMon.DBManagement.IBosMonDBConfiguration dbConfig in bosMonDBConfigurations)
            {
                if (dbConfig.Id == selectedDatabaseId)
                {
                    // Items.Add returns the new item's index, which is kept for selection.
                    selectedIndex = cb_dbServer.Items.Add(dbConfig);
                }
                else
                {
                    _ = cb_dbServer.Items.Add(dbConfig);
                }
            }
        }
        finally
        {
            cb_dbServer.EndUpdate();
        }

        // Locate local configuration index, set it to active if found...
        if (selectedIndex >= 0)
        {
            // Selecting here fires SelectedIndexChanged and sets changed; LoadSettings clears it
            // afterwards.
            cb_dbServer.SelectedIndex = selectedIndex;
        }
    }

    protected void SaveDatabase()
    {
        if (cb_dbServer.SelectedItem == null)
        {
            // SaveSettings does not catch this, and because the database is saved first, sources
            // and interval are not saved either.
            throw new BosMon.Exceptions.BosMonFormatException("No database configuration selected");
        }

        // Update selected database id.
        config.SetSourceLimit(((BosMon.DBManagement.IBosMonDBConfiguration)cb_dbServer.SelectedItem).Id);
    }

    /// <summary>
    /// changed is reset only after all three loads, because filling the controls raises the change
    /// events.
    /// </summary>
    public void LoadSettings()
    {
        GetAllDatabases();
        LoadSources();
        LoadVariables();

        changed = false;
    }

    public bool SaveSettings()
    {
        // Saving is skipped unless an edit event fired since the last load or save; the method
        // always returns true.
        if (changed)
        {
            SaveDatabase();
            SaveSources();
            SaveVariables();

            // Notify the controller about the changed configuration.
            telegramStatisticsPlugin.OnConfigurationChanged();
            changed = false;
        }

        return true;
    }

    public void ResetSettings()
    {
    }

    #endregion Implementation of IPreferencesUserControl.

    #region Configuration methods.

    /// <summary>
    /// Load sources.
    /// </summary>
    private void LoadSources()
    {
        clb_vehicles.BeginUpdate();
        try
        {
            clb_vehicles.Items.Clear();

            // Lists every source of the telegram event processor, which includes this plugin's own
            // location sources, since they add themselves to the same processor.
            foreach (BosMon.Data.ITelegramSource source in BosMon.Instance.Host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>(PluginInfo.EventProcessorIdentifier).Sources)
            {
                NamedValue item
                    = new NamedValue(source.SourceDescription) { Tag = source };

                int idx = clb_vehicles.Items.Add(item);
                // Checks an item when its id is in the configured list; a null list leaves every
                // item unchecked.
                if (config.GetSourceIds() != null && config.GetSourceIds().Contains(source.Id))
                {
                    clb_vehicles.SetItemChecked(idx, true);
                }
            }
        }
        finally
        {
            clb_vehicles.EndUpdate();
        }
    }

    /// <summary>
    /// Load variables.
    /// </summary>
    private void LoadVariables()
    {
        // Setting Checked fires CheckedChanged, which LoadSettings later clears.
        cb_enabled.Checked = config.GetAlertsEnabled();

        // Select correct interval.
        string selectedInterval = TimeSpanToComboString(config.GetRetentionSeconds());

        // Find out what index to use.
        foreach (object item in cb_interval.Items)
        {
            // The interval is selected only when the converted text matches an item exactly. For
            // example, 7200 gives "2 timmar", while 300 gives "5 minuter", which matches nothing
            // and leaves the selection unchanged.
            if (item.ToString() == selectedInterval)
            {
                cb_interval.SelectedItem = item;
            }
        }
    }

    private void SaveSources()
    {
        // Ids are taken from the ITelegramSource stored in each checked item's Tag.
        config.SetSourceIds(
            clb_vehicles.CheckedItems.Cast<NamedValue>().Select(item => (BosMon.Data.ITelegramSource)item.Tag).Select(source => source.Id).ToArray());
    }

    private void SaveVariables()
    {
        // The interval is written only when the box is checked; unchecking it saves only the
        // cleared flag.
        if (cb_enabled.Checked)
        {
            // If no interval is selected the text is empty and the conversion throws.
            config.SetRetentionSeconds(ComboStringToTimespan(cb_interval.Text));
            config.SetAlertsEnabled(true);
        }
        else
        {
            config.SetAlertsEnabled(false);
        }
    }

    #endregion Configuration methods.

    #region GUI events.

    private void CB_dbServer_SelectedIndexChanged(object sender, EventArgs e)
    {
        changed = true;
    }

    private void ClbSources_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        changed = true;
    }

    private void RunIntervallHelpLink_Clicked(object sender, EventArgs e)
    {
    }

    #endregion GUI events.

    #region Helpers.

    /// <summary>
    /// Worked values: 60 or less gives "En (1) minut", 3600 gives "En (1) timma", 7200 gives "2
    /// timmar", and 900 gives "15 minuter". Division truncates, so 5400 gives "1 timmar".
    /// </summary>
    private string TimeSpanToComboString(int seconds)
    {
        if (seconds <= 60)
        {
            return "En (1) minut";
        }

        if (seconds == 3600)
        {
            return "En (1) timma";
        }

        if (seconds > 3600)
        {
            return string.Format("{0} timmar", seconds / 3600);
        }

        return string.Format("{0} minuter", seconds / 60);
    }

    private int ComboStringToTimespan(string seconds)
    {
        // Ugly way to determine what value is in the combobox. Should properly use the object bound to each item in cb_interval. I did did try, but failed...
        int multiplyer = 0;

        // Convert to lower before we check the ending
        seconds = seconds.ToLower();

        // The plural endings are tested first, because " minuter" and " timmar" do not end with
        // the singular forms.
        if (seconds.EndsWith(" minuter"))
        {
            // Drops the 8 characters of " minuter", so "15 minuter" becomes "15", which gives 900
            // seconds.
            seconds = seconds.Substring(0, seconds.Length - 8);
            multiplyer = 60;
        }
        else if (seconds.EndsWith(" minut"))
        {
            seconds = seconds.Substring(0, seconds.Length - 7);
            multiplyer = 60;
        }
        else if (seconds.EndsWith(" timmar"))
        {
            // Drops the 7 characters of " timmar", so "2 timmar" becomes "2", which gives 7200
            // seconds.
            seconds = seconds.Substring(0, seconds.Length - 7);
            multiplyer = 60 * 60;
        }
        else if (seconds.EndsWith(" timma"))
        {
            // The only singular item, "En (1) timma", is one hour.
            seconds = "1";
            multiplyer = 60 * 60;
        }
        else
        {
            // Any text without a known ending ends the conversion here.
            throw new Exception("Invalid time string, should end with Sekunder/Minuter/Timmar.");
        }

        // int.Parse throws if the remaining text is not a number.
        return int.Parse(seconds) * multiplyer;
    }

    #endregion Helpers.

    private void Cb_interval_Leave(object sender, EventArgs e)
    {
        // Only checks that the text converts; the value is discarded and any exception leaves the
        // Leave handler.
        _ = ComboStringToTimespan(cb_interval.Text);
    }

    private void Cb_interval_TextChanged(object sender, EventArgs e)
    {
        changed = true;
    }

    private void Cb_enabled_CheckedChanged(object sender, EventArgs e)
    {
        changed = true;
    }

    private void Cb_interval_SelectedIndexChanged(object sender, EventArgs e)
    {
        changed = true;
    }

    #region Component Designer generated code.

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The cb_interval items are the texts ComboStringToTimespan understands; the help button is
    /// hidden, and its handler is empty.
    /// </summary>
    private void InitializeComponent()
    {
        this.lbl_dbServer = new System.Windows.Forms.Label();
        this.cb_dbServer = new System.Windows.Forms.ComboBox();
        this.clb_vehicles = new System.Windows.Forms.CheckedListBox();
        this.cb_interval = new System.Windows.Forms.ComboBox();
        this.btn_intervalHelp = new System.Windows.Forms.Button();
        this.lbl_interval = new System.Windows.Forms.Label();
        this.lbl_description = new System.Windows.Forms.Label();
        this.lbl_vehicles = new System.Windows.Forms.Label();
        this.pnl_main = new System.Windows.Forms.Panel();
        this.cb_enabled = new BosMon.Gui.BosMonSectionCheckBox();
        this.sb_vehicles = new BosMon.Gui.BosMonSectionBox();
        this.sb_database = new BosMon.Gui.BosMonSectionBox();
        this.pnl_main.SuspendLayout();
        this.cb_enabled.ContentsPanel.SuspendLayout();
        this.cb_enabled.SuspendLayout();
        this.sb_vehicles.ContentsPanel.SuspendLayout();
        this.sb_vehicles.SuspendLayout();
        this.sb_database.ContentsPanel.SuspendLayout();
        this.sb_database.SuspendLayout();
        this.SuspendLayout();
        // 
        // lbl_dbServer
        // 
        this.lbl_dbServer.AutoSize = true;
        this.lbl_dbServer.Location = new System.Drawing.Point(3, 55);
        this.lbl_dbServer.Name = "lbl_dbServer";
        this.lbl_dbServer.Size = new System.Drawing.Size(70, 15);
        this.lbl_dbServer.TabIndex = 16;
        this.lbl_dbServer.Text = "Database:";
        // 
        // cb_dbServer
        // 
        this.cb_dbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cb_dbServer.FormattingEnabled = true;
        this.cb_dbServer.Location = new System.Drawing.Point(132, 52);
        this.cb_dbServer.Name = "cb_dbServer";
        this.cb_dbServer.Size = new System.Drawing.Size(265, 21);
        this.cb_dbServer.TabIndex = 15;
        this.cb_dbServer.SelectedIndexChanged += new System.EventHandler(this.CB_dbServer_SelectedIndexChanged);
        // 
        // clb_vehicles
        // 
        this.clb_vehicles.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.clb_vehicles.FormattingEnabled = true;
        this.clb_vehicles.HorizontalScrollbar = true;
        this.clb_vehicles.Location = new System.Drawing.Point(132, 11);
        this.clb_vehicles.Name = "clb_vehicles";
        this.clb_vehicles.Size = new System.Drawing.Size(461, 109);
        this.clb_vehicles.TabIndex = 21;
        this.clb_vehicles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ClbSources_ItemCheck);
        // 
        // cb_interval
        // 
        this.cb_interval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cb_interval.FormattingEnabled = true;
        this.cb_interval.Items.AddRange(new object[] {
            "15 minuter",
            "30 minuter",
            "En (1) timma",
            "2 timmar",
            "6 timmar",
            "12 timmar"});
        this.cb_interval.Location = new System.Drawing.Point(132, 12);
        this.cb_interval.Name = "cb_interval";
        this.cb_interval.Size = new System.Drawing.Size(219, 21);
        this.cb_interval.TabIndex = 34;
        this.cb_interval.SelectedIndexChanged += new System.EventHandler(this.Cb_interval_SelectedIndexChanged);
        this.cb_interval.TextChanged += new System.EventHandler(this.Cb_interval_TextChanged);
        this.cb_interval.Leave += new System.EventHandler(this.Cb_interval_Leave);
        // 
        // btn_intervalHelp
        // 
        this.btn_intervalHelp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.btn_intervalHelp.Location = new System.Drawing.Point(522, 15);
        this.btn_intervalHelp.Name = "btn_intervalHelp";
        this.btn_intervalHelp.Size = new System.Drawing.Size(71, 23);
        this.btn_intervalHelp.TabIndex = 29;
        this.btn_intervalHelp.Text = "Help";
        this.btn_intervalHelp.UseVisualStyleBackColor = true;
        this.btn_intervalHelp.Visible = false;
        this.btn_intervalHelp.Click += new System.EventHandler(this.RunIntervallHelpLink_Clicked);
        // 
        // lbl_interval
        // 
        this.lbl_interval.AutoSize = true;
        this.lbl_interval.Location = new System.Drawing.Point(3, 15);
        this.lbl_interval.Name = "lbl_interval";
        this.lbl_interval.Size = new System.Drawing.Size(113, 15);
        this.lbl_interval.TabIndex = 29;
        this.lbl_interval.Text = "Interval:";
        // 
        // lbl_description
        // 
        this.lbl_description.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lbl_description.Location = new System.Drawing.Point(3, 3);
        this.lbl_description.Name = "lbl_description";
        this.lbl_description.Size = new System.Drawing.Size(592, 39);
        this.lbl_description.TabIndex = 23;
        this.lbl_description.Text = "Select the database configuration to use.";
        // 
        // lbl_vehicles
        // 
        this.lbl_vehicles.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lbl_vehicles.AutoSize = true;
        this.lbl_vehicles.Location = new System.Drawing.Point(3, 11);
        this.lbl_vehicles.Name = "lbl_vehicles";
        this.lbl_vehicles.Size = new System.Drawing.Size(123, 15);
        this.lbl_vehicles.TabIndex = 22;
        this.lbl_vehicles.Text = "Sources:";
        // 
        // pnl_main
        // 
        this.pnl_main.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnl_main.AutoScroll = true;
        this.pnl_main.Controls.Add(this.cb_enabled);
        this.pnl_main.Controls.Add(this.sb_vehicles);
        this.pnl_main.Controls.Add(this.sb_database);
        this.pnl_main.Location = new System.Drawing.Point(0, 0);
        this.pnl_main.Name = "pnl_main";
        this.pnl_main.Size = new System.Drawing.Size(607, 475);
        this.pnl_main.TabIndex = 30;
        // 
        // cb_enabled
        // 
        this.cb_enabled.Checked = false;
        // 
        // cb_enabled.ContentsPanel
        // 
        this.cb_enabled.ContentsPanel.Controls.Add(this.cb_interval);
        this.cb_enabled.ContentsPanel.Controls.Add(this.btn_intervalHelp);
        this.cb_enabled.ContentsPanel.Controls.Add(this.lbl_interval);
        this.cb_enabled.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cb_enabled.ContentsPanel.Enabled = true;
        this.cb_enabled.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.cb_enabled.ContentsPanel.Margin = new System.Windows.Forms.Padding(4);
        this.cb_enabled.ContentsPanel.Name = "ContentsPanel";
        this.cb_enabled.ContentsPanel.Size = new System.Drawing.Size(596, 115);
        this.cb_enabled.ContentsPanel.TabIndex = 3;
        this.cb_enabled.ContentsPanel.Visible = true;
        this.cb_enabled.Location = new System.Drawing.Point(5, 286);
        this.cb_enabled.Name = "cb_enabled";
        this.cb_enabled.Size = new System.Drawing.Size(596, 143);
        this.cb_enabled.TabIndex = 21;
        this.cb_enabled.Title = "Enabled";
        this.cb_enabled.CheckedChanged += new System.EventHandler(this.Cb_enabled_CheckedChanged);
        // 
        // sb_vehicles.ContentsPanel
        // 
        this.sb_vehicles.ContentsPanel.Controls.Add(this.clb_vehicles);
        this.sb_vehicles.ContentsPanel.Controls.Add(this.lbl_vehicles);
        this.sb_vehicles.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sb_vehicles.ContentsPanel.Enabled = true;
        this.sb_vehicles.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sb_vehicles.ContentsPanel.Name = "ContentsPanel";
        this.sb_vehicles.ContentsPanel.Size = new System.Drawing.Size(598, 127);
        this.sb_vehicles.ContentsPanel.TabIndex = 3;
        this.sb_vehicles.ContentsPanel.Visible = true;
        // 
        // sb_vehicles
        // 
        this.sb_vehicles.Location = new System.Drawing.Point(3, 124);
        this.sb_vehicles.Margin = new System.Windows.Forms.Padding(4);
        this.sb_vehicles.Name = "sb_vehicles";
        this.sb_vehicles.Size = new System.Drawing.Size(598, 155);
        this.sb_vehicles.TabIndex = 20;
        this.sb_vehicles.Title = "Sources";
        // 
        // sb_database
        // 
        this.sb_database.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.sb_database.AutoScroll = true;
        // 
        // sb_database.ContentsPanel
        // 
        this.sb_database.ContentsPanel.Controls.Add(this.lbl_description);
        this.sb_database.ContentsPanel.Controls.Add(this.lbl_dbServer);
        this.sb_database.ContentsPanel.Controls.Add(this.cb_dbServer);
        this.sb_database.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sb_database.ContentsPanel.Enabled = true;
        this.sb_database.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sb_database.ContentsPanel.Name = "ContentsPanel";
        this.sb_database.ContentsPanel.Size = new System.Drawing.Size(598, 85);
        this.sb_database.ContentsPanel.TabIndex = 3;
        this.sb_database.ContentsPanel.Visible = true;
        this.sb_database.Location = new System.Drawing.Point(3, 3);
        this.sb_database.Margin = new System.Windows.Forms.Padding(4);
        this.sb_database.Name = "sb_database";
        this.sb_database.Size = new System.Drawing.Size(598, 113);
        this.sb_database.TabIndex = 0;
        this.sb_database.Title = "Database";
        // 
        // SourceSettingsControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.pnl_main);
        this.Name = "SourceSettingsControl";
        this.Size = new System.Drawing.Size(610, 478);
        this.pnl_main.ResumeLayout(false);
        this.cb_enabled.ContentsPanel.ResumeLayout(false);
        this.cb_enabled.ContentsPanel.PerformLayout();
        this.cb_enabled.ResumeLayout(false);
        this.sb_vehicles.ContentsPanel.ResumeLayout(false);
        this.sb_vehicles.ContentsPanel.PerformLayout();
        this.sb_vehicles.ResumeLayout(false);
        this.sb_database.ContentsPanel.ResumeLayout(false);
        this.sb_database.ContentsPanel.PerformLayout();
        this.sb_database.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion Component Designer generated code.
}
