namespace PelneNor.Gui {
    partial class RangeAlarmControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this._textAddresses = new System.Windows.Forms.TextBox();
            this._labelAddresses = new System.Windows.Forms.Label();
            this._labelTelegramsUnit = new System.Windows.Forms.Label();
            this._labelTimeoutUnit = new System.Windows.Forms.Label();
            this._textTimeout = new System.Windows.Forms.TextBox();
            this._labelTimeout = new System.Windows.Forms.Label();
            this._textTelegrams = new System.Windows.Forms.TextBox();
            this._labelTelegrams = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _textAddresses
            // 
            this._textAddresses.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._textAddresses.CausesValidation = false;
            this._textAddresses.Location = new System.Drawing.Point(6, 86);
            this._textAddresses.Name = ResourceStrings.GetString(1302170540);
            this._textAddresses.Size = new System.Drawing.Size(441, 20);
            this._textAddresses.TabIndex = 0;
            this._textAddresses.TextChanged += new System.EventHandler(this._textAddresses_TextChanged);
            // 
            // _labelAddresses
            // 
            this._labelAddresses.AutoSize = true;
            this._labelAddresses.Location = new System.Drawing.Point(3, 68);
            this._labelAddresses.Name = ResourceStrings.GetString(1302174218);
            this._labelAddresses.Size = new System.Drawing.Size(238, 15);
            this._labelAddresses.TabIndex = 1;
            this._labelAddresses.Text = ResourceStrings.GetString(1302170192);
            // 
            // _labelTelegramsUnit
            // 
            this._labelTelegramsUnit.AutoSize = true;
            this._labelTelegramsUnit.Location = new System.Drawing.Point(175, 10);
            this._labelTelegramsUnit.Name = ResourceStrings.GetString(1302167973);
            this._labelTelegramsUnit.Size = new System.Drawing.Size(69, 15);
            this._labelTelegramsUnit.TabIndex = 7;
            this._labelTelegramsUnit.Text = ResourceStrings.GetString(1302170223);
            // 
            // _labelTimeoutUnit
            // 
            this._labelTimeoutUnit.AutoSize = true;
            this._labelTimeoutUnit.Location = new System.Drawing.Point(175, 35);
            this._labelTimeoutUnit.Name = ResourceStrings.GetString(1302174026);
            this._labelTimeoutUnit.Size = new System.Drawing.Size(52, 15);
            this._labelTimeoutUnit.TabIndex = 6;
            this._labelTimeoutUnit.Text = ResourceStrings.GetString(1302170128);
            // 
            // _textTimeout
            // 
            this._textTimeout.CausesValidation = false;
            this._textTimeout.Location = new System.Drawing.Point(130, 32);
            this._textTimeout.Name = ResourceStrings.GetString(1302170126);
            this._textTimeout.Size = new System.Drawing.Size(33, 20);
            this._textTimeout.TabIndex = 5;
            this._textTimeout.TextChanged += new System.EventHandler(this._textTimeout_TextChanged);
            // 
            // _labelTimeout
            // 
            this._labelTimeout.AutoSize = true;
            this._labelTimeout.Location = new System.Drawing.Point(3, 35);
            this._labelTimeout.Name = ResourceStrings.GetString(1302174449);
            this._labelTimeout.Size = new System.Drawing.Size(84, 15);
            this._labelTimeout.TabIndex = 4;
            this._labelTimeout.Text = ResourceStrings.GetString(1302170175);
            // 
            // _textTelegrams
            // 
            this._textTelegrams.CausesValidation = false;
            this._textTelegrams.Location = new System.Drawing.Point(130, 7);
            this._textTelegrams.Name = ResourceStrings.GetString(1302170146);
            this._textTelegrams.Size = new System.Drawing.Size(33, 20);
            this._textTelegrams.TabIndex = 3;
            this._textTelegrams.TextChanged += new System.EventHandler(this._textTelegrams_TextChanged);
            // 
            // _labelTelegrams
            // 
            this._labelTelegrams.AutoSize = true;
            this._labelTelegrams.Location = new System.Drawing.Point(3, 10);
            this._labelTelegrams.Name = ResourceStrings.GetString(1302174421);
            this._labelTelegrams.Size = new System.Drawing.Size(121, 15);
            this._labelTelegrams.TabIndex = 2;
            this._labelTelegrams.Text = ResourceStrings.GetString(1302170320);
            // 
            // RangeAlarmControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelTelegramsUnit);
            this.Controls.Add(this._labelTelegrams);
            this.Controls.Add(this._labelTimeoutUnit);
            this.Controls.Add(this._textTelegrams);
            this.Controls.Add(this._textAddresses);
            this.Controls.Add(this._labelTimeout);
            this.Controls.Add(this._textTimeout);
            this.Controls.Add(this._labelAddresses);
            this.Name = ResourceStrings.GetString(1302170363);
            this.Size = new System.Drawing.Size(450, 116);
            this.Load += new System.EventHandler(this.RangeAlarmControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label _labelAddresses;
        private System.Windows.Forms.TextBox _textAddresses;
        private System.Windows.Forms.Label _labelTelegrams;
        private System.Windows.Forms.TextBox _textTimeout;
        private System.Windows.Forms.Label _labelTimeout;
        private System.Windows.Forms.TextBox _textTelegrams;
        private System.Windows.Forms.Label _labelTimeoutUnit;
        private System.Windows.Forms.Label _labelTelegramsUnit;
    }
}
