/*
 * Edits one SdsTemplate in a modal dialog. FormLoad copies the template's short description,
 * message type and text into the controls, and OkButtonClick writes them back before closing with
 * OK. The message type passes to and from the combo box only through SdsComboBoxHelper.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BosMon.Exceptions;
using TetraInput.Models;

/// <summary>
/// Modal editor for one SdsTemplate; the template is changed in place and only on OK.
/// </summary>
internal sealed class SdsTemplateForm : Form
{
    /// <summary>
    /// Set once by the constructor, which rejects null, so FormLoad and OkButtonClick use it
    /// without checks.
    /// </summary>
    private SdsTemplate template;

    private IContainer components;
    private Panel contentPanel;
    private TextBox shortDescriptionTextBox;
    private Label textLabel;
    private Label typeLabel;
    private ComboBox messageTypeComboBox;
    private Label lengthLabel;
    private TextBox messageTextBox;
    private Button okButton;
    private Button cancelButton;
    private Label shortDescriptionLabel;
    public SdsTemplateForm(SdsTemplate template) 
	{
        this.template = template ?? throw new BosMonArgumentNullException(StringTable.afo(831895810));
        InitializeComponent();
    }
    private void FormLoad(object sender, EventArgs e) 
	{
        // An empty description is replaced by a default text from the string table.
        shortDescriptionTextBox.Text = string.IsNullOrEmpty(template.ShortDescription) ? StringTable.afo(831897324) : template.ShortDescription;
        // The helper picks the combo box entry that matches the template's type, so the list items
        // must be in place first, which InitializeComponent ensures.
        SdsComboBoxHelper.SetMessageType(messageTypeComboBox, template.MessageType);
        messageTextBox.Text = template.Text;
    }
    private void OkButtonClick(object sender, EventArgs e) 
	{
        template.ShortDescription = shortDescriptionTextBox.Text;
        template.Text = messageTextBox.Text;
        // Read last because GetMessageType throws on an invalid selection, after the description
        // and text are already written to the template.
        template.MessageType = SdsComboBoxHelper.GetMessageType(messageTypeComboBox);
        DialogResult = DialogResult.OK;
        Close();
    }
    private void CancelButtonClick(object sender, EventArgs e) 
	{
        DialogResult = DialogResult.Cancel;
        // Cancel leaves the template untouched.
        Close();
    }
    protected override void Dispose(bool disposing) 
	{
        if (disposing && components != null) 
		{
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Besides layout, this wires Load, both button Click handlers and a TextChanged handler that
    /// shows the message text's character count in lengthLabel, so the count updates as soon as
    /// FormLoad sets the text.
    /// </summary>
    private void InitializeComponent() 
	{
        contentPanel = new System.Windows.Forms.Panel();
        shortDescriptionLabel = new System.Windows.Forms.Label();
        shortDescriptionTextBox = new System.Windows.Forms.TextBox();
        textLabel = new System.Windows.Forms.Label();
        typeLabel = new System.Windows.Forms.Label();
        messageTypeComboBox = new System.Windows.Forms.ComboBox();
        lengthLabel = new System.Windows.Forms.Label();
        messageTextBox = new System.Windows.Forms.TextBox();
        okButton = new System.Windows.Forms.Button();
        cancelButton = new System.Windows.Forms.Button();
        contentPanel.SuspendLayout();
        SuspendLayout();
        // 
        // contentPanel
        // 
        contentPanel.BackColor = System.Drawing.SystemColors.Window;
        contentPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        contentPanel.Controls.Add(shortDescriptionLabel);
        contentPanel.Controls.Add(shortDescriptionTextBox);
        contentPanel.Controls.Add(textLabel);
        contentPanel.Controls.Add(typeLabel);
        contentPanel.Controls.Add(messageTypeComboBox);
        contentPanel.Controls.Add(lengthLabel);
        contentPanel.Controls.Add(messageTextBox);
        contentPanel.Location = new System.Drawing.Point(3, 3);
        contentPanel.Name = StringTable.afo(831895077);
        contentPanel.Size = new System.Drawing.Size(501, 179);
        contentPanel.TabIndex = 0;
        // 
        // shortDescriptionLabel
        // 
        shortDescriptionLabel.AutoSize = true;
        shortDescriptionLabel.Location = new System.Drawing.Point(3, 6);
        shortDescriptionLabel.Name = StringTable.afo(831896537);
        shortDescriptionLabel.Size = new System.Drawing.Size(86, 15);
        shortDescriptionLabel.TabIndex = 3;
        shortDescriptionLabel.Text = StringTable.afo(831897340);
        // 
        // shortDescriptionTextBox
        // 
        shortDescriptionTextBox.Location = new System.Drawing.Point(95, 3);
        shortDescriptionTextBox.Name = StringTable.afo(831897288);
        shortDescriptionTextBox.Size = new System.Drawing.Size(335, 20);
        shortDescriptionTextBox.TabIndex = 4;
        // 
        // textLabel
        // 
        textLabel.AutoSize = true;
        textLabel.Location = new System.Drawing.Point(6, 59);
        textLabel.Name = StringTable.afo(831895306);
        textLabel.Size = new System.Drawing.Size(62, 15);
        textLabel.TabIndex = 15;
        textLabel.Text = StringTable.afo(831897261);
        // 
        // typeLabel
        // 
        typeLabel.AutoSize = true;
        typeLabel.Location = new System.Drawing.Point(6, 32);
        typeLabel.Name = StringTable.afo(831894906);
        typeLabel.Size = new System.Drawing.Size(29, 15);
        typeLabel.TabIndex = 18;
        typeLabel.Text = StringTable.afo(831897276);
        // 
        // messageTypeComboBox
        // 
        messageTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        messageTypeComboBox.FormattingEnabled = true;
        messageTypeComboBox.Items.AddRange(new object[] { StringTable.afo(831895953), StringTable.afo(831896424), StringTable.afo(831895906), StringTable.afo(831895877) });
        messageTypeComboBox.Location = new System.Drawing.Point(95, 29);
        messageTypeComboBox.Name = StringTable.afo(831897265);
        messageTypeComboBox.Size = new System.Drawing.Size(204, 21);
        messageTypeComboBox.TabIndex = 17;
        // 
        // lengthLabel
        // 
        lengthLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        lengthLabel.Location = new System.Drawing.Point(423, 154);
        lengthLabel.Name = StringTable.afo(831897218);
        lengthLabel.Size = new System.Drawing.Size(73, 23);
        lengthLabel.TabIndex = 19;
        lengthLabel.Text = StringTable.afo(831897194);
        lengthLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // messageTextBox
        // 
        messageTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        messageTextBox.Location = new System.Drawing.Point(95, 56);
        messageTextBox.AcceptsReturn = true;
        messageTextBox.Multiline = true;
        messageTextBox.Name = StringTable.afo(831897186);
        messageTextBox.Size = new System.Drawing.Size(401, 95);
        messageTextBox.TabIndex = 16;
        messageTextBox.TextChanged += new System.EventHandler((object sender, EventArgs e) => { lengthLabel.Text = messageTextBox.Text.Length.ToString(); });
        // 
        // okButton
        // 
        okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        okButton.Location = new System.Drawing.Point(348, 188);
        okButton.Name = StringTable.afo(831897164);
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 1;
        okButton.Text = StringTable.afo(831897152);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new System.EventHandler(OkButtonClick);
        // 
        // cancelButton
        // 
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(429, 188);
        cancelButton.Name = StringTable.afo(831897179);
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 2;
        cancelButton.Text = StringTable.afo(831897131);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += new System.EventHandler(CancelButtonClick);
        // 
        // SdsTemplateForm
        // 
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(507, 216);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        Controls.Add(contentPanel);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringTable.afo(831897147);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = StringTable.afo(831897094);
        Load += new System.EventHandler(FormLoad);
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        ResumeLayout(false);
    }
}
