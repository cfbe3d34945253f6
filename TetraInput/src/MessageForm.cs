using BosMon;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Form for manual commanding.
/// </summary>
internal sealed class MessageForm : Form
{
    /// <summary>
    /// Datasource.
    /// </summary>
    private TetraInputSession m_source;

    /// <summary>
    /// Manual commanding instance.
    /// </summary>
    private readonly TetraSource m_command;

    /// <summary>
    /// Designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// Starts the BPK Maintenance.
    /// </summary>
    private Button button_bpk;

    /// <summary>
    /// Contains a command to send.
    /// </summary>
    private TextBox textBox_command;

    /// <summary>
    /// Sends a BOS command telegram.
    /// </summary>
    private Button button_sendBosCommand;

    /// <summary>
    /// Sends a BOS Management telegram.
    /// </summary>
    private Button button_sendBosManagement;

    /// <summary>
    /// Contains a command to send.
    /// </summary>
    private TextBox textBox_telegram;

    /// <summary>
    /// Contains command macros.
    /// </summary>
    private GroupBox groupBox_macros;

    /// <summary>
    /// Hint for <see cref="textBox_command"/>.
    /// </summary>
    private Label label_textBoxCommand;

    /// <summary>
    /// Hint for <see cref="textBox_telegram"/>.
    /// </summary>
    private Label label_textBoxTelegram;

    /// <summary>
    /// Contains input.
    /// </summary>
    private GroupBox groupBox_input;

    /// <summary>
    /// Close button.
    /// </summary>
    private Button button_close;

    /// <summary>
    /// Macro button.
    /// </summary>
    private Button button_keyRenewMacro;

    /// <summary>
    /// Key Renew button.
    /// </summary>
    private Button button_keyRenew;

    public MessageForm(TetraInputSession source, TetraSource command)
    {
        m_source = source;
        m_command = command;
        InitializeComponent();
    }

    private void MessageForm_Load(object sender, EventArgs e)
    {
    }

    private void button_sendBosManagement_Click(object sender, EventArgs e)
    {
        // Each line is sent as its own management command; empty lines, including a trailing one,
        // are sent too.
        foreach (var line in textBox_command.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
        {
            m_command.GetDevice().SendCommand(new StringRequest(line));
        }
    }

    private void button_sendBosCommand_Click(object sender, EventArgs e)
    {
        // Lines are sent one telegram each in input order, empty lines included.
        foreach (var line in textBox_telegram.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
        {
            m_command.GetDevice().SendCommand(new SourceFileLogEntry(line));
        }
    }

    private void button_keyRenew_Click(object sender, EventArgs e)
    {
        // The built frames are not sent from this handler.
        var clientInfoInfo = new ExtendedResponse(1, StringTable.GetString2(444659409), 1, null);
        var subscriberClass = new MessageFrame(130, clientInfoInfo);
        var command = new SdsMessage(StringTable.GetString2(444659241), subscriberClass);
        command.GetVersion();

        var bpkRenew = new MessageFrame(BosMon.Utils.Converter.HexToByte("000027E5A503880E2EAFA1A000"));
    }

    private void button_close_Click(object sender, EventArgs e)
    {
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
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
        this.button_bpk = new System.Windows.Forms.Button();
        this.textBox_command = new System.Windows.Forms.TextBox();
        this.button_sendBosManagement = new System.Windows.Forms.Button();
        this.button_sendBosCommand = new System.Windows.Forms.Button();
        this.textBox_telegram = new System.Windows.Forms.TextBox();
        this.groupBox_input = new System.Windows.Forms.GroupBox();
        this.button_keyRenew = new System.Windows.Forms.Button();
        this.label_textBoxTelegram = new System.Windows.Forms.Label();
        this.label_textBoxCommand = new System.Windows.Forms.Label();
        this.groupBox_macros = new System.Windows.Forms.GroupBox();
        this.button_keyRenewMacro = new System.Windows.Forms.Button();
        this.button_close = new System.Windows.Forms.Button();
        this.groupBox_input.SuspendLayout();
        this.groupBox_macros.SuspendLayout();
        this.SuspendLayout();
        // 
        // button_bpk
        // 
        this.button_bpk.Location = new System.Drawing.Point(6, 19);
        this.button_bpk.Name = "button_bpk";
        this.button_bpk.Size = new System.Drawing.Size(141, 23);
        this.button_bpk.TabIndex = 0;
        this.button_bpk.Text = "BPK-Update";
        this.button_bpk.UseVisualStyleBackColor = true;
        this.button_bpk.Click += new System.EventHandler(this.button_bpk_Click);
        // 
        // textBox_command
        // 
        this.textBox_command.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.textBox_command.Location = new System.Drawing.Point(6, 38);
        this.textBox_command.Multiline = true;
        this.textBox_command.Name = "textBox_command";
        this.textBox_command.Size = new System.Drawing.Size(409, 137);
        this.textBox_command.TabIndex = 1;
        // 
        // button_sendBosManagement
        // 
        this.button_sendBosManagement.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.button_sendBosManagement.Location = new System.Drawing.Point(421, 152);
        this.button_sendBosManagement.Name = "button_sendBosManagement";
        this.button_sendBosManagement.Size = new System.Drawing.Size(173, 23);
        this.button_sendBosManagement.TabIndex = 2;
        this.button_sendBosManagement.Text = "BOS Management Telegram senden";
        this.button_sendBosManagement.UseVisualStyleBackColor = true;
        this.button_sendBosManagement.Click += new System.EventHandler(this.button_sendBosManagement_Click);
        // 
        // button_sendBosCommand
        // 
        this.button_sendBosCommand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.button_sendBosCommand.Location = new System.Drawing.Point(421, 95);
        this.button_sendBosCommand.Name = "button_sendBosCommand";
        this.button_sendBosCommand.Size = new System.Drawing.Size(173, 23);
        this.button_sendBosCommand.TabIndex = 3;
        this.button_sendBosCommand.Text = "BOS Kommando senden";
        this.button_sendBosCommand.UseVisualStyleBackColor = true;
        this.button_sendBosCommand.Click += new System.EventHandler(this.button_sendBosCommand_Click);
        // 
        // textBox_telegram
        // 
        this.textBox_telegram.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.textBox_telegram.Location = new System.Drawing.Point(6, 208);
        this.textBox_telegram.Multiline = true;
        this.textBox_telegram.Name = "textBox_telegram";
        this.textBox_telegram.Size = new System.Drawing.Size(441, 145);
        this.textBox_telegram.TabIndex = 4;
        // 
        // groupBox_input
        // 
        this.groupBox_input.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox_input.Controls.Add(this.button_keyRenew);
        this.groupBox_input.Controls.Add(this.label_textBoxTelegram);
        this.groupBox_input.Controls.Add(this.label_textBoxCommand);
        this.groupBox_input.Controls.Add(this.textBox_command);
        this.groupBox_input.Controls.Add(this.textBox_telegram);
        this.groupBox_input.Controls.Add(this.button_sendBosManagement);
        this.groupBox_input.Controls.Add(this.button_sendBosCommand);
        this.groupBox_input.Location = new System.Drawing.Point(12, 79);
        this.groupBox_input.Name = "groupBox_input";
        this.groupBox_input.Size = new System.Drawing.Size(602, 359);
        this.groupBox_input.TabIndex = 5;
        this.groupBox_input.TabStop = false;
        this.groupBox_input.Text = "Kommandieren";
        // 
        // button_keyRenew
        // 
        this.button_keyRenew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.button_keyRenew.Location = new System.Drawing.Point(421, 124);
        this.button_keyRenew.Name = "button_keyRenew";
        this.button_keyRenew.Size = new System.Drawing.Size(173, 23);
        this.button_keyRenew.TabIndex = 7;
        this.button_keyRenew.Text = "Key Renew Procedure";
        this.button_keyRenew.UseVisualStyleBackColor = true;
        this.button_keyRenew.Click += new System.EventHandler(this.button_keyRenewProcedure_Click);
        // 
        // label_textBoxTelegram
        // 
        this.label_textBoxTelegram.AutoSize = true;
        this.label_textBoxTelegram.Location = new System.Drawing.Point(7, 192);
        this.label_textBoxTelegram.Name = "label_textBoxTelegram";
        this.label_textBoxTelegram.Size = new System.Drawing.Size(74, 15);
        this.label_textBoxTelegram.TabIndex = 6;
        this.label_textBoxTelegram.Text = "BOS Telegram:";
        // 
        // label_textBoxCommand
        // 
        this.label_textBoxCommand.AutoSize = true;
        this.label_textBoxCommand.Location = new System.Drawing.Point(7, 19);
        this.label_textBoxCommand.Name = "label_textBoxCommand";
        this.label_textBoxCommand.Size = new System.Drawing.Size(53, 15);
        this.label_textBoxCommand.TabIndex = 5;
        this.label_textBoxCommand.Text = "BOS Management:";
        // 
        // groupBox_macros
        // 
        this.groupBox_macros.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox_macros.Controls.Add(this.button_keyRenewMacro);
        this.groupBox_macros.Controls.Add(this.button_close);
        this.groupBox_macros.Controls.Add(this.button_bpk);
        this.groupBox_macros.Location = new System.Drawing.Point(13, 13);
        this.groupBox_macros.Name = "groupBox_macros";
        this.groupBox_macros.Size = new System.Drawing.Size(601, 60);
        this.groupBox_macros.TabIndex = 6;
        this.groupBox_macros.TabStop = false;
        this.groupBox_macros.Text = "Macros";
        // 
        // button_keyRenewMacro
        // 
        this.button_keyRenewMacro.Location = new System.Drawing.Point(153, 19);
        this.button_keyRenewMacro.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
        this.button_keyRenewMacro.Name = StringTable.GetString2(444659059);
        this.button_keyRenewMacro.Size = new System.Drawing.Size(65, 23);
        this.button_keyRenewMacro.TabIndex = 2;
        this.button_keyRenewMacro.Text = StringTable.GetString2(444659068);
        this.button_keyRenewMacro.UseVisualStyleBackColor = true;
        this.button_keyRenewMacro.Click += new System.EventHandler(this.button_keyRenew_Click);
        // 
        // button_close
        // 
        this.button_close.Location = new System.Drawing.Point(520, 19);
        this.button_close.Name = "button_close";
        this.button_close.Size = new System.Drawing.Size(75, 23);
        this.button_close.TabIndex = 1;
        this.button_close.Text = "Schließen";
        this.button_close.UseVisualStyleBackColor = true;
        this.button_close.Click += new System.EventHandler(this.button_close_Click);
        // 
        // Form2
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(620, 450);
        this.Controls.Add(this.groupBox_macros);
        this.Controls.Add(this.groupBox_input);
        this.Name = "Form2";
        this.Text = "Form2";
        this.Load += new System.EventHandler(this.MessageForm_Load);
        this.groupBox_input.ResumeLayout(false);
        this.groupBox_input.PerformLayout();
        this.groupBox_macros.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion

    private void button_bpk_Click(object sender, EventArgs e)
    {
        // Bound to the BPK-Update button.
        m_command.Reset();
    }

    /// <summary>
    /// Bound to the Key Renew Procedure button; reads the management text box, not the telegram
    /// box.
    /// </summary>
    private void button_keyRenewProcedure_Click(object sender, EventArgs e)
    {
        string[] lines = textBox_command.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

        for (int i = 0; i < lines.Length; i++)
        {
            // Only the final line gets a terminating null character appended, marking the end of
            // the sequence for the device.
            if (i == lines.Length - 1)
            {
                m_command.GetDevice().SendCommand(new SourceFileLogEntry(lines[i] + '\0'));
            }
            else
                m_command.GetDevice().SendCommand(new SourceFileLogEntry(lines[i]));
        }
    }
}
