partial class TelegramMonitorForm
{
    private void InitializeComponent()
    {
        this.textBox1 = new System.Windows.Forms.TextBox();
        this.btnSend = new System.Windows.Forms.Button();
        this.btnNack = new System.Windows.Forms.Button();
        this.btnAck = new System.Windows.Forms.Button();
        this.btnEtx = new System.Windows.Forms.Button();
        this.label1 = new System.Windows.Forms.Label();
        this.rcvTextBox = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.btnClearRcv = new System.Windows.Forms.Button();
        this.btnRead = new System.Windows.Forms.Button();
        this.btnStx = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // textBox1
        // 
        this.textBox1.Location = new System.Drawing.Point(12, 24);
        this.textBox1.Multiline = true;
        this.textBox1.Name = "textBox1";
        this.textBox1.Size = new System.Drawing.Size(259, 83);
        this.textBox1.TabIndex = 0;
        // 
        // btnSend
        // 
        this.btnSend.Location = new System.Drawing.Point(197, 113);
        this.btnSend.Name = "btnSend";
        this.btnSend.Size = new System.Drawing.Size(75, 23);
        this.btnSend.TabIndex = 1;
        this.btnSend.Text = "Send";
        this.btnSend.UseVisualStyleBackColor = true;
        this.btnSend.Click += new System.EventHandler((sender, e) =>
        {
            if (this.telSource != null)
                foreach (string s in this.textBox1.Lines)
                    this.telSource?.SendTestTelegram(s);
            else
                BosMon.Gui.BosMonMessageBox.Show("No telegram source selected.");
        });

        // 
        // btnNack
        // 
        this.btnNack.Location = new System.Drawing.Point(231, 142);
        this.btnNack.Name = "btnNack";
        this.btnNack.Size = new System.Drawing.Size(40, 23);
        this.btnNack.TabIndex = 13;
        this.btnNack.Text = "NACK";
        this.btnNack.UseVisualStyleBackColor = true;
        // 
        // btnAck
        // 
        this.btnAck.Location = new System.Drawing.Point(119, 142);
        this.btnAck.Name = "btnAck";
        this.btnAck.Size = new System.Drawing.Size(40, 23);
        this.btnAck.TabIndex = 12;
        this.btnAck.Text = "ACK";
        this.btnAck.UseVisualStyleBackColor = true;
        this.btnAck.Click += new System.EventHandler(this.btnAck_Click);
        // 
        // btnEtx
        // 
        this.btnEtx.Location = new System.Drawing.Point(16, 142);
        this.btnEtx.Name = "btnEtx";
        this.btnEtx.Size = new System.Drawing.Size(40, 23);
        this.btnEtx.TabIndex = 11;
        this.btnEtx.Text = "ETX";
        this.btnEtx.UseVisualStyleBackColor = true;
        this.btnEtx.Click += new System.EventHandler((sender, e) =>
        {
            var time = System.DateTime.Now.Ticks;
            var parity = "Gute Parität";
            var quality = "Gute Qualität";
            var offset = "000";
            this.telSource_TelegramResult(time, parity, quality, offset);
        });

        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(13, 5);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(77, 13);
        this.label1.TabIndex = 14;
        this.label1.Text = "Enter Telegram";
        // 
        // rcvTextBox
        // 
        this.rcvTextBox.Location = new System.Drawing.Point(16, 203);
        this.rcvTextBox.Multiline = true;
        this.rcvTextBox.Name = "rcvTextBox";
        this.rcvTextBox.Size = new System.Drawing.Size(246, 78);
        this.rcvTextBox.TabIndex = 15;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(13, 187);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(95, 13);
        this.label2.TabIndex = 16;
        this.label2.Text = "Received Telegram";
        // 
        // btnClearRcv
        // 
        this.btnClearRcv.Location = new System.Drawing.Point(187, 287);
        this.btnClearRcv.Name = "btnClearRcv";
        this.btnClearRcv.Size = new System.Drawing.Size(75, 23);
        this.btnClearRcv.TabIndex = 17;
        this.btnClearRcv.Text = "Clear";
        this.btnClearRcv.UseVisualStyleBackColor = true;
        this.btnClearRcv.Click += new System.EventHandler((sender, e) => this.rcvTextBox.Clear());
        // 
        // btnRead
        // 
        this.btnRead.Location = new System.Drawing.Point(277, 24);
        this.btnRead.Name = "btn_external";
        this.btnRead.Size = new System.Drawing.Size(75, 52);
        this.btnRead.TabIndex = 18;
        this.btnRead.Text = "=> Telegram";
        this.btnRead.UseVisualStyleBackColor = true;
        this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
        // 
        // btnStx
        // 
        this.btnStx.Location = new System.Drawing.Point(110, 114);
        this.btnStx.Name = "btnStx";
        this.btnStx.Size = new System.Drawing.Size(75, 23);
        this.btnStx.TabIndex = 19;
        this.btnStx.Text = "STX";
        this.btnStx.UseVisualStyleBackColor = true;
        this.btnStx.Click += new System.EventHandler(this.btnStx_Click);
        // 
        // InputDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(605, 331);
        this.Controls.Add(this.btnStx);
        this.Controls.Add(this.btnRead);
        this.Controls.Add(this.btnClearRcv);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.rcvTextBox);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.btnNack);
        this.Controls.Add(this.btnAck);
        this.Controls.Add(this.btnEtx);
        this.Controls.Add(this.btnSend);
        this.Controls.Add(this.textBox1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "InputDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Send Telegram manually";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InputDialog_FormClosing);
        this.Load += InputDialog_Load;
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.Button btnSend;
    private System.Windows.Forms.Button btnNack;
    private System.Windows.Forms.Button btnAck;
    private System.Windows.Forms.Button btnEtx;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox rcvTextBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button btnClearRcv;
    private System.Windows.Forms.Button btnRead;
    private System.Windows.Forms.Button btnStx;
}
