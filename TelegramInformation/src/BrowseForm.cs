/// <summary>
/// A window with a file-dialog button, a multiline box showing the chosen path, Name and About text
/// fields (About starts as OpenStreetMap) and an Import button. When a file is chosen and the
/// dialog is confirmed, the path goes into tbFilename and a new LocationGeocoder is placed in
/// addressIndex. Cancelling the dialog leaves both unchanged. Dispose releases the components
/// container when disposing is true and the container is set.
/// </summary>
internal sealed class BrowseForm : global::System.Windows.Forms.Form
{
    private AddressIndex addressIndex;

    private global::System.Windows.Forms.Button btFilename;

    private global::System.Windows.Forms.Label labelName;

    private global::System.Windows.Forms.TextBox tbName;

    private global::System.Windows.Forms.Label labelFilename;

    private global::System.Windows.Forms.Button btImport;

    private global::System.Windows.Forms.TextBox tbFilename;

    private global::System.Windows.Forms.Label labelAbout;

    private global::System.Windows.Forms.TextBox tbAbout;

    private global::System.ComponentModel.IContainer components;

    public BrowseForm()
    {
        InitializeComponent();
    }

    private void btFilename_Click(object sender, global::System.EventArgs e)
    {
        var dialog = new global::System.Windows.Forms.OpenFileDialog();
        if (dialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
        {
            tbFilename.Text = dialog.FileName;
            addressIndex = new LocationGeocoder();
        }
    }

    private void btImport_Click(object sender, global::System.EventArgs e)
    {
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null) == true)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        this.btFilename = new global::System.Windows.Forms.Button();
        this.labelName = new global::System.Windows.Forms.Label();
        this.tbName = new global::System.Windows.Forms.TextBox();
        this.labelFilename = new global::System.Windows.Forms.Label();
        this.btImport = new global::System.Windows.Forms.Button();
        this.tbFilename = new global::System.Windows.Forms.TextBox();
        this.labelAbout = new global::System.Windows.Forms.Label();
        this.tbAbout = new global::System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // btFilename
        // 
        this.btFilename.Location = new global::System.Drawing.Point(15, 53);
        this.btFilename.Name = "btFilename";
        this.btFilename.Size = new global::System.Drawing.Size(75, 23);
        this.btFilename.TabIndex = 0;
        this.btFilename.Text = "Select File ...";
        this.btFilename.UseVisualStyleBackColor = true;
        this.btFilename.Click += new global::System.EventHandler(this.btFilename_Click);
        // 
        // labelName
        // 
        this.labelName.AutoSize = true;
        this.labelName.Location = new global::System.Drawing.Point(12, 121);
        this.labelName.Name = "labelName";
        this.labelName.Size = new global::System.Drawing.Size(31, 13);
        this.labelName.TabIndex = 1;
        this.labelName.Text = "Name";
        // 
        // tbName
        // 
        this.tbName.Location = new global::System.Drawing.Point(49, 118);
        this.tbName.Name = "tbName";
        this.tbName.Size = new global::System.Drawing.Size(174, 20);
        this.tbName.TabIndex = 2;
        // 
        // labelFilename
        // 
        this.labelFilename.AutoSize = true;
        this.labelFilename.Location = new global::System.Drawing.Point(12, 181);
        this.labelFilename.Name = "labelFilename";
        this.labelFilename.Size = new global::System.Drawing.Size(51, 13);
        this.labelFilename.TabIndex = 3;
        this.labelFilename.Text = "Filename";
        // 
        // btImport
        // 
        this.btImport.Location = new global::System.Drawing.Point(229, 146);
        this.btImport.Name = "btImport";
        this.btImport.Size = new global::System.Drawing.Size(75, 23);
        this.btImport.TabIndex = 4;
        this.btImport.Text = "Import";
        this.btImport.UseVisualStyleBackColor = true;
        this.btImport.Click += new global::System.EventHandler(this.btImport_Click);
        // 
        // tbFilename
        // 
        this.tbFilename.Location = new global::System.Drawing.Point(13, 198);
        this.tbFilename.Multiline = true;
        this.tbFilename.Name = "tbFilename";
        this.tbFilename.Size = new global::System.Drawing.Size(291, 93);
        this.tbFilename.TabIndex = 5;
        // 
        // labelAbout
        // 
        this.labelAbout.AutoSize = true;
        this.labelAbout.Location = new global::System.Drawing.Point(-1, 151);
        this.labelAbout.Name = "labelAbout";
        this.labelAbout.Size = new global::System.Drawing.Size(44, 13);
        this.labelAbout.TabIndex = 6;
        this.labelAbout.Text = "About";
        // 
        // tbAbout
        // 
        this.tbAbout.Location = new global::System.Drawing.Point(49, 148);
        this.tbAbout.Name = "tbAbout";
        this.tbAbout.Size = new global::System.Drawing.Size(174, 20);
        this.tbAbout.TabIndex = 7;
        this.tbAbout.Text = "OpenStreetMap";
        // 
        // BrowseForm
        // 
        this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new global::System.Drawing.Size(303, 303);
        this.Controls.Add(this.tbAbout);
        this.Controls.Add(this.labelAbout);
        this.Controls.Add(this.tbFilename);
        this.Controls.Add(this.btImport);
        this.Controls.Add(this.labelFilename);
        this.Controls.Add(this.tbName);
        this.Controls.Add(this.labelName);
        this.Controls.Add(this.btFilename);
        this.Name = "AboutForm";
        this.Text = "AboutForm";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
