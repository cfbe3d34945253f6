using BosMon.Data;
using BosMon.Gui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

partial class TetraMonitorForm {
	/// <summary>
	/// Designer variable used to keep track of non-visual components.
	/// </summary>
	private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button bOK;
    private BosMonListView lvStatus;
    private System.Windows.Forms.ColumnHeader chStatusEvent;
    private System.Windows.Forms.Timer refreshTimer;
    private System.Windows.Forms.Label lblRawCommand;
    private System.Windows.Forms.TextBox tbRawCommand;
    private System.Windows.Forms.Button bSendRaw;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tpCalls;
    private BosMonListView lvCalls;
    private System.Windows.Forms.ColumnHeader chCallsDate;
    private System.Windows.Forms.ColumnHeader chCallsEvent;
    private System.Windows.Forms.TabPage tpStatus;
    private System.Windows.Forms.TabPage tpDevice;
    private BosMonListView lvInfo;
    private System.Windows.Forms.ColumnHeader chAttribute;
    private System.Windows.Forms.ColumnHeader chValue;
    private System.Windows.Forms.PictureBox pStatus;
    private System.Windows.Forms.TreeView tvGroupList;
    private System.Windows.Forms.Label lblGroupList;
    private System.Windows.Forms.Label labelTalking;
    private System.Windows.Forms.Label lblTalking;
    private System.Windows.Forms.ColumnHeader chStatusDate;
    private ImageList ilStatus;
    private System.Windows.Forms.ColumnHeader chStatusPriority;
    private BosMonListView lvTalking;
    private ColumnHeader chTalkingDate;
    private ColumnHeader chTalkingId;
    private ColumnHeader chTalkingOpta;
    private ColumnHeader chTalkingDuration;

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
		if(disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        FormImages resources = new FormImages();
        this.bOK = new System.Windows.Forms.Button();
        this.refreshTimer = new System.Windows.Forms.Timer(this.components);
        this.lblRawCommand = new System.Windows.Forms.Label();
        this.tbRawCommand = new System.Windows.Forms.TextBox();
        this.bSendRaw = new System.Windows.Forms.Button();
        this.tabControl = new System.Windows.Forms.TabControl();
        this.tpDevice = new System.Windows.Forms.TabPage();
        this.lvTalking = new BosMon.Gui.BosMonListView();
        this.chTalkingDate = new System.Windows.Forms.ColumnHeader();
        this.chTalkingId = new System.Windows.Forms.ColumnHeader();
        this.chTalkingOpta = new System.Windows.Forms.ColumnHeader();
        this.chTalkingDuration = new System.Windows.Forms.ColumnHeader();
        this.labelTalking = new System.Windows.Forms.Label();
        this.lblTalking = new System.Windows.Forms.Label();
        this.lblGroupList = new System.Windows.Forms.Label();
        this.tvGroupList = new System.Windows.Forms.TreeView();
        this.lvInfo = new BosMon.Gui.BosMonListView();
        this.chAttribute = new System.Windows.Forms.ColumnHeader();
        this.chValue = new System.Windows.Forms.ColumnHeader();
        this.pStatus = new System.Windows.Forms.PictureBox();
        this.tpCalls = new System.Windows.Forms.TabPage();
        this.lvCalls = new BosMon.Gui.BosMonListView();
        this.chCallsDate = new System.Windows.Forms.ColumnHeader();
        this.chCallsEvent = new System.Windows.Forms.ColumnHeader();
        this.tpStatus = new System.Windows.Forms.TabPage();
        this.lvStatus = new BosMon.Gui.BosMonListView();
        this.chStatusDate = new System.Windows.Forms.ColumnHeader();
        this.chStatusEvent = new System.Windows.Forms.ColumnHeader();
        this.chStatusPriority = new System.Windows.Forms.ColumnHeader();
        this.ilStatus = new System.Windows.Forms.ImageList(this.components);
        this.tabControl.SuspendLayout();
        this.tpDevice.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pStatus)).BeginInit();
        this.tpCalls.SuspendLayout();
        this.tpStatus.SuspendLayout();
        this.SuspendLayout();
        // 
        // bOK
        // 
        this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.bOK.Location = new System.Drawing.Point(722, 387);
        this.bOK.Name = "bOK";
        this.bOK.Size = new System.Drawing.Size(75, 23);
        this.bOK.TabIndex = 0;
        this.bOK.Text = "Close";
        this.bOK.UseVisualStyleBackColor = true;
        this.bOK.Click += new System.EventHandler(this.bOK_Click);
        // 
        // refreshTimer
        // 
        this.refreshTimer.Enabled = true;
        this.refreshTimer.Interval = 1000;
        this.refreshTimer.Tick += new System.EventHandler(
            (object sender, EventArgs e) => {
                if(currentTalking != null) {
                    ShowCurrentTalking(currentTalking);
                }
            }
        );
        // 
        // lblRawCommand
        // 
        this.lblRawCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
        this.lblRawCommand.AutoSize = true;
        this.lblRawCommand.Location = new System.Drawing.Point(14, 363);
        this.lblRawCommand.Name = "label2";
        this.lblRawCommand.Size = new System.Drawing.Size(63, 13);
        this.lblRawCommand.TabIndex = 2;
        this.lblRawCommand.Text = "Raw command";
        // 
        // tbRawCommand
        // 
        this.tbRawCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tbRawCommand.Location = new System.Drawing.Point(83, 360);
        this.tbRawCommand.Name = "textBox1";
        this.tbRawCommand.Size = new System.Drawing.Size(628, 20);
        this.tbRawCommand.TabIndex = 3;
        this.tbRawCommand.TextChanged += new System.EventHandler(this.tbRawCommand_TextChanged);
        // 
        // bSendRaw
        // 
        this.bSendRaw.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.bSendRaw.Enabled = false;
        this.bSendRaw.Location = new System.Drawing.Point(722, 358);
        this.bSendRaw.Name = "bOKRaw";
        this.bSendRaw.Size = new System.Drawing.Size(75, 23);
        this.bSendRaw.TabIndex = 4;
        this.bSendRaw.Text = "Send";
        this.bSendRaw.UseVisualStyleBackColor = true;
        this.bSendRaw.Click += new System.EventHandler(this.bSendRaw_Click);
        // 
        // tabControl
        // 
        this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tabControl.Controls.Add(this.tpDevice);
        this.tabControl.Controls.Add(this.tpCalls);
        this.tabControl.Controls.Add(this.tpStatus);
        this.tabControl.Location = new System.Drawing.Point(2, 2);
        this.tabControl.Name = "tabControl1";
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new System.Drawing.Size(795, 350);
        this.tabControl.TabIndex = 5;
        // 
        // tpDevice
        // 
        this.tpDevice.Controls.Add(this.lvTalking);
        this.tpDevice.Controls.Add(this.labelTalking);
        this.tpDevice.Controls.Add(this.lblTalking);
        this.tpDevice.Controls.Add(this.lblGroupList);
        this.tpDevice.Controls.Add(this.tvGroupList);
        this.tpDevice.Controls.Add(this.lvInfo);
        this.tpDevice.Controls.Add(this.pStatus);
        this.tpDevice.Location = new System.Drawing.Point(4, 22);
        this.tpDevice.Name = "tabPage1";
        this.tpDevice.Padding = new System.Windows.Forms.Padding(3);
        this.tpDevice.Size = new System.Drawing.Size(787, 324);
        this.tpDevice.TabIndex = 2;
        this.tpDevice.Text = "Device";
        this.tpDevice.UseVisualStyleBackColor = true;
        // 
        // lvTalking
        // 
        this.lvTalking.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chTalkingDate,
        this.chTalkingId,
        this.chTalkingOpta,
        this.chTalkingDuration});
        this.lvTalking.DoubleClickActivation = false;
        this.lvTalking.HideSelection = false;
        this.lvTalking.Location = new System.Drawing.Point(11, 119);
        this.lvTalking.Name = "lvInfoResult";
        this.lvTalking.Size = new System.Drawing.Size(252, 199);
        this.lvTalking.TabIndex = 10;
        this.lvTalking.UseCompatibleStateImageBehavior = false;
        this.lvTalking.View = System.Windows.Forms.View.Details;
        // 
        // chTalkingDate
        // 
        this.chTalkingDate.Text = "Date";
        // 
        // chTalkingId
        // 
        this.chTalkingId.Text = "ID";
        // 
        // chTalkingOpta
        // 
        this.chTalkingOpta.Text = "OPTA";
        // 
        // chTalkingDuration
        // 
        this.chTalkingDuration.Text = "Duration";
        // 
        // labelTalking
        // 
        this.labelTalking.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.labelTalking.Location = new System.Drawing.Point(11, 39);
        this.labelTalking.Name = "labelTalking";
        this.labelTalking.Size = new System.Drawing.Size(252, 77);
        this.labelTalking.TabIndex = 9;
        // 
        // lblTalking
        // 
        this.lblTalking.AutoSize = true;
        this.lblTalking.Location = new System.Drawing.Point(8, 19);
        this.lblTalking.Name = "label3";
        this.lblTalking.Size = new System.Drawing.Size(64, 13);
        this.lblTalking.TabIndex = 8;
        this.lblTalking.Text = "Talking log";
        // 
        // lblGroupList
        // 
        this.lblGroupList.AutoSize = true;
        this.lblGroupList.Location = new System.Drawing.Point(266, 19);
        this.lblGroupList.Name = "label1";
        this.lblGroupList.Size = new System.Drawing.Size(51, 13);
        this.lblGroupList.TabIndex = 7;
        this.lblGroupList.Text = "Group list";
        // 
        // tvGroupList
        // 
        this.tvGroupList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tvGroupList.Location = new System.Drawing.Point(269, 39);
        this.tvGroupList.Name = "tvGroupList";
        this.tvGroupList.Size = new System.Drawing.Size(268, 279);
        this.tvGroupList.TabIndex = 6;
        // 
        // lvInfo
        // 
        this.lvInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lvInfo.AutoSizeLastColumn = true;
        this.lvInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chAttribute,
        this.chValue});
        this.lvInfo.DoubleClickActivation = false;
        this.lvInfo.FullRowSelect = true;
        this.lvInfo.GridLines = true;
        this.lvInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.lvInfo.HideSelection = false;
        this.lvInfo.Location = new System.Drawing.Point(543, 122);
        this.lvInfo.Name = "lvInfo";
        this.lvInfo.Size = new System.Drawing.Size(241, 196);
        this.lvInfo.TabIndex = 5;
        this.lvInfo.UseCompatibleStateImageBehavior = false;
        this.lvInfo.View = System.Windows.Forms.View.Details;
        // 
        // chAttribute
        // 
        this.chAttribute.Text = "Attribute";
        this.chAttribute.Width = 86;
        // 
        // chValue
        // 
        this.chValue.Text = "Value";
        this.chValue.Width = 151;
        // 
        // pStatus
        // 
        this.pStatus.Location = new System.Drawing.Point(543, 19);
        this.pStatus.Name = "pStatus";
        this.pStatus.Size = new System.Drawing.Size(241, 97);
        this.pStatus.TabIndex = 4;
        this.pStatus.TabStop = false;
        // 
        // tpCalls
        // 
        this.tpCalls.Controls.Add(this.lvCalls);
        this.tpCalls.Location = new System.Drawing.Point(4, 22);
        this.tpCalls.Name = "tabPage3";
        this.tpCalls.Padding = new System.Windows.Forms.Padding(3);
        this.tpCalls.Size = new System.Drawing.Size(787, 324);
        this.tpCalls.TabIndex = 0;
        this.tpCalls.Text = "Talking log";
        this.tpCalls.UseVisualStyleBackColor = true;
        // 
        // lvCalls
        // 
        this.lvCalls.AutoSizeLastColumn = true;
        this.lvCalls.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chCallsDate,
        this.chCallsEvent});
        this.lvCalls.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lvCalls.DoubleClickActivation = false;
        this.lvCalls.FullRowSelect = true;
        this.lvCalls.GridLines = true;
        this.lvCalls.HideSelection = false;
        this.lvCalls.Location = new System.Drawing.Point(3, 3);
        this.lvCalls.Name = "lvCalls";
        this.lvCalls.Size = new System.Drawing.Size(781, 318);
        this.lvCalls.TabIndex = 2;
        this.lvCalls.UseCompatibleStateImageBehavior = false;
        this.lvCalls.View = System.Windows.Forms.View.Details;
        // 
        // chCallsDate
        // 
        this.chCallsDate.Text = "Date";
        this.chCallsDate.Width = 85;
        // 
        // chCallsEvent
        // 
        this.chCallsEvent.Text = "Event";
        this.chCallsEvent.Width = 692;
        // 
        // tpStatus
        // 
        this.tpStatus.Controls.Add(this.lvStatus);
        this.tpStatus.Location = new System.Drawing.Point(4, 22);
        this.tpStatus.Name = "tabPage2";
        this.tpStatus.Padding = new System.Windows.Forms.Padding(3);
        this.tpStatus.Size = new System.Drawing.Size(787, 324);
        this.tpStatus.TabIndex = 1;
        this.tpStatus.Text = "Device alert";
        this.tpStatus.UseVisualStyleBackColor = true;
        // 
        // lvStatus
        // 
        this.lvStatus.AutoSizeLastColumn = true;
        this.lvStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chStatusDate,
        this.chStatusEvent,
        this.chStatusPriority});
        this.lvStatus.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lvStatus.DoubleClickActivation = false;
        this.lvStatus.GridLines = true;
        this.lvStatus.HideSelection = false;
        this.lvStatus.Location = new System.Drawing.Point(3, 3);
        this.lvStatus.Name = "lvStatus";
        this.lvStatus.SmallImageList = this.ilStatus;
        this.lvStatus.Size = new System.Drawing.Size(781, 318);
        this.lvStatus.TabIndex = 1;
        this.lvStatus.UseCompatibleStateImageBehavior = false;
        this.lvStatus.View = System.Windows.Forms.View.Details;
        // 
        // chStatusDate
        // 
        this.chStatusDate.Text = "Date";
        this.chStatusDate.Width = 82;
        // 
        // chStatusEvent
        // 
        this.chStatusEvent.Text = "Event";
        this.chStatusEvent.Width = 600;
        // 
        // chStatusPriority
        // 
        this.chStatusPriority.Text = "Priority";
        this.chStatusPriority.Width = 95;
        // 
        // ilStatus
        // 
        resources.GetImageStream("crn.ImageStream", this.ilStatus, 3);
        this.ilStatus.TransparentColor = System.Drawing.Color.Transparent;
        this.ilStatus.Images.SetKeyName(0, "ST-M, Status, AVal");
        this.ilStatus.Images.SetKeyName(1, "SDS-M, Short Data Service, Menge");
        this.ilStatus.Images.SetKeyName(2, "SDS-F, Short Data Service, Folge");
        // 
        // TetraMonitorForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(800, 419);
        this.Controls.Add(this.tabControl);
        this.Controls.Add(this.bSendRaw);
        this.Controls.Add(this.tbRawCommand);
        this.Controls.Add(this.lblRawCommand);
        this.Controls.Add(this.bOK);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "InfoDlg";
        this.ShowIcon = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "TETRA terminal info";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(
            (object sender, FormClosingEventArgs e) => {
                Client.GetDevice().GetTransport().RemoveExpired(this.OnCommandChanged);
                Client.GetDevice().GetTransport().RemoveExecuted(this.OnCommandChanged);
                Client.GetDevice().GetTransport().RemoveDropped(this.OnCommandChanged);
                Client.GetDevice().GetTransport().RemoveFailed(this.OnCommandChanged);
                Client.GetDevice().GetTransport().RemoveSessionClosed(this.OnSessionClosed);

                Client.GetTalkingMonitor().RemoveTalkUpdated(this.OnTalkingUpdate);
                Client.GetTalkingMonitor().RemoveTalkStarted(this.OnTalkingBegin);
                Client.GetTalkingMonitor().RemoveTalkEnded(this.OnTalkingEnd);
            }
        );
        this.Load += this.TetraMonitorForm_Load;
        this.tabControl.ResumeLayout(false);
        this.tpDevice.ResumeLayout(false);
        this.tpDevice.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pStatus)).EndInit();
        this.tpCalls.ResumeLayout(false);
        this.tpStatus.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private void TetraMonitorForm_Load(object sender, EventArgs e) {
        RegisterEvents();
        InitInfoRows();
        UpdateInfo();
        UpdateCommandList();
        UpdateRequestList();            
        UpdateGroupList();
    }

    /// <summary>
    /// Setzt den Wert in der zweiten Spalte der Infotabelle.
    /// </summary>
    static internal void SetSubItemText(ListViewItem item, string value) {
        item.SubItems[1].Text = value ?? " ";
    }

    #endregion

    private delegate void TalkingEventHandler(object p0, TalkingEventArgs p1);
}
