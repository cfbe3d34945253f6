/*
 * A small popup form of ten push-style radio buttons in a three-column, four-row grid, used to
 * pick one index. The constructor records the starting index and the button order. The Load
 * handler checks the starting button, colors the buttons and then sets loaded. After that, a
 * change of selection stores the new index and closes the form, and a mouse release or a click on
 * empty space closes it without a change. The caller reads GetSelectedIndex once the form has
 * closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VehicleStatusManager;
using VehicleStatusManager.Models;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using TelegramStorage.Cache;

internal sealed class OptionSelectForm : Form
{
    private int position;
    private ushort[ ] statuses;
    private RadioButton[ ] radioButtons;
    private bool loaded;
    private ColorTemplate[ ] colorTemplates;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private TableLayoutPanel tableLayoutPanel2;
    private RadioButton s5RadioButton;
    private RadioButton s0RadioButton;
    private RadioButton s9RadioButton;
    private RadioButton s8RadioButton;
    private RadioButton s11RadioButton;
    private RadioButton s12RadioButton;
    private RadioButton stRadioButton;
    private RadioButton s7RadioButton;
    private RadioButton s6RadioButton;
    private RadioButton maxStatusRadioButton;

    public OptionSelectForm(ColorTemplate[ ] colorTemplates, ushort[ ] statuses, int selectedIndex)
    {
        this.InitializeComponent();
        this.position = selectedIndex;
        this.colorTemplates = colorTemplates;
        this.statuses = statuses;
        // This order sets the value GetSelectedIndex returns: 0 is POWER, 1–3 are S5–S7, 4 is ST,
        // 5 is S12, 6 is S11, and 7–9 are S8, S9 and S10. It differs from the grid layout order.
        this.radioButtons = new RadioButton[ ] { this.maxStatusRadioButton, this.s5RadioButton, this.s6RadioButton, this.s7RadioButton, this.stRadioButton, this.s12RadioButton, this.s11RadioButton, this.s8RadioButton, this.s9RadioButton, this.s0RadioButton };
    }

    public int GetSelectedIndex()
    {
        return position;
    }

    private void OptionSelectForm_Load(object x, EventArgs e)
    {
        // An index out of range, such as -1, leaves every button unchecked.
        if (position >= 0 && position < radioButtons.Length)
        {
            radioButtons[position].Checked = true;
        }

        if (colorTemplates != null)
        {
            // Only the first min(10, colorTemplates.Length) buttons are colored, so three
            // templates recolor indices 0–2 only. Each description is looked up by the index as a
            // string, for example "4" for the ST button.
            for (int i = 0; i < radioButtons.Length && i < colorTemplates.Length; i++)
            {
                StatusDescription dx =
                    AddTelegramDescriptions.AddTelegramDescriptionsPlugin.GetStatusDescription(i.ToString(), default(StatusDescription.DIRECTION));
                // An empty description color falls back to the system control text or control
                // background color.
                radioButtons[i].ForeColor = dx.ForeColor.IsEmpty
                    ? Color.FromKnownColor(KnownColor.ControlText)
                    : dx.ForeColor;
                radioButtons[i].BackColor = dx.BackColor.IsEmpty
                    ? Color.FromKnownColor(KnownColor.Control)
                    : dx.BackColor;
            }
        }

        // This flag is set last, so checking the starting button earlier in this handler does not
        // run the close logic in RadioButton_CheckedChanged.
        loaded = true;
    }

    /// <summary>
    /// Every button's CheckedChanged comes here. The scan takes the first checked button, and if
    /// none is checked, mv stays 0.
    /// </summary>
    private void RadioButton_CheckedChanged(object x, EventArgs e)
    {
        if (!loaded)
        { return; }

        int mv = 0;
        for (int i = 0; i < radioButtons.Length; i++)
        {
            if (radioButtons[i].Checked)
            {
                mv = i;
                break;
            }
        }

        // DialogResult becomes OK only when the choice differs from the starting index. Choosing
        // the same button again closes the form without setting it.
        if (position != mv)
        {
            this.DialogResult = DialogResult.OK;
        }

        position = mv;

        this.Close();
    }

    /// <summary>
    /// Releasing the mouse over a button, or over the form itself, closes the popup even when the
    /// selection did not change.
    /// </summary>
    private void RadioButton_MouseUp(object x, MouseEventArgs e)
    {
        this.Close();
    }

    private void OptionSelectForm_KeyPress(object x, KeyPressEventArgs e)
    {
    }

    /// <summary>
    /// A click on empty grid space also dismisses the form.
    /// </summary>
    private void TableLayoutPanel_MouseClick(object x, MouseEventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanel2 = new TableLayoutPanel();
        this.maxStatusRadioButton = new RadioButton();
        this.s8RadioButton = new RadioButton();
        this.s9RadioButton = new RadioButton();
        this.s0RadioButton = new RadioButton();
        this.s11RadioButton = new RadioButton();
        this.s12RadioButton = new RadioButton();
        this.stRadioButton = new RadioButton();
        this.s7RadioButton = new RadioButton();
        this.s6RadioButton = new RadioButton();
        this.s5RadioButton = new RadioButton();
        this.tableLayoutPanel2.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel2
        // 
        this.tableLayoutPanel2.ColumnCount = 3;
        this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
        this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
        this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
        this.tableLayoutPanel2.Controls.Add(this.maxStatusRadioButton, 0, 0);
        this.tableLayoutPanel2.Controls.Add(this.s8RadioButton, 0, 3);
        this.tableLayoutPanel2.Controls.Add(this.s9RadioButton, 1, 3);
        this.tableLayoutPanel2.Controls.Add(this.s0RadioButton, 2, 3);
        this.tableLayoutPanel2.Controls.Add(this.s11RadioButton, 2, 2);
        this.tableLayoutPanel2.Controls.Add(this.s12RadioButton, 1, 2);
        this.tableLayoutPanel2.Controls.Add(this.stRadioButton, 0, 2);
        this.tableLayoutPanel2.Controls.Add(this.s7RadioButton, 2, 1);
        this.tableLayoutPanel2.Controls.Add(this.s6RadioButton, 1, 1);
        this.tableLayoutPanel2.Controls.Add(this.s5RadioButton, 0, 1);
        this.tableLayoutPanel2.Dock = DockStyle.Fill;
        this.tableLayoutPanel2.Location = new Point(0, 0);
        this.tableLayoutPanel2.Name = "tableLayoutPanel2";
        this.tableLayoutPanel2.RowCount = 4;
        this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
        this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
        this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
        this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
        this.tableLayoutPanel2.Size = new Size(114, 172);
        this.tableLayoutPanel2.TabIndex = 1;
        this.tableLayoutPanel2.MouseClick += new MouseEventHandler(TableLayoutPanel_MouseClick);
        // 
        // maxStatusRadioButton
        // 
        this.maxStatusRadioButton.Appearance = Appearance.Button;
        this.tableLayoutPanel2.SetColumnSpan(this.maxStatusRadioButton, 3);
        this.maxStatusRadioButton.Dock = DockStyle.Fill;
        this.maxStatusRadioButton.Location = new Point(3, 3);
        this.maxStatusRadioButton.Name = "ident";
        this.maxStatusRadioButton.Size = new Size(108, 37);
        this.maxStatusRadioButton.TabIndex = 32;
        this.maxStatusRadioButton.TabStop = true;
        this.maxStatusRadioButton.Text = "POWER";
        this.maxStatusRadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.maxStatusRadioButton.UseVisualStyleBackColor = true;
        this.maxStatusRadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.maxStatusRadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s8RadioButton
        // 
        this.s8RadioButton.Appearance = Appearance.Button;
        this.s8RadioButton.Location = new Point(3, 132);
        this.s8RadioButton.Name = "hey";
        this.s8RadioButton.Size = new Size(31, 37);
        this.s8RadioButton.TabIndex = 23;
        this.s8RadioButton.TabStop = true;
        this.s8RadioButton.Text = "S8";
        this.s8RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s8RadioButton.UseVisualStyleBackColor = true;
        this.s8RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s8RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s9RadioButton
        // 
        this.s9RadioButton.Appearance = Appearance.Button;
        this.s9RadioButton.Location = new Point(40, 132);
        this.s9RadioButton.Name = "switcher";
        this.s9RadioButton.Size = new Size(32, 37);
        this.s9RadioButton.TabIndex = 24;
        this.s9RadioButton.TabStop = true;
        this.s9RadioButton.Text = "S9";
        this.s9RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s9RadioButton.UseVisualStyleBackColor = true;
        this.s9RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s9RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s0RadioButton
        // 
        this.s0RadioButton.Appearance = Appearance.Button;
        this.s0RadioButton.Location = new Point(78, 132);
        this.s0RadioButton.Name = "zeroth";
        this.s0RadioButton.Size = new Size(33, 37);
        this.s0RadioButton.TabIndex = 25;
        this.s0RadioButton.TabStop = true;
        this.s0RadioButton.Text = "S10";
        this.s0RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s0RadioButton.UseVisualStyleBackColor = true;
        this.s0RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s0RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s11RadioButton
        // 
        this.s11RadioButton.Appearance = Appearance.Button;
        this.s11RadioButton.Location = new Point(78, 89);
        this.s11RadioButton.Name = "eleventh";
        this.s11RadioButton.Size = new Size(33, 37);
        this.s11RadioButton.TabIndex = 22;
        this.s11RadioButton.TabStop = true;
        this.s11RadioButton.Text = "S11";
        this.s11RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s11RadioButton.UseVisualStyleBackColor = true;
        this.s11RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s11RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s12RadioButton
        // 
        this.s12RadioButton.Appearance = Appearance.Button;
        this.s12RadioButton.Location = new Point(40, 89);
        this.s12RadioButton.Name = "twelvth";
        this.s12RadioButton.Size = new Size(32, 37);
        this.s12RadioButton.TabIndex = 21;
        this.s12RadioButton.TabStop = true;
        this.s12RadioButton.Text = "S12";
        this.s12RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s12RadioButton.UseVisualStyleBackColor = true;
        this.s12RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s12RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // stRadioButton
        // 
        this.stRadioButton.Appearance = Appearance.Button;
        this.stRadioButton.Location = new Point(3, 89);
        this.stRadioButton.Name = "threeth";
        this.stRadioButton.Size = new Size(31, 37);
        this.stRadioButton.TabIndex = 20;
        this.stRadioButton.TabStop = true;
        this.stRadioButton.Text = "ST";
        this.stRadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.stRadioButton.UseVisualStyleBackColor = true;
        this.stRadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.stRadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s7RadioButton
        // 
        this.s7RadioButton.Appearance = Appearance.Button;
        this.s7RadioButton.Location = new Point(78, 46);
        this.s7RadioButton.Name = "seventh";
        this.s7RadioButton.Size = new Size(33, 37);
        this.s7RadioButton.TabIndex = 19;
        this.s7RadioButton.TabStop = true;
        this.s7RadioButton.Text = "S7";
        this.s7RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s7RadioButton.UseVisualStyleBackColor = true;
        this.s7RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s7RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s6RadioButton
        // 
        this.s6RadioButton.Appearance = Appearance.Button;
        this.s6RadioButton.Location = new Point(40, 46);
        this.s6RadioButton.Name = "sixth";
        this.s6RadioButton.Size = new Size(32, 37);
        this.s6RadioButton.TabIndex = 18;
        this.s6RadioButton.TabStop = true;
        this.s6RadioButton.Text = "S6";
        this.s6RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s6RadioButton.UseVisualStyleBackColor = true;
        this.s6RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s6RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // s5RadioButton
        // 
        this.s5RadioButton.Appearance = Appearance.Button;
        this.s5RadioButton.Location = new Point(3, 46);
        this.s5RadioButton.Name = "fifth";
        this.s5RadioButton.Size = new Size(31, 37);
        this.s5RadioButton.TabIndex = 17;
        this.s5RadioButton.TabStop = true;
        this.s5RadioButton.Text = "S5";
        this.s5RadioButton.TextAlign = ContentAlignment.MiddleCenter;
        this.s5RadioButton.UseVisualStyleBackColor = true;
        this.s5RadioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
        this.s5RadioButton.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        // 
        // OneRadioButtonForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.ClientSize = new Size(114, 172);
        this.ControlBox = false;
        this.Controls.Add(this.tableLayoutPanel2);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "OneRadioButtonForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.Load += new EventHandler(OptionSelectForm_Load);
        this.KeyPress += new KeyPressEventHandler(OptionSelectForm_KeyPress);
        this.MouseUp += new MouseEventHandler(RadioButton_MouseUp);
        this.tableLayoutPanel2.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
