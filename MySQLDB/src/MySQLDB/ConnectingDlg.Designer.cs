using MySqlConnector;
using System.Windows.Forms;


namespace MySQLDB
{
    /// <summary>
    /// Zeigt den Fortschrittsindikator, wenn eine Datenbankverbindung hergestellt wird. Der Dialog wird vom
    /// Ereignishandler geschlossen, wenn die Verbindung die Bereitschaft zum Einsatz meldet.
    /// </summary>
    public partial class ConnectingDlg : Form
    {
        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Windows Form-Designer-Unterstützung - nicht ändern!! der Inhalt dieser Methode mit dem Code-Editor.
        /// Diese Methode wird für die Unterstützung des Windows Form-Designers benötigt - ändern Sie den Inhalt dieser
        /// Methode nicht mit dem Code-Editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(109, 55);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnClickCancel);
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(35, 20);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(58, 13);
            this.labelDescription.TabIndex = 1;
            this.labelDescription.Text = "Verbinden";
            // 
            // ConnectingDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 90);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectingDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Datenbankverwaltung";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.OnClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        /// <summary>
        /// The connection is kept only to remove the StateChange handler again when the form
        /// closes.
        /// </summary>
        private MySqlConnection m_Connection;
        private System.ComponentModel.IContainer components;
    }
}
