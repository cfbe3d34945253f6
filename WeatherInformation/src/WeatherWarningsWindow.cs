/*
 * Hosts a docked weather warnings control in a small tool window that needs a controller. Its
 * context menu holds an "Add new item" entry, but the Opening handler cancels every open. The
 * entry's handler builds a minor tornado warning for the worker's first cell and adds it.
 */
using System;
using System.Windows.Forms;
using BosMon.Exceptions;
using WeatherInformation;
using WeatherInformation.Gui;

internal sealed class WeatherWarningsWindow : Form
{
    private WeatherMonitorController controller;
    private System.ComponentModel.IContainer components;
    private ContextMenuStrip contextMenuStrip;
    private ToolStripMenuItem addItemMenuItem;
    private WeatherWarningsControl warningsControl;
    
    public WeatherWarningsWindow(WeatherMonitorController controller)
    {
        // The click handler reads the worker through this field, so a null controller is rejected
        // at once.
        if (controller == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.controller = controller;
        InitializeComponent();
    }
    
    private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Cancelling unconditionally means the menu never opens from a right-click.
        e.Cancel = true;
    }
    
    private void AddItemMenuItem_Click(object sender, EventArgs e)
    {
        var now = DateTime.Now;
        // The worker must report at least one cell id, or this index fails.
        string cellId = controller.GetWorker().GetCellIds()[0];
        var onset = now.AddMinutes(-10.0);
        var later = DateTime.Now;
        // Onset is ten minutes before the click and expiry one hour after it.
        WeatherWarningRecord warning = new WeatherWarningRecord(cellId, onset, later.AddHours(1.0), WeatherWarningSeverity.Minor, WeatherWarningGroup.Tornado);
        controller.GetWorker().AddCell(warning);
    }
    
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
        this.components = new System.ComponentModel.Container();
        this.contextMenuStrip = new ContextMenuStrip(this.components);
        this.addItemMenuItem = new ToolStripMenuItem();
        this.warningsControl = new WeatherWarningsControl();
        this.contextMenuStrip.SuspendLayout();
        this.SuspendLayout();
        // 
        // _tmwgjmcontextmenustrip
        // 
        this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
        this.addItemMenuItem});
        this.contextMenuStrip.Name = "_tmwgjmcontextmenustrip";
        this.contextMenuStrip.Size = new System.Drawing.Size(176, 26);
        this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);
        // 
        // _tmwgjmoffenseadditemsinfoitem
        // 
        this.addItemMenuItem.Name = "_tmwgjmoffenseadditemsinfoitem";
        this.addItemMenuItem.Size = new System.Drawing.Size(175, 22);
        this.addItemMenuItem.Text = "Add new item";
        this.addItemMenuItem.Click += new System.EventHandler(this.AddItemMenuItem_Click);
        // 
        // _tmwgjmweatherwarningscontrol
        // 
        this.warningsControl.CellIds = null;
        this.warningsControl.ContextMenuStrip = this.contextMenuStrip;
        this.warningsControl.Dock = DockStyle.Fill;
        this.warningsControl.Location = new System.Drawing.Point(0, 0);
        this.warningsControl.Name = "_tmwgjmweatherwarningscontrol";
        this.warningsControl.Size = new System.Drawing.Size(284, 262);
        this.warningsControl.TabIndex = 1;
        // 
        // _tfwgjfweatherwarningsform
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(284, 262);
        this.Controls.Add(this.warningsControl);
        this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "_tfwgjfweatherwarningsform";
        this.ShowIcon = false;        
        this.ShowInTaskbar = false;   
        this.StartPosition = FormStartPosition.Manual;
        this.Text = "Weather Warnings";
        this.Load += (sender, e) =>
        {
        };
        contextMenuStrip.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
