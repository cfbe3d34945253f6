using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Gui;

/// <summary>
/// Config page of the popups: their font, text colour and background colour (the controller's appearance settings).
/// </summary>
internal sealed class NotificationSettingsControl : UserControl, IPreferencesUserControl
{
    private readonly TelegramPopupController m_controller;
    private readonly Label m_fontlabel = new Label { Location = new Point( 8, 12 ), AutoSize = true, Text = "Font:" };
    private readonly Label m_sample = new Label { Location = new Point( 120, 8 ), Size = new Size( 220, 40 ), BorderStyle = BorderStyle.FixedSingle, Text = "123456" };
    private readonly Button m_fontbutton = new Button { Location = new Point( 346, 8 ), Size = new Size( 75, 23 ), Text = "Font..." };
    private readonly Label m_forelabel = new Label { Location = new Point( 8, 60 ), AutoSize = true, Text = "Text colour:" };
    private readonly Label m_backlabel = new Label { Location = new Point( 8, 90 ), AutoSize = true, Text = "Background colour:" };
    internal readonly ColorComboBox ForeColorBox = new ColorComboBox { Location = new Point( 120, 57 ), Size = new Size( 220, 21 ), DropDownStyle = ComboBoxStyle.DropDownList };
    internal readonly ColorComboBox BackColorBox = new ColorComboBox { Location = new Point( 120, 87 ), Size = new Size( 220, 21 ), DropDownStyle = ComboBoxStyle.DropDownList };


    public NotificationSettingsControl( TelegramPopupController controller )
    {
        m_controller = controller;
        ForeColorBox.AddColors( KnownColorCodes.ColorCodes );
        BackColorBox.AddColors( KnownColorCodes.ColorCodes );
        ForeColorBox.SelectedIndexChanged += ( s, e ) => m_sample.ForeColor = Color.FromKnownColor( ForeColorBox.GetSelectedColor() );
        BackColorBox.SelectedIndexChanged += ( s, e ) => m_sample.BackColor = Color.FromKnownColor( BackColorBox.GetSelectedColor() );
        m_fontbutton.Click += OnFontClick;
        Controls.AddRange( new Control[] { m_fontlabel, m_sample, m_fontbutton, m_forelabel, ForeColorBox, m_backlabel, BackColorBox } );
        Size = new Size( 430, 120 );
    }


    /// <summary>
    /// The font the page shows (and saves).
    /// </summary>
    internal Font MessageFont
    {
        get { return m_sample.Font; }
        set { m_sample.Font = value; }
    }


    private void OnFontClick( object sender, EventArgs e )
    {
        using ( FontDialog dialog = new FontDialog { Font = MessageFont } ) {
            if ( dialog.ShowDialog( this ) == DialogResult.OK ) {
                MessageFont = dialog.Font;
            }
        }
    }


    public void LoadSettings()
    {
        AppearanceConfiguration config = m_controller.GetConfiguration();
        MessageFont = config.GetMessageFont();
        ForeColorBox.SelectColor( config.GetForeColor().ToKnownColor() );
        BackColorBox.SelectColor( config.GetBackColor().ToKnownColor() );
    }


    public bool SaveSettings()
    {
        AppearanceConfiguration config = m_controller.GetConfiguration();
        config.SetMessageFont( MessageFont );
        config.SetForeColor( Color.FromKnownColor( ForeColorBox.GetSelectedColor() ) );
        config.SetBackColor( Color.FromKnownColor( BackColorBox.GetSelectedColor() ) );
        return true;
    }
}
