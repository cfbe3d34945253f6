/*
 * A small fixed-size dialog that asks for a lookup radius in metres as text. The value lives in a
 * static field shared by every instance. Load copies it into the text box. OK, or Return in the
 * box, stores the typed text back and closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class TextRuleInputDialog : System.Windows.Forms.Form
{
    private static String _lookupRadius = null;
    private IContainer _components = null;
    private TextBox _radius = null;
    private Label _lblLookupRadius = null;
    private Button _btnOk = null;

    public TextRuleInputDialog()
    {
        InitializeComponent();
    }

    public String GetEnteredValue()
    {
        return _lookupRadius;
    }

    public void SetEnteredValue(String lookupRadius)
    {
        _lookupRadius = lookupRadius;
    }

    private void btnOk_Click(object sender, System.EventArgs e)
    {
        // Set before Close, so the caller of ShowDialog gets OK.
        this.DialogResult = DialogResult.OK;
        _lookupRadius = _radius.Text;
        this.Close();
    }

    private void LookupLocationWindow_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            btnOk_Click(sender, EventArgs.Empty);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this._radius = new System.Windows.Forms.TextBox();
        this._lblLookupRadius = new System.Windows.Forms.Label();
        this._btnOk = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // _radius
        this._radius.Location = new System.Drawing.Point(65, 9);
        this._radius.Name = "_radius";
        this._radius.Size = new System.Drawing.Size(42, 20);
        this._radius.TabIndex = 0;
        this._radius.KeyDown += new System.Windows.Forms.KeyEventHandler(LookupLocationWindow_KeyDown);
        // _lblLookupRadius
        this._lblLookupRadius.AutoSize = true;
        this._lblLookupRadius.Location = new System.Drawing.Point(3, 12);
        this._lblLookupRadius.Name = "_lblLookupRadius";
        this._lblLookupRadius.Size = new System.Drawing.Size(56, 13);
        this._lblLookupRadius.TabIndex = 1;
        this._lblLookupRadius.Text = "Radius (m):";
        // _btnOk
        this._btnOk.Location = new System.Drawing.Point(113, 7);
        this._btnOk.Name = "_btnOk";
        this._btnOk.Size = new System.Drawing.Size(37, 23);
        this._btnOk.TabIndex = 2;
        this._btnOk.Text = "Ok";
        this._btnOk.UseVisualStyleBackColor = true;
        this._btnOk.Click += new System.EventHandler(this.btnOk_Click);
        // TextRuleInputDialog
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(150, 38);
        this.ControlBox = false;
        this.Controls.Add(this._btnOk);
        this.Controls.Add(this._lblLookupRadius);
        this.Controls.Add(this._radius);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LookupLocationWindow";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Load += (sender, e) =>
        {
            _radius.Text = _lookupRadius;
        };
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
