/*
 * Shows a small fixed dialog whose single button builds a moderate rain warning record and hands
 * it to the controller's worker through AddCell, then confirms with a message box.
 * InitializeComponent lays out the button and label and wires the click handler, and Dispose
 * releases the designer container.
 */
using System;
using System.Windows.Forms;

namespace WeatherInformation.Gui
{
    /// <summary>
    /// Temporary debug dialog box
    /// </summary>
    public class DebugDlg : Form
    {
        /// <summary>
        /// Nothing in this class assigns a container, so this stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button Button3;
        private Label Label2;

        #region Ctor and Dtor
        /// <summary>
        /// Ctor
        /// </summary>
        public DebugDlg()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.Button3 = new Button();
            this.Label2 = new Label();
            this.SuspendLayout();
            //
            // Button3
            //
            this.Button3.Location = new System.Drawing.Point(163, 77);
            this.Button3.Name = "Button3";
            this.Button3.Size = new System.Drawing.Size(75, 23);
            this.Button3.TabIndex = 0;
            this.Button3.Text = "Add another";
            this.Button3.UseVisualStyleBackColor = true;
            this.Button3.Click += new EventHandler(this.Button3_Click);
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.Location = new System.Drawing.Point(27, 82);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(130, 13);
            this.Label2.TabIndex = 1;
            this.Label2.Text = "Press to add another row";
            // 
            // DebugDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Button3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DebugDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Debug Window";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Events Handlers
        /// <summary>
        /// Debug add a warrning message
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">Any event args</param>
        private void Button3_Click(object sender, EventArgs e)
        {
            // The start is the current local time and the end one hour later, each read from the
            // clock separately.
            var msg = new WeatherWarningRecord("Debug: ",
                                         System.DateTime.Now,
                                         System.DateTime.Now + TimeSpan.FromHours(1),
                                         WeatherWarningSeverity.Moderate,
                                         WeatherWarningGroup.Rain);

            // Each press adds one more record.
            WeatherMonitorController.GetInstance().GetWorker().AddCell(msg);
            BosMon.Gui.BosMonMessageBox.Show("Message Added");
        }
        #endregion
    }
}
