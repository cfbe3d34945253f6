internal sealed partial class RepetitionPreferencesControl
{
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList imgList;
    private System.Windows.Forms.CheckBox chkSweepDown;
    private System.Windows.Forms.TextBox txtSweepFilterMaxMatchings;
    private System.Windows.Forms.Label lblSweepFilterMaxMatchings;
    private System.Windows.Forms.Label lblSweepFilterMaxMatchingsUnit;
    private System.Windows.Forms.TextBox txtSweepFilterPreambleMatchingsTolerance;
    private System.Windows.Forms.Button btnBfmbDataCsvBrowse;
    private System.Windows.Forms.TextBox txtBfmbDataCsvPath;
    private System.Windows.Forms.Label lblBfmbDataCsv;
    private System.Windows.Forms.Label lblDarcBitErrorRation;
    private System.Windows.Forms.Label lblDarcBitErrorRationPercent;
    private System.Windows.Forms.TextBox txtDarcBitErrorMax;
    private System.Windows.Forms.Label lblDarcBitErrorCount;
    private System.Windows.Forms.Label lblDarcBitErrorRationSmaller;
    private System.Windows.Forms.ComboBox cmbRepetitionMode;
    private System.Windows.Forms.TextBox txtRepetitionTimeout;
    private System.Windows.Forms.Label lblRepetitionTimeout;
    private BosMon.Gui.BosMonSectionBox pnlFilter;
    private BosMon.Gui.BosMonSectionBox pnlFileOutput;
    private BosMon.Gui.BosMonSectionBox pnlDarcDecoding;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepetitionPreferencesControl));
        this.imgList = new System.Windows.Forms.ImageList(this.components);
        this.chkSweepDown = new System.Windows.Forms.CheckBox();
        this.txtSweepFilterPreambleMatchingsTolerance = new System.Windows.Forms.TextBox();
        this.lblSweepFilterMaxMatchings = new System.Windows.Forms.Label();
        this.lblSweepFilterMaxMatchingsUnit = new System.Windows.Forms.Label();
        this.txtSweepFilterMaxMatchings = new System.Windows.Forms.TextBox();
        this.cmbRepetitionMode = new System.Windows.Forms.ComboBox();
        this.btnBfmbDataCsvBrowse = new System.Windows.Forms.Button();
        this.lblBfmbDataCsv = new System.Windows.Forms.Label();
        this.txtBfmbDataCsvPath = new System.Windows.Forms.TextBox();
        this.lblDarcBitErrorCount = new System.Windows.Forms.Label();
        this.lblDarcBitErrorRation = new System.Windows.Forms.Label();
        this.txtDarcBitErrorMax = new System.Windows.Forms.TextBox();
        this.lblDarcBitErrorRationPercent = new System.Windows.Forms.Label();
        this.lblDarcBitErrorRationSmaller = new System.Windows.Forms.Label();
        this.txtRepetitionTimeout = new System.Windows.Forms.TextBox();
        this.lblRepetitionTimeout = new System.Windows.Forms.Label();
        this.pnlFilter = new BosMon.Gui.BosMonSectionBox();
        this.pnlFileOutput = new BosMon.Gui.BosMonSectionBox();
        this.pnlDarcDecoding = new BosMon.Gui.BosMonSectionBox();
        this.pnlFilter.ContentsPanel.SuspendLayout();
        this.pnlFilter.SuspendLayout();
        this.pnlFileOutput.ContentsPanel.SuspendLayout();
        this.pnlFileOutput.SuspendLayout();
        this.pnlDarcDecoding.ContentsPanel.SuspendLayout();
        this.pnlDarcDecoding.SuspendLayout();
        this.SuspendLayout();
        // 
        // imgList
        // 
        this.imgList.Images.Add(new System.Drawing.Bitmap(16, 16)); // the image resources are not in the repo: blank placeholder
        this.imgList.TransparentColor = System.Drawing.Color.Transparent;
        this.imgList.Images.SetKeyName(0, "Logo.png");
        // 
        // chkSweepDown
        // 
        this.chkSweepDown.AutoSize = true;
        this.chkSweepDown.Location = new System.Drawing.Point(9, 52);
        this.chkSweepDown.Name = "chkSweepDown";
        this.chkSweepDown.Size = new System.Drawing.Size(66, 19);
        this.chkSweepDown.TabIndex = 3;
        this.chkSweepDown.Text = "Tolr.:";
        this.chkSweepDown.UseVisualStyleBackColor = true;
        this.chkSweepDown.CheckedChanged += new System.EventHandler(this.OnChkSweepDownCheckedChanged);
        // 
        // txtSweepFilterPreambleMatchingsTolerance
        // 
        this.txtSweepFilterPreambleMatchingsTolerance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.txtSweepFilterPreambleMatchingsTolerance.Location = new System.Drawing.Point(170, 76);
        this.txtSweepFilterPreambleMatchingsTolerance.Name = "txtSweepFilterPreambleMatchingsTolerance";
        this.txtSweepFilterPreambleMatchingsTolerance.Size = new System.Drawing.Size(429, 20);
        this.txtSweepFilterPreambleMatchingsTolerance.TabIndex = 7;
        this.txtSweepFilterPreambleMatchingsTolerance.TextChanged += new System.EventHandler(this.OnChildControlTextChanged);
        // 
        // lblSweepFilterMaxMatchings
        // 
        this.lblSweepFilterMaxMatchings.AutoSize = true;
        this.lblSweepFilterMaxMatchings.Location = new System.Drawing.Point(20, 79);
        this.lblSweepFilterMaxMatchings.Name = "lblSweepFilterMaxMatchings";
        this.lblSweepFilterMaxMatchings.Size = new System.Drawing.Size(39, 15);
        this.lblSweepFilterMaxMatchings.TabIndex = 4;
        this.lblSweepFilterMaxMatchings.Text = "Range:";
        // 
        // lblSweepFilterMaxMatchingsUnit
        // 
        this.lblSweepFilterMaxMatchingsUnit.AutoSize = true;
        this.lblSweepFilterMaxMatchingsUnit.Location = new System.Drawing.Point(114, 79);
        this.lblSweepFilterMaxMatchingsUnit.Name = "lblSweepFilterMaxMatchingsUnit";
        this.lblSweepFilterMaxMatchingsUnit.Size = new System.Drawing.Size(47, 15);
        this.lblSweepFilterMaxMatchingsUnit.TabIndex = 6;
        this.lblSweepFilterMaxMatchingsUnit.Text = "P-1 preamble occurrences";
        // 
        // txtSweepFilterMaxMatchings
        // 
        this.txtSweepFilterMaxMatchings.Location = new System.Drawing.Point(62, 75);
        this.txtSweepFilterMaxMatchings.Name = "txtSweepFilterMaxMatchings";
        this.txtSweepFilterMaxMatchings.Size = new System.Drawing.Size(46, 20);
        this.txtSweepFilterMaxMatchings.TabIndex = 5;
        this.txtSweepFilterMaxMatchings.TextChanged += new System.EventHandler(this.OnChildControlTextChanged);
        // 
        // cmbRepetitionMode
        // 
        this.cmbRepetitionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbRepetitionMode.FormattingEnabled = true;
        this.cmbRepetitionMode.Items.AddRange(new object[] {
            "Best telegram",
            "RIC equal, message less or equal",
            "RIC equal"});
        this.cmbRepetitionMode.Location = new System.Drawing.Point(205, 6);
        this.cmbRepetitionMode.Name = "cmbRepetitionMode";
        this.cmbRepetitionMode.Size = new System.Drawing.Size(179, 21);
        this.cmbRepetitionMode.TabIndex = 1;
        this.cmbRepetitionMode.SelectedIndexChanged += new System.EventHandler(this.OnCmbRepetitionModeSelectedIndexChanged);
        // 
        // btnBfmbDataCsvBrowse
        // 
        this.btnBfmbDataCsvBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnBfmbDataCsvBrowse.Location = new System.Drawing.Point(568, 19);
        this.btnBfmbDataCsvBrowse.Name = "btnBfmbDataCsvBrowse";
        this.btnBfmbDataCsvBrowse.Size = new System.Drawing.Size(31, 23);
        this.btnBfmbDataCsvBrowse.TabIndex = 2;
        this.btnBfmbDataCsvBrowse.Text = "...";
        this.btnBfmbDataCsvBrowse.UseVisualStyleBackColor = true;
        this.btnBfmbDataCsvBrowse.Click += new System.EventHandler(this.OnBtnBfmbDataCsvBrowseClick);
        // 
        // lblBfmbDataCsv
        // 
        this.lblBfmbDataCsv.AutoSize = true;
        this.lblBfmbDataCsv.Location = new System.Drawing.Point(6, 5);
        this.lblBfmbDataCsv.Name = "lblBfmbDataCsv";
        this.lblBfmbDataCsv.Size = new System.Drawing.Size(196, 15);
        this.lblBfmbDataCsv.TabIndex = 0;
        this.lblBfmbDataCsv.Text = "Generate BfmB Data-Messages:";
        // 
        // txtBfmbDataCsvPath
        // 
        this.txtBfmbDataCsvPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.txtBfmbDataCsvPath.Location = new System.Drawing.Point(5, 21);
        this.txtBfmbDataCsvPath.Name = "txtBfmbDataCsvPath";
        this.txtBfmbDataCsvPath.ReadOnly = true;
        this.txtBfmbDataCsvPath.Size = new System.Drawing.Size(557, 20);
        this.txtBfmbDataCsvPath.TabIndex = 1;
        // 
        // lblDarcBitErrorCount
        // 
        this.lblDarcBitErrorCount.AutoSize = true;
        this.lblDarcBitErrorCount.Location = new System.Drawing.Point(248, 37);
        this.lblDarcBitErrorCount.Name = "lblDarcBitErrorCount";
        this.lblDarcBitErrorCount.Size = new System.Drawing.Size(138, 15);
        this.lblDarcBitErrorCount.TabIndex = 4;
        this.lblDarcBitErrorCount.Text = "bit errors in a telegram.";
        // 
        // lblDarcBitErrorRation
        // 
        this.lblDarcBitErrorRation.AutoSize = true;
        this.lblDarcBitErrorRation.Location = new System.Drawing.Point(5, 9);
        this.lblDarcBitErrorRation.Name = "lblDarcBitErrorRation";
        this.lblDarcBitErrorRation.Size = new System.Drawing.Size(182, 15);
        this.lblDarcBitErrorRation.TabIndex = 0;
        this.lblDarcBitErrorRation.Text = "API maximum bit error ratio:";
        // 
        // txtDarcBitErrorMax
        // 
        this.txtDarcBitErrorMax.Location = new System.Drawing.Point(205, 33);
        this.txtDarcBitErrorMax.Name = "txtDarcBitErrorMax";
        this.txtDarcBitErrorMax.Size = new System.Drawing.Size(37, 20);
        this.txtDarcBitErrorMax.TabIndex = 3;
        this.txtDarcBitErrorMax.TextChanged += new System.EventHandler(this.OnChildControlTextChanged);
        // 
        // lblDarcBitErrorRationPercent
        // 
        this.lblDarcBitErrorRationPercent.AutoSize = true;
        this.lblDarcBitErrorRationPercent.Location = new System.Drawing.Point(248, 19);
        this.lblDarcBitErrorRationPercent.Name = "lblDarcBitErrorRationPercent";
        this.lblDarcBitErrorRationPercent.Size = new System.Drawing.Size(63, 15);
        this.lblDarcBitErrorRationPercent.TabIndex = 2;
        this.lblDarcBitErrorRationPercent.Text = "% of useful bits which are known:";
        // 
        // lblDarcBitErrorRationSmaller
        // 
        this.lblDarcBitErrorRationSmaller.AutoSize = true;
        this.lblDarcBitErrorRationSmaller.Location = new System.Drawing.Point(5, 37);
        this.lblDarcBitErrorRationSmaller.Name = "lblDarcBitErrorRationSmaller";
        this.lblDarcBitErrorRationSmaller.Size = new System.Drawing.Size(164, 15);
        this.lblDarcBitErrorRationSmaller.TabIndex = 2;
        this.lblDarcBitErrorRationSmaller.Text = "Telegram is invalid if it contains";
        // 
        // txtRepetitionTimeout
        // 
        this.txtRepetitionTimeout.Location = new System.Drawing.Point(205, 16);
        this.txtRepetitionTimeout.Name = "txtRepetitionTimeout";
        this.txtRepetitionTimeout.Size = new System.Drawing.Size(37, 20);
        this.txtRepetitionTimeout.TabIndex = 1;
        this.txtRepetitionTimeout.TextChanged += new System.EventHandler(this.OnChildControlTextChanged);
        // 
        // lblRepetitionTimeout
        // 
        this.lblRepetitionTimeout.AutoSize = true;
        this.lblRepetitionTimeout.Location = new System.Drawing.Point(9, 19);
        this.lblRepetitionTimeout.Name = "lblRepetitionTimeout";
        this.lblRepetitionTimeout.Size = new System.Drawing.Size(176, 15);
        this.lblRepetitionTimeout.TabIndex = 0;
        this.lblRepetitionTimeout.Text = "Repetition timeout:";
        // 
        // pnlFilter
        // 
        this.pnlFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlFilter.ContentsPanel.Controls.Add(this.lblBfmbDataCsv);
        this.pnlFilter.ContentsPanel.Controls.Add(this.txtBfmbDataCsvPath);
        this.pnlFilter.ContentsPanel.Controls.Add(this.txtSweepFilterPreambleMatchingsTolerance);
        this.pnlFilter.ContentsPanel.Controls.Add(this.btnBfmbDataCsvBrowse);
        this.pnlFilter.ContentsPanel.Controls.Add(this.lblSweepFilterMaxMatchingsUnit);
        this.pnlFilter.ContentsPanel.Controls.Add(this.txtSweepFilterMaxMatchings);
        this.pnlFilter.ContentsPanel.Controls.Add(this.chkSweepDown);
        this.pnlFilter.ContentsPanel.Controls.Add(this.lblSweepFilterMaxMatchings);
        this.pnlFilter.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlFilter.ContentsPanel.Enabled = true;
        this.pnlFilter.ContentsPanel.Location = new System.Drawing.Point(0, 25);
        this.pnlFilter.ContentsPanel.Name = "ContentsPanel";
        this.pnlFilter.ContentsPanel.Size = new System.Drawing.Size(604, 123);
        this.pnlFilter.ContentsPanel.TabIndex = 3;
        this.pnlFilter.ContentsPanel.Visible = true;
        this.pnlFilter.Location = new System.Drawing.Point(3, 3);
        this.pnlFilter.Name = "pnlFilter";
        this.pnlFilter.Size = new System.Drawing.Size(604, 148);
        this.pnlFilter.TabIndex = 10;
        this.pnlFilter.Title = "Signal Rendering";
        // 
        // pnlFileOutput
        // 
        this.pnlFileOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlFileOutput.ContentsPanel.Controls.Add(this.cmbRepetitionMode);
        this.pnlFileOutput.ContentsPanel.Controls.Add(this.lblDarcBitErrorRation);
        this.pnlFileOutput.ContentsPanel.Controls.Add(this.txtDarcBitErrorMax);
        this.pnlFileOutput.ContentsPanel.Controls.Add(this.lblDarcBitErrorCount);
        this.pnlFileOutput.ContentsPanel.Controls.Add(this.lblDarcBitErrorRationSmaller);
        this.pnlFileOutput.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlFileOutput.ContentsPanel.Enabled = true;
        this.pnlFileOutput.ContentsPanel.Location = new System.Drawing.Point(0, 25);
        this.pnlFileOutput.ContentsPanel.Name = "ContentsPanel";
        this.pnlFileOutput.ContentsPanel.Size = new System.Drawing.Size(604, 74);
        this.pnlFileOutput.ContentsPanel.TabIndex = 3;
        this.pnlFileOutput.ContentsPanel.Visible = true;
        this.pnlFileOutput.Location = new System.Drawing.Point(3, 157);
        this.pnlFileOutput.Name = "pnlFileOutput";
        this.pnlFileOutput.Size = new System.Drawing.Size(604, 99);
        this.pnlFileOutput.TabIndex = 11;
        this.pnlFileOutput.Title = "DARC Decoding";
        // 
        // pnlDarcDecoding
        // 
        this.pnlDarcDecoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlDarcDecoding.ContentsPanel.Controls.Add(this.lblDarcBitErrorRationPercent);
        this.pnlDarcDecoding.ContentsPanel.Controls.Add(this.lblRepetitionTimeout);
        this.pnlDarcDecoding.ContentsPanel.Controls.Add(this.txtRepetitionTimeout);
        this.pnlDarcDecoding.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlDarcDecoding.ContentsPanel.Enabled = true;
        this.pnlDarcDecoding.ContentsPanel.Location = new System.Drawing.Point(0, 25);
        this.pnlDarcDecoding.ContentsPanel.Name = "ContentsPanel";
        this.pnlDarcDecoding.ContentsPanel.Size = new System.Drawing.Size(604, 58);
        this.pnlDarcDecoding.ContentsPanel.TabIndex = 3;
        this.pnlDarcDecoding.ContentsPanel.Visible = true;
        this.pnlDarcDecoding.Location = new System.Drawing.Point(3, 262);
        this.pnlDarcDecoding.Name = "pnlDarcDecoding";
        this.pnlDarcDecoding.Size = new System.Drawing.Size(604, 83);
        this.pnlDarcDecoding.TabIndex = 13;
        this.pnlDarcDecoding.Title = "File Output";
        // 
        // RepetitionPreferencesControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.pnlDarcDecoding);
        this.Controls.Add(this.pnlFileOutput);
        this.Controls.Add(this.pnlFilter);
        this.Name = "PreferencesUserControl";
        this.Size = new System.Drawing.Size(610, 455);
        this.pnlFilter.ContentsPanel.ResumeLayout(false);
        this.pnlFilter.ContentsPanel.PerformLayout();
        this.pnlFilter.ResumeLayout(false);
        this.pnlFileOutput.ContentsPanel.ResumeLayout(false);
        this.pnlFileOutput.ContentsPanel.PerformLayout();
        this.pnlFileOutput.ResumeLayout(false);
        this.pnlDarcDecoding.ContentsPanel.ResumeLayout(false);
        this.pnlDarcDecoding.ContentsPanel.PerformLayout();
        this.pnlDarcDecoding.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion
}
