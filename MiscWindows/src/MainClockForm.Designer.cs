using System.Windows.Forms;
using System.Drawing;

internal sealed partial class MainClockForm : BosMon.Gui.BosMonMdiForm
{
    //
    // Container for owned components
    //
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.MenuStrip Menu;
    private System.Windows.Forms.ToolStripMenuItem MenuClockMenu;
    private System.Windows.Forms.ToolStripMenuItem MenuConfigure;
    private System.Windows.Forms.ToolStripMenuItem MenuClose;
    private System.Windows.Forms.Timer Timer1;

    private System.Windows.Forms.Label lblClockTop;
    private System.Windows.Forms.Label lblClockBottom;

    /// <summary>
    /// Disposes of the form's components.
    /// </summary>
    /// <param name="disposing">If true, dispose managed objects too.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor. The Forms designer might
    /// not be able to load this method if it was changed manually.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new MissingResourceManager(typeof(MainClockForm));
        this.Menu = new System.Windows.Forms.MenuStrip();
        this.MenuClockMenu = new System.Windows.Forms.ToolStripMenuItem();
        this.MenuConfigure = new System.Windows.Forms.ToolStripMenuItem();
        this.MenuClose = new System.Windows.Forms.ToolStripMenuItem();
        this.Timer1 = new System.Windows.Forms.Timer(this.components);
        this.lblClockTop = new System.Windows.Forms.Label();
        this.lblClockBottom = new System.Windows.Forms.Label();
        this.Menu.SuspendLayout();
        this.SuspendLayout();
        // 
        // Menu
        // 
        this.Menu.Font = new System.Drawing.Font("Segoe UI", 8.25F);
        this.Menu.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.MenuClockMenu});
        this.Menu.Location = new System.Drawing.Point(0, 0);
        this.Menu.Name = "Menu";
        this.Menu.Size = new System.Drawing.Size(284, 24);
        this.Menu.TabIndex = 2;
        this.Menu.Text = "MenuStrip1";
        this.Menu.Visible = false;
        // 
        // MenuClockMenu
        // 
        this.MenuClockMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.MenuConfigure,
        this.MenuClose});
        this.MenuClockMenu.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
        this.MenuClockMenu.MergeIndex = 3;
        this.MenuClockMenu.Name = "MenuClockMenu";
        this.MenuClockMenu.Size = new System.Drawing.Size(65, 20);
        this.MenuClockMenu.Text = "&MiscClock";
        // 
        // MenuConfigure
        // 
        this.MenuConfigure.Name = "MenuConfigure";
        this.MenuConfigure.Size = new System.Drawing.Size(167, 24);
        this.MenuConfigure.Text = "MiscClock &Settings";
        this.MenuConfigure.Click += new System.EventHandler(this.MenuConfigure_Click);
        // 
        // MenuClose
        // 
        this.MenuClose.Name = "MenuClose";
        this.MenuClose.Size = new System.Drawing.Size(167, 24);
        this.MenuClose.Text = "&Close MiscClock";
        this.MenuClose.Click += new System.EventHandler(this.MenuClose_Click);
        // 
        // Timer1
        // 
        this.Timer1.Enabled = true;
        this.Timer1.Interval = 500;
        this.Timer1.Tick += new System.EventHandler(this.Timer1_Tick);
        // 
        // lblClockTop
        // 
        this.lblClockTop.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lblClockTop.AutoSize = true;
        this.lblClockTop.Location = new System.Drawing.Point(135, 74);
        this.lblClockTop.Name = "lblClockTop";
        this.lblClockTop.Size = new System.Drawing.Size(14, 13);
        this.lblClockTop.TabIndex = 1;
        this.lblClockTop.Text = "**";
        this.lblClockTop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lblClockBottom
        // 
        this.lblClockBottom.AutoSize = true;
        this.lblClockBottom.Location = new System.Drawing.Point(135, 125);
        this.lblClockBottom.Name = "lblClockBottom";
        this.lblClockBottom.Size = new System.Drawing.Size(14, 13);
        this.lblClockBottom.TabIndex = 4;
        this.lblClockBottom.Text = "**";
        this.lblClockBottom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // MainClockForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(284, 262);
        this.Controls.Add(this.lblClockBottom);
        this.Controls.Add(this.lblClockTop);
        this.Controls.Add(this.Menu);
        this.DoubleBuffered = true;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "MiscClock";
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = "MiscClock";
        this.FormDeleting += new System.EventHandler(this.MainClockForm_FormDeleting);
        this.Load += new System.EventHandler(this.MainClockForm_Load);
        this.ResizeEnd += new System.EventHandler(this.MainClockForm_ResizeEnd);
        this.DoubleClick += new System.EventHandler(this.MainClockForm_DoubleClick);
        this.Menu.ResumeLayout(false);
        this.Menu.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
