/*
 * A modal settings dialog for the data file path of a LocationSearchProvider. On load, the text
 * box is filled from the provider's GetFilePath, and the browse button can put an existing file's
 * path into it. OK passes the current text to SetFilePath and closes with DialogResult.OK. Cancel
 * closes with DialogResult.Cancel and leaves the provider untouched.
 */
using System;
using System.Windows.Forms;
using BosMon.Gui;

internal sealed class SettingsForm : Form
{
    private LocationSearchProvider provider;

    private System.ComponentModel.IContainer components;

    private Button btnOk;

    private Button btnCancel;

    private TextBox tbFilename;

    private Button btBrowse;

    private LinkLabel llOpenFile;

    private BosMonSectionBox sectionBox;

    public SettingsForm(LocationSearchProvider provider)
    {
        InitializeComponent();
        this.provider = provider;
    }

    private void btBrowse_Click(object sender, EventArgs e)
    {
        var dialog = new OpenFileDialog();
        dialog.CheckFileExists = true;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            tbFilename.Text = dialog.FileName;
        }
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
        // When the provider is started, SetFilePath imports the file without prompts, and
        // EditSettings then imports it again, showing a message box on failure.
        provider.SetFilePath(tbFilename.Text);
        DialogResult = DialogResult.OK;
        Close();
    }

    private void tbFilename_TextChanged(object sender, EventArgs e)
    {
        // The link is enabled only while the box holds at least one character.
        llOpenFile.Enabled = tbFilename.Text.Length > 0;
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void llOpenFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        System.Diagnostics.Process.Start(tbFilename.Text);
    }

    private void SettingsForm_Load(object sender, EventArgs e)
    {
        tbFilename.Text = provider.GetFilePath();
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
        this.btnOk = new Button();
        this.btnCancel = new Button();
        this.tbFilename = new TextBox();
        this.btBrowse = new Button();
        this.llOpenFile = new LinkLabel();
        this.sectionBox = new BosMonSectionBox();
        this.sectionBox.ContentsPanel.SuspendLayout();
        this.sectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // btnOk
        // 
        this.btnOk.Location = new System.Drawing.Point(144, 115);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(75, 23);
        this.btnOk.TabIndex = 0;
        this.btnOk.Text = "OK";
        this.btnOk.UseVisualStyleBackColor = true;
        this.btnOk.Click += new EventHandler(this.btnOk_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(225, 115);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        // 
        // tbFilename
        // 
        this.tbFilename.Location = new System.Drawing.Point(3, 6);
        this.tbFilename.Name = "tbFilename";
        this.tbFilename.Size = new System.Drawing.Size(251, 20);
        this.tbFilename.TabIndex = 3;
        this.tbFilename.TextChanged += new EventHandler(this.tbFilename_TextChanged);
        // 
        // btBrowse
        // 
        this.btBrowse.Location = new System.Drawing.Point(260, 3);
        this.btBrowse.Name = "btBrowse";
        this.btBrowse.Size = new System.Drawing.Size(28, 23);
        this.btBrowse.TabIndex = 4;
        this.btBrowse.Text = "...";
        this.btBrowse.UseVisualStyleBackColor = true;
        this.btBrowse.Click += new EventHandler(this.btBrowse_Click);
        // 
        // llOpenFile
        // 
        this.llOpenFile.AutoSize = true;
        this.llOpenFile.Enabled = false;
        this.llOpenFile.Location = new System.Drawing.Point(172, 29);
        this.llOpenFile.Name = "llOpenFile";
        this.llOpenFile.Size = new System.Drawing.Size(82, 15);
        this.llOpenFile.TabIndex = 5;
        this.llOpenFile.TabStop = true;
        this.llOpenFile.Text = "Open file";
        this.llOpenFile.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llOpenFile_LinkClicked);
        // 
        // sectionBox
        // 
        this.sectionBox.BackColor = System.Drawing.SystemColors.Window;
        this.sectionBox.BorderStyle = BorderStyle.FixedSingle;
        this.sectionBox.ContentsPanel.Controls.Add(this.tbFilename);
        this.sectionBox.ContentsPanel.Controls.Add(this.btBrowse);
        this.sectionBox.ContentsPanel.Controls.Add(this.llOpenFile);
        this.sectionBox.ContentsPanel.Dock = DockStyle.Fill;
        this.sectionBox.ContentsPanel.Enabled = true;
        this.sectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectionBox.ContentsPanel.Name = "ContentsPanel";
        this.sectionBox.ContentsPanel.Size = new System.Drawing.Size(295, 76);
        this.sectionBox.ContentsPanel.TabIndex = 3;
        this.sectionBox.ContentsPanel.Visible = true;
        this.sectionBox.Location = new System.Drawing.Point(3, 3);
        this.sectionBox.Name = "sectionBox";
        this.sectionBox.Size = new System.Drawing.Size(297, 106);
        this.sectionBox.TabIndex = 8;
        this.sectionBox.Title = "Data file";
        // 
        // SettingsForm
        // 
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(304, 141);
        this.Controls.Add(this.sectionBox);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnOk);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SettingsForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Settings";
        this.Load += new EventHandler(this.SettingsForm_Load);
        this.sectionBox.ContentsPanel.ResumeLayout(false);
        this.sectionBox.ContentsPanel.PerformLayout();
        this.sectionBox.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
