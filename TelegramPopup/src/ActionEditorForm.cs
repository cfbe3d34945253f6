/*
 * Modal editor for one AlarmSettingsTemplate. When the form loads, it copies the settings' enabled
 * flag and custom text into the section checkbox and the text box. OK writes both back, but only
 * after the text passes a non-empty check. Cancel, Escape or closing the window leaves the
 * settings untouched, because only SaveSettings writes to them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Exceptions;
using BosMon.Gui;


internal sealed class ActionEditorForm : Form
{
    private AlarmSettingsTemplate m_settings;
    private System.ComponentModel.IContainer m_components;
    private Button m_okbutton;
    private Button m_cancelbutton;
    private Label m_typelabel;
    private ComboBox m_typecombo;
    private Label m_textlabel;
    private TextBox m_textbox;
    private Button m_defaulttextbutton;
    private BosMonSectionCheckBox m_enabledsection;


    public ActionEditorForm( TelegramPopupActionProvider provider, AlarmSettingsTemplate settings )
    {
        // A null template is rejected before any control is created. The form keeps the reference
        // it is given and SaveSettings assigns into that same object.
        m_settings = settings ?? throw new BosMonArgumentNullException( StringTable.GetString( -275998041 ) );
        InitializeComponent();
    }


    private void LoadSettings()
    {
        m_enabledsection.Checked = m_settings.Enabled;
        m_textbox.Text = m_settings.GetCustomText();
    }


    private void SaveSettings()
    {
        m_settings.Enabled = m_enabledsection.Checked;
        m_settings.SetCustomText( m_textbox.Text );
    }


    /// <summary>
    /// Empty text blocks OK and shows an error box. Text made only of spaces still passes.
    /// </summary>
    private bool ValidateInput()
    {
        if ( m_textbox.Text.Length == 0 ) {
            BosMonErrorBox.Show( StringTable.GetString( -275997994 ) );
            return false;
        }
        return true;
    }


    private void OnCancelClick( object sender, EventArgs e )
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }


    private void OnOkClick( object sender, EventArgs e )
    {
        if ( !ValidateInput() ) {
            return;
        }
        SaveSettings();
        DialogResult = DialogResult.OK;
        Close();
    }


    private void OnFormLoad( object sender, EventArgs e )
    {
        LoadSettings();
        // The combo holds a single entry, added in InitializeComponent, so index 0 is always
        // valid.
        m_typecombo.SelectedIndex = 0;
    }


    private void OnDefaultTextClick( object sender, EventArgs e )
    {
        // This only replaces the text box contents; nothing reaches the settings until OK
        // succeeds.
        m_textbox.Text = StringTable.GetString( -275997971 );
    }


    protected override void Dispose( bool disposing )
    {
        if ( disposing && m_components != null ) {
            m_components.Dispose();
        }
        base.Dispose( disposing );
    }


    private void InitializeComponent()
    {
        m_okbutton = new Button();
        m_cancelbutton = new Button();
        m_defaulttextbutton = new Button();
        m_textlabel = new Label();
        m_textbox = new TextBox();
        m_typelabel = new Label();
        m_typecombo = new ComboBox();
        m_enabledsection = new BosMonSectionCheckBox();
        m_enabledsection.ContentsPanel.SuspendLayout();
        m_enabledsection.SuspendLayout();
        SuspendLayout();
        //
        // m_okbutton
        //
        m_okbutton.Location = new Point( 162, 129 );
        m_okbutton.Name = StringTable.GetString( -275998179 );
        m_okbutton.Size = new Size( 75, 23 );
        m_okbutton.TabIndex = 0;
        m_okbutton.Text = StringTable.GetString( -275998191 );
        m_okbutton.UseVisualStyleBackColor = true;
        m_okbutton.Click += OnOkClick;
        //
        // m_cancelbutton
        //
        m_cancelbutton.DialogResult = DialogResult.Cancel;
        m_cancelbutton.Location = new Point( 243, 129 );
        m_cancelbutton.Name = StringTable.GetString( -275998202 );
        m_cancelbutton.Size = new Size( 75, 23 );
        m_cancelbutton.TabIndex = 1;
        m_cancelbutton.Text = StringTable.GetString( -275998154 );
        m_cancelbutton.UseVisualStyleBackColor = true;
        m_cancelbutton.Click += OnCancelClick;
        //
        // m_defaulttextbutton
        //
        m_defaulttextbutton.Location = new Point( 217, 62 );
        m_defaulttextbutton.Name = StringTable.GetString( -275998170 );
        m_defaulttextbutton.Size = new Size( 93, 23 );
        m_defaulttextbutton.TabIndex = 21;
        m_defaulttextbutton.Text = StringTable.GetString( -275998119 );
        m_defaulttextbutton.UseVisualStyleBackColor = true;
        m_defaulttextbutton.Click += OnDefaultTextClick;
        //
        // m_textlabel
        //
        m_textlabel.AutoSize = true;
        m_textlabel.Location = new Point( 7, 39 );
        m_textlabel.Name = StringTable.GetString( -275998680 );
        m_textlabel.Size = new Size( 33, 15 );
        m_textlabel.TabIndex = 20;
        m_textlabel.Text = StringTable.GetString( -275998140 );
        //
        // m_textbox
        //
        m_textbox.Location = new Point( 46, 36 );
        m_textbox.Name = StringTable.GetString( -275998088 );
        m_textbox.Size = new Size( 264, 20 );
        m_textbox.TabIndex = 19;
        //
        // m_typelabel
        //
        m_typelabel.AutoSize = true;
        m_typelabel.Location = new Point( 12, 12 );
        m_typelabel.Name = StringTable.GetString( -275998105 );
        m_typelabel.Size = new Size( 29, 15 );
        m_typelabel.TabIndex = 18;
        m_typelabel.Text = StringTable.GetString( -275997799 );
        //
        // m_typecombo
        //
        m_typecombo.DropDownStyle = ComboBoxStyle.DropDownList;
        m_typecombo.FormattingEnabled = true;
        m_typecombo.Items.AddRange( new object[] { StringTable.GetString( -275997812 ) } );
        m_typecombo.Location = new Point( 46, 9 );
        m_typecombo.Name = StringTable.GetString( -275997766 );
        m_typecombo.Size = new Size( 121, 21 );
        m_typecombo.TabIndex = 17;
        //
        // m_enabledsection
        //
        m_enabledsection.BackColor = SystemColors.Window;
        m_enabledsection.BorderStyle = BorderStyle.FixedSingle;
        m_enabledsection.Checked = false;
        m_enabledsection.ContentsPanel.Controls.Add( m_defaulttextbutton );
        m_enabledsection.ContentsPanel.Controls.Add( m_typecombo );
        m_enabledsection.ContentsPanel.Controls.Add( m_textlabel );
        m_enabledsection.ContentsPanel.Controls.Add( m_typelabel );
        m_enabledsection.ContentsPanel.Controls.Add( m_textbox );
        m_enabledsection.ContentsPanel.Dock = DockStyle.Fill;
        m_enabledsection.ContentsPanel.Enabled = true;
        m_enabledsection.ContentsPanel.Location = new Point( 0, 28 );
        m_enabledsection.ContentsPanel.Name = StringTable.GetString( -275998399 );
        m_enabledsection.ContentsPanel.Size = new Size( 313, 90 );
        m_enabledsection.ContentsPanel.TabIndex = 3;
        m_enabledsection.ContentsPanel.Visible = true;
        m_enabledsection.Location = new Point( 3, 3 );
        m_enabledsection.Name = StringTable.GetString( -275997785 );
        m_enabledsection.Size = new Size( 315, 120 );
        m_enabledsection.TabIndex = 48;
        m_enabledsection.Title = StringTable.GetString( -275997746 );
        //
        // ActionEditorForm
        //
        AcceptButton = m_okbutton;
        AutoScaleDimensions = new SizeF( 6f, 13f );
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = m_cancelbutton;
        ClientSize = new Size( 322, 157 );
        Controls.Add( m_enabledsection );
        Controls.Add( m_okbutton );
        Controls.Add( m_cancelbutton );
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringTable.GetString( -275997699 );
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = StringTable.GetString( -275997726 );
        Load += OnFormLoad;
        m_enabledsection.ContentsPanel.ResumeLayout( false );
        m_enabledsection.ContentsPanel.PerformLayout();
        m_enabledsection.ResumeLayout( false );
        ResumeLayout( false );
    }
}
