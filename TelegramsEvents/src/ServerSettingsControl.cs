/*
 * Two WinForms surfaces for a telegram plugin's preferences. ServerSettingsControl copies values
 * from an AppSettings object into text boxes, a combo box and a checkable section in LoadSettings,
 * and tracks edits through change handlers that set two flags. SaveSettings writes the values back
 * in one suspended storage batch and then asks the controller for a new worker session. The filter
 * button saves first and opens a message dialog only if a worker session exists.
 * SourceSelectionForm lists every source of a looked-up event processor with the allowed ids
 * pre-checked, and rebuilds the id array on closing only when a check was toggled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Processors;
using BosMon.Log;
using BosMon.Gui;
using BosMon.Data;
using BosMon.Exceptions;

/// <summary>
/// ServerSettingsControl.
/// </summary>
internal sealed class ServerSettingsControl : UserControl, IPreferencesUserControl
{
	/// <summary>
	/// Built once per control from fixed identifiers and a resolved string; the HelpLink property
	/// returns this same instance.
	/// </summary>
	private readonly HelpLink m_oHelpLink = HelpLink.CreateFromIdentifier(@"Mon954JSZkb", @"Mon954JSZkbForm", StringResolver.GetString(-1844658620));
	private System.ComponentModel.IContainer components;
	private TelegramsPluginController m_oProcessor;
	private AppSettings m_oSettings;
	/// <summary>
	/// Set by the password box's TextChanged; only when true does SaveSettings write the box text
	/// back, so the mask placed by LoadSettings is not stored unless the box is edited.
	/// </summary>
	private bool m_bPasswordChanged;
	/// <summary>
	/// Set by every change handler and reset by LoadSettings; while false, SaveSettings writes
	/// nothing and returns true.
	/// </summary>
	private bool m_bSettingsChanged;
	private TextBox m_oOwnerSign;
	private TextBox m_oMqttHost;
	private Label m_oLblOwnerSign;
	private Label m_oLblMqttHost;
	private TextBox m_oMqttPassword;
	private TextBox m_oMqttUser;
	private Label m_oLblMqttPassword;
	private Label m_oLblMqttUser;
	private TextBox m_oMqttTopic;
	private Label m_oLblMqttTopic;
	private ComboBox m_oMqttReceiveMode;
	private Label m_oLblMqttReceiveMode;
	private Label m_oLblOk;
	private Button m_oBtnFilters;
	private BosMonSectionBox sectionBox1;
	private BosMonSectionCheckBox sectionBox2;

	/// <summary>
	/// Constructor
	/// </summary>
	public ServerSettingsControl ()
	{
		// Leaves m_oProcessor and m_oSettings null; LoadSettings, SaveSettings and the filter
		// button dereference them, so they need the two-argument constructor.
		InitializeComponent();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="oProcessor">
	/// The controller we run on.
	/// </param>
	/// <param name="oSettings">
	/// The settings to edit.
	/// </param>
	public ServerSettingsControl(TelegramsPluginController oProcessor, AppSettings oSettings)
	{
		// Checked before InitializeComponent, so a null argument throws before any child control
		// is created.
		if ((oProcessor == null) || ((object)oSettings == null))
		{
			throw new BosMonArgumentNullException();
		}
		InitializeComponent();
		m_oProcessor = oProcessor;
		m_oSettings = oSettings;
	}

	/// <summary>
	/// HelpLink.
	/// </summary>
	public HelpLink HelpLink
	{
		get
		{
			return m_oHelpLink;
		}
	}

	/// <summary>
	/// Transform a start mode to an index of m_oMqttReceiveMode.
	/// </summary>
	/// <param name="oMode">
	/// The start mode to transform.
	/// </param>
	private int ReceiveModeToItem(AppSettings.StartMode oMode)
	{
		// Positions must match the item order added to m_oMqttReceiveMode in InitializeComponent;
		// an unknown mode falls back to index 0.
		switch (oMode)
		{
			case AppSettings.StartMode.Both:				return 0;
			case AppSettings.StartMode.StationKey:		return 1;
			case AppSettings.StartMode.LocalKey:			return 2;
			case AppSettings.StartMode.None:				return 3;
			default:										return 0;
		}
	}

	/// <summary>
	/// Transform a m_oMqttReceiveMode index to a start mode.
	/// </summary>
	/// <param name="nItem">
	/// A item value in m_oMqttReceiveMode.
	/// </param>
	private AppSettings.StartMode ItemToReceiveMode(int nItem)
	{
		// Any index outside 0 to 3, such as -1 when nothing is selected, yields StationKey.
		switch (nItem)
		{
			case 0: 	return AppSettings.StartMode.Both;
			case 1: 	return AppSettings.StartMode.StationKey;
			case 2: 	return AppSettings.StartMode.LocalKey;
			case 3: 	return AppSettings.StartMode.None;
			default: 	return AppSettings.StartMode.StationKey;
		}
	}

	/// <summary>
	/// Load prefs values.
	/// </summary>
	public void LoadSettings ()
	{
		// Assigning Text and SelectedIndex here fires the change handlers, which set both flags;
		// the resets at the end of this method undo that.
		m_oMqttTopic.Text = m_oSettings.GetListenAddress();
		m_oMqttHost.Text = m_oSettings.GetLogFilePath();
		m_oOwnerSign.Text = m_oSettings.GetRetryCount().ToString();
		sectionBox2.Checked = m_oSettings.GetIsEnabled();
		m_oMqttUser.Text = m_oSettings.GetServerName();
		// The stored value goes into Tag, while the visible Text is either empty or a fixed mask.
		m_oMqttPassword.Tag = m_oSettings.GetContactEmail();
		m_oMqttReceiveMode.SelectedIndex = ReceiveModeToItem(m_oSettings.GetStartMode());
		if (string.IsNullOrEmpty(m_oSettings.GetContactEmail()))
		{
			m_oMqttPassword.Text = string.Empty;
		}
		else
		{
			m_oMqttPassword.Text = @"************************";
		}

		// Done.
		m_bPasswordChanged = false;
		// Must stay after every assignment above, or the handlers fired by loading would leave an
		// untouched page marked as changed.
		m_bSettingsChanged = false;
	}

	/// <summary>
	/// Save prefs values.
	/// </summary>
	public bool SaveSettings ()
	{
		if (m_bSettingsChanged)
		{
			// An empty or non-numeric retry count is reported and nothing is written.
			int nRetryCount;
			// Parsing before SuspendSave means an abort leaves storage untouched and not
			// suspended; m_bSettingsChanged stays true, and the false result also stops
			// m_oBtnFilters_Click.
			if (!int.TryParse(m_oOwnerSign.Text, out nRetryCount))
			{
				BosMonErrorBox.Show("Sie müssen die Einstellungen oben korrigieren, bevor Sie fortfahren.");
				return false;
			}
			// Suspend saving until all values are set.
			m_oSettings.Storage.SuspendSave();
			// The finally block resumes saving even when a setter throws.
			try
			{
				// Text values are trimmed, e.g. " abc " is stored as "abc"; the password text
				// below is stored untrimmed.
				m_oSettings.SetListenAddress(m_oMqttTopic.Text.Trim());
				m_oSettings.SetLogFilePath(m_oMqttHost.Text.Trim());
				m_oSettings.SetRetryCount(nRetryCount);
				m_oSettings.SetIsEnabled(sectionBox2.Checked);
				m_oSettings.SetServerName(m_oMqttUser.Text.Trim());
				m_oSettings.SetStartMode(ItemToReceiveMode(m_oMqttReceiveMode.SelectedIndex));
				if (m_bPasswordChanged)
				{
					m_oSettings.SetContactEmail(m_oMqttPassword.Text);
				}
			}
			finally
			{
				m_oSettings.Storage.ResumeSave();
			}

			// Start a new worker session.
			try
			{
				// Runs only after ResumeSave. A failure is shown but the method still returns
				// true. Neither flag is reset here, so a later call writes again and starts
				// another session.
				m_oProcessor.CreateWorkerSession();
			}
			catch (Exception oException)
			{
				BosMonErrorBox.Show("Sie müssen die Einstellungen oben korrigieren, bevor Sie fortfahren.\n\n" + oException.Message);
			}
		}

		// Done.
		return true;
	}

	/// <summary>
	/// Nothing pending to reset.
	/// </summary>
	public void ResetPending()
	{
	}

	/// <summary>
	/// Receive Mode settings
	/// </summary>
	private void MqttReceiveMode_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Index 0 and any unlisted index fall to the default text; this also fires when
		// LoadSettings sets the index.
		switch (m_oMqttReceiveMode.SelectedIndex)
		{
			case 1:		m_oLblOk.Text = @"Es werden nur Fremdmeldungen gesendet oder empfangen.";		break;
			case 3:		m_oLblOk.Text = @"Es werden alle Meldungen gesendet oder empfangen.";			break;
			case 2:		m_oLblOk.Text = @"Es werden nur Eigenmeldungen gesendet oder empfangen.";		break;
			default:	m_oLblOk.Text = @"Es werden alle Meldungen gesendet oder empfangen.";			break;
		}
		m_bSettingsChanged = true;
	}

	/// <summary>
	/// Shared by the topic, host, retry-count and user boxes and by the section check box.
	/// </summary>
	private void Mqtt_SettingsChanged(object sender, EventArgs e)
	{
		m_bSettingsChanged = true;
	}

	private void MqttPassword_TextChanged(object sender, EventArgs e)
	{
		m_bPasswordChanged = true;
		m_bSettingsChanged = true;
	}

	/// <summary>
	/// A false SaveSettings result (unparsable retry count) stops here; if the controller then has
	/// no worker session, a message box replaces the dialog.
	/// </summary>
	private void m_oBtnFilters_Click(object sender, EventArgs e)
	{
		if (!SaveSettings()) return;
		if (m_oProcessor.GetWorkerSession() == null)
		{
			BosMonMessageBox.Show(StringResolver.GetString(-1844658550), StringResolver.GetString(-1844658524));
			return;
		}
		SendMessageForm oForm = new SendMessageForm(m_oProcessor);
		oForm.ShowDialog();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool bDisposing)
	{
		if (bDisposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(bDisposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.m_oBtnFilters = new System.Windows.Forms.Button();
		this.m_oLblOk = new System.Windows.Forms.Label();
		this.m_oMqttReceiveMode = new System.Windows.Forms.ComboBox();
		this.m_oLblMqttReceiveMode = new System.Windows.Forms.Label();
		this.m_oMqttPassword = new System.Windows.Forms.TextBox();
		this.m_oMqttUser = new System.Windows.Forms.TextBox();
		this.m_oLblMqttPassword = new System.Windows.Forms.Label();
		this.m_oLblMqttUser = new System.Windows.Forms.Label();
		this.m_oMqttTopic = new System.Windows.Forms.TextBox();
		this.m_oLblMqttTopic = new System.Windows.Forms.Label();
		this.m_oOwnerSign = new System.Windows.Forms.TextBox();
		this.m_oMqttHost = new System.Windows.Forms.TextBox();
		this.m_oLblOwnerSign = new System.Windows.Forms.Label();
		this.m_oLblMqttHost = new System.Windows.Forms.Label();
		this.sectionBox1 = new BosMon.Gui.BosMonSectionBox();
		this.sectionBox2 = new BosMon.Gui.BosMonSectionCheckBox();
		this.sectionBox1.ContentsPanel.SuspendLayout();
		this.sectionBox1.SuspendLayout();
		this.sectionBox2.ContentsPanel.SuspendLayout();
		this.sectionBox2.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_oBtnFilters
		// 
		this.m_oBtnFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.m_oBtnFilters.Location = new System.Drawing.Point(532, 265);
		this.m_oBtnFilters.Name = "m_oBtnFilters";
		this.m_oBtnFilters.Size = new System.Drawing.Size(75, 23);
		this.m_oBtnFilters.TabIndex = 16;
		this.m_oBtnFilters.Text = "F&ilter ...";
		this.m_oBtnFilters.UseVisualStyleBackColor = true;
		this.m_oBtnFilters.Click += new System.EventHandler(this.m_oBtnFilters_Click);
		// 
		// m_oLblOk
		// 
		this.m_oLblOk.AutoSize = true;
		this.m_oLblOk.Location = new System.Drawing.Point(172, 67);
		this.m_oLblOk.Name = "m_oLblOk";
		this.m_oLblOk.Size = new System.Drawing.Size(77, 15);
		this.m_oLblOk.TabIndex = 7;
		this.m_oLblOk.Text = "Klicken Sie auf OK, wenn Sie mit der Konfiguration fertig sind.";
		// 
		// m_oMqttReceiveMode
		// 
		this.m_oMqttReceiveMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.m_oMqttReceiveMode.FormattingEnabled = true;
		this.m_oMqttReceiveMode.Items.AddRange(new object[] {
		"Mitlesen in Eigenmeldungen und Fremdmeldungen",
		"Mitlesen in Fremdmeldungen",
		"Mitlesen in Eigenmeldungen",
		"Keinerlei Mitlesen"});
		this.m_oMqttReceiveMode.Location = new System.Drawing.Point(118, 90);
		this.m_oMqttReceiveMode.Name = "m_oMqttReceiveMode";
		this.m_oMqttReceiveMode.Size = new System.Drawing.Size(259, 21);
		this.m_oMqttReceiveMode.TabIndex = 9;
		this.m_oMqttReceiveMode.SelectedIndexChanged += new System.EventHandler(this.MqttReceiveMode_SelectedIndexChanged);
		// 
		// m_oLblMqttReceiveMode
		// 
		this.m_oLblMqttReceiveMode.AutoSize = true;
		this.m_oLblMqttReceiveMode.Location = new System.Drawing.Point(11, 93);
		this.m_oLblMqttReceiveMode.Name = "m_oLblMqttReceiveMode";
		this.m_oLblMqttReceiveMode.Size = new System.Drawing.Size(100, 15);
		this.m_oLblMqttReceiveMode.TabIndex = 8;
		this.m_oLblMqttReceiveMode.Text = "Empfangsmodus:";
		// 
		// m_oMqttPassword
		// 
		this.m_oMqttPassword.Location = new System.Drawing.Point(118, 41);
		this.m_oMqttPassword.Name = "m_oMqttPassword";
		this.m_oMqttPassword.PasswordChar = '*';
		this.m_oMqttPassword.Size = new System.Drawing.Size(259, 20);
		this.m_oMqttPassword.TabIndex = 15;
		this.m_oMqttPassword.TextChanged += new System.EventHandler(this.MqttPassword_TextChanged);
		// 
		// m_oMqttUser
		// 
		this.m_oMqttUser.Location = new System.Drawing.Point(118, 10);
		this.m_oMqttUser.Name = "m_oMqttUser";
		this.m_oMqttUser.Size = new System.Drawing.Size(259, 20);
		this.m_oMqttUser.TabIndex = 13;
		this.m_oMqttUser.TextChanged += new System.EventHandler(this.Mqtt_SettingsChanged);
		// 
		// m_oLblMqttPassword
		// 
		this.m_oLblMqttPassword.AutoSize = true;
		this.m_oLblMqttPassword.Location = new System.Drawing.Point(45, 44);
		this.m_oLblMqttPassword.Name = "m_oLblMqttPassword";
		this.m_oLblMqttPassword.Size = new System.Drawing.Size(60, 15);
		this.m_oLblMqttPassword.TabIndex = 14;
		this.m_oLblMqttPassword.Text = "Passwort:";
		// 
		// m_oLblMqttUser
		// 
		this.m_oLblMqttUser.AutoSize = true;
		this.m_oLblMqttUser.Location = new System.Drawing.Point(20, 13);
		this.m_oLblMqttUser.Name = "m_oLblMqttUser";
		this.m_oLblMqttUser.Size = new System.Drawing.Size(91, 15);
		this.m_oLblMqttUser.TabIndex = 12;
		this.m_oLblMqttUser.Text = "Username:";
		// 
		// m_oMqttTopic
		// 
		this.m_oMqttTopic.Location = new System.Drawing.Point(118, 8);
		this.m_oMqttTopic.Name = "m_oMqttTopic";
		this.m_oMqttTopic.Size = new System.Drawing.Size(259, 20);
		this.m_oMqttTopic.TabIndex = 2;
		this.m_oMqttTopic.TextChanged += new System.EventHandler(this.Mqtt_SettingsChanged);
		// 
		// m_oLblMqttTopic
		// 
		this.m_oLblMqttTopic.AutoSize = true;
		this.m_oLblMqttTopic.Location = new System.Drawing.Point(11, 11);
		this.m_oLblMqttTopic.Name = "m_oLblMqttTopic";
		this.m_oLblMqttTopic.Size = new System.Drawing.Size(101, 15);
		this.m_oLblMqttTopic.TabIndex = 1;
		this.m_oLblMqttTopic.Text = "MQTT Topic:";
		// 
		// m_oOwnerSign
		// 
		this.m_oOwnerSign.Location = new System.Drawing.Point(118, 64);
		this.m_oOwnerSign.Name = "m_oOwnerSign";
		this.m_oOwnerSign.Size = new System.Drawing.Size(48, 20);
		this.m_oOwnerSign.TabIndex = 6;
		this.m_oOwnerSign.TextChanged += new System.EventHandler(this.Mqtt_SettingsChanged);
		// 
		// m_oMqttHost
		// 
		this.m_oMqttHost.Location = new System.Drawing.Point(118, 37);
		this.m_oMqttHost.Name = "m_oMqttHost";
		this.m_oMqttHost.Size = new System.Drawing.Size(259, 20);
		this.m_oMqttHost.TabIndex = 4;
		this.m_oMqttHost.TextChanged += new System.EventHandler(this.Mqtt_SettingsChanged);
		// 
		// m_oLblOwnerSign
		// 
		this.m_oLblOwnerSign.AutoSize = true;
		this.m_oLblOwnerSign.Location = new System.Drawing.Point(69, 67);
		this.m_oLblOwnerSign.Name = "m_oLblOwnerSign";
		this.m_oLblOwnerSign.Size = new System.Drawing.Size(32, 15);
		this.m_oLblOwnerSign.TabIndex = 5;
		this.m_oLblOwnerSign.Text = "Standortkenner:";
		// 
		// m_oLblMqttHost
		// 
		this.m_oLblMqttHost.AutoSize = true;
		this.m_oLblMqttHost.Location = new System.Drawing.Point(57, 40);
		this.m_oLblMqttHost.Name = "m_oLblMqttHost";
		this.m_oLblMqttHost.Size = new System.Drawing.Size(45, 15);
		this.m_oLblMqttHost.TabIndex = 3;
		this.m_oLblMqttHost.Text = "Server A:";
		// 
		// sectionBox1
		// 
		this.sectionBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		// 
		// sectionBox1.ContentsPanel
		// 
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oLblMqttTopic);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oMqttTopic);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oLblOk);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oOwnerSign);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oMqttHost);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oMqttReceiveMode);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oLblOwnerSign);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oLblMqttHost);
		this.sectionBox1.ContentsPanel.Controls.Add(this.m_oLblMqttReceiveMode);
		this.sectionBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.sectionBox1.ContentsPanel.Enabled = true;
		this.sectionBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.sectionBox1.ContentsPanel.Name = "m_oHostMqttData";
		this.sectionBox1.ContentsPanel.Size = new System.Drawing.Size(604, 120);
		this.sectionBox1.ContentsPanel.TabIndex = 3;
		this.sectionBox1.ContentsPanel.Visible = true;
		this.sectionBox1.Location = new System.Drawing.Point(3, 3);
		this.sectionBox1.Name = "sectionBox1";
		this.sectionBox1.Size = new System.Drawing.Size(604, 148);
		this.sectionBox1.TabIndex = 17;
		this.sectionBox1.Title = "MQTT-Zugangsdaten";
		// 
		// sectionBox2
		// 
		this.sectionBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.sectionBox2.Checked = false;
		// 
		// sectionBox2.ContentsPanel
		// 
		this.sectionBox2.ContentsPanel.Controls.Add(this.m_oMqttPassword);
		this.sectionBox2.ContentsPanel.Controls.Add(this.m_oLblMqttUser);
		this.sectionBox2.ContentsPanel.Controls.Add(this.m_oMqttUser);
		this.sectionBox2.ContentsPanel.Controls.Add(this.m_oLblMqttPassword);
		this.sectionBox2.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.sectionBox2.ContentsPanel.Enabled = true;
		this.sectionBox2.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.sectionBox2.ContentsPanel.Name = "m_oMqttData";
		this.sectionBox2.ContentsPanel.Size = new System.Drawing.Size(604, 74);
		this.sectionBox2.ContentsPanel.TabIndex = 3;
		this.sectionBox2.ContentsPanel.Visible = true;
		this.sectionBox2.Location = new System.Drawing.Point(3, 157);
		this.sectionBox2.Name = "sectionBox2";
		this.sectionBox2.Size = new System.Drawing.Size(604, 102);
		this.sectionBox2.TabIndex = 18;
		this.sectionBox2.Title = "Fremdmeldungen";
		this.sectionBox2.CheckedChanged += new System.EventHandler(this.Mqtt_SettingsChanged);
		// 
		// ServerSettingsControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.sectionBox2);
		this.Controls.Add(this.sectionBox1);
		this.Controls.Add(this.m_oBtnFilters);
		this.Name = "Mon954JSZkbProcessorPreferencesPage";
		this.Size = new System.Drawing.Size(610, 455);
		this.sectionBox1.ContentsPanel.ResumeLayout(false);
		this.sectionBox1.ContentsPanel.PerformLayout();
		this.sectionBox1.ResumeLayout(false);
		this.sectionBox2.ContentsPanel.ResumeLayout(false);
		this.sectionBox2.ContentsPanel.PerformLayout();
		this.sectionBox2.ResumeLayout(false);
		this.ResumeLayout(false);

	}
}

/// <summary>
/// Dialog to select the telegram sources that are allowed.
/// </summary>
internal sealed class SourceSelectionForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Looked up by identifier in the constructor; FillSources enumerates its Sources.
    /// </summary>
    private BosMon.Data.Processors.ITelegramEventProcessor m_oTelegramEventProcessor;
    /// <summary>
    /// Null counts as no source allowed when filling; replaced by a new array only on closing after
    /// a change.
    /// </summary>
    private int[] m_oAllowedTelegramSources;
    /// <summary>
    /// Set by any ItemCheck, even one toggled back; chooses between OK with rebuilt ids and Cancel.
    /// </summary>
    private bool m_bListChanged;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.CheckedListBox lstSources;
    private System.Windows.Forms.Label lblSources;

    /// <summary>
    /// Constructor
    /// </summary>
    public SourceSelectionForm()
    {
        // Leaves the event processor null, so FillSources throws in Form_Load and the error box is
        // shown over an empty list.
        InitializeComponent();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="oAllowedTelegramSources">
    /// The allowed telegram sources
    /// </param>
    public SourceSelectionForm(int[] oAllowedTelegramSources) : this()
    {
        m_oTelegramEventProcessor = BosMon.Instance.Host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>(@"Mqtt8n3dp");
        m_oAllowedTelegramSources = oAllowedTelegramSources;
    }

    /// <summary>
    /// Sub class representing a list box item
    /// </summary>
    private sealed class SourceItem
    {
        public BosMon.Data.ITelegramSource source;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oTelegramSource">
        /// The source we should wrap
        /// </param>
        public SourceItem(BosMon.Data.ITelegramSource oTelegramSource)
        {
            source = oTelegramSource;
        }

        /// <summary>
        /// Return the source description for display.
        /// </summary>
        public override string ToString()
        {
            // CheckedListBox displays items through ToString, so this is the text each entry
            // shows.
            return source.SourceDescription;
        }
    }

    /// <summary>
    /// Retrieve the currently selected sources.
    /// </summary>
    public int[] GetSelectedIds()
    {
        // Returns the array passed in until the dialog closes after a change, then the rebuilt
        // one.
        return m_oAllowedTelegramSources;
    }

    /// <summary>
    /// Set the currently selected sources.
    /// </summary>
    /// <param name="oAllowedTelegramSources">
    /// The allowed telegram sources
    /// </param>
    public void SetSelectedIds(int[] oAllowedTelegramSources)
    {
        m_oAllowedTelegramSources = oAllowedTelegramSources;
    }

    /// <summary>
    /// Fill the sources in the list box
    /// </summary>
    private void FillSources()
    {
        int nInx;
        ITelegramSource oSource;

        lstSources.Items.Clear();
        foreach (ITelegramSource oItem in m_oTelegramEventProcessor.Sources)
        {
            oSource = oItem;
            nInx = lstSources.Items.Add(new SourceItem(oSource));
            // For example, allowed ids {3, 7} check the sources with Id 3 or 7. SetItemChecked
            // raises ItemCheck, so the change flag must be reset after filling.
            if ((m_oAllowedTelegramSources != null) && (Array.IndexOf(m_oAllowedTelegramSources, oSource.Id) >= 0))
            {
                lstSources.SetItemChecked(nInx, true);
            }
        }
    }

    /// <summary>
    /// Fill the sources from the list box
    /// </summary>
    private void ExtractSources()
    {
        ITelegramSource oSource;
        List<int> oSources;

        oSources = new List<int>();
        // Read at closing, so the array follows list order, e.g. checked sources 7 then 3 in the
        // list give {7, 3}.
        foreach (object oObject in lstSources.CheckedItems)
        {
            oSource = ((SourceItem)oObject).source;
            oSources.Add(oSource.Id);
        }
        m_oAllowedTelegramSources = oSources.ToArray();
    }

    /// <summary>
    /// Called before Window is shown.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        try
        {
            FillSources();
            // Must follow FillSources, whose pre-checking raises ItemCheck and would otherwise
            // mark an unchanged list as changed.
            m_bListChanged = false;
        }
        catch (Exception oException)
        {
            BosMonErrorBox.Show(oException);
        }
    }

    private void Form_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            // Every way of closing passes here; an untouched list yields Cancel and keeps the old
            // ids.
            if (m_bListChanged)
            {
                ExtractSources();
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }
        catch (Exception oException)
        {
            BosMonErrorBox.Show(oException);
        }
    }
    
    /// <summary>
    /// ItemCheck fires before the new state applies, so this only records that something changed.
    /// </summary>
    private void lstSources_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        m_bListChanged = true;
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        try
        {
            // Close raises FormClosing, where DialogResult is set.
            Close();
        }
        catch (Exception oException)
        {
            BosMonErrorBox.Show(oException);
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// AcceptButton makes Enter close through btnClose; Load and FormClosing are wired here.
    /// </summary>
    private void InitializeComponent()
    {
        this.btnClose = new System.Windows.Forms.Button();
        this.lstSources = new System.Windows.Forms.CheckedListBox();
        this.lblSources = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // btnClose
        // 
        this.btnClose.Location = new System.Drawing.Point(214, 206);
        this.btnClose.Name = "btnClose";
        this.btnClose.Size = new System.Drawing.Size(75, 23);
        this.btnClose.TabIndex = 0;
        this.btnClose.Text = "Close";
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
        // 
        // lstSources
        // 
        this.lstSources.FormattingEnabled = true;
        this.lstSources.Location = new System.Drawing.Point(2, 31);
        this.lstSources.Name = "lstSources";
        this.lstSources.Size = new System.Drawing.Size(287, 169);
        this.lstSources.TabIndex = 1;
        this.lstSources.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstSources_ItemCheck);
        // 
        // lblSources
        // 
        this.lblSources.AutoSize = true;
        this.lblSources.Location = new System.Drawing.Point(2, 12);
        this.lblSources.Name = "lblSources";
        this.lblSources.Size = new System.Drawing.Size(172, 13);
        this.lblSources.TabIndex = 2;
        this.lblSources.Text = "Allow telegrams from these sources:";
        // 
        // SourceSelectionForm
        // 
        this.AcceptButton = this.btnClose;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(292, 234);
        this.Controls.Add(this.lblSources);
        this.Controls.Add(this.lstSources);
        this.Controls.Add(this.btnClose);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "Mqtt8n3dp_PayloadEventListenerFilterSelectionForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Mqtt8n3dp_PayloadEventListener Filter";
        this.Load += new System.EventHandler(this.Form_Load);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_FormClosing);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
