sealed partial class RegionTreeControl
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
        this.treeViewRegions = new System.Windows.Forms.TreeView();
        this.buttonClearFilter = new System.Windows.Forms.Button();
        this.textBoxFilter = new System.Windows.Forms.TextBox();
        this.labelFilter = new System.Windows.Forms.Label();
        this.linkLabelExpandAll = new System.Windows.Forms.LinkLabel();
        this.linkLabelCollapseAll = new System.Windows.Forms.LinkLabel();
        this.SuspendLayout();
        // 
        // treeViewRegions
        // 
        this.treeViewRegions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.treeViewRegions.Location = new System.Drawing.Point(0, 44);
        this.treeViewRegions.Name = "treeViewRegions";
        this.treeViewRegions.Size = new System.Drawing.Size(186, 188);
        this.treeViewRegions.TabIndex = 33;
        this.treeViewRegions.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeViewRegions_NodeMouseDoubleClick);
        // 
        // buttonClearFilter
        // 
        this.buttonClearFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonClearFilter.Enabled = false;
        this.buttonClearFilter.Image = ImageResources.GetRefreshBitmap();
        this.buttonClearFilter.Location = new System.Drawing.Point(155, 1);
        this.buttonClearFilter.Name = "buttonClearFilter";
        this.buttonClearFilter.Size = new System.Drawing.Size(31, 23);
        this.buttonClearFilter.TabIndex = 36;
        this.buttonClearFilter.UseVisualStyleBackColor = true;
        this.buttonClearFilter.Click += new System.EventHandler(this.ButtonClearFilter_Click);
        // 
        // textBoxFilter
        // 
        this.textBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxFilter.Location = new System.Drawing.Point(43, 3);
        this.textBoxFilter.Name = "textBoxFilter";
        this.textBoxFilter.Size = new System.Drawing.Size(106, 20);
        this.textBoxFilter.TabIndex = 35;
        this.textBoxFilter.TextChanged += new System.EventHandler(this.TextBoxFilter_TextChanged);
        // 
        // labelFilter
        // 
        this.labelFilter.AutoSize = true;
        this.labelFilter.Location = new System.Drawing.Point(0, 6);
        this.labelFilter.Name = "labelFilter";
        this.labelFilter.Size = new System.Drawing.Size(37, 15);
        this.labelFilter.TabIndex = 34;
        this.labelFilter.Text = "Filter:";
        // 
        // linkLabelExpandAll
        // 
        this.linkLabelExpandAll.AutoSize = true;
        this.linkLabelExpandAll.Enabled = false;
        this.linkLabelExpandAll.Location = new System.Drawing.Point(0, 26);
        this.linkLabelExpandAll.Name = "linkLabelExpandAll";
        this.linkLabelExpandAll.Size = new System.Drawing.Size(71, 15);
        this.linkLabelExpandAll.TabIndex = 37;
        this.linkLabelExpandAll.TabStop = true;
        this.linkLabelExpandAll.Text = "Expand All";
        this.linkLabelExpandAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelExpandAll_LinkClicked);
        // 
        // linkLabelCollapseAll
        // 
        this.linkLabelCollapseAll.AutoSize = true;
        this.linkLabelCollapseAll.Enabled = false;
        this.linkLabelCollapseAll.Location = new System.Drawing.Point(77, 26);
        this.linkLabelCollapseAll.Name = "linkLabelCollapseAll";
        this.linkLabelCollapseAll.Size = new System.Drawing.Size(69, 15);
        this.linkLabelCollapseAll.TabIndex = 38;
        this.linkLabelCollapseAll.TabStop = true;
        this.linkLabelCollapseAll.Text = "Collapse All";
        this.linkLabelCollapseAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelCollapseAll_LinkClicked);
        // 
        // RegionTreeControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.linkLabelCollapseAll);
        this.Controls.Add(this.linkLabelExpandAll);
        this.Controls.Add(this.buttonClearFilter);
        this.Controls.Add(this.textBoxFilter);
        this.Controls.Add(this.labelFilter);
        this.Controls.Add(this.treeViewRegions);
        this.Name = "RegionFilterControl";
        this.Size = new System.Drawing.Size(189, 232);
        this.Load += new System.EventHandler(this.RegionFilterControl_Load);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TreeView treeViewRegions;
    private System.Windows.Forms.Button buttonClearFilter;
    private System.Windows.Forms.TextBox textBoxFilter;
    private System.Windows.Forms.Label labelFilter;
    private System.Windows.Forms.LinkLabel linkLabelExpandAll;
    private System.Windows.Forms.LinkLabel linkLabelCollapseAll;
}
