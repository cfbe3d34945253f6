/*
 * Small modal form for entering one address of a StatusDescription. An optional old address proxy
 * fills the text box when the form loads. OK builds a new proxy from the typed text and the
 * description's direction, but only when the text differs from the old address or there was none;
 * then the result is OK, otherwise Cancel. The caller reads GetAddress after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;
using BosMon.Gui;


sealed class StatusEditDialog : Form
{
    private StatusDescriptionProxy address;
    public readonly StatusDescription Status;
    private System.ComponentModel.IContainer components;
    private Label label1;
    private Button buttonOk;
    private Button buttonCancel;
    private TextBox textBoxAddress;
    private HorizRule hl1;
    private Label label2;

    public StatusEditDialog(StatusDescription aDescription, StatusDescriptionProxy anOldAddress)
    {
        if (aDescription == null) {
            throw new BosMonArgumentNullException(ResourceStrings.GetString(401571708));
        }

        Status = aDescription;

        if (anOldAddress == null) {
            throw new BosMonArgumentNullException(ResourceStrings.GetString(401571604));
        }

        // Stored before InitializeComponent so that the Load handler can prefill the text box.
        SetAddress(anOldAddress);

        InitializeComponent();
    }

    /// <summary>
    /// With this constructor GetAddress stays null until OK is pressed.
    /// </summary>
    public StatusEditDialog(StatusDescription aDescription)
    {
        Status = aDescription ?? throw new BosMonArgumentNullException(ResourceStrings.GetString(401571708));

        InitializeComponent();
    }

    public StatusDescriptionProxy GetAddress()
    {
        return this.address;
    }

    private void SetAddress(StatusDescriptionProxy anAddress)
    {
        this.address = anAddress;
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // Focusing and selecting the text lets the user overwrite the address at once.
        textBoxAddress.Focus();
        this.textBoxAddress.SelectAll();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// In the OK handler an unchanged address sets Cancel, so callers can treat OK as "new address
    /// present".
    /// </summary>
    private void InitializeComponent()
    {
        label1 = new Label();
        buttonOk = new Button();
        buttonCancel = new Button();
        textBoxAddress = new TextBox();
        hl1 = new HorizRule();
        label2 = new Label();
        SuspendLayout();
        label1.AutoSize = true;
        label1.Location = new Point(16, 28);
        label1.Margin = new Padding(4, 0, 4, 0);
        label1.Name = ResourceStrings.GetString(401567764);
        label1.Size = new Size(47, 16);
        label1.TabIndex = 0;
        label1.Text = ResourceStrings.GetString(401571563);
        buttonOk.Location = new Point(161, 86);
        buttonOk.Margin = new Padding(4, 4, 4, 4);
        buttonOk.Name = ResourceStrings.GetString(401569634);
        buttonOk.Size = new Size(100, 28);
        buttonOk.TabIndex = 4;
        buttonOk.Text = ResourceStrings.GetString(401569558);
        buttonOk.UseVisualStyleBackColor = true;
        buttonOk.Click += delegate(object sender, EventArgs e) {
          if ((GetAddress() == null) || (textBoxAddress.Text != GetAddress().Address)) {
              SetAddress(new StatusDescriptionProxy(textBoxAddress.Text, Status.Direction));
            DialogResult = DialogResult.OK;
          }
          else {
            DialogResult = DialogResult.Cancel;
          }
          Close();
        };

        buttonCancel.DialogResult = DialogResult.Cancel;
        buttonCancel.Location = new Point(269, 86);
        buttonCancel.Margin = new Padding(4, 4, 4, 4);
        buttonCancel.Name = ResourceStrings.GetString(401569561);
        buttonCancel.Size = new Size(100, 28);
        buttonCancel.TabIndex = 5;
        buttonCancel.Text = ResourceStrings.GetString(401569545);
        buttonCancel.UseVisualStyleBackColor = true;
        buttonCancel.Click += cancelButton_Click;

        textBoxAddress.Location = new Point(83, 25);
        textBoxAddress.Margin = new Padding(4, 4, 4, 4);
        textBoxAddress.Name = ResourceStrings.GetString(401571593);
        textBoxAddress.Size = new Size(155, 22);
        textBoxAddress.TabIndex = 1;
        hl1.Location = new Point(4, 76);
        hl1.Margin = new Padding(4, 4, 4, 4);
        hl1.Name = ResourceStrings.GetString(401571640);
        hl1.Size = new Size(365, 2);
        hl1.TabIndex = 3;
        label2.AutoSize = true;
        label2.Location = new Point(247, 28);
        label2.Margin = new Padding(4, 0, 4, 0);
        label2.Name = ResourceStrings.GetString(401567884);
        label2.Size = new Size(97, 16);
        label2.TabIndex = 2;
        label2.Text = ResourceStrings.GetString(401561015);
        AcceptButton = buttonOk;
        AutoScaleDimensions = new SizeF(8, 16);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = buttonCancel;
        ClientSize = new Size(376, 121);
        Controls.Add(label2);
        Controls.Add(hl1);
        Controls.Add(textBoxAddress);
        Controls.Add(buttonCancel);
        Controls.Add(buttonOk);
        Controls.Add(label1);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Margin = new Padding(4, 4, 4, 4);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = ResourceStrings.GetString(401561005);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = ResourceStrings.GetString(401561178);
        Load += delegate(object sender, EventArgs e) {
        if (GetAddress() != null) {
          textBoxAddress.Text = GetAddress().Address;
        }
        };

        Shown += Form_Shown;

        ResumeLayout(false);
        PerformLayout();
    }
}
