/*
 * A modal dialog edits a network event settings object in place. On load, ShowInfoData copies the
 * stored values into the controls. Setting the format combo there shows either the host and port
 * panel or the datagram panel. Without a user license, the form shows a message and closes right
 * away. On OK, GetInfoData checks the fields for the selected format and writes them back before
 * the dialog closes with OK. Cancel closes without writing to the settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using TelegramsEvents.Actions;

/// <summary>
/// Formular für Netzwerkereignis
/// </summary>
internal sealed class ActionSettingsDialog : Form
{
    /// <summary>
    /// This is the caller's own settings object, not a copy. ShowInfoData reads it and GetInfoData
    /// writes it, so values saved on OK are visible to the caller directly.
    /// </summary>
    private NetworkEventSettings action;

    private System.ComponentModel.IContainer components = null;
    private Button btnOK;
    private Button btnCancel;
    /// <summary>
    /// Despite its name, this box holds the port number as decimal text. For example, port 5000 is
    /// shown as "5000" and parsed back with int.Parse.
    /// </summary>
    private TextBox tbMailTo;
    private Label labelTo;
    /// <summary>
    /// This box holds the sender value, which is labelled "Event suffix:" and is saved for every
    /// format.
    /// </summary>
    private TextBox tbSubject;
    private TextBox tbHostname;
    private Label lblAddess;
    private Label lblSubject;
    private Label lbEvent;
    private ComboBox comboActions;
    private CheckBox checkBoxUpd;
    private Panel panelUdp;
    private Panel panelTcp;
    private TextBox tbDatagram;
    private Label lblDatagram;
    /// <summary>
    /// Its Checked state maps to action.Enabled. Its ContentsPanel contains every editing control
    /// except the OK and Cancel buttons.
    /// </summary>
    private BosMonSectionCheckBox cbEmailTcp;

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="owner">Besitzer</param>
    /// <param name="action">Aktion</param>
    public ActionSettingsDialog(NetworkActionProvider owner, NetworkEventSettings action)
    {
        // The dialog edits this settings object directly. A null object is rejected here, before
        // any control is created.
        this.action = action ?? throw new BosMonArgumentNullException("action");
        // The controls stay empty until form_Load calls ShowInfoData.
        InitializeComponent();
    }

    /// <summary>
    /// Daten anzeigen
    /// </summary>
    void ShowInfoData()
    {
        cbEmailTcp.Checked = action.Enabled;
        tbHostname.Text = action.GetEndpoint();
        tbDatagram.Text = action.GetToken();
        tbMailTo.Text = action.GetPort().ToString();
        tbSubject.Text = action.GetSender();
        checkBoxUpd.Checked = action.GetCompact();
        // Setting SelectedIndex raises SelectedIndexChanged, which picks the visible panel. The
        // numeric format value must match the combo item order, 0 to 3.
        comboActions.SelectedIndex = (int)action.GetFormat();
    }

    /// <summary>
    /// Daten holen
    /// </summary>
    void GetInfoData()
    {
        // Indexes 0 and 1 read host, port and the checkbox. Indexes 2 and 3 read only the datagram
        // text. Fields of the other branch keep their stored values.
        if (comboActions.SelectedIndex < 2)
        {
            // int.Parse throws on empty or non-numeric text. Both checks run before any setter, so
            // failing input leaves the settings unchanged. Port 0 is accepted.
            int port = int.Parse(tbMailTo.Text);
            if (port < 0)
                throw new BosMonArgumentException(new BosMonString(001, 319).ToString()); //Der TCP/IP Port kann nicht negativ sein!
            if (string.IsNullOrEmpty(tbHostname.Text))
                throw new BosMonArgumentException(new BosMonString(001, 321).ToString()); //Hostname fehlt!

            action.SetPort(port);
            action.SetEndpoint(tbHostname.Text);
            action.SetCompact(checkBoxUpd.Checked);
        }
        else
        {
            // An empty datagram is rejected before SetToken, so the stored token is never
            // overwritten with empty text.
            if (string.IsNullOrEmpty(tbDatagram.Text))
                throw new BosMonArgumentException(new BosMonString(001, 328).ToString());  //data incomplete

            action.SetToken(tbDatagram.Text);
        }

        // These are written for every format, and only after the branch above has passed its
        // checks.
        action.Enabled = cbEmailTcp.Checked;
        action.SetSender(tbSubject.Text);
        // This is the inverse of the cast in ShowInfoData. For example, the item "Whole Y-Telegram
        // Object as TCP entity (JSON)" is index 2 and is stored as format value 2.
        action.SetFormat((NETWORK_EVENT_FORMAT)comboActions.SelectedIndex);
    }

    /// <summary>
    /// Button Cancel wurde gedrückt.
    /// </summary>
    /// <param name="sender">Auslöser</param>
    /// <param name="e">Ereignisdaten</param>
    void btnCancel_Click(object sender, EventArgs e)
    {
        // btnCancel is also the form's CancelButton, so pressing Escape reaches this handler as
        // well.
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Button OK wurde gedrückt.
    /// </summary>
    /// <param name="sender">Auslöser</param>
    /// <param name="e">Ereignisdaten</param>
    void btnOk_Click(object sender, EventArgs e)
    {
        // If GetInfoData throws, the exception leaves the click handler. DialogResult is then not
        // set to OK and Close is not reached.
        GetInfoData();
        // This line runs only after GetInfoData returns without throwing. By then the settings
        // object already holds the new values.
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Formular wird geladen
    /// </summary>
    /// <param name="sender">Auslöser</param>
    /// <param name="e">Ereignisdaten</param>
    void form_Load(object sender, EventArgs e)
    {
        // The controls are filled before the license check, so the data is loaded even when the
        // dialog closes immediately.
        ShowInfoData();

        // Funktions einschränkungen für Versionen ohne Lizenz
        if (!BosMon.Instance.Host.GetRegistrationData().HasUserLicense)
        {
            // Im Demomodus ist es nicht zulässig die Funktion verwenden
            try
            {
                if (BosMon.Gui.BosMonMessageBox.Show(new BosMonString(001, 322).ToString(), new BosMonString(001, 323).ToString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                {
                    //            Im Demo sind Benutzerlizenzen inaktiv.      Mehr Infos...
                    System.Diagnostics.Process.Start(new BosMonString(001, 324).ToString());
                }
            }
            finally
            {
                // Closing from Load ends the dialog before the user can edit anything, also when the
                // page can't be opened. ShowInfoData has already filled the controls by then.
                Close();
            }
        }
    }

    #region Windows Form-Designer generated code
    /// <summary>
    /// Initialisierung
    /// </summary>
    private void InitializeComponent()
    {
        this.btnOK = new Button();
        this.btnCancel = new Button();
        this.panelTcp = new Panel();
        this.checkBoxUpd = new CheckBox();
        this.labelTo = new Label();
        this.tbMailTo = new TextBox();
        this.tbHostname = new TextBox();
        this.lblAddess = new Label();
        this.lblSubject = new Label();
        this.tbSubject = new TextBox();
        this.lbEvent = new Label();
        this.comboActions = new ComboBox();
        this.tbDatagram = new TextBox();
        this.lblDatagram = new Label();
        this.panelUdp = new Panel();
        this.cbEmailTcp = new BosMonSectionCheckBox();

        this.panelTcp.SuspendLayout();
        this.panelUdp.SuspendLayout();
        this.cbEmailTcp.ContentsPanel.SuspendLayout();
        this.cbEmailTcp.SuspendLayout();
        this.SuspendLayout();
        // 
        // btnOK
        // 
        this.btnOK.Location = new System.Drawing.Point(193, 172);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 0;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new EventHandler(this.btnOk_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(274, 172);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        // 
        // panelTcp
        // 
        this.panelTcp.Controls.Add(this.checkBoxUpd);
        this.panelTcp.Controls.Add(this.labelTo);
        this.panelTcp.Controls.Add(this.lblSubject);
        this.panelTcp.Controls.Add(this.tbHostname);
        this.panelTcp.Controls.Add(this.tbMailTo);
        this.panelTcp.Location = new System.Drawing.Point(26, 31);
        this.panelTcp.Name = "panelTcp";
        this.panelTcp.Size = new System.Drawing.Size(288, 56);
        this.panelTcp.TabIndex = 48;
        // 
        // checkBoxUpd
        // 
        this.checkBoxUpd.AutoSize = true;
        this.checkBoxUpd.Location = new System.Drawing.Point(5, 29);
        this.checkBoxUpd.Name = "checkBoxUpd";
        this.checkBoxUpd.Size = new System.Drawing.Size(131, 19);
        this.checkBoxUpd.TabIndex = 15;
        this.checkBoxUpd.Text = "Use UDP Instead";
        this.checkBoxUpd.UseVisualStyleBackColor = true;
        this.checkBoxUpd.CheckedChanged += new EventHandler(this.checkUpd_CheckedChanged);
        // 
        // labelTo
        // 
        this.labelTo.AutoSize = true;
        this.labelTo.Location = new System.Drawing.Point(2, 6);
        this.labelTo.Name = "labelTo";
        this.labelTo.Size = new System.Drawing.Size(35, 15);
        this.labelTo.TabIndex = 7;
        this.labelTo.Text = "Host:";
        // 
        // lblSubject
        // 
        this.lblSubject.AutoSize = true;
        this.lblSubject.Location = new System.Drawing.Point(194, 6);
        this.lblSubject.Name = "lblSubject";
        this.lblSubject.Size = new System.Drawing.Size(32, 15);
        this.lblSubject.TabIndex = 8;
        this.lblSubject.Text = "Port:";
        // 
        // tbHostname
        // 
        this.tbHostname.Location = new System.Drawing.Point(44, 3);
        this.tbHostname.Name = "tbHostName";
        this.tbHostname.Size = new System.Drawing.Size(143, 20);
        this.tbHostname.TabIndex = 9;
        // 
        // tbMailTo
        // 
        this.tbMailTo.Location = new System.Drawing.Point(232, 3);
        this.tbMailTo.Name = "tbPortNumber";
        this.tbMailTo.Size = new System.Drawing.Size(50, 20);
        this.tbMailTo.TabIndex = 10;
        // 
        // lblAddess
        // 
        this.lblAddess.AutoSize = true;
        this.lblAddess.Location = new System.Drawing.Point(3, 102);
        this.lblAddess.Name = "lblSuffix";
        this.lblAddess.Size = new System.Drawing.Size(59, 15);
        this.lblAddess.TabIndex = 11;
        this.lblAddess.Text = "Event suffix:";
        // 
        // lbEvent
        // 
        this.lbEvent.AutoSize = true;
        this.lbEvent.Location = new System.Drawing.Point(13, 13);
        this.lbEvent.Name = "label1";
        this.lbEvent.Size = new System.Drawing.Size(49, 15);
        this.lbEvent.TabIndex = 14;
        this.lbEvent.Text = "Event:";
        // 
        // comboActions
        // 
        this.comboActions.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboActions.FormattingEnabled = true;
        this.comboActions.Items.AddRange(new object[] {
        "Datagram with Y-Telegram string content as UDP",
        "Whole Y-Telegram Object as UDP datagram (JSON)",
        "Whole Y-Telegram Object as TCP entity  (JSON)" ,
        "Datagram with Y-Telegram string content as TCP (slip encoding)"});
        this.comboActions.Location = new System.Drawing.Point(66, 10);
        this.comboActions.Name = "cmbActions";
        this.comboActions.Size = new System.Drawing.Size(144, 21);
        this.comboActions.TabIndex = 13;
        this.comboActions.SelectedIndexChanged += new EventHandler(this.actionsCombobox_SelectedIndexChanged);
        // 
        // tbSubject
        // 
        this.tbSubject.Location = new System.Drawing.Point(66, 99);
        this.tbSubject.Name = "tbSubject";
        this.tbSubject.Size = new System.Drawing.Size(144, 20);
        this.tbSubject.TabIndex = 12;
        // 
        // panelUdp
        // 
        this.panelUdp.Controls.Add(this.tbDatagram);
        this.panelUdp.Controls.Add(this.lblDatagram);
        this.panelUdp.Location = new System.Drawing.Point(6, 38);
        this.panelUdp.Name = "panelUdp";
        this.panelUdp.Size = new System.Drawing.Size(304, 53);
        this.panelUdp.TabIndex = 48;
        this.panelUdp.Visible = false;
        // 
        // tbDatagram
        // 
        this.tbDatagram.Location = new System.Drawing.Point(60, 14);
        this.tbDatagram.Name = "tbDatagram";
        this.tbDatagram.Size = new System.Drawing.Size(238, 20);
        this.tbDatagram.TabIndex = 16;
        // 
        // lblDatagram
        // 
        this.lblDatagram.AutoSize = true;
        this.lblDatagram.Location = new System.Drawing.Point(1, 17);
        this.lblDatagram.Name = "lblTo";
        this.lblDatagram.Size = new System.Drawing.Size(54, 15);
        this.lblDatagram.TabIndex = 16;
        this.lblDatagram.Text = "Datagram Y-Tele:";
        // 
        // cbEmailTcp
        // 
        this.cbEmailTcp.BackColor = System.Drawing.SystemColors.Window;
        this.cbEmailTcp.BorderStyle = BorderStyle.FixedSingle;
        this.cbEmailTcp.Checked = false;
        this.cbEmailTcp.ContentsPanel.Controls.Add(this.panelTcp);
        this.cbEmailTcp.ContentsPanel.Controls.Add(this.lbEvent);
        this.cbEmailTcp.ContentsPanel.Controls.Add(this.lblAddess);
        this.cbEmailTcp.ContentsPanel.Controls.Add(this.panelUdp);
        this.cbEmailTcp.ContentsPanel.Controls.Add(this.tbSubject);
        this.cbEmailTcp.ContentsPanel.Controls.Add(this.comboActions);
        this.cbEmailTcp.ContentsPanel.Dock = DockStyle.Fill;
        this.cbEmailTcp.ContentsPanel.Enabled = true;
        this.cbEmailTcp.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.cbEmailTcp.ContentsPanel.Name = "ContentsPanel";
        this.cbEmailTcp.ContentsPanel.Size = new System.Drawing.Size(344, 133);
        this.cbEmailTcp.ContentsPanel.TabIndex = 3;
        this.cbEmailTcp.ContentsPanel.Visible = true;
        this.cbEmailTcp.Location = new System.Drawing.Point(3, 3);
        this.cbEmailTcp.Name = "cbEmailTcp";
        this.cbEmailTcp.Size = new System.Drawing.Size(346, 163);
        this.cbEmailTcp.TabIndex = 48;
        this.cbEmailTcp.Title = "Send event data to Network";
        // 
        // form
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(351, 198);
        this.Controls.Add(this.cbEmailTcp);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.btnCancel);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "BosMonNetworkEventForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Send event data to network";
        this.Load += new EventHandler(this.form_Load);

        this.panelTcp.ResumeLayout(false);
        this.panelTcp.PerformLayout();
        this.panelUdp.ResumeLayout(false);
        this.panelUdp.PerformLayout();
        this.cbEmailTcp.ContentsPanel.ResumeLayout(false);
        this.cbEmailTcp.ContentsPanel.PerformLayout();
        this.cbEmailTcp.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    private void checkUpd_CheckedChanged(object sender, EventArgs e)
    {
    }

    private void actionsCombobox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Both panels are hidden first, so exactly one is visible afterwards.
        this.panelTcp.Visible = false;
        this.panelUdp.Visible = false;

        // Indexes 2 and 3 show the datagram panel, and any other index shows the host and port
        // panel. For example, index 1 shows panelTcp, and so does an unset index of -1.
        // GetInfoData uses the same split when it reads values back.
        if (comboActions.SelectedIndex == 2
            ||
            comboActions.SelectedIndex == 3)
        {
            this.panelUdp.Visible = true;
        }
        else
        {
            this.panelTcp.Visible = true;
        }

    }
    #endregion

    /// <summary>
    /// components is never assigned after being set to null, so only base.Dispose releases the
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
