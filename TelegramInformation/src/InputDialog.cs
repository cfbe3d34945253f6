/*
 * A small single-line input form. Load copies the stored text into the box, and OK or Enter stores
 * the box's text, sets an OK result and closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class InputDialog : System.Windows.Forms.Form {
    /// <summary>
    /// Static, so every instance reads and writes the same value.
    /// </summary>
    private static string resultText;
    private System.ComponentModel.IContainer components;
    private TextBox inputTextBox;
    private Label inputLabel;
    private Button okButton;
    private Label hintLabel;

    public InputDialog() {
        InitializeComponent();
    }

    public string GetResultText() {
        return resultText;
    }

    public void SetResultText(string text) {
        resultText = text;
    }

    private void OkButton_Click(object sender, EventArgs e) {
        DialogResult = System.Windows.Forms.DialogResult.OK;
        resultText = inputTextBox.Text;
        Close();
    }

    /// <summary>
    /// Enter reuses the OK path, so both store the text the same way.
    /// </summary>
    private void InputTextBox_KeyDown(object sender, KeyEventArgs e) {
        if (e.KeyCode == Keys.Return) {
            OkButton_Click(sender, EventArgs.Empty);
        }
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        inputTextBox = new TextBox();
        inputLabel = new Label();
        okButton = new Button();
        hintLabel = new Label();
        SuspendLayout();
        inputTextBox.Location = new System.Drawing.Point(40, 6);
        inputTextBox.Name = StringLookup.GetString(-1907472202);
        inputTextBox.Size = new System.Drawing.Size(108, 20);
        inputTextBox.TabIndex = 0;
        inputTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(InputTextBox_KeyDown);
        inputLabel.AutoSize = true;
        inputLabel.Location = new System.Drawing.Point(3, 9);
        inputLabel.Name = StringLookup.GetString(-1907467037);
        inputLabel.Size = new System.Drawing.Size(31, 13);
        inputLabel.TabIndex = 1;
        inputLabel.Text = StringLookup.GetString(-1907467017);
        okButton.Location = new System.Drawing.Point(154, 4);
        okButton.Name = StringLookup.GetString(-1907469161);
        okButton.Size = new System.Drawing.Size(37, 23);
        okButton.TabIndex = 2;
        okButton.Text = StringLookup.GetString(-1907469181);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new System.EventHandler(OkButton_Click);
        hintLabel.AutoSize = true;
        hintLabel.Location = new System.Drawing.Point(3, 33);
        hintLabel.Name = StringLookup.GetString(-1907468908);
        hintLabel.Size = new System.Drawing.Size(176, 13);
        hintLabel.TabIndex = 3;
        hintLabel.Text = StringLookup.GetString(-1907472217);
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(203, 55);
        ControlBox = false;
        Controls.Add(hintLabel);
        Controls.Add(okButton);
        Controls.Add(inputLabel);
        Controls.Add(inputTextBox);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringLookup.GetString(-1907472142);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        Load += new System.EventHandler((sender, e) => { inputTextBox.Text = resultText; });
        ResumeLayout(false);
        PerformLayout();
    }
}
