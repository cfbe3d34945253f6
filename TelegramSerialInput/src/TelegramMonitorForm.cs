/*
 * A test dialog that feeds telegram lines into a decoder and shows the decoded telegrams in the
 * receive box. On Load it looks up the source whose settings object is the very instance it was
 * given. It then builds a frame decoder or a plain decoder from those settings and subscribes to
 * that decoder's Telegram event. On FormClosing it unsubscribes and drops both references. The
 * Telegram handler may be called off the UI thread, so it marshals itself onto the UI thread
 * before appending. The buttons send typed lines, send fixed sample lines, or pull buffered
 * messages from the matched port connection.
 */
using BosMon;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data;
using BosMon.Gui;
using System;
using System.Windows.Forms;

/// <summary>
/// Dialog that can send telegrams manually.
/// Normally for test purposes.
/// </summary>
internal sealed partial class TelegramMonitorForm : System.Windows.Forms.Form
{
    #region Fields
    /// <summary>
    /// This is null before Load and after closing, which is why the buttons check it with null
    /// tests or ?. calls.
    /// </summary>
    private IOutputSink telSource;
    /// <summary>
    /// This stays null when no source holds the same settings instance.
    /// </summary>
    private ISettingsHolder connection;
    private readonly TelegramSourceManager sourceManager;
    private readonly ReceiverSettings receiverSettings;
    #endregion
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="sourceManager"></param>
    /// <param name="receiverSettings"></param>
    public TelegramMonitorForm(TelegramSourceManager sourceManager, ReceiverSettings receiverSettings)
    {
        this.InitializeComponent();

        this.sourceManager = sourceManager;
        this.receiverSettings = receiverSettings;
    }
    #endregion
    #region Properties

    #region Methods

    /// <summary>
    /// Decodes the typed lines with a decoder over the settings it was opened with (the source's alarm list) and shows
    /// its telegrams; the connection is the source of those settings.
    /// </summary>
    private void InitializeDialog()
    {
        // The cast to object forces a reference comparison, so only the identical settings
        // instance matches, not an equal copy. Find returns null when nothing matches.
        this.connection = this.sourceManager.GetSources().Find(s => (object)s.GetSettings() == this.receiverSettings);
        // FrameDecoderSettings gets the frame decoder. Any other settings must be DecoderSettings,
        // otherwise the cast throws.
        this.telSource = this.receiverSettings is FrameDecoderSettings frame ? new PocsagFrameDecoder(frame) : (IOutputSink)new PocsagDecoder((DecoderSettings)this.receiverSettings);
        this.telSource.Telegram += this.telSource_Telegram;
    }

    private void CloseConnection()
    {
        if (this.connection != null)
        {
            this.connection = null;
        }
        if (this.telSource != null)
        {
            // The handler is detached before the reference is dropped, so the decoder stops
            // calling into this form once it closes.
            this.telSource.Telegram -= this.telSource_Telegram;
            this.telSource = null;
        }
    }

    #region Event Handlers

    private void InputDialog_Load(Object sender, EventArgs e)
    {
        this.InitializeDialog();
    }
    private void InputDialog_FormClosing(Object sender, FormClosingEventArgs e)
    {
        this.CloseConnection();
    }


    /// <summary>
    /// Handler for telegrams.
    /// Is needed to avoid timing issues.
    /// </summary>
    /// <param name="sender">
    /// Sender of the event.
    /// </param>
    /// <param name="e">
    /// Event arguments containing the telegram.
    /// </param>
    private void telSource_Telegram(object sender, TelegramEventArgs e)
    {
        if (InvokeRequired)
        {
            // Invoke blocks until the UI thread reruns this handler with the same sender and
            // arguments. The return then keeps the background thread from touching the text box.
            this.Invoke(new TelegramEventHandler(telSource_Telegram),
                new object[] { sender, e });
            return;
        }
        // Each telegram is appended on its own line, so earlier output stays visible until Clear
        // is pressed.
        this.rcvTextBox.Text += e.Telegram + Environment.NewLine;
    }

    private void telSource_TelegramResult(long time, string parity, string quality, string offset)
    {
    }

    private void btnAck_Click(object sender, EventArgs e)
    {
        var time = DateTime.Now.Ticks;
        var parity = "Gute Parität";
        var quality = "Gute Qualität";
        var offset = "005";
        this.telSource_TelegramResult(time, parity, quality, offset);
    }

    private void btnNack_Click(object sender, EventArgs e)
    {
        var time = DateTime.Now.Ticks;
        var parity = "Falsche Parität";
        var quality = "Unbekanntes Bit";
        var offset = "005";
        this.telSource_TelegramResult(time, parity, quality, offset);
    }

    private void btnRead_Click(object sender, EventArgs e)
    {
        this.telSource?.SendTestTelegram("7100706703000019260187800201080178113003");
        this.telSource?.SendTestTelegram("7100706703000019320151020018010054002366");
        this.telSource?.SendTestTelegram("7100706703000019380487790008080083003478");
        // This is the same two-character terminator that btnStx_Click passes to ExtractMessages.
        this.telSource?.SendTestTelegram(new string(new char[] { (char)4, (char)3 }));
    }

    private void btnStx_Click(object sender, EventArgs e)
    {
        var terminator = new string(new char[] { (char)4, (char)3 });
        // Without a matched connection there is no port to read from, so the click does nothing.
        if (this.connection == null)
            return;
        // The extracted messages replace the receive box text rather than being appended to it.
        // The cast throws if the source is not a PortConnectionBase.
        this.rcvTextBox.Text = ((PortConnectionBase)this.connection).ExtractMessages(terminator);
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            components?.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
    #endregion

    /// <summary>
    /// Its signature matches telSource_Telegram, so the handler can be wrapped and passed to
    /// Invoke.
    /// </summary>
    private delegate void TelegramEventHandler(object sender, TelegramEventArgs e);
}
