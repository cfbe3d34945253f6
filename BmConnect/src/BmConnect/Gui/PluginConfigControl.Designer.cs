namespace BmConnect.Gui
{
    partial class PluginConfigControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.statusTBox = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.showTraceFrmBtn = new System.Windows.Forms.Button();
            this.enableTraceCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.statusTBox);
            this.groupBox1.Location = new System.Drawing.Point(3, 109);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(384, 227);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Status:";
            // 
            // statusTBox
            // 
            this.statusTBox.Location = new System.Drawing.Point(8, 19);
            this.statusTBox.Multiline = true;
            this.statusTBox.Name = "statusTBox";
            this.statusTBox.ReadOnly = true;
            this.statusTBox.Size = new System.Drawing.Size(361, 202);
            this.statusTBox.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.showTraceFrmBtn);
            this.groupBox2.Controls.Add(this.enableTraceCheckBox);
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(383, 100);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Debug";
            // 
            // showTraceFrmBtn
            // 
            this.showTraceFrmBtn.Enabled = false;
            this.showTraceFrmBtn.Location = new System.Drawing.Point(26, 43);
            this.showTraceFrmBtn.Name = "showTraceFrmBtn";
            this.showTraceFrmBtn.Size = new System.Drawing.Size(110, 23);
            this.showTraceFrmBtn.TabIndex = 1;
            this.showTraceFrmBtn.Text = "Protokoll anzeigen";
            this.showTraceFrmBtn.UseVisualStyleBackColor = true;
            this.showTraceFrmBtn.Click += new System.EventHandler(this.showTraceFrmBtn_Click);
            // 
            // enableTraceCheckBox
            // 
            this.enableTraceCheckBox.AutoSize = true;
            this.enableTraceCheckBox.Location = new System.Drawing.Point(7, 20);
            this.enableTraceCheckBox.Name = "enableTraceCheckBox";
            this.enableTraceCheckBox.Size = new System.Drawing.Size(145, 17);
            this.enableTraceCheckBox.TabIndex = 0;
            this.enableTraceCheckBox.Text = "Protokollierung aktivieren";
            this.enableTraceCheckBox.UseVisualStyleBackColor = true;
            this.enableTraceCheckBox.CheckedChanged += new System.EventHandler(this.enableTraceCheckBox_CheckedChanged);
            // 
            // PluginConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "PluginConfigControl";
            this.Size = new System.Drawing.Size(400, 350);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button showTraceFrmBtn;
        private System.Windows.Forms.CheckBox enableTraceCheckBox;
        private System.Windows.Forms.TextBox statusTBox;
    }
}
