/*
 * A modal dialog that edits the enabled flag of an AlarmActionSettings instance. On load, the
 * checkbox and a read-only description are filled from the instance. OK copies the checkbox back,
 * which writes through to any attached storage, and sets DialogResult to OK. Cancel closes the
 * dialog and leaves the instance as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class AlarmSettingsDialog : Form
{
    private AlarmActionSettings theInstance;
    private TelegramHandlerActionProvider m_Provider;
    private System.ComponentModel.IContainer components = null;
    private Button _OK;
    private Button _Cancel;
    private TextBox _Description;
    private Label _DescriptionLabel;
    private BosMon.Gui.BosMonSectionCheckBox _Enabled;

    public AlarmSettingsDialog(TelegramHandlerActionProvider provider, AlarmActionSettings instance)
    {
        if (instance == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException(nameof(instance));
        }

        if (provider == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException(nameof(provider));
        }
        
        theInstance = instance;
        m_Provider = provider;

        InitializeComponent();
    }

    private void OnLoad()
    {
        _Enabled.Checked = theInstance.Enabled;
        // The description box is read-only, so this text is for display only and never flows back
        // into the settings.
        _Description.Text = "För " + theInstance.AlarmSettings.Description + " på våning";
    }
    
    private void UpdateInstance()
    {
        // Assigning Enabled writes straight to the instance's storage when one is attached, so
        // there is nothing to roll back after this.
        theInstance.Enabled = _Enabled.Checked;
    }
    
    private void CancelClick(object sender, EventArgs e)
    {
        Close();
    }

    private void OkClick(object sender, EventArgs e)
    {
        UpdateInstance();
        
        DialogResult = DialogResult.OK;
        
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

            // base.Dispose runs whether or not any components exist.
            base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        _OK = new Button();
        _Cancel = new Button();
        _Description = new TextBox();
        _DescriptionLabel = new Label();
        _Enabled = new BosMon.Gui.BosMonSectionCheckBox();
        _Enabled.ContentsPanel.SuspendLayout();
        _Enabled.SuspendLayout();
        SuspendLayout();

        _OK.Location = new Point(162, 96);
        _OK.Name = "_OK";
        _OK.Size = new Size(75, 23);
        _OK.TabIndex = 0;
        _OK.Text = "OK";
        _OK.UseVisualStyleBackColor = true;
        _OK.Click += new EventHandler(OkClick);

        _Cancel.DialogResult = DialogResult.Cancel;
        _Cancel.Location = new Point(243, 96);
        _Cancel.Name = "_Cancel";
        _Cancel.Size = new Size(75, 23);
        _Cancel.TabIndex = 1;
        _Cancel.Text = "Avbryt";
        _Cancel.UseVisualStyleBackColor = true;
        _Cancel.Click += new EventHandler(CancelClick);

        _Description.Location = new Point(6, 27);
        _Description.Name = "_Description";
        _Description.ReadOnly = true;
        _Description.Size = new Size(304, 20);
        _Description.TabIndex = 1;

        _DescriptionLabel.AutoSize = true;
        _DescriptionLabel.Location = new Point(3, 9);
        _DescriptionLabel.Name = "_DescriptionLabel";
        _DescriptionLabel.Size = new Size(251, 15);
        _DescriptionLabel.TabIndex = 0;
        _DescriptionLabel.Text = "Beskrivning:";

        _Enabled.BackColor = SystemColors.Window;
        _Enabled.BorderStyle = BorderStyle.FixedSingle;
        _Enabled.Checked = false;
        _Enabled.ContentsPanel.Controls.Add(_Description);
        _Enabled.ContentsPanel.Controls.Add(_DescriptionLabel);
        _Enabled.ContentsPanel.Dock = DockStyle.Fill;
        _Enabled.ContentsPanel.Enabled = true;
        _Enabled.ContentsPanel.Location = new Point(0, 28);
        _Enabled.ContentsPanel.Name = "ContentsPanel";
        _Enabled.ContentsPanel.Size = new Size(313, 57);
        _Enabled.ContentsPanel.TabIndex = 3;
        _Enabled.ContentsPanel.Visible = true;
        _Enabled.Location = new Point(3, 3);
        _Enabled.Name = "_Enabled";
        _Enabled.Size = new Size(315, 87);
        _Enabled.TabIndex = 48;
        _Enabled.Title = "Aktiverad";

        AcceptButton = _OK;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = _Cancel;
        ClientSize = new Size(320, 124);
        Controls.Add(_Enabled);
        Controls.Add(_OK);
        Controls.Add(_Cancel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "AlarmSettingsDialog";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Inställningar";
        Load += (sender, e) => OnLoad();

        _Enabled.ContentsPanel.ResumeLayout(false);
        _Enabled.ContentsPanel.PerformLayout();
        _Enabled.ResumeLayout(false);
        ResumeLayout(false);
    }
}
