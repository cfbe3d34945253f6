/*
 * Dialog that sends one test message through the plugin's worker session and confirms success in a
 * message box. The test button shows a spinner and a status label. It then awaits SendMailAsync
 * with the listen address from the application settings, the typed password and message, and a
 * token that cancels after five seconds. The indicators are hidden again whether the send succeeds
 * or fails. The password text is kept in a static string across openings: it is restored on Load
 * and saved on FormClosing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;

/// <summary>
/// Form used to send a test message.
/// </summary>
internal sealed class SendMessageForm : Form
{
    private readonly TelegramsPluginController core;

    private IContainer components;
    private Button cancelBtn;
    private Label passLabel;
    private Label messageLabel;
    private TextBox passTb;
    private TextBox messageTb;
    private Button testBtn;
    private LoadingIndicator groupBox1;
    private Label status1;
    private BosMonSectionBox sectionBox;

    /// <summary>
    /// Creates a form.
    /// </summary>
    /// <param name="core"></param>
    public SendMessageForm(TelegramsPluginController core)
    {
        // A null controller throws at once, so the handlers never have to check core.
        this.core = core ?? throw new BosMonArgumentNullException(StringResolver.GetString(-1844659399));
        InitializeComponent();
    }

    /// <summary>
    /// Stateful string. Remembers tested password.
    /// </summary>
    private static string rawstr = string.Empty;

    /// <summary>
    /// Test button event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void testBtn_Click(object sender, System.EventArgs e)
    {
        groupBox1.Visible = true;
        status1.Visible = true;

        try
        {
            try
            {
                // The token source is created per click and set to cancel 5000 ms after creation.
                await core.GetWorkerSession().SendMailAsync(
                    core.GetAlarmSettingsStore().GetAlarmSettings().GetListenAddress(),
                    passTb.Text,
                    StringResolver.GetString(-1844659342),
                    messageTb.Text,
                    new CancellationTokenSource(5000).Token);
                BosMonMessageBox.Show(StringResolver.GetString(-1844659426), StringResolver.GetString(-1844663777));
            }
            catch (Exception ex)
            {
                // Unwraps one level of inner exception, so the error that leaves this handler is
                // the underlying cause rather than its wrapper.
                if (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                throw ex;
            }
        }
        finally
        {
            // Runs after success and failure alike, so the spinner and status label are never left
            // showing.
            groupBox1.Visible = false;
            status1.Visible = false;
        }
    }

    /// <summary>
    /// Restores remembered password.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SetSmsPasswordDlg_Load(object sender, System.EventArgs e)
    {
        // rawstr is static, so a password typed in any earlier instance of the form reappears; the
        // first time it is empty.
        passTb.Text = rawstr;
    }

    /// <summary>
    /// Saves our string.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SetSmsPasswordDlg_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Saved on every close, Cancel included, for the next instance to pick up.
        rawstr = passTb.Text;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.cancelBtn = new Button();
        this.passLabel = new Label();
        this.messageLabel = new Label();
        this.passTb = new TextBox();
        this.messageTb = new TextBox();
        this.testBtn = new Button();
        this.status1 = new Label();
        this.groupBox1 = new LoadingIndicator();
        this.sectionBox = new BosMonSectionBox();
        this.sectionBox.ContentsPanel.SuspendLayout();
        this.sectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // cancelBtn
        // 
        this.cancelBtn.DialogResult = DialogResult.Cancel;
        this.cancelBtn.Location = new Point(312, 251);
        this.cancelBtn.Name = StringResolver.GetString(-1844659412);
        this.cancelBtn.Size = new Size(75, 23);
        this.cancelBtn.TabIndex = 0;
        this.cancelBtn.Text = StringResolver.GetString(-1844659235);
        this.cancelBtn.UseVisualStyleBackColor = true;
        // 
        // passLabel
        // 
        this.passLabel.AutoSize = true;
        this.passLabel.Location = new Point(3, 9);
        this.passLabel.Name = StringResolver.GetString(-1844658402);
        this.passLabel.Size = new Size(71, 15);
        this.passLabel.TabIndex = 1;
        this.passLabel.Text = StringResolver.GetString(-1844659251);
        // 
        // messageLabel
        // 
        this.messageLabel.AutoSize = true;
        this.messageLabel.Location = new Point(12, 35);
        this.messageLabel.Name = StringResolver.GetString(-1844658977);
        this.messageLabel.Size = new Size(62, 15);
        this.messageLabel.TabIndex = 2;
        this.messageLabel.Text = StringResolver.GetString(-1844659204);
        // 
        // passTb
        // 
        this.passTb.Location = new Point(80, 6);
        this.passTb.Name = StringResolver.GetString(-1844659221);
        this.passTb.Size = new Size(303, 20);
        this.passTb.TabIndex = 3;
        // 
        // messageTb
        // 
        this.messageTb.Location = new Point(80, 32);
        this.messageTb.Multiline = true;
        this.messageTb.Name = StringResolver.GetString(-1844659306);
        this.messageTb.Size = new Size(303, 151);
        this.messageTb.TabIndex = 4;
        this.messageTb.Text = StringResolver.GetString(-1844659324);
        // 
        // testBtn
        // 
        this.testBtn.Location = new Point(308, 189);
        this.testBtn.Name = StringResolver.GetString(-1844659294);
        this.testBtn.Size = new Size(75, 23);
        this.testBtn.TabIndex = 5;
        this.testBtn.Text = StringResolver.GetString(-1844659628);
        this.testBtn.UseVisualStyleBackColor = true;
        this.testBtn.Click += new EventHandler(this.testBtn_Click);
        // 
        // status1
        // 
        this.status1.AutoSize = true;
        this.status1.Location = new Point(45, 256);
        this.status1.Name = StringResolver.GetString(-1844659641);
        this.status1.Size = new Size(107, 15);
        this.status1.TabIndex = 7;
        this.status1.Text = StringResolver.GetString(-1844659596);
        this.status1.Visible = false;
        // 
        // groupBox1
        // 
        this.groupBox1.Spinning = true;
        this.groupBox1.SpokeColor = Color.Blue;
        this.groupBox1.InnerRadius = 5;
        this.groupBox1.Location = new Point(3, 251);
        this.groupBox1.Name = StringResolver.GetString(-1844659685);
        this.groupBox1.SpokeCount = 12;
        this.groupBox1.OuterRadius = 11;
        this.groupBox1.RotationSpeed = 100;
        this.groupBox1.Size = new Size(36, 23);
        this.groupBox1.SpokeThickness = 2;
        this.groupBox1.Style = LoadingIndicator.IndicatorStyle.Custom;
        this.groupBox1.TabIndex = 6;
        this.groupBox1.Text = StringResolver.GetString(-1844659705);
        this.groupBox1.Visible = false;
        // 
        // sectionBox
        // 
        this.sectionBox.BackColor = SystemColors.Window;
        this.sectionBox.BorderStyle = BorderStyle.FixedSingle;
        // 
        // sectionBox.ContentsPanel
        // 
        this.sectionBox.ContentsPanel.Controls.Add(this.testBtn);
        this.sectionBox.ContentsPanel.Controls.Add(this.messageLabel);
        this.sectionBox.ContentsPanel.Controls.Add(this.passLabel);
        this.sectionBox.ContentsPanel.Controls.Add(this.passTb);
        this.sectionBox.ContentsPanel.Controls.Add(this.messageTb);
        this.sectionBox.ContentsPanel.Dock = DockStyle.Fill;
        this.sectionBox.ContentsPanel.Enabled = true;
        this.sectionBox.ContentsPanel.Location = new Point(0, 28);
        this.sectionBox.ContentsPanel.Name = StringResolver.GetString(-1844658233);
        this.sectionBox.ContentsPanel.Size = new Size(386, 212);
        this.sectionBox.ContentsPanel.TabIndex = 3;
        this.sectionBox.ContentsPanel.Visible = true;
        this.sectionBox.Location = new Point(3, 3);
        this.sectionBox.Name = StringResolver.GetString(-1844658952);
        this.sectionBox.Size = new Size(388, 242);
        this.sectionBox.TabIndex = 8;
        this.sectionBox.Title = StringResolver.GetString(-1844659662);
        // 
        // SendMessageForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.cancelBtn;
        this.ClientSize = new Size(394, 280);
        this.Controls.Add(this.sectionBox);
        this.Controls.Add(this.status1);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this.cancelBtn);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.GetString(-1844659493);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringResolver.GetString(-1844659512);
        this.FormClosing += new FormClosingEventHandler(this.SetSmsPasswordDlg_FormClosing);
        this.Load += new EventHandler(this.SetSmsPasswordDlg_Load);
        this.sectionBox.ContentsPanel.ResumeLayout(false);
        this.sectionBox.ContentsPanel.PerformLayout();
        this.sectionBox.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
