/*
 * Shows one notification in a small tool-window form. ShowMessage fills the two labels from a
 * status string and a newline-separated message, places the form and starts animationTimer. Each
 * tick runs animationTimer_function, which fades the form in, holds it, fades it out and then
 * calls Close. Closing raises FormClosing, which invokes every handler registered through
 * AddClosedHandler. The fade progress lives in currentAnimationPhase and in the timer interval,
 * and both change only in ShowMessage and the timer tick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// <para>Formularz "popup" prezentowany podczas otrzymania zdefiniowanej telegramu.</para>
/// </summary>
internal class NotificationPopup : Form
{

    /// <summary>
    /// <para>Wywołania typu <see cref="PopupClosedHandler"/>, powiadamiane podczas zamykania formularza.</para>
    /// </summary>
    private PopupClosedHandler closedHandlers;

    /// <summary>
    /// Odpowiada za postęp animacji formularza.
    /// </summary>
    private int currentAnimationPhase = 0;

    /// <summary>
    /// Owns both timers, so Dispose releases them together with the form.
    /// </summary>
    private IContainer components = null;
    private Timer animationTimer;
    private Label outer_description_label;
    private Label telegram_info_label;
    private Timer timer_exit;

    /// <summary>
    /// <para>Tworzy nowy formularz typu <see cref="NotificationPopup"/>.</para>
    /// </summary>
    public NotificationPopup()
    {
        InitializeComponent();
    }

    /// <summary>
    /// <para>Dodaje wywołanie do <see cref="closedHandlers"/>.</para>
    /// </summary>
    /// <param name="bch"><see cref="PopupClosedHandler"/> zdarzenia</param>
    internal void AddClosedHandler(PopupClosedHandler bch)
    {
        // Adds without a lock: take a snapshot of the delegate, combine it with bch, and store the
        // result only if the field still holds that snapshot. If another thread changed it in
        // between, CompareExchange returns the newer value and the loop retries with it, so a
        // concurrent add or remove is never lost.
        PopupClosedHandler initialValue;
        PopupClosedHandler value = this.closedHandlers;
        do
        {
            initialValue = value;
            PopupClosedHandler combined;
            combined = (PopupClosedHandler)Delegate.Combine(initialValue, bch);
            value = System.Threading.Interlocked.CompareExchange(ref this.closedHandlers, combined, initialValue);
        }
        while ((object)value != (object)initialValue);
    }

    /// <summary>
    /// <para>Usuwa wywołanie z <see cref="closedHandlers"/>.</para>
    /// </summary>
    /// <param name="bch"><see cref="PopupClosedHandler"/> zdarzenia</param>
    internal void RemoveClosedHandler(PopupClosedHandler bch)
    {
        // Uses the same retry loop as AddClosedHandler. Delegate.Remove leaves the list unchanged
        // when bch is absent, and removing the only handler leaves the field null.
        PopupClosedHandler initialValue;
        PopupClosedHandler value = this.closedHandlers;
        do
        {
            initialValue = value;
            PopupClosedHandler removed;
            removed = (PopupClosedHandler)Delegate.Remove(initialValue, bch);
            value = System.Threading.Interlocked.CompareExchange(ref this.closedHandlers, removed, initialValue);
        }
        while ((object)value != (object)initialValue);
    }

    /// <summary>
    /// <para>Ustawia pozycję ekranową formularza.</para>
    /// </summary>
    /// <param name="location">Nowa pozycja ekranowa</param>
    public void MoveTo(Point location) => Location = location;

    /// <summary>
    /// <para>Ustawia kolory, wiadomość, opis oraz pozycję ekranową formularza.</para>
    /// </summary>
    /// <param name="foreColor">Kolor czcionki</param>
    /// <param name="backColor">Kolor tła</param>
    /// <param name="image">Obrazek</param>
    /// <param name="status">Status jednostki</param>
    /// <param name="screenLocation">Pozycja ekranowa</param>
    /// <param name="message">Wiadomość</param>
    public void ShowMessage(Color foreColor, Color backColor, Image image, string status, Point screenLocation, string message)
    {
        string str = string.Empty;
        Graphics graph = CreateGraphics();
        char[] charsToSeparate = { '\n' } ;
        // Each line of the message is fitted on its own; TelegramNotification.BuildDisplayText
        // joins its lines with this same newline.
        string[] separatedParts = message.Split(charsToSeparate);
        int details1, details2;
        string separator = string.Empty;
        foreach (string s in separatedParts)
        {
            details1 = 0; details2 = 0;
            // Once str holds text, each later part gets the separator in front, so "A\nB" becomes
            // "A -B"; an empty first part leaves no separator before the second.
            if (str.Length > 0) separator = FormStrings.FORM_LABEL_DESCRIPTION_SEPARATOR;
            // details1 receives how many characters of s fit in a single line of the label's width
            // at the font's height.
            graph.MeasureString(s, outer_description_label.Font, new SizeF(outer_description_label.Width, outer_description_label.Font.GetHeight()), new StringFormat(), out details1, out details2);
            if (details1 < s.Length)
            {
                // A part that overflows is cut to three characters fewer than fit and ends with
                // the three-character ellipsis, so it keeps roughly the fitted length.
                str = str + separator + s.Substring(0, details1 - 3) + FormStrings.FORM_LABEL_TEXT_TRIMMED;
            }
            else
            {
                str += separator + s;
            }
        }
        outer_description_label.Text = str;
        telegram_info_label.Text = status;
        // The form is shown before its position and colours are set. Opacity starts at 0.04 so the
        // fade-in begins almost invisible, and the 30 ms timer drives the rest of the animation.
        Show();
        Location = screenLocation;
        ForeColor = foreColor;
        BackColor = backColor;
        Opacity = 0.04;
        // The window is shown and placed again through the WindowCalls helpers, using the form's
        // current location and size.
        WindowCalls.ShowWindow(Handle, 4);
        WindowCalls.SetWindowPos(Handle, -1, Location.X, Location.Y, Size.Width, Size.Height, 16u);
        animationTimer.Interval = 30;
        animationTimer.Enabled = true;
    }

    #region zdarzenia formularza

    private void NotificationPopup_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (closedHandlers != null)
        {
            // Every registered handler receives this form as its sender.
            closedHandlers(this, new ValueEventArgs(ValueEventArgs.CreatedCount));
        }
    }

    #endregion

    /// <summary>
    /// Czyści wszystkie używane zasoby.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Disposing components stops and frees both timers; when disposing is false, only the base
        // cleanup runs.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region animacja

    /// <summary>
    /// <para>Tworzy efekt pojawiania się formularza</para>
    /// </summary>
    private void animationTimer_function()
    {
        // Phase 0 raises Opacity by 0.05 per tick until it reaches 0.95; starting from 0.04 that
        // takes 19 steps, about 0.6 s at 30 ms. Phase 1 sets a 1500 ms interval, so the form stays
        // fully visible for one long tick. Phase 2 restores 30 ms and fades the form out by 0.05
        // per tick.
        switch (currentAnimationPhase)
        {
            case 0:
                if (Opacity >= 0.95) currentAnimationPhase = 1; else Opacity += 0.05;
                    break;
            case 1:
                animationTimer.Interval = 1500;
                currentAnimationPhase = 2;
                break;
            case 2:
                animationTimer.Interval = 30;
                if (Opacity <= 0.05)
                {
                    // The timer is stopped before Close so no further tick reaches the closing
                    // form. Resetting the phase lets ShowMessage start the same sequence again.
                    animationTimer.Enabled = false;
                    Close();
                    currentAnimationPhase = 0;
                } else Opacity -= 0.05;
                    break;
            default:
                break;
        }
    }

    #endregion

    #region Component Designer generated code
    /// <summary>
    /// <para>Metoda wymagana do korzystania z "Designer".</para>
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        animationTimer = new Timer(components);
        outer_description_label = new Label();
        telegram_info_label = new Label();
        timer_exit = new Timer(components);
        SuspendLayout();
        // 
        // animationTimer
        // 
        animationTimer.Interval = 30;
        animationTimer.Tick += new EventHandler((sender, e) => animationTimer_function());
        // 
        // outer_description_label
        // 
        outer_description_label.ForeColor = SystemColors.WindowText;
        outer_description_label.Location = new Point(1, 15);
        outer_description_label.Name = "outer_description_label";
        outer_description_label.Size = new Size(145, 30);
        outer_description_label.TabIndex = 0;
        outer_description_label.Text = FormStrings.FORM_LABEL_IN_PROGRESS;
        outer_description_label.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // telegram_info_label
        // 
        telegram_info_label.Location = new Point(70, 3);
        telegram_info_label.Name = "telegram_info_label";
        telegram_info_label.Size = new Size(76, 13);
        telegram_info_label.TabIndex = 1;
        telegram_info_label.Text = FormStrings.FORM_UNKNOWN_TELEGRAM;
        telegram_info_label.TextAlign = ContentAlignment.TopRight;
        // 
        // NotificationPopup
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(148, 48);
        ControlBox = false;
        Controls.Add(telegram_info_label);
        Controls.Add(outer_description_label);
        ForeColor = SystemColors.ControlText;
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = "AddTelegramForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        Load += new EventHandler(delegate (object sender, EventArgs e) { });
        FormClosing += new FormClosingEventHandler(NotificationPopup_FormClosing);
        ResumeLayout(false);
    }

    #endregion
}
