namespace BosMon.Gui
{
    partial class HelpPictureBox
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox helpPBox;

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
            this.helpPBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.helpPBox)).BeginInit();
            this.SuspendLayout();

            this.helpPBox.Image = global::BosMon.Properties.Resources.help;
            this.helpPBox.Location = new System.Drawing.Point(0, 0);
            this.helpPBox.Margin = new System.Windows.Forms.Padding(0);
            this.helpPBox.Name = "helpPBox";
            this.helpPBox.Size = new System.Drawing.Size(16, 16);
            this.helpPBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.helpPBox.TabIndex = 51;
            this.helpPBox.TabStop = false;
            this.helpPBox.Click += new System.EventHandler(this.helpPBox_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.helpPBox);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "HelpPictureBox";
            this.Size = new System.Drawing.Size(16, 16);
            ((System.ComponentModel.ISupportInitialize)(this.helpPBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
