partial class CacheSettingsControl
{
  /// <summary> 
  /// Erforderliche Designervariable.
  /// </summary>
  private System.ComponentModel.IContainer components = null;

  /// <summary> 
  /// Verwendete Ressourcen bereinigen.
  /// </summary>
  /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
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
    this.tabCtrl = new System.Windows.Forms.TabControl();
    this.tabGeneral = new System.Windows.Forms.TabPage();
    this.label3 = new System.Windows.Forms.Label();
    this.gbChache = new System.Windows.Forms.GroupBox();
    this.pnlMemory = new System.Windows.Forms.Panel();
    this.label10 = new System.Windows.Forms.Label();
    this.lblAccCount = new System.Windows.Forms.Label();
    this.lblTotalCount = new System.Windows.Forms.Label();
    this.label4 = new System.Windows.Forms.Label();
    this.lblBufferSize = new System.Windows.Forms.Label();
    this.btnEdit = new System.Windows.Forms.Button();
    this.txtBufferSize = new System.Windows.Forms.TextBox();
    this.lblCacheMode = new System.Windows.Forms.Label();
    this.cmbCacheMode = new System.Windows.Forms.ComboBox();
    this.pnlDatabase = new System.Windows.Forms.Panel();
    this.label1 = new System.Windows.Forms.Label();
    this.cmbDatase = new System.Windows.Forms.ComboBox();
    this.tTimerDBCount = new System.Windows.Forms.Timer(this.components);
    this.label2 = new System.Windows.Forms.Label();
    this.pnlNoCache = new System.Windows.Forms.Panel();
    this.label6 = new System.Windows.Forms.Label();
    this.label11 = new System.Windows.Forms.Label();
    this.label7 = new System.Windows.Forms.Label();
    this.label5 = new System.Windows.Forms.Label();
    this.label8 = new System.Windows.Forms.Label();
    this.btnEditFilter = new System.Windows.Forms.Button();
    this.txtBufferSizeNo = new System.Windows.Forms.TextBox();
    this.cmbCacheModeNo = new System.Windows.Forms.ComboBox();
    this.label12 = new System.Windows.Forms.Label();
    this.lblLastMonddate = new System.Windows.Forms.Label();
    this.tabCtrl.SuspendLayout();
    this.tabGeneral.SuspendLayout();
    this.gbChache.SuspendLayout();
    this.pnlMemory.SuspendLayout();
    this.pnlDatabase.SuspendLayout();
    this.pnlNoCache.SuspendLayout();
    this.SuspendLayout();
    // 
    // tabCtrl
    // 
    this.tabCtrl.Controls.Add(this.tabGeneral);
    this.tabCtrl.Location = new System.Drawing.Point(3, 3);
    this.tabCtrl.Name = "tabCtrl";
    this.tabCtrl.SelectedIndex = 0;
    this.tabCtrl.Size = new System.Drawing.Size(388, 344);
    this.tabCtrl.TabIndex = 9;
    this.tabCtrl.SelectedIndexChanged += new System.EventHandler(this.tabCtrl_SelectedIndexChanged);
    // 
    // tabGeneral
    // 
    this.tabGeneral.Controls.Add(this.label3);
    this.tabGeneral.Controls.Add(this.gbChache);
    this.tabGeneral.Location = new System.Drawing.Point(4, 22);
    this.tabGeneral.Name = "tabGeneral";
    this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
    this.tabGeneral.Size = new System.Drawing.Size(380, 318);
    this.tabGeneral.TabIndex = 2;
    this.tabGeneral.Text = "Allgemein";
    this.tabGeneral.UseVisualStyleBackColor = true;
    // 
    // label3
    // 
    this.label3.Location = new System.Drawing.Point(7, 7);
    this.label3.Name = "label3";
    this.label3.Size = new System.Drawing.Size(367, 31);
    this.label3.TabIndex = 10;
    this.label3.Text = "Einstellungen zur Datenspeicherung welche den Bereich definieren wo die Werte spä" +
  "ter herzunehmen sind.";
    // 
    // gbChache
    // 
    this.gbChache.Controls.Add(this.pnlMemory);
    this.gbChache.Controls.Add(this.lblCacheMode);
    this.gbChache.Controls.Add(this.cmbCacheMode);
    this.gbChache.Controls.Add(this.pnlDatabase);
    this.gbChache.Location = new System.Drawing.Point(6, 41);
    this.gbChache.Name = "gbChache";
    this.gbChache.Size = new System.Drawing.Size(368, 195);
    this.gbChache.TabIndex = 9;
    this.gbChache.TabStop = false;
    this.gbChache.Text = "Telegramme aufbewahren";
    // 
    // pnlMemory
    // 
    this.pnlMemory.Controls.Add(this.lblLastMonddate);
    this.pnlMemory.Controls.Add(this.label12);
    this.pnlMemory.Controls.Add(this.label10);
    this.pnlMemory.Controls.Add(this.lblAccCount);
    this.pnlMemory.Controls.Add(this.lblTotalCount);
    this.pnlMemory.Controls.Add(this.label4);
    this.pnlMemory.Controls.Add(this.lblBufferSize);
    this.pnlMemory.Controls.Add(this.btnEdit);
    this.pnlMemory.Controls.Add(this.txtBufferSize);
    this.pnlMemory.Location = new System.Drawing.Point(6, 58);
    this.pnlMemory.Name = "pnlMemory";
    this.pnlMemory.Size = new System.Drawing.Size(356, 130);
    this.pnlMemory.TabIndex = 7;
    this.pnlMemory.VisibleChanged += new System.EventHandler(this.panelVisibleChanged);
    // 
    // label10
    // 
    this.label10.Location = new System.Drawing.Point(9, 47);
    this.label10.Name = "label10";
    this.label10.Size = new System.Drawing.Size(344, 36);
    this.label10.TabIndex = 14;
    this.label10.Text = "Anzahl der Telegramme die maximal im Hauptspeicher vorgehalten werden. Der Wert 0" +
  " gleicht unendlich viele Telegramme.";
    // 
    // lblAccCount
    // 
    this.lblAccCount.Location = new System.Drawing.Point(164, 87);
    this.lblAccCount.Name = "lblAccCount";
    this.lblAccCount.Size = new System.Drawing.Size(51, 13);
    this.lblAccCount.TabIndex = 6;
    this.lblAccCount.Text = "0";
    // 
    // lblTotalCount
    // 
    this.lblTotalCount.AutoSize = true;
    this.lblTotalCount.Location = new System.Drawing.Point(9, 87);
    this.lblTotalCount.Name = "lblTotalCount";
    this.lblTotalCount.Size = new System.Drawing.Size(150, 13);
    this.lblTotalCount.TabIndex = 5;
    this.lblTotalCount.Text = "Anzahl der im Hauptspeicher ";
    // 
    // label4
    // 
    this.label4.AutoSize = true;
    this.label4.Location = new System.Drawing.Point(169, 16);
    this.label4.Name = "label4";
    this.label4.Size = new System.Drawing.Size(46, 13);
    this.label4.TabIndex = 3;
    this.label4.Text = "aufbewahrten";
    // 
    // lblBufferSize
    // 
    this.lblBufferSize.AutoSize = true;
    this.lblBufferSize.Location = new System.Drawing.Point(3, 16);
    this.lblBufferSize.Name = "lblBufferSize";
    this.lblBufferSize.Size = new System.Drawing.Size(73, 13);
    this.lblBufferSize.TabIndex = 1;
    this.lblBufferSize.Text = "Anzahl der aufzubewahrenden:";
    // 
    // btnEdit
    // 
    this.btnEdit.Location = new System.Drawing.Point(268, 11);
    this.btnEdit.Name = "btnEdit";
    this.btnEdit.Size = new System.Drawing.Size(85, 23);
    this.btnEdit.TabIndex = 0;
    this.btnEdit.Text = "Filter bearbeiten";
    this.btnEdit.UseVisualStyleBackColor = true;
    this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
    // 
    // txtBufferSize
    // 
    this.txtBufferSize.Location = new System.Drawing.Point(82, 13);
    this.txtBufferSize.Name = "txtBufferSize";
    this.txtBufferSize.Size = new System.Drawing.Size(81, 20);
    this.txtBufferSize.TabIndex = 2;
    this.txtBufferSize.TextChanged += new System.EventHandler(this.txtBufferSize_TextChanged);
    this.txtBufferSize.Leave += new System.EventHandler(this.txtBufferSize_Leave);
    // 
    // lblCacheMode
    // 
    this.lblCacheMode.AutoSize = true;
    this.lblCacheMode.Location = new System.Drawing.Point(11, 15);
    this.lblCacheMode.Name = "lblCacheMode";
    this.lblCacheMode.Size = new System.Drawing.Size(76, 13);
    this.lblCacheMode.TabIndex = 6;
    this.lblCacheMode.Text = "Speichermodus";
    // 
    // cmbCacheMode
    // 
    this.cmbCacheMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cmbCacheMode.FormattingEnabled = true;
    this.cmbCacheMode.Items.AddRange(new object[] {
          "Telegramme nicht aufbewahren",
          "In Datenbank speichern",
          "Im Hauptspeicher aufbewahren"});
    this.cmbCacheMode.Location = new System.Drawing.Point(12, 31);
    this.cmbCacheMode.Name = "cmbCacheMode";
    this.cmbCacheMode.Size = new System.Drawing.Size(121, 21);
    this.cmbCacheMode.TabIndex = 5;
    this.cmbCacheMode.SelectedIndexChanged += new System.EventHandler(this.cmbCacheMode_SelectedIndexChanged);
    // 
    // pnlDatabase
    // 
    this.pnlDatabase.Controls.Add(this.label1);
    this.pnlDatabase.Controls.Add(this.cmbDatase);
    this.pnlDatabase.Location = new System.Drawing.Point(4, 58);
    this.pnlDatabase.Name = "pnlDatabase";
    this.pnlDatabase.Size = new System.Drawing.Size(356, 100);
    this.pnlDatabase.TabIndex = 8;
    // 
    // label1
    // 
    this.label1.AutoSize = true;
    this.label1.Location = new System.Drawing.Point(10, 11);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(212, 13);
    this.label1.TabIndex = 17;
    this.label1.Text = "In welcher Datenbank sollen Daten gespeichert werden?";
    // 
    // cmbDatase
    // 
    this.cmbDatase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cmbDatase.FormattingEnabled = true;
    this.cmbDatase.Location = new System.Drawing.Point(10, 44);
    this.cmbDatase.Name = "cmbDatase";
    this.cmbDatase.Size = new System.Drawing.Size(142, 21);
    this.cmbDatase.TabIndex = 15;
    this.cmbDatase.SelectedIndexChanged += new System.EventHandler(this.cmbDatase_SelectedIndexChanged);
    // 
    // tTimerDBCount
    // 
    this.tTimerDBCount.Interval = 1000;
    this.tTimerDBCount.Tick += new System.EventHandler(this.tTimerDBCount_Tick);
    // 
    // label2
    // 
    this.label2.AutoSize = true;
    this.label2.Location = new System.Drawing.Point(11, 15);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(76, 13);
    this.label2.TabIndex = 6;
    this.label2.Text = "Speichermodus";
    // 
    // pnlNoCache
    // 
    this.pnlNoCache.Controls.Add(this.label6);
    this.pnlNoCache.Controls.Add(this.label11);
    this.pnlNoCache.Controls.Add(this.label7);
    this.pnlNoCache.Controls.Add(this.label5);
    this.pnlNoCache.Controls.Add(this.label8);
    this.pnlNoCache.Controls.Add(this.btnEditFilter);
    this.pnlNoCache.Controls.Add(this.txtBufferSizeNo);
    this.pnlNoCache.Location = new System.Drawing.Point(6, 58);
    this.pnlNoCache.Name = "pnlNoCache";
    this.pnlNoCache.Size = new System.Drawing.Size(356, 130);
    this.pnlNoCache.TabIndex = 7;
    // 
    // label6
    // 
    this.label6.Location = new System.Drawing.Point(9, 47);
    this.label6.Name = "label6";
    this.label6.Size = new System.Drawing.Size(344, 36);
    this.label6.TabIndex = 14;
    this.label6.Text = "Anzahl der Telegramme die maximal im Hauptspeicher vorgehalten werden. Der Wert 0" +
  " gleicht unendlich viele Telegramme.";
    // 
    // label11
    // 
    this.label11.Location = new System.Drawing.Point(165, 113);
    this.label11.Name = "label11";
    this.label11.Size = new System.Drawing.Size(51, 13);
    this.label11.TabIndex = 6;
    this.label11.Text = "0";
    // 
    // label7
    // 
    this.label7.AutoSize = true;
    this.label7.Location = new System.Drawing.Point(9, 113);
    this.label7.Name = "label7";
    this.label7.Size = new System.Drawing.Size(150, 13);
    this.label7.TabIndex = 5;
    this.label7.Text = "Anzahl der im Hauptspeicher ";
    // 
    // label5
    // 
    this.label5.AutoSize = true;
    this.label5.Location = new System.Drawing.Point(169, 16);
    this.label5.Name = "label5";
    this.label5.Size = new System.Drawing.Size(46, 13);
    this.label5.TabIndex = 3;
    this.label5.Text = "aufbewahrten";
    // 
    // label8
    // 
    this.label8.AutoSize = true;
    this.label8.Location = new System.Drawing.Point(3, 16);
    this.label8.Name = "label8";
    this.label8.Size = new System.Drawing.Size(73, 13);
    this.label8.TabIndex = 1;
    this.label8.Text = "Anzahl der aufzubewahrenden:";
    // 
    // btnEditFilter
    // 
    this.btnEditFilter.Location = new System.Drawing.Point(268, 11);
    this.btnEditFilter.Name = "btnEditFilter";
    this.btnEditFilter.Size = new System.Drawing.Size(85, 23);
    this.btnEditFilter.TabIndex = 0;
    this.btnEditFilter.Text = "Filter bearbeiten";
    this.btnEditFilter.UseVisualStyleBackColor = true;
    // 
    // txtBufferSizeNo
    // 
    this.txtBufferSizeNo.Location = new System.Drawing.Point(82, 13);
    this.txtBufferSizeNo.Name = "txtBufferSizeNo";
    this.txtBufferSizeNo.Size = new System.Drawing.Size(81, 20);
    this.txtBufferSizeNo.TabIndex = 2;
    // 
    // cmbCacheModeNo
    // 
    this.cmbCacheModeNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cmbCacheModeNo.FormattingEnabled = true;
    this.cmbCacheModeNo.Items.AddRange(new object[] {
          "Telegramme nicht aufbewahren",
          "In Datenbank speichern",
          "Im Hauptspeicher aufbewahren"});
    this.cmbCacheModeNo.Location = new System.Drawing.Point(12, 31);
    this.cmbCacheModeNo.Name = "cmbCacheModeNo";
    this.cmbCacheModeNo.Size = new System.Drawing.Size(121, 21);
    this.cmbCacheModeNo.TabIndex = 5;
    // 
    // label12
    // 
    this.label12.AutoSize = true;
    this.label12.Location = new System.Drawing.Point(10, 108);
    this.label12.Name = "label12";
    this.label12.Size = new System.Drawing.Size(149, 13);
    this.label12.TabIndex = 15;
    this.label12.Text = "MonDaten Telegramm empfangen am:";
    // 
    // lblLastMonddate
    // 
    this.lblLastMonddate.AutoSize = true;
    this.lblLastMonddate.Location = new System.Drawing.Point(164, 108);
    this.lblLastMonddate.Name = "lblLastMonddate";
    this.lblLastMonddate.Size = new System.Drawing.Size(82, 13);
    this.lblLastMonddate.TabIndex = 16;
    this.lblLastMonddate.Text = "Keine MonDaten Telegramme";
    // 
    // CacheSettingsControl
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(this.tabCtrl);
    this.Name = "CtrlTelegramStoragePreferences";
    this.Size = new System.Drawing.Size(400, 350);
    this.Load += new System.EventHandler(this.CacheSettingsControl_Load);
    this.tabCtrl.ResumeLayout(false);
    this.tabGeneral.ResumeLayout(false);
    this.gbChache.ResumeLayout(false);
    this.gbChache.PerformLayout();
    this.pnlMemory.ResumeLayout(false);
    this.pnlMemory.PerformLayout();
    this.pnlDatabase.ResumeLayout(false);
    this.pnlDatabase.PerformLayout();
    this.pnlNoCache.ResumeLayout(false);
    this.pnlNoCache.PerformLayout();
    this.ResumeLayout(false);

  }

  #endregion

  private System.Windows.Forms.TabControl tabCtrl;
  private System.Windows.Forms.TabPage tabGeneral;
  private System.Windows.Forms.Label label4;
  private System.Windows.Forms.Button btnEdit;
  private System.Windows.Forms.TextBox txtBufferSize;
  private System.Windows.Forms.Label lblBufferSize;
  private System.Windows.Forms.ComboBox cmbCacheMode;
  private System.Windows.Forms.ComboBox cmbDatase;
  private System.Windows.Forms.Label lblCacheMode;
  private System.Windows.Forms.GroupBox gbChache;
  private System.Windows.Forms.Panel pnlDatabase;
  private System.Windows.Forms.Panel pnlMemory;
  private System.Windows.Forms.Label lblTotalCount;
  private System.Windows.Forms.Label lblAccCount;
  private System.Windows.Forms.Timer tTimerDBCount;
  private System.Windows.Forms.Label label10;
  private System.Windows.Forms.Label label3;
  private System.Windows.Forms.Label label2;
  private System.Windows.Forms.Panel pnlNoCache;
  private System.Windows.Forms.Label label6;
  private System.Windows.Forms.Label label11;
  private System.Windows.Forms.Label label7;
  private System.Windows.Forms.Label label5;
  private System.Windows.Forms.Label label8;
  private System.Windows.Forms.Button btnEditFilter;
  private System.Windows.Forms.TextBox txtBufferSizeNo;
  private System.Windows.Forms.ComboBox cmbCacheModeNo;
  private System.Windows.Forms.Label label1;
  private System.Windows.Forms.Label lblLastMonddate;
  private System.Windows.Forms.Label label12;

}
