//
partial class ChoiceForm
{
	/// <summary>
	/// Erforderliche Designervariable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	#region Vom Windows Form-Designer generierter Code

	/// <summary>
	/// Erforderliche Methode für die Designerunterstützung. 
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
		this.btnClose = new System.Windows.Forms.Button();
		this.btnFitToBorder = new System.Windows.Forms.Button();
		this.btnDown = new System.Windows.Forms.Button();
		this.btnSource = new System.Windows.Forms.Button();
		this.btnClipboard = new System.Windows.Forms.Button();
		this.btnLinesInc = new System.Windows.Forms.Button();
		this.btnLinesDec = new System.Windows.Forms.Button();
		this.btnMonitor = new System.Windows.Forms.Button();
		this.btnControl = new System.Windows.Forms.Button();
		this.btnLines2 = new System.Windows.Forms.Button();
		this.btnUnfilter = new System.Windows.Forms.Button();
		this.btnTelAll = new System.Windows.Forms.Button();
		this.btnControlMonitor = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// btnClose
		// 
		this.btnClose.Location = new System.Drawing.Point(1, 210);
		this.btnClose.Name = StringLookup.GetString(-1907470820);
		this.btnClose.Size = new System.Drawing.Size(93, 23);
		this.btnClose.TabIndex = 0;
		this.btnClose.Text = StringLookup.GetString(-1907468012);
		this.btnClose.UseVisualStyleBackColor = true;
		this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
		// 
		// btnFitToBorder
		// 
		this.btnFitToBorder.Location = new System.Drawing.Point(1, 101);
		this.btnFitToBorder.Name = StringLookup.GetString(-1907470794);
		this.btnFitToBorder.Size = new System.Drawing.Size(93, 23);
		this.btnFitToBorder.TabIndex = 1;
		this.btnFitToBorder.Text = StringLookup.GetString(-1907468138);
		this.btnFitToBorder.UseVisualStyleBackColor = true;
		this.btnFitToBorder.Click += new System.EventHandler(this.btnFitToBorder_Click);
		// 
		// btnDown
		// 
		this.btnDown.Location = new System.Drawing.Point(1, 72);
		this.btnDown.Name = StringLookup.GetString(-1907470812);
		this.btnDown.Size = new System.Drawing.Size(93, 23);
		this.btnDown.TabIndex = 2;
		this.btnDown.Text = StringLookup.GetString(-1907467848);
		this.btnDown.UseVisualStyleBackColor = true;
		this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
		// 
		// btnSource
		// 
		this.btnSource.Location = new System.Drawing.Point(1, 43);
		this.btnSource.Name = StringLookup.GetString(-1907470764);
		this.btnSource.Size = new System.Drawing.Size(192, 23);
		this.btnSource.TabIndex = 3;
		this.btnSource.Text = StringLookup.GetString(-1907470773);
		this.btnSource.UseVisualStyleBackColor = true;
		this.btnSource.Click += new System.EventHandler(this.btnSource_Click);
		// 
		// btnClipboard
		// 
		this.btnClipboard.Location = new System.Drawing.Point(1, 159);
		this.btnClipboard.Name = StringLookup.GetString(-1907470744);
		this.btnClipboard.Size = new System.Drawing.Size(192, 23);
		this.btnClipboard.TabIndex = 4;
		this.btnClipboard.Text = StringLookup.GetString(-1907466428);
		this.btnClipboard.UseVisualStyleBackColor = true;
		this.btnClipboard.Click += new System.EventHandler(this.btnClipboard_Click);
		// 
		// btnLinesInc
		// 
		this.btnLinesInc.Location = new System.Drawing.Point(100, 72);
		this.btnLinesInc.Name = StringLookup.GetString(-1907470433);
		this.btnLinesInc.Size = new System.Drawing.Size(93, 23);
		this.btnLinesInc.TabIndex = 5;
		this.btnLinesInc.Text = StringLookup.GetString(-1907467861);
		this.btnLinesInc.UseVisualStyleBackColor = true;
		this.btnLinesInc.Click += new System.EventHandler(this.btnLinesInc_Click);
		// 
		// btnLinesDec
		// 
		this.btnLinesDec.Location = new System.Drawing.Point(1, 239);
		this.btnLinesDec.Name = StringLookup.GetString(-1907470415);
		this.btnLinesDec.Size = new System.Drawing.Size(93, 23);
		this.btnLinesDec.TabIndex = 6;
		this.btnLinesDec.Text = StringLookup.GetString(-1907467804);
		this.btnLinesDec.UseVisualStyleBackColor = true;
		this.btnLinesDec.Click += new System.EventHandler(this.btnLinesDec_Click);
		// 
		// btnMonitor
		// 
		this.btnMonitor.Location = new System.Drawing.Point(100, 101);
		this.btnMonitor.Name = StringLookup.GetString(-1907470426);
		this.btnMonitor.Size = new System.Drawing.Size(93, 23);
		this.btnMonitor.TabIndex = 7;
		this.btnMonitor.Text = StringLookup.GetString(-1907468132);
		this.btnMonitor.UseVisualStyleBackColor = true;
		this.btnMonitor.Click += new System.EventHandler(this.btnMonitor_Click);
		// 
		// btnControl
		// 
		this.btnControl.Location = new System.Drawing.Point(1, 1);
		this.btnControl.Name = StringLookup.GetString(-1907470375);
		this.btnControl.Size = new System.Drawing.Size(192, 23);
		this.btnControl.TabIndex = 8;
		this.btnControl.Text = StringLookup.GetString(-1907467894);
		this.btnControl.UseVisualStyleBackColor = true;
		this.btnControl.Click += new System.EventHandler(this.btnControl_Click);
		// 
		// btnLines2
		// 
		this.btnLines2.Location = new System.Drawing.Point(1, 130);
		this.btnLines2.Name = StringLookup.GetString(-1907470388);
		this.btnLines2.Size = new System.Drawing.Size(93, 23);
		this.btnLines2.TabIndex = 9;
		this.btnLines2.Text = StringLookup.GetString(-1907467836);
		this.btnLines2.UseVisualStyleBackColor = true;
		this.btnLines2.Click += new System.EventHandler(this.btnLines2_Click);
		// 
		// btnUnfilter
		// 
		this.btnUnfilter.Location = new System.Drawing.Point(100, 210);
		this.btnUnfilter.Name = StringLookup.GetString(-1907470340);
		this.btnUnfilter.Size = new System.Drawing.Size(93, 23);
		this.btnUnfilter.TabIndex = 10;
		this.btnUnfilter.Text = StringLookup.GetString(-1907468019);
		this.btnUnfilter.UseVisualStyleBackColor = true;
		this.btnUnfilter.Click += new System.EventHandler(this.btnUnfilter_Click);
		// 
		// btnTelAll
		// 
		this.btnTelAll.Location = new System.Drawing.Point(100, 239);
		this.btnTelAll.Name = StringLookup.GetString(-1907470566);
		this.btnTelAll.Size = new System.Drawing.Size(93, 23);
		this.btnTelAll.TabIndex = 11;
		this.btnTelAll.Text = StringLookup.GetString(-1907470542);
		this.btnTelAll.UseVisualStyleBackColor = true;
		this.btnTelAll.Click += new System.EventHandler(this.btnTelAll_Click);
		// 
		// btnControlMonitor
		// 
		this.btnControlMonitor.Location = new System.Drawing.Point(100, 130);
		this.btnControlMonitor.Name = StringLookup.GetString(-1907470554);
		this.btnControlMonitor.Size = new System.Drawing.Size(93, 23);
		this.btnControlMonitor.TabIndex = 12;
		this.btnControlMonitor.Text = StringLookup.GetString(-1907470501);
		this.btnControlMonitor.UseVisualStyleBackColor = true;
		this.btnControlMonitor.Click += new System.EventHandler(this.btnControlMonitor_Click);
		// 
		// ChoiceForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(198, 264);
		this.ControlBox = false;
		this.Controls.Add(this.btnControlMonitor);
		this.Controls.Add(this.btnTelAll);
		this.Controls.Add(this.btnUnfilter);
		this.Controls.Add(this.btnLines2);
		this.Controls.Add(this.btnControl);
		this.Controls.Add(this.btnMonitor);
		this.Controls.Add(this.btnLinesDec);
		this.Controls.Add(this.btnLinesInc);
		this.Controls.Add(this.btnClipboard);
		this.Controls.Add(this.btnSource);
		this.Controls.Add(this.btnDown);
		this.Controls.Add(this.btnFitToBorder);
		this.Controls.Add(this.btnClose);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = StringLookup.GetString(-1907470517);
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.Load += new System.EventHandler(this.ChoiceForm_Load);
		this.ResumeLayout(false);

	}
	#endregion

	private System.Windows.Forms.Button btnClose;
	private System.Windows.Forms.Button btnFitToBorder;
	private System.Windows.Forms.Button btnDown;
	private System.Windows.Forms.Button btnSource;
	private System.Windows.Forms.Button btnClipboard;
	private System.Windows.Forms.Button btnLinesInc;
	private System.Windows.Forms.Button btnLinesDec;
	private System.Windows.Forms.Button btnMonitor;
	private System.Windows.Forms.Button btnControl;
	private System.Windows.Forms.Button btnLines2;
	private System.Windows.Forms.Button btnUnfilter;
	private System.Windows.Forms.Button btnTelAll;
	private System.Windows.Forms.Button btnControlMonitor;
}
