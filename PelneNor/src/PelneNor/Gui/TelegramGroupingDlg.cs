/*
 * Edits a TelegramGroupingConfiguration in place through an embedded TelegramGroupingControl. The
 * constructor copies the configuration's values into the control. Saving validates the control and
 * writes its values straight back into the same configuration object.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using PelneNor.TelegramGrouping;

// ReSharper disable once CheckNamespace
namespace PelneNor.Gui
{
    /// <summary>
    /// Dialog zur Konfiguration der Telegrammgruppierung
    /// </summary>
    public class TelegramGroupingDlg : Form
    {
        #region attributes
        private TelegramGroupingConfiguration m_configuration;
        #endregion

        #region construction
        /// <summary>
        /// New dialog
        /// </summary>
        /// <param name="configuration">initial data</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public TelegramGroupingDlg(TelegramGroupingConfiguration configuration)
        {
            // Null is rejected before InitializeComponent; the designer defaults given to
            // GRP_CONFIG there are overwritten by the four assignments that follow.
            m_configuration = configuration ?? throw new BosMonArgumentNullException(nameof(configuration));
            InitializeComponent();
            GRP_CONFIG.StartRics = m_configuration.StartRics;
            GRP_CONFIG.StopRics = m_configuration.StopRics;
            GRP_CONFIG.Mode = m_configuration.AppendMode;
            GRP_CONFIG.Timeout = m_configuration.Timeout;
        }
        #endregion

        #region properties
        /// <summary>
        /// Gibt den Modifikationsstatus des Controls zurück; true wenn sich Daten geändert haben, false wenn nicht
        /// </summary>
        public bool Modified
        {
            get
            {
                return GRP_CONFIG.Modified;
            }
        }
        #endregion

        #region event handler

        /// <summary>
        /// This button is also the CancelButton, so Escape ends here too, with Cancel and without
        /// touching the configuration.
        /// </summary>
        private void OnResetClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.BTN_SAVE = new System.Windows.Forms.Button();
            this.BTN_RESET = new System.Windows.Forms.Button();
            this.GRP_CONFIG = new PelneNor.Gui.TelegramGroupingControl();
            this.bosMonSectionBox1 = new BosMonSectionBox();
            this.bosMonSectionBox1.ContentsPanel.SuspendLayout();
            this.bosMonSectionBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BTN_SAVE
            // 
            this.BTN_SAVE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BTN_SAVE.Location = new System.Drawing.Point(239, 157);
            this.BTN_SAVE.Name = "BTN_SAVE";
            this.BTN_SAVE.Size = new System.Drawing.Size(75, 23);
            this.BTN_SAVE.TabIndex = 0;
            this.BTN_SAVE.Text = "&Übernehmen";
            this.BTN_SAVE.UseVisualStyleBackColor = true;
            this.BTN_SAVE.Click += new System.EventHandler(this.OnSaveClicked);
            // 
            // BTN_RESET
            // 
            this.BTN_RESET.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BTN_RESET.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BTN_RESET.Location = new System.Drawing.Point(320, 157);
            this.BTN_RESET.Name = "BTN_RESET";
            this.BTN_RESET.Size = new System.Drawing.Size(75, 23);
            this.BTN_RESET.TabIndex = 1;
            this.BTN_RESET.Text = "&Abbrechen";
            this.BTN_RESET.UseVisualStyleBackColor = true;
            this.BTN_RESET.Click += new System.EventHandler(this.OnResetClicked);
            // 
            // GRP_CONFIG
            // 
            this.GRP_CONFIG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GRP_CONFIG.Location = new System.Drawing.Point(0, 0);
            this.GRP_CONFIG.Mode = PelneNor.TelegramGrouping.TelegramGroupingConfiguration.APPEND_MODE.STOP_ALARM;
            this.GRP_CONFIG.Name = "GRP_CONFIG";
            this.GRP_CONFIG.Size = new System.Drawing.Size(390, 116);
            this.GRP_CONFIG.StartRics = new string[0];
            this.GRP_CONFIG.StopRics = new string[0];
            this.GRP_CONFIG.TabIndex = 2;
            // 
            // bosMonSectionBox1
            // 
            this.bosMonSectionBox1.BackColor = System.Drawing.SystemColors.Window;
            this.bosMonSectionBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // 
            // 
            this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.GRP_CONFIG);
            this.bosMonSectionBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bosMonSectionBox1.ContentsPanel.Enabled = true;
            this.bosMonSectionBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.bosMonSectionBox1.ContentsPanel.Name = "ctrlPanel";
            this.bosMonSectionBox1.ContentsPanel.Size = new System.Drawing.Size(390, 116);
            this.bosMonSectionBox1.ContentsPanel.TabIndex = 3;
            this.bosMonSectionBox1.ContentsPanel.Visible = true;
            this.bosMonSectionBox1.Location = new System.Drawing.Point(3, 3);
            this.bosMonSectionBox1.Name = "bosMonSectionBox1";
            this.bosMonSectionBox1.Size = new System.Drawing.Size(392, 146);
            this.bosMonSectionBox1.TabIndex = 3;
            this.bosMonSectionBox1.Title = "Einstellungen";
            // 
            // TelegramGroupingDlg
            // 
            this.AcceptButton = this.BTN_SAVE;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BTN_RESET;
            this.ClientSize = new System.Drawing.Size(401, 188);
            this.Controls.Add(this.bosMonSectionBox1);
            this.Controls.Add(this.BTN_RESET);
            this.Controls.Add(this.BTN_SAVE);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TelegramGroupingDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Telegrammgruppierung konfigurieren";
            this.bosMonSectionBox1.ContentsPanel.ResumeLayout(false);
            this.bosMonSectionBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void OnSaveClicked(object sender, EventArgs e)
        {
            // A BosMonFormatException from validation leaves this handler before any value is
            // written or the dialog closes; once it succeeds, the getters return the fresh values
            // without validating again.
            GRP_CONFIG.ValidateInput();
            m_configuration.StartRics = GRP_CONFIG.StartRics;
            m_configuration.StopRics = GRP_CONFIG.StopRics;
            m_configuration.AppendMode = GRP_CONFIG.Mode;
            m_configuration.Timeout = GRP_CONFIG.Timeout;
            // The values are written back in either case, but OK is reported only when the user
            // edited a field; unchanged input yields Cancel.
            DialogResult = GRP_CONFIG.Modified ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }
        private IContainer components;
        private Button BTN_SAVE;
        private Button BTN_RESET;
        private TelegramGroupingControl GRP_CONFIG;
        private BosMonSectionBox bosMonSectionBox1;
        




        #endregion
    }
}
