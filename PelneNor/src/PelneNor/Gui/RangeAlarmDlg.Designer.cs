namespace PelneNor.Gui {
    partial class RangeAlarmDlg {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this._btnOk = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._rangeAlarmCtrl = new PelneNor.Gui.RangeAlarmControl();
            this._sectionBox = new BosMon.Gui.BosMonSectionBox();
            this._sectionBox.ContentsPanel.SuspendLayout();
            this._sectionBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnOk
            // 
            this._btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this._btnOk.Location = new System.Drawing.Point(234, 162);
            this._btnOk.Name = ResourceStrings.GetString(1302174363);
            this._btnOk.Size = new System.Drawing.Size(75, 23);
            this._btnOk.TabIndex = 0;
            this._btnOk.Text = ResourceStrings.GetString(1302174359);
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(315, 162);
            this._btnCancel.Name = ResourceStrings.GetString(1302174350);
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 1;
            this._btnCancel.Text = ResourceStrings.GetString(1302174398);
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _rangeAlarmCtrl
            // 
            this._rangeAlarmCtrl.Addresses = null;
            this._rangeAlarmCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rangeAlarmCtrl.Location = new System.Drawing.Point(0, 0);
            this._rangeAlarmCtrl.Name = ResourceStrings.GetString(1302170263);
            this._rangeAlarmCtrl.NumTelegrams = 0;
            this._rangeAlarmCtrl.Size = new System.Drawing.Size(386, 120);
            this._rangeAlarmCtrl.TabIndex = 2;
            this._rangeAlarmCtrl.Timeout = 0;
            // 
            // _sectionBox
            // 
            this._sectionBox.BackColor = System.Drawing.SystemColors.Window;
            this._sectionBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // _sectionBox.ContentsPanel
            // 
            this._sectionBox.ContentsPanel.Controls.Add(this._rangeAlarmCtrl);
            this._sectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sectionBox.ContentsPanel.Enabled = true;
            this._sectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this._sectionBox.ContentsPanel.Name = ResourceStrings.GetString(1302174015);
            this._sectionBox.ContentsPanel.Size = new System.Drawing.Size(386, 120);
            this._sectionBox.ContentsPanel.TabIndex = 3;
            this._sectionBox.ContentsPanel.Visible = true;
            this._sectionBox.Location = new System.Drawing.Point(3, 3);
            this._sectionBox.Name = ResourceStrings.GetString(1302173984);
            this._sectionBox.Size = new System.Drawing.Size(388, 150);
            this._sectionBox.TabIndex = 3;
            this._sectionBox.Title = ResourceStrings.GetString(1302174166);
            // 
            // RangeAlarmDlg
            // 
            this.AcceptButton = this._btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(395, 197);
            this.Controls.Add(this._sectionBox);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceStrings.GetString(1302170303);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ResourceStrings.GetString(1302170275);
            this._sectionBox.ContentsPanel.ResumeLayout(false);
            this._sectionBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.Button _btnCancel;
        private PelneNor.Gui.RangeAlarmControl _rangeAlarmCtrl;
        private BosMon.Gui.BosMonSectionBox _sectionBox;
    }
}
