/*
 * Edits the first bot configuration item of the plugin's section configuration through a
 * preferences page: the access text, the enabled flag, and the recipient mode, which is stored as
 * the item's interval. LoadSettings copies the item's values into the controls and then clears the
 * change flag. Edits to the text box, combo box or section checkbox set the flag, and SaveSettings
 * writes the values back and restarts the monitor only when it is set. The Load event and a
 * one-second timer, which runs only while the control is visible, refresh the information label
 * from the running monitor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;
using TelegramBot.Gui;
using Telegram.Bot.Types;

/// <summary>
/// Plugin preferences window.
/// </summary>
internal sealed partial class TelegramBotSettingsControl : UserControl, IPreferencesUserControl
{
	/// <summary>
	/// Help identifiers handed to the preferences window through the HelpLink property.
	/// </summary>
	private readonly HelpLink m_objHelpLink = HelpLink.CreateFromIdentifier("telbot.recipients","telbot.recipients.userid","telbot.settings");

	/// <summary>
	/// The bot integration.
	/// </summary>
	private TelegramBotIntegration m_objIntegration;

	/// <summary>
	/// Contains the plugin settings.
	/// </summary>
	private BosMonSectionsConfiguration m_objSettings;

	/// <summary>
	/// True if the settings have been changed.
	/// </summary>
	private bool m_blnChanged;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TextBox m_txtCode;
	private System.Windows.Forms.Label m_lbl0Code;
	private System.Windows.Forms.Label gbInfo;
	private System.Windows.Forms.Button m_cmdClearAllBots;
	private System.Windows.Forms.Timer m_tmrInfo;
	private System.Windows.Forms.Label m_lbl1;
	private System.Windows.Forms.ComboBox m_cboRecipientsMode;
	private System.Windows.Forms.Button m_cmdShowTelegramBotInformation;
	private System.Windows.Forms.Label m_lbl3;
	private System.Windows.Forms.Button m_cmdSendCode;
	private System.Windows.Forms.Label m_lbl2;
	private BosMonSectionCheckBox m_chkEnabled;
	private BosMonSectionBox gbSection;
	
	/// <summary>
	/// Initializes a new instance of this class.
	/// </summary>
	/// <param name="p_objIntegration">The bot integration object.</param>
	public TelegramBotSettingsControl(TelegramBotIntegration p_objIntegration)
	{
		if (p_objIntegration == null)
		{
			throw new BosMonArgumentNullException();
		}
		m_objIntegration = p_objIntegration;

		// The configuration is captured once here, and every later read and write uses item 0 of
		// it, so it must hold at least one item or indexing throws.
		if ((m_objSettings = m_objIntegration.Configuration) == null)
		{
			throw new BosMonArgumentNullException();
		}
		
		// Controls are built only after both null checks pass.
		InitializeComponent();
	}

	/// <summary>
	/// Gets a help link object to be used by the preferences window.
	/// </summary>
	public HelpLink HelpLink { get { return m_objHelpLink; } }
	
	/// <summary>
	/// Load settings for this page.
	/// </summary>
	public void LoadSettings()
	{
		m_txtCode.Text = m_objSettings.GetItems()[0].GetLabel();
		// Without a user license the section is shown unchecked, even when the stored item is
		// enabled.
		m_chkEnabled.Checked = m_objSettings.GetItems()[0].IsEnabled() && BosMon.Instance.Host.GetRegistrationData().HasUserLicense;

		IAddressListDescriptions objAddressListDescriptions = BosMon.Instance.Host.GetAddressManager().AddressListDescriptions;
		using (ComboBoxBeginEndUpdateHelper objHelper = new ComboBoxBeginEndUpdateHelper(m_cboRecipientsMode))
		{
			m_cboRecipientsMode.Items.Clear();
			foreach (string strItem in (IEnumerable<string>)objAddressListDescriptions)
			{
				int intNewIndex = m_cboRecipientsMode.Items.Add(strItem);
				// A combo index is selected when it equals the stored interval: with three
				// descriptions and an interval of 2, the third entry is selected. If none matches,
				// SelectedIndex stays -1 after Clear, and SaveSettings would store that.
				if (intNewIndex == m_objSettings.GetItems()[0].GetInterval())
				{
					m_cboRecipientsMode.SelectedIndex = intNewIndex;
				}
			}
		}
		// Filling the controls raises TextChanged and SelectedIndexChanged, which set the flag, so
		// it is reset last to keep an unedited page from saving.
		m_blnChanged = false;
	}

	/// <summary>
	/// Save settings for this page.
	/// </summary>
	/// <returns>True if all the settings are valid (it's always valid).</returns>
	public bool SaveSettings()
	{
		// An unchanged page skips both the write and the monitor restart.
		if (m_blnChanged)
		{
			BotConfiguration objAPS = m_objSettings.GetItems()[0];

			objAPS.SetLabel(m_txtCode.Text);
			m_objSettings.GetItems()[0].SetEnabled(m_chkEnabled.Checked);
			m_objSettings.GetItems()[0].SetInterval(m_cboRecipientsMode.SelectedIndex);

			// The monitor is stopped first so that the restart picks up the values just written to
			// the item.
			m_objIntegration.StopMonitor();
			m_objIntegration.StartMonitor(m_objSettings.GetItems()[0]);
		}
		// Always true, so this page never blocks the preferences from closing.
		return true;
	}

	/// <summary>
	/// Resets the view.
	/// </summary>
	public void ResetView()
	{
	}
	
	/// <summary>
	/// Refresh status part of the user interface.
	/// </summary>
	private void UpdateStatus()
	{
		// The null-conditional calls let a missing integration, monitor or bot user end in the
		// fallback text instead of throwing.
		User objUser = m_objIntegration?.GetMonitor()?.GetBotUser();
		if (objUser == null)
		{
			gbInfo.Text = "Not licensed";
			return;
		}

		string strBots = string.Empty;
		foreach (ChatContext objChatContext in m_objIntegration.GetMonitor().GetChatSessions().Values)
		{
			// Titles are joined with CRLF so that each chat session appears on its own line of the
			// label.
			if (strBots.Length > 0)
			{
				strBots += "\r\n";
			}
			strBots += objChatContext.GetChatTitle();
		}

		gbInfo.Text = "Telegram Bot (ver. 1.0)\r\nBot: " + objUser.Username + " [" + string.Format("ID {0}", objUser.Id) + "]\r\nMonitoring users and recipients:\r\n" + strBots;
	}

	/// <summary>
	/// Load event.
	/// </summary>
	/// <param name="sender">Object that generated the event.</param>
	/// <param name="e">Event arguments.</param>
	private void clsPreferencesDlgPage_Load(object sender, EventArgs e)
	{
		UpdateStatus();
	}

	/// <summary>
	/// Tick event.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event arguments.</param>
	private void m_tmrInfo_Tick(object sender, EventArgs e)
	{
		UpdateStatus();
	}

	/// <summary>
	/// Click event: clears the bot's token (saved, the bot no longer starts).
	/// </summary>
	private void m_cmdClearAllBots_Click(object sender, EventArgs e)
	{
		m_txtCode.Text = string.Empty;
		// TextChanged fires only when the text actually changes, so the flag is set here
		// explicitly for a box that was already empty.
		m_blnChanged = true;
	}

	private void m_txtCheckCode_TextChanged(object sender, EventArgs e)
	{
		m_blnChanged = true;
	}

	private void m_cboDefaultMode_SelectedIndexChanged(object sender, EventArgs e)
	{
		m_blnChanged = true;
	}

	/// <summary>
	/// Click event.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event arguments.</param>
	private void m_cmdShowTelegramBotInformation_Click(object sender, EventArgs e)
	{
		TelegramBotInformationDlg p = new TelegramBotInformationDlg();
		p.ShowDialog();
	}

	/// <summary>
	/// Click event.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event arguments.</param>
	private void m_cmdSendCode_Click(object sender, EventArgs e)
	{
		AccountListForm objAccountListForm = new AccountListForm(m_objSettings);
		// Only an OK result restarts the monitor with item 0; Cancel leaves it running unchanged.
		if (objAccountListForm.ShowDialog() == DialogResult.OK)
		{
			// The bot has to be restarted to use the changed accounts.
			m_objIntegration.StopMonitor();
			m_objIntegration.StartMonitor(m_objSettings.GetItems()[0]);
		}
	}

	private void m_chkEnabled_CheckedChanged(object sender, EventArgs e)
	{
		if (m_chkEnabled.Checked)
		{
			// Checking the box without a user license offers to open a page and then reverts the
			// checkbox.
			if (!BosMon.Instance.Host.GetRegistrationData().HasUserLicense)
			{
				try
				{
					if (BosMonMessageBox.Show(
								ResourceStrings2.GetString(694529046),
								ResourceStrings2.GetString(694529531),
								MessageBoxButtons.OKCancel,
								MessageBoxIcon.Exclamation
								) == DialogResult.OK)
					{
						System.Diagnostics.Process.Start(ResourceStrings2.GetString(694529288));
					}
				}
				finally
				{
					// Also when the link can't be opened: setting Checked here raises this handler
					// again, which then takes the unchecked path and sets the change flag.
					m_chkEnabled.Checked = false;
				}
				// The checked path returns without setting the flag itself; the reentrant
				// unchecked call sets it instead.
				return;
			}
		}
		m_blnChanged = true;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">True if managed resources should be disposed.</param>
	protected override void Dispose( bool disposing )
	{
		// Components in the container, such as the timer, are released only on explicit disposal,
		// not from a finalizer.
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	
	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.m_cmdSendCode = new System.Windows.Forms.Button();
		this.m_lbl2 = new System.Windows.Forms.Label();
		this.m_lbl3 = new System.Windows.Forms.Label();
		this.m_cmdShowTelegramBotInformation = new System.Windows.Forms.Button();
		this.m_lbl1 = new System.Windows.Forms.Label();
		this.m_cboRecipientsMode = new System.Windows.Forms.ComboBox();
		this.m_cmdClearAllBots = new System.Windows.Forms.Button();
		this.m_txtCode = new System.Windows.Forms.TextBox();
		this.m_lbl0Code = new System.Windows.Forms.Label();
		this.gbInfo = new System.Windows.Forms.Label();
		this.m_tmrInfo = new System.Windows.Forms.Timer(this.components);
		this.m_chkEnabled = new BosMon.Gui.BosMonSectionCheckBox();
		this.gbSection = new BosMon.Gui.BosMonSectionBox();
		this.m_chkEnabled.ContentsPanel.SuspendLayout();
		this.m_chkEnabled.SuspendLayout();
		this.gbSection.ContentsPanel.SuspendLayout();
		this.gbSection.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_cmdSendCode
		// 
		this.m_cmdSendCode.Location = new System.Drawing.Point(106, 91);
		this.m_cmdSendCode.Name = "m_cmdSendCode";
		this.m_cmdSendCode.Size = new System.Drawing.Size(76, 23);
		this.m_cmdSendCode.TabIndex = 27;
		this.m_cmdSendCode.Text = "Click here";
		this.m_cmdSendCode.UseVisualStyleBackColor = true;
		this.m_cmdSendCode.Click += new System.EventHandler(this.m_cmdSendCode_Click);
		// 
		// m_lbl2
		// 
		this.m_lbl2.AutoSize = true;
		this.m_lbl2.Location = new System.Drawing.Point(3, 96);
		this.m_lbl2.Name = "m_lbl2";
		this.m_lbl2.Size = new System.Drawing.Size(81, 15);
		this.m_lbl2.TabIndex = 26;
		this.m_lbl2.Text = "Access to bot:";
		// 
		// m_lbl3
		// 
		this.m_lbl3.AutoSize = true;
		this.m_lbl3.Location = new System.Drawing.Point(3, 66);
		this.m_lbl3.Name = "m_lbl3";
		this.m_lbl3.Size = new System.Drawing.Size(97, 15);
		this.m_lbl3.TabIndex = 25;
		this.m_lbl3.Text = "About Telegram:";
		// 
		// m_cmdShowTelegramBotInformation
		// 
		this.m_cmdShowTelegramBotInformation.Location = new System.Drawing.Point(106, 61);
		this.m_cmdShowTelegramBotInformation.Name = "m_cmdShowTelegramBotInformation";
		this.m_cmdShowTelegramBotInformation.Size = new System.Drawing.Size(76, 23);
		this.m_cmdShowTelegramBotInformation.TabIndex = 24;
		this.m_cmdShowTelegramBotInformation.Text = "Click here";
		this.m_cmdShowTelegramBotInformation.UseVisualStyleBackColor = true;
		this.m_cmdShowTelegramBotInformation.Click += new System.EventHandler(this.m_cmdShowTelegramBotInformation_Click);
		// 
		// m_lbl1
		// 
		this.m_lbl1.AutoSize = true;
		this.m_lbl1.Location = new System.Drawing.Point(3, 37);
		this.m_lbl1.Name = "m_lbl1";
		this.m_lbl1.Size = new System.Drawing.Size(69, 15);
		this.m_lbl1.TabIndex = 23;
		this.m_lbl1.Text = "Recipients:";
		// 
		// m_cboRecipientsMode
		// 
		this.m_cboRecipientsMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.m_cboRecipientsMode.FormattingEnabled = true;
		this.m_cboRecipientsMode.Location = new System.Drawing.Point(107, 34);
		this.m_cboRecipientsMode.Name = "m_cboRecipientsMode";
		this.m_cboRecipientsMode.Size = new System.Drawing.Size(164, 21);
		this.m_cboRecipientsMode.TabIndex = 22;
		this.m_cboRecipientsMode.SelectedIndexChanged += new EventHandler(this.m_cboDefaultMode_SelectedIndexChanged);
		// 
		// m_cmdClearAllBots
		// 
		this.m_cmdClearAllBots.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
		this.m_cmdClearAllBots.Location = new System.Drawing.Point(526, 32);
		this.m_cmdClearAllBots.Name = "m_cmdClearAllBots";
		this.m_cmdClearAllBots.Size = new System.Drawing.Size(75, 23);
		this.m_cmdClearAllBots.TabIndex = 18;
		this.m_cmdClearAllBots.Text = "Clear all";
		this.m_cmdClearAllBots.UseVisualStyleBackColor = true;
		this.m_cmdClearAllBots.Click += new System.EventHandler(this.m_cmdClearAllBots_Click);
		// 
		// m_txtCode
		// 
		this.m_txtCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.m_txtCode.Location = new System.Drawing.Point(107, 6);
		this.m_txtCode.Name = "m_txtCode";
		this.m_txtCode.Size = new System.Drawing.Size(494, 20);
		this.m_txtCode.TabIndex = 17;
		this.m_txtCode.TextChanged += new System.EventHandler(this.m_txtCheckCode_TextChanged);
		// 
		// m_lbl0Code
		// 
		this.m_lbl0Code.AutoSize = true;
		this.m_lbl0Code.Location = new System.Drawing.Point(3, 9);
		this.m_lbl0Code.Name = "m_lbl0Code";
		this.m_lbl0Code.Size = new System.Drawing.Size(51, 15);
		this.m_lbl0Code.TabIndex = 16;
		this.m_lbl0Code.Text = "Access:";
		// 
		// gbInfo
		// 
		this.gbInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.gbInfo.BackColor = System.Drawing.SystemColors.Window;
		this.gbInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.gbInfo.Location = new System.Drawing.Point(3, 6);
		this.gbInfo.Name = "gbInfo";
		this.gbInfo.Size = new System.Drawing.Size(598, 238);
		this.gbInfo.TabIndex = 20;
		// 
		// m_tmrInfo
		// 
		this.m_tmrInfo.Interval = 1000;
		this.m_tmrInfo.Tick += new System.EventHandler(this.m_tmrInfo_Tick);
		// 
		// m_chkEnabled
		// 
		this.m_chkEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.m_chkEnabled.Checked = false;
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_cmdSendCode);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_lbl0Code);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_lbl2);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_txtCode);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_lbl3);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_cmdClearAllBots);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_cmdShowTelegramBotInformation);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_cboRecipientsMode);
		this.m_chkEnabled.ContentsPanel.Controls.Add(this.m_lbl1);
		this.m_chkEnabled.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_chkEnabled.ContentsPanel.Enabled = true;
		this.m_chkEnabled.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.m_chkEnabled.ContentsPanel.Name = "ContentsPanel";
		this.m_chkEnabled.ContentsPanel.Size = new System.Drawing.Size(604, 120);
		this.m_chkEnabled.ContentsPanel.TabIndex = 3;
		this.m_chkEnabled.ContentsPanel.Visible = true;
		this.m_chkEnabled.Location = new System.Drawing.Point(3, 3);
		this.m_chkEnabled.Name = "m_chkEnabled";
		this.m_chkEnabled.Size = new System.Drawing.Size(604, 148);
		this.m_chkEnabled.TabIndex = 22;
		this.m_chkEnabled.Title = "Telegram Bot";
		this.m_chkEnabled.CheckedChanged += new EventHandler(this.m_chkEnabled_CheckedChanged);
		// 
		// gbSection
		// 
		this.gbSection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.gbSection.ContentsPanel.Controls.Add(this.gbInfo);
		this.gbSection.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.gbSection.ContentsPanel.Enabled = true;
		this.gbSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.gbSection.ContentsPanel.Name = "ContentsPanel";
		this.gbSection.ContentsPanel.Size = new System.Drawing.Size(604, 248);
		this.gbSection.ContentsPanel.TabIndex = 3;
		this.gbSection.ContentsPanel.Visible = true;
		this.gbSection.Location = new System.Drawing.Point(3, 157);
		this.gbSection.Name = "gbSection";
		this.gbSection.Size = new System.Drawing.Size(604, 276);
		this.gbSection.TabIndex = 23;
		this.gbSection.Title = "Information";
		// 
		// TelegramBotSettingsControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.gbSection);
		this.Controls.Add(this.m_chkEnabled);
		this.Name = "clsPreferencesControl";
		this.Size = new System.Drawing.Size(610, 455);
		this.VisibleChanged += new EventHandler((sender, e) => { this.m_tmrInfo.Enabled = this.Visible; });
		this.m_chkEnabled.ContentsPanel.ResumeLayout(false);
		this.m_chkEnabled.ContentsPanel.PerformLayout();
		this.m_chkEnabled.ResumeLayout(false);
		this.gbSection.ContentsPanel.ResumeLayout(false);
		this.gbSection.ResumeLayout(false);
		this.ResumeLayout(false);

		Load += new EventHandler(clsPreferencesDlgPage_Load);
	}
	#endregion
}
