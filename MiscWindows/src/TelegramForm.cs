/*
 * Shows the current alarm telegram in a window, as up to seven text slots (m_Text1..m_Text7) that
 * are each scaled to fill a rectangle. A telegram arrives through the public Show/Set methods or
 * through the alarm-monitor event processor, which Load subscribes to. Each path stores the
 * telegram and variables, calls Configure to fill the slots according to the configured Mode, then
 * invalidates so OnPaint draws them. A 500 ms timer reruns Configure so time-dependent text stays
 * current. Configure, the Resize handler and the no-telegram case start or stop that timer, and
 * FormClosed removes the event subscription.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Keyword;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Gui;
using BosMon.Data.Processors;
using BosMon.Prefs;
using BosMon.Log;
using MiscWindows;

/// <summary>
/// Alarm-Monitor
/// </summary>
internal sealed class TelegramForm : BosMonMdiForm, ITelegramForm
{
    #region private members

    /// <summary>
    /// Telegram
    /// </summary>
    private ITelegram m_telegram;

    /// <summary>
    /// IVariablesCollection
    /// </summary>
    private IVariablesCollection m_variables;

    /// <summary>
    /// Configuration
    /// </summary>
    private AppPreferences m_configuration;

    /// <summary>
    /// Created?
    /// </summary>
    private bool m_created = false;
    
    /// <summary>
    /// Last windoes state
    /// </summary>
    private FormWindowState m_lastWindowsState;

    /// <summary>
    /// Display slots, filled only by Configure and its helpers and read only by OnPaint. OnPaint
    /// places them as follows: m_Text6 in the left half, m_Text1 in the right half, m_Text5 in a
    /// left column, m_Text2 in a right column, and m_Text3, m_Text4 and m_Text7 as stacked rows in
    /// the remaining area. A null or empty slot is not drawn.
    /// </summary>
    string m_Text1 = string.Empty;

    string m_Text2 = string.Empty;

    string m_Text3 = string.Empty;

    string m_Text4 = string.Empty;

    string m_Text5 = string.Empty;
    string m_Text6 = string.Empty;

    string m_Text7 = string.Empty;
    /// <summary>
    /// Used only by the FormDeleting handler to remove this window's section from the configuration
    /// storage.
    /// </summary>
    WindowPluginController m_provider;
    /// <summary>
    /// Assigned in Load, so it is null before Load has run; FormClosed checks for that before
    /// unsubscribing.
    /// </summary>
    IAlarmMonitorEventProcessor m_AlarmMonitorProcessor;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem m_mnuMessageBox;
    private System.Windows.Forms.ToolStripMenuItem m_mnuConfigure;
    private System.Windows.Forms.ToolStripMenuItem m_mnuQuit;
    /// <summary>
    /// Created enabled with a 500 ms interval in InitializeComponent; each tick reruns Configure
    /// and repaints.
    /// </summary>
    private System.Windows.Forms.Timer m_UpdateTimer;
    private System.Windows.Forms.ContextMenuStrip m_mnuPopUp;
    private System.Windows.Forms.ToolStripMenuItem m_mnuSupressMessageBox;
    private System.Windows.Forms.ToolStripMenuItem m_mnuConfigureMessageBox;

    #endregion
    #region constructors / destructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="_AlarmMonitorFormPlugin">Telegram-Forms-Plugin</param>
    /// <param name="_configuration">Konfiguration</param>
    public TelegramForm(WindowPluginController _AlarmMonitorFormPlugin, AppPreferences _configuration)
        : base("Alarmmonitor_TelegrammFenster_Plugin", _configuration)
    {
        m_configuration = _configuration;
        m_provider = _AlarmMonitorFormPlugin;

        InitializeComponent();

        // Layout and font sizes depend on the client size, so the whole client area is repainted
        // on resize instead of only the newly exposed strip.
        this.SetStyle(ControlStyles.ResizeRedraw, true);
    }

    #endregion
    #region public interface

    public IVariablesCollection GetVariables()
    {
        return m_variables;
    }

    public void SetVariables(IVariablesCollection _Variables)
    {
        m_variables = _Variables;
        // In the template mode Configure evaluates the templates against m_variables, so replacing
        // the variables alone is enough to refresh the texts.
        Configure();
        this.Invalidate();
    }

    public ITelegram GetTelegram()
    {
        return m_telegram;
    }

    public void SetTelegram(ITelegram _Telegram)
    {
        // Configure reads m_variables in the template mode, so that mode needs variables to be set
        // before a non-null telegram is shown.
        m_telegram = _Telegram;
        Configure();
        this.Invalidate();
    }

    public void ShowTelegram(IVariablesCollection _Variables, ITelegram _Telegram)
    {
        // Passing null for both arguments clears the display: Configure then shows "Kein
        // Telegramm" and stops the timer.
        m_variables = _Variables;
        m_telegram = _Telegram;
        Configure();
        this.Invalidate();
    }

    public void ShowTelegram(ITelegram _Telegram)
    {
        // Builds a variables collection from the telegram alone. The timestamp is read as DateTime
        // ticks, and the collection also gets the summary from ComputeTelegram2 and the source
        // description.
        m_variables = new RootContainerVariablesCollection(_Telegram, new DateTime(_Telegram.Timestamp), ComputeTelegram2(_Telegram), GetSourceDescription(_Telegram));
        m_telegram = _Telegram;
        Configure();
        this.Invalidate();
    }

    #region Private methods

    private string GetSourceDescription(ITelegram _telegram)
    {
        // Looks up the telegram's SourceId among the sources of the telegram event processor; an
        // unknown id yields an empty string.
        ITelegramSourceCollection sources = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").Sources;
        ITelegramSource source;
        if (sources.TryGetValue(_telegram.SourceId, out source))
            return source.SourceDescription;
        return string.Empty;
    }

    private string ComputeTelegram2(ITelegram _telegram)
    {
        String telegram2 = string.Empty;

        // The description comes from the slot at
        // AddTelegramDescriptionsPlugin.TelegramDescriptionIndex. A direct cast is used, so null
        // stays null, while any non-IDescription object there throws.
        IDescription description = (IDescription)_telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
        // Daten-Telegramm ?
        if (_telegram is PocsagTelegram pocsag)
        {
            // For POCSAG the label is the first non-empty of long description, short description
            // and formatted value, and " - " plus the message is always appended to it.
            if (description != null)
            {
                if (!string.IsNullOrEmpty(description.LongDescription))
                    telegram2 = description.LongDescription;
                else if (!string.IsNullOrEmpty(description.ShortDescription))
                    telegram2 = description.ShortDescription;
                else
                    telegram2 = pocsag.GetFormattedValue();
            }
            else
                telegram2 = pocsag.GetFormattedValue();

            telegram2 = telegram2 + " - " + pocsag.Message;
        }
        // FMs-Telegramm ?
        else if (_telegram is FmsTelegram fms)
        {
            // For FMS, only a VehicleWithStatusDescription is used; a plain IDescription is
            // ignored and handled by the else branch below.
            if (description is VehicleWithStatusDescription vsd)
            {
                if (!string.IsNullOrEmpty(vsd.LongDescription))
                    telegram2 = vsd.LongDescription;
                else if (!string.IsNullOrEmpty(vsd.ShortDescription))
                    telegram2 = vsd.ShortDescription;
                else
                    telegram2 = fms.GetFormattedValue();

                // Freitext-Statusmeldung
                if (fms.IsFlagSet(2))
                    telegram2 = telegram2 + " - " + fms.Message;
                else
                {
                    // Statusbeschreibung
                    StatusDescription statusDesc = vsd.StatusDescription;
                    // When there is no status text, the status falls back to two hex digits; for
                    // example, status 10 gives "... - Status: 0A".
                    if (statusDesc != null)
                    {
                        if (!string.IsNullOrEmpty(statusDesc.LongDescription))
                            telegram2 = telegram2 + " - " + statusDesc.LongDescription;
                        else if (!string.IsNullOrEmpty(statusDesc.ShortDescription))
                            telegram2 = telegram2 + " - " + statusDesc.ShortDescription;
                        else
                            telegram2 = telegram2 + " - Status: " + fms.Status.ToString("X2");
                    }
                    else
                        telegram2 = telegram2 + " - Status: " + fms.Status.ToString("X2");
                }
            }
            else
            {
                // Without a vehicle description, the formatted value is the label, followed by
                // either the message or the hex status, as above.
                if (fms.IsFlagSet(2))
                    telegram2 = fms.GetFormattedValue() + " - " + fms.Message;
                else
                    telegram2 = fms.GetFormattedValue() + " - Status: " + fms.Status.ToString("X2");
            }
        }
        // Unbekanntes Telegramm
        else
        {
            // For other telegram types, only the label chain is used and nothing is appended.
            if (description != null)
            {
                if (!string.IsNullOrEmpty(description.LongDescription))
                    telegram2 = description.LongDescription;
                else if (!string.IsNullOrEmpty(description.ShortDescription))
                    telegram2 = description.ShortDescription;
                else
                    telegram2 = _telegram.GetFormattedValue();
            }
            else
                telegram2 = _telegram.GetFormattedValue();
        }
        // Returns an empty string only if every branch yields empty; GetFormattedValue is the last
        // fallback in each chain.
        return telegram2;
    }


    private void ShowStaticTelegram()
    {
        // Unlike ComputeTelegram2, this reads the description from
        // ExtensionIndexes.ExtensionIndexDescription. Each `as` cast yields null when the slot
        // holds another type.
        ILocation location = m_telegram.Extensions[ExtensionIndexes.ExtensionIndexLocation] as ILocation;
        IAlarmKeywords keyword = m_telegram.Extensions[ExtensionIndexes.ExtensionIndexKeyword] as IAlarmKeywords;
        IDescription description = m_telegram.Extensions[ExtensionIndexes.ExtensionIndexDescription] as IDescription;

        // Clears every slot first so that values left by another mode do not keep being painted.
        // In static mode m_Text1, m_Text2 and m_Text5 stay null.
        m_Text4 = null;
        m_Text5 = null;
        m_Text2 = null;
        m_Text3 = null;
        m_Text6 = null;
        m_Text1 = null;
        m_Text7 = null;

        if (keyword != null)
        {
            // The keyword short form goes to the left-half slot and the keyword text to the bottom
            // row.
            m_Text6 = keyword.KeyShort;
            m_Text7 = keyword.Text;
        }
        if (description != null)
        {
            m_Text3 = description.LongDescription;
            // The .Length checks require the description strings to be non-null. The fallback
            // order is long description, then short description, then formatted value.
            if (m_Text3.Length == 0)
                m_Text3 = description.ShortDescription;
            if (m_Text3.Length == 0)
                m_Text3 = m_telegram.GetFormattedValue();
        }

        // Builds "Locality SubLocality, Street HouseNumber", leaving out empty parts. For example,
        // locality "Town", no sublocality, street "Main St" and number "3" give "Town, Main St 3";
        // street only gives "Main St".
        if (location != null)
        {
            m_Text4 = string.Empty;
            if (location.LocalityName.Length > 0)
            {
                m_Text4 = location.LocalityName;
                if (location.SubLocalityName.Length > 0)
                    m_Text4 = m_Text4 + " " + location.SubLocalityName;
            }

            if (location.StreetName.Length > 0)
            {
                if (m_Text4.Length > 0)
                    m_Text4 += ", ";
                m_Text4 += location.StreetName;
                if (location.HouseNumber.Length > 0)
                    m_Text4 = m_Text4 + " " + location.HouseNumber;
            }
        }

    }


    private void ShowIdleTelegram()
    {
        // The telegram timestamp is read as ticks and compared with local DateTime.Now to get the
        // elapsed time shown in m_Text1.
        DateTime m_dtTrigger = new DateTime(m_telegram.Timestamp);
        TimeSpan m_diff = DateTime.Now - m_dtTrigger;
        ILocation location = m_telegram.Extensions[ExtensionIndexes.ExtensionIndexLocation] as ILocation;
        IAlarmKeywords keyword = m_telegram.Extensions[ExtensionIndexes.ExtensionIndexKeyword] as IAlarmKeywords;


        // Clears every slot so that output from another mode does not remain.
        m_Text4 = null;
        m_Text5 = null;
        m_Text6 = null;
        m_Text2 = null;
        m_Text3 = null;
        m_Text7 = null;
        m_Text1 = null;

      
        if (keyword != null)
        {
            // In idle mode the keyword short form fills the left column (m_Text5), and the keyword
            // text fills a row (m_Text4).
            m_Text5 = keyword.KeyShort;
            m_Text4 = keyword.Text;
        }

        // Uses the same address format as ShowStaticTelegram, but writes it to m_Text3.
        if (location != null)
        {
            m_Text3 = string.Empty;
            if (location.LocalityName.Length > 0)
            {
                m_Text3 = location.LocalityName;
                if (location.SubLocalityName.Length > 0)
                    m_Text3 = m_Text3 + " " + location.SubLocalityName;
            }

            if (location.StreetName.Length > 0)
            {
                if (m_Text3.Length > 0)
                    m_Text3 += ", ";
                m_Text3 += location.StreetName;
                if (location.HouseNumber.Length > 0)
                    m_Text3 = m_Text3 + " " + location.HouseNumber;
            }
        }

  

        // With neither keyword nor location, the first row falls back to the POCSAG or FMS
        // message, or to the formatted value if that is null.
        if (location == null && keyword == null)
        {
            if (m_telegram is PocsagTelegram)
                m_Text3 = ((PocsagTelegram)m_telegram).Message;
            else if (m_telegram is FmsTelegram)
                m_Text3 = ((FmsTelegram)m_telegram).Message;

            if (m_Text3 == null)
                m_Text3 = m_telegram.GetFormattedValue();
            m_Text4 = null;
        }

        // Formats the elapsed time as hours:minutes:seconds. Hours come from the total minutes, so
        // they pass 24: 1 day 2 h 5 min 7 s gives TotalMinutes ≈ 1565.1, hours 26, and the text
        // "26:05:07".
        m_Text1 = ((int)Math.Floor(m_diff.TotalMinutes / 60)).ToString("d02") + ":" + m_diff.Minutes.ToString("d02") + ":" + m_diff.Seconds.ToString("d02");
    }

    /// <summary>
    /// Fills the slots from m_telegram, m_variables and m_configuration according to Mode, and
    /// starts or stops the update timer. It is called from the public setters, the timer, Resize,
    /// the settings dialog and the popup menu.
    /// </summary>
    private void Configure()
    {
        // No telegram: only m_Text4 gets "Kein Telegramm", and the timer is stopped because there
        // is nothing time-dependent to refresh.
        if (m_telegram == null)
        {

            m_Text3 = null;
            m_Text5 = null;
            m_Text6 = null;
            m_Text2 = null;
            m_Text4 = "Kein Telegramm";
            m_Text1 = null;
            m_Text7 = null;

            // Configure can run on whatever thread raised the alarm-monitor event. The timer is
            // therefore started or stopped on the form's thread through BeginInvoke when needed.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(m_UpdateTimer.Stop));
            else
                m_UpdateTimer.Stop();
            return;
        }

        // Mode value 0 selects the idle view. The timer is started so the elapsed-time text
        // advances on every tick.
        if (m_configuration.Mode == 0)
        {
            ShowIdleTelegram();
            if (base.InvokeRequired)
                BeginInvoke(new MethodInvoker(m_UpdateTimer.Start));
            else
                m_UpdateTimer.Start();
        }
        else if (m_configuration.Mode == AppPreferences.ThemeMode.Static)
        {
            ShowStaticTelegram();
        }
        else
        {
            // Template mode: each SettingsTextN template is expanded with m_variables into a fixed
            // slot. The mapping is 1→Text6, 2→Text1, 3→Text5, 4→Text2, 5→Text3, 6→Text4 and
            // 7→Text7, and a null template leaves its slot empty.
            if (m_configuration.SettingsText1 != null)
                m_Text6 = m_variables.ReplaceVariables(m_configuration.SettingsText1);
            else
                m_Text6 = null;

            if (m_configuration.SettingsText2 != null)
                m_Text1 = m_variables.ReplaceVariables(m_configuration.SettingsText2);
            else
                m_Text1 = null;

            if (m_configuration.SettingsText3 != null)
                m_Text5 = m_variables.ReplaceVariables(m_configuration.SettingsText3);
            else
                m_Text5 = null;

            if (m_configuration.SettingsText4 != null)
                m_Text2 = m_variables.ReplaceVariables(m_configuration.SettingsText4);
            else
                m_Text2 = null;

            if (m_configuration.SettingsText5 != null)
                m_Text3 = m_variables.ReplaceVariables(m_configuration.SettingsText5);
            else
                m_Text3 = null;

            if (m_configuration.SettingsText6 != null)
                m_Text4 = m_variables.ReplaceVariables(m_configuration.SettingsText6);
            else
                m_Text4 = null;

            if (m_configuration.SettingsText7 != null)
                m_Text7 = m_variables.ReplaceVariables(m_configuration.SettingsText7);
            else
                m_Text7 = null;

            // The timer keeps re-expanding the templates every 500 ms, so variables that change
            // over time stay current.
            if (base.InvokeRequired)
                BeginInvoke(new MethodInvoker(m_UpdateTimer.Start));
            else
                m_UpdateTimer.Start();
        }
    }
    



    /// <summary>
    /// Configure
    /// </summary>
    public void ShowSettingsDialog()
    {
        AppearancePreferencesDialog dialog = new AppearancePreferencesDialog(m_configuration);

        // Cancelling or closing the dialog leaves the form unchanged. Only OK applies the colour
        // and title, recomputes the slots and repaints.
        if (dialog.ShowDialog() != DialogResult.OK)
            return;

        ApplyConfiguration();
        Configure();
        this.Invalidate();
    }

    private void ApplyConfiguration()
    {
        // WindowColor is also the base colour for the dimmed m_Text6 and m_Text1 in OnPaint, so a
        // change affects those texts at the next paint.
        BackColor = m_configuration.WindowColor;
        WindowTitle = m_configuration.WindowTitle;
    }

    /// <summary>
    /// Zeichnet den Text
    /// </summary>
    /// <param name="_Graphics">Graphics-Objekt</param>
    /// <param name="_FontFamily">Schriftart</param>
    /// <param name="_ForeColor">Schriftfarbe</param>
    /// <param name="_Rectangle">Zeichenrechteck</param>
    /// <param name="_Align">Ausrichtung</param>
    /// <param name="_Text">Text</param>
    private static void DrawString(
        Graphics _Graphics,
        FontFamily _FontFamily,
        Color _ForeColor,
        Rectangle _Rectangle,
        HorizontalAlignment _Align,
        string _Text
        )
    {
        // Starts from a 15-point font in the given family; FitFont then scales that size to fill
        // the rectangle, within the range 5 to 500.
        using (Font font = new Font(_FontFamily, 15))
            using (Brush brush = (Brush) new SolidBrush(_ForeColor))
                using (StringFormat format = new StringFormat())
                {
                    using (Font font2 = FitFont(_Graphics, 5, 500, new Size(_Rectangle.Width, _Rectangle.Height), _Text, font, out _))
                    {
                        // Left anchors the text top-left, Right anchors it bottom-right, and
                        // Center centres it both ways. Any other value keeps StringFormat's
                        // defaults.
                        if (_Align == HorizontalAlignment.Left)
                        {
                            format.LineAlignment = StringAlignment.Near;
                            format.Alignment = StringAlignment.Near;
                        }
                        else if (_Align == HorizontalAlignment.Right)
                        {
                            format.LineAlignment = StringAlignment.Far;
                            format.Alignment = StringAlignment.Far;
                        }
                        else if (_Align == HorizontalAlignment.Center)
                        {
                            format.LineAlignment = StringAlignment.Center;
                            format.Alignment = StringAlignment.Center;
                        }

                        // font2 is the new font returned by FitFont; the using block disposes it
                        // after drawing.
                        _Graphics.DrawString(_Text, font2, brush, _Rectangle, format);
                    }
                }
    }

    /// <summary>
    /// Gets the largest possible rendered font size using the unsing variable rectangle
    /// </summary>
    /// <param name="graphics">Graphics object.</param>
    /// <param name="minSize">Minimumschirftgröße</param>
    /// <param name="maxSize">Maximumschirftgröße</param>
    /// <param name="clientSize">Client-Rechteck</param>
    /// <param name="text">Text</param>
    /// <param name="fontO">Schrift</param>
    /// <param name="size">Gesamtgröße des Textes</param>
    /// <returns>Schrift</returns>
    public static Font FitFont(
        Graphics graphics,
        float minSize,
        float maxSize,
        Size clientSize,
        string text,
        Font fontO,
        out SizeF size
        )
    {
        // When min and max are equal the result is a fixed-size font at that size. The caller's
        // font is not used for the result and is not disposed.
        if (maxSize == minSize)
            fontO = new Font(fontO.FontFamily, minSize, fontO.Style);
        try
        {
            size = graphics.MeasureString(text, fontO);
        }
        catch (Exception)
        {
            throw;
        }
        // No range to scale within, so the font used for measuring is returned and size holds its
        // measured extent.
        if (maxSize <= minSize)
            return fontO;
        // The scale factor is the smaller of the height and width ratios, so the text fits in both
        // directions. For example, client 400×100 and measured 200×25 at 15 pt give ratios 4 and
        // 2, so the new size is 30 pt before clamping.
        float num = (float)clientSize.Height / size.Height;
        float num2 = (float)clientSize.Width / size.Width;
        float num3 = (num < num2) ? num : num2;
        float num4 = fontO.Size * num3;
        if (num4 < minSize)
        {
            num4 = minSize;
        }
        else if (num4 > maxSize)
        {
            num4 = maxSize;
        }
        // Returns a new Font that the caller owns and must dispose. size is re-measured so it
        // matches the returned font.
        fontO = new Font(fontO.FontFamily, num4, fontO.Style);
        size = graphics.MeasureString(text, fontO);
        return fontO;
    }
    #endregion

    #endregion

    #region Events fired and methods called on them
   
    private void TelegramForm_Load(object _Sender, EventArgs _EventArgs)
    {
        ApplyConfiguration();

        // If an alarm is already active when the window opens, its current telegram is shown at
        // once; otherwise the window would stay empty until the next event.
        m_AlarmMonitorProcessor = BosMon.Instance.Host.GetEventProcessor<IAlarmMonitorEventProcessor>("Alarm-Monitor-Event-Processor");
        if (m_AlarmMonitorProcessor.CurrentAction == ALARM_MONITOR_ACTION.ALARM_MONITOR__ACTION_ACTIVE)
            ShowTelegram(m_AlarmMonitorProcessor.CurrentVariables, m_AlarmMonitorProcessor.CurrentTelegram);
        m_AlarmMonitorProcessor.AlarmMonitorEvent += new AlarmMonitorEventHandler(m_AlarmMonitorProcessor_AlarmMonitorEvent);

        // m_created is set last; until then the Resize handler ignores events, including those
        // raised while the form is still being set up.
        m_lastWindowsState = this.WindowState;
        m_created = true;
    }

    private void m_AlarmMonitorProcessor_AlarmMonitorEvent(object _Sender, AlarmMonitorMessageEventArgs _EventArgs)
    {
        try
        {
            // NO_ALARM clears the display, and ACTIVE shows the event's telegram and variables.
            // Any other action is ignored.
            switch (_EventArgs.Action)
            {
                case ALARM_MONITOR_ACTION.ALARM_MONITOR_ACTION__NO_ALARM:
                    // Clear
                    ShowTelegram(null, null);
                    break;
                case ALARM_MONITOR_ACTION.ALARM_MONITOR__ACTION_ACTIVE:// Show
                    ShowTelegram(_EventArgs.Variables, _EventArgs.Telegram);
                    break;
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged with Error severity, message and stack trace, and are not
            // rethrown to the event source.
            BosMonLog.WriteLine(LogSeverity.Error, "Alarm-Monitor", "Form", "TelegramForm_Load() -> " +
                            ex.Message + " - " + ex.StackTrace);
        }
    }

    private void m_mnuQuit_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void m_mnuConfigure_Click(object sender, EventArgs e)
    {
        ShowSettingsDialog();
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
        // num is the running y offset for the stacked rows. width and left describe the area left
        // for those rows after the side columns are taken out.
        Rectangle rectangle = base.ClientRectangle;
        int num;
        int width = rectangle.Width;
        int left = 0;

        num = 0;
        if (!string.IsNullOrEmpty(this.m_Text6))
        {
            // The left- and right-half texts use a brightness-adjusted variant of the window
            // colour and span the full height. They are drawn first, so anything drawn later
            // paints over them.
            DrawString(pe.Graphics, Control.DefaultFont.FontFamily, ColorTools.ChangeBrightness(this.m_configuration.WindowColor, 0.8), new Rectangle(new Point(0, 0), new Size(rectangle.Width / 2, base.ClientRectangle.Height)), HorizontalAlignment.Left, this.m_Text6);
        }
        if (!string.IsNullOrEmpty(this.m_Text1))
        {
            DrawString(pe.Graphics, Control.DefaultFont.FontFamily, ColorTools.ChangeBrightness(this.m_configuration.WindowColor, 0.8), new Rectangle(new Point((rectangle.Width / 2), 0), new Size(rectangle.Width / 2, base.ClientRectangle.Height)), HorizontalAlignment.Right, this.m_Text1);
        }
        if (!string.IsNullOrEmpty(this.m_Text5))
        {
            // The integer arithmetic multiplies before dividing. For example, width 1000 and
            // Percentage2 20 give a 200 px left column, shifting the rows to left = 200 and
            // narrowing them to 800.
            width = width - (rectangle.Width * this.m_configuration.Percentage2 / 100);
            DrawString(pe.Graphics, Control.DefaultFont.FontFamily, this.m_configuration.ForeColor, new Rectangle(new Point(0, 0), new Size(rectangle.Width * this.m_configuration.Percentage2 / 100, base.ClientRectangle.Height)), HorizontalAlignment.Center, this.m_Text5);
            left = rectangle.Width * this.m_configuration.Percentage2 / 100;
        }
        if (!string.IsNullOrEmpty(this.m_Text2))
        {
            width = width - (rectangle.Width * this.m_configuration.Percentage1 / 100);
            // The right column always starts at 4/5 of the client width, whatever Percentage1 is.
            // With width 1000 and Percentage1 20 it covers 800..1000, and the rows narrow to 600.
            DrawString(pe.Graphics, Control.DefaultFont.FontFamily, this.m_configuration.ForeColor, new Rectangle(new Point((rectangle.Width * 4) / 5, 0), new Size(rectangle.Width * this.m_configuration.Percentage1 / 100, base.ClientRectangle.Height)), HorizontalAlignment.Center, this.m_Text2);
        }
        // Counts the non-empty row slots so the client height can be split evenly among them.
        int num6 = 0;
        if (!string.IsNullOrEmpty(this.m_Text3))
        {
            num6++;
        }
        if (!string.IsNullOrEmpty(this.m_Text4))
        {
            num6++;
        }
        if (!string.IsNullOrEmpty(this.m_Text7))
        {
            num6++;
        }
        if (num6 > 0)
        {
            // Integer division gives equal row heights; for example, 358 px with 3 rows gives 119
            // px each. Rows are drawn in the order Text3, Text4, Text7, skipping empty slots.
            int num2 = base.ClientRectangle.Height / num6;
            if (!string.IsNullOrEmpty(this.m_Text3))
            {
                DrawString(pe.Graphics, Control.DefaultFont.FontFamily, this.m_configuration.ForeColor, new Rectangle(new Point(left, num), new Size(width, num2)), HorizontalAlignment.Center, this.m_Text3);
                num += num2;
            }
            if (!string.IsNullOrEmpty(this.m_Text4))
            {
                DrawString(pe.Graphics, Control.DefaultFont.FontFamily, this.m_configuration.ForeColor, new Rectangle(new Point(left, num), new Size(width, num2)), HorizontalAlignment.Center, this.m_Text4);
                num += num2;
            }
            if (!string.IsNullOrEmpty(this.m_Text7))
            {
                DrawString(pe.Graphics, Control.DefaultFont.FontFamily, this.m_configuration.ForeColor, new Rectangle(new Point(left, num), new Size(width, num2)), HorizontalAlignment.Center, this.m_Text7);
                num += num2;
            }
        }
    }

    private void m_UpdateTimer_Tick(object sender, EventArgs e)
    {
        // Rebuilds the slots so the idle elapsed time and the template variables stay current,
        // then repaints.
        Configure();
        this.Invalidate();
    }

    private void TelegramForm_MouseClick(object sender, MouseEventArgs e)
    {
        // Only the right button opens the popup menu, placed at the click point converted to
        // screen coordinates.
        if (e.Button == MouseButtons.Right)
            this.m_mnuPopUp.Show(this.PointToScreen(e.Location));
    }

    private void TelegramForm_Resize(object _Sender, EventArgs _EventArgs)
    {
        // Acts only after Load and only when WindowState actually changes; plain size changes are
        // handled by ResizeRedraw.
        if ((!m_created) ||(m_lastWindowsState == this.WindowState))
            return;

        // Minimizing stops the timer. Restoring calls Configure, which restarts it in the idle and
        // template modes.
        if (this.WindowState == FormWindowState.Minimized)
            m_UpdateTimer.Stop();
        else
            Configure();

        m_lastWindowsState = this.WindowState;
    }

    private void m_mnuMessageBoxColor_Click(object sender, EventArgs e)
    {
        ShowSettingsDialog();
    }

    protected override void Dispose(bool disposing)
    {
        // The components container holds the timer and the popup menu, so disposing it releases
        // both.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the menus, timer and event wiring. The main menu strip is hidden; its item merges
    /// into a matching parent menu at index 3. "MessageBox unterdrücken" sets the telegram to null,
    /// which shows "Kein Telegramm" until the next event. FormDeleting removes this window's
    /// configuration section, and FormClosed unsubscribes from the alarm-monitor processor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new MissingResourceManager(typeof(TelegramForm));
        this.menuStrip = new System.Windows.Forms.MenuStrip();
        this.m_mnuMessageBox = new System.Windows.Forms.ToolStripMenuItem();
        this.m_mnuConfigure = new System.Windows.Forms.ToolStripMenuItem();
        this.m_mnuQuit = new System.Windows.Forms.ToolStripMenuItem();
        this.m_UpdateTimer = new System.Windows.Forms.Timer(this.components);
        this.m_mnuPopUp = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.m_mnuSupressMessageBox = new System.Windows.Forms.ToolStripMenuItem();
        this.m_mnuConfigureMessageBox = new System.Windows.Forms.ToolStripMenuItem();
        this.menuStrip.SuspendLayout();
        this.m_mnuPopUp.SuspendLayout();
        this.SuspendLayout();
        //
        // menuStrip
        //
        this.menuStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.m_mnuMessageBox});
        this.menuStrip.Location = new System.Drawing.Point(0, 0);
        this.menuStrip.Name = "menuStrip";
        this.menuStrip.Size = new System.Drawing.Size(1114, 24);
        this.menuStrip.TabIndex = 1;
        this.menuStrip.Text = "menuStrip";
        this.menuStrip.Visible = false;
        //
        // m_mnuMessageBox
        //
        this.m_mnuMessageBox.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.m_mnuConfigure,
        this.m_mnuQuit});
        this.m_mnuMessageBox.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
        this.m_mnuMessageBox.MergeIndex = 3;
        this.m_mnuMessageBox.Name = "m_mnuMessageBox";
        this.m_mnuMessageBox.Size = new System.Drawing.Size(66, 20);
        this.m_mnuMessageBox.Text = "BosMonTg";
        //
        // m_mnuConfigure
        //
        this.m_mnuConfigure.Name = "m_mnuConfigure";
        this.m_mnuConfigure.Size = new System.Drawing.Size(173, 24);
        this.m_mnuConfigure.Text = "Konfiguration";
        this.m_mnuConfigure.Click += new System.EventHandler(this.m_mnuConfigure_Click);
        //
        // mnuQuit
        //
        this.m_mnuQuit.Name = "QuitMenuItem";
        this.m_mnuQuit.Size = new System.Drawing.Size(173, 24);
        this.m_mnuQuit.Text = "Beenden";
        this.m_mnuQuit.Click += new System.EventHandler(this.m_mnuQuit_Click);
        // 
        // m_UpdateTimer
        // 
        this.m_UpdateTimer.Enabled = true;
        this.m_UpdateTimer.Interval = 500;
        this.m_UpdateTimer.Tick += new System.EventHandler(this.m_UpdateTimer_Tick);
        // 
        // m_mnuPopUp
        // 
        this.m_mnuPopUp.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.m_mnuPopUp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.m_mnuSupressMessageBox,
        this.m_mnuConfigureMessageBox});
        this.m_mnuPopUp.Name = "m_mnuPopUp";
        this.m_mnuPopUp.Size = new System.Drawing.Size(170, 52);
        // 
        // m_mnuSupressMessageBox
        // 
        this.m_mnuSupressMessageBox.Name = "m_mnuSupressMessageBox";
        this.m_mnuSupressMessageBox.Size = new System.Drawing.Size(169, 24);
        this.m_mnuSupressMessageBox.Text = "MessageBox unterdrücken";
        this.m_mnuSupressMessageBox.Click += new System.EventHandler(delegate(object sender, EventArgs e)
                    {
                        this.m_telegram = null;
                        this.Configure();
                        this.Invalidate();
                    }
                    );
        // 
        // m_mnuConfigureMessageBox
        // 
        this.m_mnuConfigureMessageBox.Name = "m_mnuConfigureMessageBox";
        this.m_mnuConfigureMessageBox.Size = new System.Drawing.Size(169, 24);
        this.m_mnuConfigureMessageBox.Text = "Konfiguration";
        this.m_mnuConfigureMessageBox.Click += new System.EventHandler(this.m_mnuMessageBoxColor_Click);
        // 
        // TelegramForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(483, 358);
        this.Controls.Add(this.menuStrip);
        this.DoubleBuffered = true;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "TelegramForm";
        this.Text = "BosMon--Alarmmonitor";
        this.FormDeleting += new System.EventHandler(delegate(object sender, EventArgs e)
                        {
                            m_provider.GetConfigStorage().RemoveSection(this.m_configuration);
                        }
                        );
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(delegate(object sender, FormClosedEventArgs e)
                        {
                            if (m_AlarmMonitorProcessor != null)
                                m_AlarmMonitorProcessor.AlarmMonitorEvent -= new AlarmMonitorEventHandler(this.m_AlarmMonitorProcessor_AlarmMonitorEvent);
                        }
                        );
        this.Load += new System.EventHandler(this.TelegramForm_Load);
        this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TelegramForm_MouseClick);
        this.Resize += new System.EventHandler(this.TelegramForm_Resize);
        this.menuStrip.ResumeLayout(false);
        this.menuStrip.PerformLayout();
        this.m_mnuPopUp.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    #region ITelegramForm

    /// <summary>
    /// Exposes the form's Name through the interface.
    /// </summary>
    string ITelegramForm.Name
    {
        get { return base.Name; }
    }

    /// <summary>
    /// Gets and sets the form's own WindowState, so a change made through the interface also raises
    /// Resize.
    /// </summary>
    FormWindowState ITelegramForm.WindowState
    {
        get { return base.WindowState; }
        set { base.WindowState = value; }
    }

    #endregion
}
