/*
 * Edits one ReceiverSettings object in a small fixed dialog. The constructor stores the object and
 * builds the controls, the Load handler copies its label and comment into the two text boxes, and
 * the OK handler writes the boxes back into that same object. GetOptions returns the reference
 * passed in, so the caller's own instance changes only after OK succeeds. Cancel or Escape close
 * the dialog without writing anything. AcceptButton and CancelButton tie Enter to OK and Escape to
 * Cancel.
 */
using System;
using BosMon.Exceptions;
using BosMon.Gui;
using System.Windows.Forms;

internal sealed class EntryEditDialog : Form{

    /// <summary>
    /// The settings object being edited; it is assigned once from the constructor, never replaced,
    /// and never null because the constructor rejects null.
    /// </summary>
    private        ReceiverSettings      m_DataSource;
    private        System.ComponentModel.IContainer components;
    private        System.Windows.Forms.Button         okButton;
    private        System.Windows.Forms.Button         m_CancelButton;
    private        System.Windows.Forms.Label          m_PortLabel;
    private        System.Windows.Forms.Label          m_BaudrateLabel;
    private        System.Windows.Forms.TextBox        m_PortTextBox;
    private        System.Windows.Forms.TextBox        m_BaudrateTextBox;
    private        System.Windows.Forms.GroupBox       m_GroupBox;

    /// <summary>
    /// The null check runs before any control is created, so a null source throws without building
    /// the form.
    /// </summary>
    public EntryEditDialog(ReceiverSettings dataSource){
        if(dataSource == null){
            throw new BosMonArgumentNullException();
        }
        InitializeData(dataSource);
        InitializeForm();
    }

    /// <summary>
    /// Returns the same instance given to the constructor, not a copy; after a successful OK it
    /// already carries the new label and comment.
    /// </summary>
    public ReceiverSettings GetOptions(){
        return(m_DataSource);
    }

    private void InitializeData(ReceiverSettings dataSource){
        m_DataSource = dataSource;
    }

    /// <summary>
    /// Runs on the form's Load event. The port box gets the label and the baudrate box gets the
    /// comment, the same pairing OKButton_Click uses when it writes them back.
    /// </summary>
    private void OnFormLoad(object sender, EventArgs e){
        m_PortTextBox.Text = GetOptions().GetLabel();
        m_BaudrateTextBox.Text = GetOptions().GetComment();
        // Puts the caret in the port box, the one field that OK requires to be filled.
        m_PortTextBox.Focus();
    }

    /// <summary>
    /// Setting DialogResult closes a dialog shown with ShowDialog. The button also carries
    /// DialogResult.Cancel itself, so either path ends in Cancel and leaves the settings untouched.
    /// </summary>
    private void CancelButton_Click(object sender, EventArgs e){
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing){
        if(disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeForm(){
        okButton = new System.Windows.Forms.Button();
        this.m_CancelButton = new System.Windows.Forms.Button();
        this.m_PortLabel = new System.Windows.Forms.Label();
        this.m_BaudrateLabel = new System.Windows.Forms.Label();
        this.m_PortTextBox = new System.Windows.Forms.TextBox();
        this.m_BaudrateTextBox = new System.Windows.Forms.TextBox();
        this.m_GroupBox = new System.Windows.Forms.GroupBox();
        // Layout is suspended while positions and sizes are assigned and resumed at the end, so
        // the controls are laid out once rather than after each change.
        this.m_GroupBox.SuspendLayout();
        this.SuspendLayout();
        // OKButton
        okButton.Location = new System.Drawing.Point(87, 110);
        okButton.Name = "xxOKButtonxx";
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 0;
        okButton.Text = "xxOKButtonxx";
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new System.EventHandler(this.OKButton_Click);
        // m_CancelButton
        this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.m_CancelButton.Location = new System.Drawing.Point(168, 110);
        this.m_CancelButton.Name = "xxCancelButtonxx";
        this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
        this.m_CancelButton.TabIndex = 1;
        this.m_CancelButton.Text = "xxCancelButtonxx";
        this.m_CancelButton.UseVisualStyleBackColor = true;
        this.m_CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
        // m_PortLabel
        this.m_PortLabel.AutoSize = true;
        this.m_PortLabel.Location = new System.Drawing.Point(31, 22);
        this.m_PortLabel.Name = "xxPortLabelxx";
        this.m_PortLabel.Size = new System.Drawing.Size(56, 13);
        this.m_PortLabel.TabIndex = 2;
        this.m_PortLabel.Text = "xxPortxx:";
        // m_BaudrateLabel
        this.m_BaudrateLabel.AutoSize = true;
        this.m_BaudrateLabel.Location = new System.Drawing.Point(6, 52);
        this.m_BaudrateLabel.Name = "xxBaudrateLabelxx";
        this.m_BaudrateLabel.Size = new System.Drawing.Size(81, 13);
        this.m_BaudrateLabel.TabIndex = 3;
        this.m_BaudrateLabel.Text = "xxBaudrate:xx";
        // m_PortTextBox
        this.m_PortTextBox.Location = new System.Drawing.Point(93, 19);
        this.m_PortTextBox.Name = "xxPortTextBoxxx";
        this.m_PortTextBox.Size = new System.Drawing.Size(141, 20);
        this.m_PortTextBox.TabIndex = 4;
        // m_BaudrateTextBox
        this.m_BaudrateTextBox.Location = new System.Drawing.Point(93, 49);
        this.m_BaudrateTextBox.Name = "xxBaudrateTextBoxxx";
        this.m_BaudrateTextBox.Size = new System.Drawing.Size(141, 20);
        this.m_BaudrateTextBox.TabIndex = 5;
        // m_GroupBox
        this.m_GroupBox.Controls.Add(this.m_PortLabel);
        this.m_GroupBox.Controls.Add(this.m_BaudrateLabel);
        this.m_GroupBox.Controls.Add(this.m_BaudrateTextBox);
        this.m_GroupBox.Controls.Add(this.m_PortTextBox);
        this.m_GroupBox.Location = new System.Drawing.Point(3, 12);
        this.m_GroupBox.Name = "xxGroupBoxxx";
        this.m_GroupBox.Size = new System.Drawing.Size(240, 81);
        this.m_GroupBox.TabIndex = 6;
        this.m_GroupBox.TabStop = false;
        this.m_GroupBox.Text = "xxCommunicationxx";
        // EntryEditDialog
        this.AcceptButton = okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        // Makes Escape act as the cancel button.
        this.CancelButton = m_CancelButton;
        this.ClientSize = new System.Drawing.Size(260, 152);
        this.Controls.Add(this.m_GroupBox);
        this.Controls.Add(this.m_CancelButton);
        this.Controls.Add(okButton); 
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "xxSetupFormxx";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "xxSetupxx";
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.m_GroupBox.ResumeLayout(false);
        this.m_GroupBox.PerformLayout();
        this.ResumeLayout(false);
    }
    private void OKButton_Click(object sender, EventArgs e){
        // Only an empty port is rejected: a port of spaces passes this length check, and the
        // baudrate box is not checked at all. Returning without setting DialogResult keeps the
        // dialog open so the value can be corrected.
        if(m_PortTextBox.Text.Length == 0){
            BosMonMessageBox.Show("xxPortMissingxx");
            m_PortTextBox.Focus();
            return;
        }
        // Both values are written only after validation passes, so a rejected attempt leaves the
        // settings object unchanged.
        GetOptions().SetLabel(m_PortTextBox.Text);
        GetOptions().SetComment(m_BaudrateTextBox.Text);
        // Setting DialogResult to OK closes the dialog and reports success to the caller.
        DialogResult = System.Windows.Forms.DialogResult.OK;
        return;
    }
}
