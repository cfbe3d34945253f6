/*
 * Scrolls text messages right to left across a borderless, topmost strip at the bottom of the
 * primary screen, and closes once the text is gone. EnqueueMessage appends to a locked pending
 * list and starts a 25 ms timer. Each tick moves at most one pending message into the running
 * text, trims what has scrolled off the left, redraws and shifts left. FormatTelegram turns a
 * telegram into one display line, preferring its attached description over the telegram's own
 * formatted value.
 */
using AddTelegramDescriptions;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Plugins;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class MessageTickerForm : Form
{
    private int messageAge;
    private int displayTime;
    private Graphics graphics;
    private Font tickerFont;
    /// <summary>
    /// This is the left edge of the drawn text in form pixels. It starts at the form width and
    /// drops 10 per tick. It goes negative as text leaves the left side, and moves back right when
    /// scrolled-off text is trimmed.
    /// </summary>
    private int textX;
    private int textY;
    private Size formSize;
    private Point formLocation;
    private TelegramPopupActionProvider actionProvider;
    /// <summary>
    /// The list is locked in both EnqueueMessage and OnTimerTick, because messages can arrive from
    /// another thread.
    /// </summary>
    private List<string> pendingMessages = new List<string>();
    private string tickerText = string.Empty;
    private IContainer components;
    private System.Windows.Forms.Timer scrollTimer;

    public MessageTickerForm(TelegramPopupActionProvider provider)
    {
        this.InitializeComponent();
        this.actionProvider = provider;
        this.BackColor = System.Drawing.Color.Black;
        // Black is also the transparency key, so every cleared pixel is see-through and only the
        // drawn text shows.
        base.TransparencyKey = this.BackColor;
    }

    /// <summary>
    /// Null yields a fixed string. For PocsagTelegram and plain telegrams, the short description is
    /// used, else the long one, else the formatted value. PocsagTelegram then appends a separator
    /// and its message.
    /// </summary>
    private string FormatTelegram(ITelegram telegram)
    {
        if (telegram == null)
        {
            return StringTable.GetString(-275997944);
        }
        IDescription description = (IDescription) telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
        Telegram telegram1 = telegram as Telegram;
        PocsagTelegram telegram2 = telegram as PocsagTelegram;
        PocsagTelegram pocsagTelegram = telegram as PocsagTelegram;
        string str;
        if (pocsagTelegram != null)
        {
            if (description != null)
            {
                if (!string.IsNullOrEmpty(description.ShortDescription))
                {
                    str = description.ShortDescription;
                }
                else if (!string.IsNullOrEmpty(description.LongDescription))
                {
                    str = description.LongDescription;
                }
                else
                {
                    str = telegram2.GetFormattedValue();
                }
            }
            else
            {
                str = telegram2.GetFormattedValue();
            }
            str = str + StringTable.GetString(-275997889) + pocsagTelegram.Message;
        }
        else
        {
            FmsTelegram telegram3;
            if ((telegram3 = telegram as FmsTelegram) != null)
            {
                // Only a VehicleWithStatusDescription counts here. Any other description gives the
                // formatted value plus the numeric status, the same as having no description.
                VehicleWithStatusDescription description2 = description as VehicleWithStatusDescription;
                if (description2 != null)
                {
                    if (!string.IsNullOrEmpty(description2.ShortDescription))
                    {
                        str = description2.ShortDescription;
                    }
                    else if (!string.IsNullOrEmpty(description2.LongDescription))
                    {
                        str = description2.LongDescription;
                    }
                    else
                    {
                        str = telegram1.GetFormattedValue();
                    }
                    // The status part uses the short text, then the long text. If both are empty
                    // or there is no status description, the numeric status is appended with its
                    // own separator and format.
                    StatusDescription statusDescription = description2.StatusDescription;
                    if (statusDescription != null)
                    {
                        if (!string.IsNullOrEmpty(statusDescription.ShortDescription))
                        {
                            str = str + StringTable.GetString(-275997889) + statusDescription.ShortDescription;
                        }
                        else if (!string.IsNullOrEmpty(statusDescription.LongDescription))
                        {
                            str = str + StringTable.GetString(-275997889) + statusDescription.LongDescription;
                        }
                        else
                        {
                            str = str + StringTable.GetString(-275997900) + telegram3.Status.ToString(StringTable.GetString(-275997916));
                        }
                    }
                    else
                    {
                        str = str + StringTable.GetString(-275997900) + telegram3.Status.ToString(StringTable.GetString(-275997916));
                    }
                }
                else
                {
                    str = telegram1.GetFormattedValue() + StringTable.GetString(-275997900) + telegram3.Status.ToString(StringTable.GetString(-275997916));
                }
                // The message text is appended only when the status-text flag bit is set.
                if ((telegram1.Flags & TelegramFlags.FmsTelegramStatusText) == TelegramFlags.FmsTelegramStatusText)
                {
                    str = str + StringTable.GetString(-275997889) + telegram3.Message;
                }
            }
            else if (description != null)
            {
                if (!string.IsNullOrEmpty(description.ShortDescription))
                {
                    str = description.ShortDescription;
                }
                else if (!string.IsNullOrEmpty(description.LongDescription))
                {
                    str = description.LongDescription;
                }
                else
                {
                    str = telegram.GetFormattedValue();
                }
            }
            else
            {
                str = telegram.GetFormattedValue();
            }
        }
        return str;
    }

    /// <summary>
    /// Throws once the form is disposed. Each call resets messageAge and replaces displayTime, so
    /// only the latest time is kept.
    /// </summary>
    public void EnqueueMessage(string text, int time)
    {
        if (base.IsDisposed)
        {
            throw new BosMonInternalException(StringTable.GetString(-275997860));
        }
        lock (this.pendingMessages)
        {
            this.pendingMessages.Add(text);
        }
        this.messageAge = 0;
        this.displayTime = time;
        // When called off the host's thread, the timer start is queued through BeginInvoke and
        // runs after this method returns.
        if (this.actionProvider.GetTelegramsPlugin().PluginHost.InvokeRequired)
        {
            this.actionProvider.GetTelegramsPlugin().PluginHost.BeginInvoke(new StartTimerHandler(this.scrollTimer.Start));
        }
        else
        {
            this.scrollTimer.Start();
        }
    }

    /// <summary>
    /// Puts the strip at x 5 with its bottom at the working area height, 20 pixels narrower than
    /// that area. Example: a 1920 by 1040 working area and height 182 give location (5, 858) and
    /// size 1900 by 182.
    /// </summary>
    private void OnFormLoad(object sender, EventArgs e)
    {
        Rectangle workingArea;
        workingArea = Screen.PrimaryScreen.WorkingArea;
        this.formLocation = new Point(5, workingArea.Height - base.Height);
        workingArea = Screen.PrimaryScreen.WorkingArea;
        this.formSize = new Size(workingArea.Width - 20, base.Height);
        base.Size = this.formSize;
        base.Location = this.formLocation;
        this.graphics = this.CreateGraphics();
        this.tickerFont = new Font(StringTable.GetString(-275997880), 24f, FontStyle.Bold, GraphicsUnit.Point);
        // The text starts at the right edge, so it scrolls in from off screen.
        this.textX = base.Width;
        this.textY = 5;
        this.scrollTimer.Start();
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        try
        {
            lock (this.pendingMessages)
            {
                if (this.pendingMessages.Count > 0)
                {
                    SizeF textSize = this.graphics.MeasureString(this.tickerText, this.tickerFont);
                    int num = (int) textSize.Width;
                    // A message is appended only while the text's right end lies within four form
                    // widths, which is 7600 for a 1900-pixel form. The head message is removed
                    // either way, so one arriving past that point is dropped.
                    if (((this.textX + num) < (this.formSize.Width * 4)))
                    {
                        this.tickerText = this.tickerText + this.pendingMessages[0] + StringTable.GetString(-275997828);
                    }
                    this.pendingMessages.RemoveAt(0);
                }
            }
            // Once more than 100 pixels have scrolled off the left, the characters fitting in that
            // hidden width are counted, less one. They are cut from the front and textX moves
            // right by their width, so the visible text stays put. Example: textX -150 with 12
            // characters fitting cuts 11.
            if ((this.textX < -100))
            {
                int num4;
                int num5;
                this.graphics.MeasureString(this.tickerText, this.tickerFont, new SizeF(-1 * this.textX, this.tickerFont.Height), new StringFormat(), out num4, out num5);
                num4--;
                if ((num4 > 0))
                {
                    string str = this.tickerText.Substring(0, num4);
                    SizeF szf = this.graphics.MeasureString(str, this.tickerFont);
                    this.textX += (int) szf.Width;
                    this.tickerText = this.tickerText.Substring(num4, this.tickerText.Length - num4);
                }
            }
            this.graphics.Clear(this.TransparencyKey);
            this.graphics.DrawString(this.tickerText, this.tickerFont, Brushes.Red, new Point(this.textX, this.textY));
            // 10 pixels every 25 ms is about 400 pixels per second.
            this.textX -= 10;
            SizeF remainingSize = this.graphics.MeasureString(this.tickerText, this.tickerFont);

            if ((remainingSize.Width + this.textX) < 0f)
                this.Close();
        }
        catch (Exception ex)
        {
            // Any failure is logged, the text is cleared and the form closed. An exception from
            // closing is swallowed, so the tick handler does not rethrow.
            BosMonLog.WriteLine(LogSeverity.Error, StringTable.GetString(-275997835), StringTable.GetString(-275997855), StringTable.GetString(-275997548) + ex.Message);
            try
            {
                this.tickerText = string.Empty;
                this.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
        if (this.graphics != null)
        {
            this.graphics.Dispose();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if ((disposing && (this.components != null)))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Sets up the 25 ms timer that drives the scroll. Makes the form a borderless,
    /// double-buffered, topmost window, placed manually and kept out of the taskbar.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.scrollTimer = new System.Windows.Forms.Timer(this.components);
        base.SuspendLayout();
        this.scrollTimer.Interval = 25;
        this.scrollTimer.Tick += new EventHandler(this.OnTimerTick);
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(708, 182);
        this.DoubleBuffered = true;
        base.FormBorderStyle = FormBorderStyle.None;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        this.Name = StringTable.GetString(-275997566);
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.Manual;
        this.Text = StringTable.GetString(-275997521);
        base.TopMost = true;
        base.Load += new EventHandler(this.OnFormLoad);
        base.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
        base.ResumeLayout(false);
    }

    /// <summary>
    /// Lets scrollTimer.Start be passed to BeginInvoke in EnqueueMessage.
    /// </summary>
    internal delegate void StartTimerHandler();
}
