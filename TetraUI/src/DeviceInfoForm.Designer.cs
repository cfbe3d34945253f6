using System;
using System.Windows.Forms;
using TetraInput;
using Strings = TetraUI.Gui.Strings;

sealed partial class DeviceInfoForm
{
	/// <summary>
	/// Erforderliche Designervariable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Verwendete Ressourcen bereinigen.
	/// </summary>
	/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Vom Windows Form-Designer generierter Code

	/// <summary>
	/// Erforderliche Methode für die Designerunterstützung.
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.m_ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.m_ContextMenu_Copy = new System.Windows.Forms.ToolStripMenuItem();
		this.m_ListView = new BosMon.Gui.BosMonListView();
		this.m_ListView_Header_Parameter = new System.Windows.Forms.ColumnHeader();
		this.m_ListView_Header_Values = new System.Windows.Forms.ColumnHeader();
		this.m_BatteryStatusBar = new DorvoTor.Gui.DorvoTorVerticalProgressBar();
		this.m_SignalStrengthBar = new DorvoTor.Gui.DorvoTorVerticalProgressBar();
		this.m_Bat_Label = new System.Windows.Forms.Label();
		this.m_SigLabel = new System.Windows.Forms.Label();
		this.m_Timer = new System.Windows.Forms.Timer(this.components);
		this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
		this.m_ManagePhoneButton = new System.Windows.Forms.Button();
		this.m_ShowSendSdsDlg = new System.Windows.Forms.Button();
		this.m_ShowCommunicationDialogButton = new System.Windows.Forms.Button();
		this.m_ContextMenu.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_ContextMenu
		// 
		this.m_ContextMenu.ImageScalingSize = new System.Drawing.Size(18, 18);
		this.m_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.m_ContextMenu_Copy });
		this.m_ContextMenu.Name = "m_ContextMenu";
		this.m_ContextMenu.Size = new System.Drawing.Size(241, 26);
		this.m_ContextMenu.Opening += this.HandleListContextMenuOpening;
		// 
		// m_ContextMenu_Copy
		// 
		this.m_ContextMenu_Copy.Name = "m_ContextMenu_Copy";
		this.m_ContextMenu_Copy.Size = new System.Drawing.Size(240, 22);
		this.m_ContextMenu_Copy.Text = TetraUI.Gui.Strings.ContextMenu_Copy_Text;
		this.m_ContextMenu_Copy.Click += this.HandleCopySelectedItemToClipboard;
		// 
		// m_ListView
		// 
		this.m_ListView.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.m_ListView.AutoSizeLastColumn = true;
		this.m_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.m_ListView_Header_Parameter, this.m_ListView_Header_Values });
		this.m_ListView.ContextMenuStrip = this.m_ContextMenu;
		this.m_ListView.DoubleClickActivation = false;
		this.m_ListView.FullRowSelect = true;
		this.m_ListView.GridLines = true;
		this.m_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.m_ListView.HideSelection = false;
		this.m_ListView.Location = new System.Drawing.Point(1, 86);
		this.m_ListView.Name = "m_ListView";
		this.m_ListView.Size = new System.Drawing.Size(380, 174);
		this.m_ListView.TabIndex = 35;
		this.m_ListView.UseCompatibleStateImageBehavior = false;
		this.m_ListView.View = System.Windows.Forms.View.Details;
		// 
		// m_ListView_Header_Parameter
		// 
		this.m_ListView_Header_Parameter.Text = TetraUI.Gui.Strings.MessageInfoDlg_ListView_Header_Parameters;
		this.m_ListView_Header_Parameter.Width = 86;
		// 
		// m_ListView_Header_Values
		// 
		this.m_ListView_Header_Values.Text = TetraUI.Gui.Strings.MessageInfoDlg_ListView_Header_Values;
		this.m_ListView_Header_Values.Width = 290;
		// 
		// m_BatteryStatusBar
		// 
		this.m_BatteryStatusBar.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.m_BatteryStatusBar.Location = new System.Drawing.Point(356, 2);
		this.m_BatteryStatusBar.Name = "m_BatteryStatusBar";
		this.m_BatteryStatusBar.Size = new System.Drawing.Size(19, 44);
		this.m_BatteryStatusBar.TabIndex = 36;
		this.m_BatteryStatusBar.Value = 50;
		// 
		// m_SignalStrengthBar
		// 
		this.m_SignalStrengthBar.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.m_SignalStrengthBar.Location = new System.Drawing.Point(327, 2);
		this.m_SignalStrengthBar.Name = "m_SignalStrengthBar";
		this.m_SignalStrengthBar.Size = new System.Drawing.Size(19, 44);
		this.m_SignalStrengthBar.TabIndex = 37;
		this.m_SignalStrengthBar.Value = 50;
		// 
		// m_Bat_Label
		// 
		this.m_Bat_Label.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.m_Bat_Label.AutoSize = true;
		this.m_Bat_Label.Location = new System.Drawing.Point(352, 49);
		this.m_Bat_Label.Name = "m_Bat_Label";
		this.m_Bat_Label.Size = new System.Drawing.Size(28, 13);
		this.m_Bat_Label.TabIndex = 38;
		this.m_Bat_Label.Text = Strings.MessageInfoDlg_BatteryLabel;
		// 
		// m_SigLabel
		// 
		this.m_SigLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.m_SigLabel.AutoSize = true;
		this.m_SigLabel.Location = new System.Drawing.Point(326, 49);
		this.m_SigLabel.Name = "m_SigLabel";
		this.m_SigLabel.Size = new System.Drawing.Size(22, 13);
		this.m_SigLabel.TabIndex = 39;
		this.m_SigLabel.Text = Strings.MessageInfoDlg_SignalStrengthLabel;
		// 
		// m_Timer
		// 
		this.m_Timer.Interval = 1000;
		this.m_Timer.Tick += this.HandleTimerTick;
		// 
		// m_ManagePhoneButton
		// 
		this.m_ManagePhoneButton.Image = ImageResources.GetSignalBitmap();
		this.m_ManagePhoneButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
		this.m_ManagePhoneButton.Location = new System.Drawing.Point(74, 2);
		this.m_ManagePhoneButton.Margin = new System.Windows.Forms.Padding(2);
		this.m_ManagePhoneButton.Name = "m_ManagePhoneButton";
		this.m_ManagePhoneButton.Size = new System.Drawing.Size(68, 59);
		this.m_ManagePhoneButton.TabIndex = 42;
		this.m_ManagePhoneButton.Text = TetraUI.Gui.Strings.ManagePhoneButton;
		this.m_ManagePhoneButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
		this.m_ManagePhoneButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
		this.m_ManagePhoneButton.UseVisualStyleBackColor = true;
		this.m_ManagePhoneButton.Click += delegate(object o, EventArgs a) {
			var formCommunication = TetraInputPlugin.ShowCommunicationDialog(this.Port);
		};
		// 
		// m_ShowSendSdsDlg
		// 
		this.m_ShowSendSdsDlg.Image = ImageResources.GetMapBitmap();
		this.m_ShowSendSdsDlg.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
		this.m_ShowSendSdsDlg.Location = new System.Drawing.Point(1, 2);
		this.m_ShowSendSdsDlg.Name = "m_ShowSendSdsDlg";
		this.m_ShowSendSdsDlg.Size = new System.Drawing.Size(68, 59);
		this.m_ShowSendSdsDlg.TabIndex = 40;
		this.m_ShowSendSdsDlg.Text = TetraUI.Gui.Strings.SendSdsTitle;
		this.m_ShowSendSdsDlg.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
		this.m_ShowSendSdsDlg.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
		this.m_ShowSendSdsDlg.UseVisualStyleBackColor = true;
		this.m_ShowSendSdsDlg.Click += this.HandleSendSdsClkck;
		// 
		// m_ShowCommunicationDialogButton
		// 
		this.m_ShowCommunicationDialogButton.Image = ImageResources.GetSignalBitmap();
		this.m_ShowCommunicationDialogButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
		this.m_ShowCommunicationDialogButton.Location = new System.Drawing.Point(146, 3);
		this.m_ShowCommunicationDialogButton.Margin = new System.Windows.Forms.Padding(2);
		this.m_ShowCommunicationDialogButton.Name = "m_ShowCommunicationDialogButton";
		this.m_ShowCommunicationDialogButton.Size = new System.Drawing.Size(68, 59);
		this.m_ShowCommunicationDialogButton.TabIndex = 43;
		this.m_ShowCommunicationDialogButton.Text = TetraUI.Gui.Strings.MessageInfoDlg_Header_GroupAssignments;
		this.m_ShowCommunicationDialogButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
		this.m_ShowCommunicationDialogButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
		this.m_ShowCommunicationDialogButton.UseVisualStyleBackColor = true;
		this.m_ShowCommunicationDialogButton.Click += this.HandleManageCallFormShown;
		// 
		// DeviceInfoForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(384, 271);
		this.Controls.Add(this.m_ShowCommunicationDialogButton);
		this.Controls.Add(this.m_ManagePhoneButton);
		this.Controls.Add(this.m_ShowSendSdsDlg);
		this.Controls.Add(this.m_SigLabel);
		this.Controls.Add(this.m_Bat_Label);
		this.Controls.Add(this.m_SignalStrengthBar);
		this.Controls.Add(this.m_BatteryStatusBar);
		this.Controls.Add(this.m_ListView);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.MinimumSize = new System.Drawing.Size(400, 310);
		this.Name = "MessageInfoDlg";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.Text = TetraUI.Gui.Strings.MessageInfoDlg_Title;
		this.FormClosed += delegate(object sender, FormClosedEventArgs e) { this.m_Timer.Enabled = false; };
		this.Load += this.HandleLoad;
		this.m_ContextMenu.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion

	private System.Windows.Forms.ContextMenuStrip m_ContextMenu;
	private System.Windows.Forms.ToolStripMenuItem m_ContextMenu_Copy;
	private BosMon.Gui.BosMonListView m_ListView;
	private System.Windows.Forms.ColumnHeader m_ListView_Header_Parameter;
	private System.Windows.Forms.ColumnHeader m_ListView_Header_Values;
	private DorvoTor.Gui.DorvoTorVerticalProgressBar m_BatteryStatusBar;
	private DorvoTor.Gui.DorvoTorVerticalProgressBar m_SignalStrengthBar;
	private System.Windows.Forms.Label m_Bat_Label;
	private System.Windows.Forms.Label m_SigLabel;
	private System.Windows.Forms.Timer m_Timer;
	private System.Windows.Forms.Button m_ShowSendSdsDlg;
	private System.Windows.Forms.ToolTip m_ToolTip;
	private System.Windows.Forms.Button m_ManagePhoneButton;
	private System.Windows.Forms.Button m_ShowCommunicationDialogButton;
}
