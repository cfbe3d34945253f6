using System;
using System.ComponentModel;
using System.Windows.Forms;

using BosMon.Data.Descriptions;
using BosMon.Gui;

partial class TetraGssiEditControl
{
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private HelpPictureBox HelpPictureBox1;
    private Label LabelGssiAddress;
    protected TextBox addressBox;
    private ToolTip ToolTip;
    private HelpProvider HelpProvider;
    protected TextBox shortDescriptionBox;
    private Label LabelShortDescription;
    private Label LabelLongDescription;
    protected TextBox longDescriptionBox;
    private Label labelGroupMode;
    private ComboBox comboBoxGroupMode;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
		}
		finally
		{
			base.Dispose(disposing);
		}
    }

    #region Vom Komponenten-Designer generierter Code

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.HelpPictureBox1 = new BosMon.Gui.HelpPictureBox();
        this.LabelGssiAddress = new System.Windows.Forms.Label();
        this.addressBox = new System.Windows.Forms.TextBox();
        this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.HelpProvider = new System.Windows.Forms.HelpProvider();
        this.shortDescriptionBox = new System.Windows.Forms.TextBox();
        this.LabelShortDescription = new System.Windows.Forms.Label();
        this.LabelLongDescription = new System.Windows.Forms.Label();
        this.longDescriptionBox = new System.Windows.Forms.TextBox();
        this.labelGroupMode = new System.Windows.Forms.Label();
        this.comboBoxGroupMode = new System.Windows.Forms.ComboBox();
        this.SuspendLayout();
        // 
        // HelpPictureBox1
        // 
        this.HelpPictureBox1.Location = new System.Drawing.Point(221, 9);
        this.HelpPictureBox1.Margin = new System.Windows.Forms.Padding(0);
        this.HelpPictureBox1.Name = "HelpPictureBox1";
        this.HelpPictureBox1.Size = new System.Drawing.Size(16, 16);
        this.HelpPictureBox1.TabIndex = 2;
		this.HelpPictureBox1.Click += new System.EventHandler<EventArgs>(ShowHelpPictureBox1_Click);
        // 
        // LabelGssiAddress
        // 
        this.LabelGssiAddress.Location = new System.Drawing.Point(3, 10);
        this.LabelGssiAddress.Name = "LabelGssiAddress";
        this.LabelGssiAddress.Size = new System.Drawing.Size(111, 13);
        this.LabelGssiAddress.TabIndex = 0;
        this.LabelGssiAddress.Text = "GSSI-Address:";
        this.LabelGssiAddress.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // addressBox
        // 
        this.addressBox.Location = new System.Drawing.Point(118, 7);
        this.addressBox.Name = "TextBoxGssiAddress";
        this.addressBox.Size = new System.Drawing.Size(100, 20);
        this.addressBox.TabIndex = 1;
        this.addressBox.TextChanged += new System.EventHandler(this.TextBoxGssiAddress_TextChanged);
        this.addressBox.Leave += new System.EventHandler(this.TextBoxAddress_FormatAddress);
        // 
        // shortDescriptionBox
        // 
        this.shortDescriptionBox.Location = new System.Drawing.Point(119, 60);
        this.shortDescriptionBox.Name = "TextBoxShortDescription";
        this.shortDescriptionBox.Size = new System.Drawing.Size(230, 20);
        this.shortDescriptionBox.TabIndex = 6;
        this.shortDescriptionBox.TextChanged += new System.EventHandler(this.TextBoxShortDescription_TextChanged);
        // 
        // LabelShortDescription
        // 
        this.LabelShortDescription.Location = new System.Drawing.Point(3, 63);
        this.LabelShortDescription.Name = "LabelShortDescription";
        this.LabelShortDescription.Size = new System.Drawing.Size(111, 13);
        this.LabelShortDescription.TabIndex = 5;
        this.LabelShortDescription.Text = "Short description:";
        this.LabelShortDescription.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // LabelLongDescription
        // 
        this.LabelLongDescription.Location = new System.Drawing.Point(3, 89);
        this.LabelLongDescription.Name = "LabelLongDescription";
        this.LabelLongDescription.Size = new System.Drawing.Size(111, 13);
        this.LabelLongDescription.TabIndex = 7;
        this.LabelLongDescription.Text = "Long description:";
        this.LabelLongDescription.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // longDescriptionBox
        // 
        this.longDescriptionBox.Location = new System.Drawing.Point(119,  86);
        this.longDescriptionBox.Name = "TextBoxLongDescription";
        this.longDescriptionBox.Size = new System.Drawing.Size(230, 20);
        this.longDescriptionBox.TabIndex = 8;
		this.longDescriptionBox.TextChanged += new System.EventHandler((object sender, EventArgs e)
			=> { SetModified(); });
        // 
        // LabelGroupMode
        // 
        this.labelGroupMode.Location = new System.Drawing.Point(3, 36);
        this.labelGroupMode.Name = "LabelGroupMode";
        this.labelGroupMode.Size = new System.Drawing.Size(111, 13);
        this.labelGroupMode.TabIndex = 3;
        this.labelGroupMode.Text = "Group mode:";
        this.labelGroupMode.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // ComboBoxGroupMode
        // 
        this.comboBoxGroupMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxGroupMode.FormattingEnabled = true;
        this.comboBoxGroupMode.Items.AddRange(new object[]
        {
            "Communication group",
            "Conversation group"
        });  
        this.comboBoxGroupMode.Location = new System.Drawing.Point(119, 33);
        this.comboBoxGroupMode.Name = "ComboBoxGroupMode";
        this.comboBoxGroupMode.Size = new System.Drawing.Size(100, 21);
        this.comboBoxGroupMode.TabIndex = 4;
        this.comboBoxGroupMode.SelectedIndexChanged += new System.EventHandler(this.ComboBoxGroupMode_SelectedIndexChanged);
        // 
        // TetraGssiEditControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.comboBoxGroupMode);
        this.Controls.Add(this.labelGroupMode);
        this.Controls.Add(this.shortDescriptionBox);
        this.Controls.Add(this.LabelShortDescription);
        this.Controls.Add(this.LabelLongDescription);
        this.Controls.Add(this.longDescriptionBox);
        this.Controls.Add(this.HelpPictureBox1);
        this.Controls.Add(this.LabelGssiAddress);
        this.Controls.Add(this.addressBox);
        this.Name = "TetraGssiDescriptionControl";
        this.Size = new System.Drawing.Size(457, 118);
		this.Load += new System.EventHandler(this.TetraGssiDescriptionControl_Load);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
