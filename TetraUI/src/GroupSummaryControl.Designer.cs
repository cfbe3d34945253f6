sealed partial class GroupSummaryControl
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.textBoxGroups = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // textBoxGroups
        // 
        this.textBoxGroups.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxGroups.Location = new System.Drawing.Point(0, 0);
        this.textBoxGroups.Multiline = true;
        this.textBoxGroups.Name = "textBoxGroups";
        this.textBoxGroups.ReadOnly = true;
        this.textBoxGroups.Size = new System.Drawing.Size(330, 163);
        this.textBoxGroups.TabIndex = 1;
        // 
        // GroupSummaryControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.textBoxGroups);
        this.Name = "GroupsOfGroupControl";
        this.Size = new System.Drawing.Size(330, 163);
        this.Load += new System.EventHandler(this.GroupsOfGroupControl_Load);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TextBox textBoxGroups;
}
