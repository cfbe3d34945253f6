/*
 * Shows the Tetra call currently being talked on this window's configured channels, with its start
 * time, both parties and a running duration. On Load it subscribes to the begin, update and end
 * events of the Tetra event processor, and it unsubscribes on FormClosed. Each handler drops
 * events from other channels, moves to the UI thread and passes the data to ShowData, which
 * renders it and records it. While a call is shown, a one-second timer re-renders the recorded
 * data so the duration keeps counting. A placeholder panel with a settings link replaces the label
 * while no configured channel matches a known telegram source.
 */
using System;
using BosMon;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using TetraInput.Utils;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal sealed class TalkingInfoForm : BosMonMdiForm
{
  /// <summary>
  /// Fetched by name from the host in the constructor; its three talking events are subscribed only
  /// between Load and FormClosed.
  /// </summary>
  private readonly ITetraEventProcessor proc;
  private readonly PluginHost config;
  private readonly DisplayConfiguration formConfig;
  /// <summary>
  /// A WinForms timer, so Tick runs on the UI thread; ShowData enables it only while non-null data
  /// is shown.
  /// </summary>
  private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 1000 };
  /// <summary>
  /// The data last passed to ShowData; null means no call is displayed.
  /// </summary>
  private ITetraTalkingData latestData;
  private IContainer components;
  private Label lblDataText;
  private MenuStrip mnuMenu;
  private ToolStripMenuItem itmMenu;
  private ToolStripMenuItem ctlMenuOptions;
  private ToolStripMenuItem itmMenuClose;
  private Panel pnlInner;
  private HintTextBox rtbInner;

  /// <summary>Initializiert eine neue Instanz.</summary>
  /// <param name="config">Gibt die globale Konfiguration an.</param>
  /// <param name="formConfig">Gibt die formspezifische Konfiguration an.</param>
  /// <exception cref="BosMonArgumentNullException">
  /// <paramref name="config"/> ist <see langword="null"/>.
  /// </exception>
  /// <exception cref="BosMonArgumentNullException">
  /// <paramref name="formConfig"/> ist <see langword="null"/>.
  /// </exception>
  public TalkingInfoForm(PluginHost config, DisplayConfiguration formConfig)
    : base(Strings.Gui_Talking_TalkingForm_Caption, formConfig)
  {
    this.config = config ?? throw new BosMonArgumentNullException(nameof(config));
    this.formConfig = formConfig ?? throw new BosMonArgumentNullException(nameof(formConfig));
    proc = Instance.Host.GetEventProcessor<ITetraEventProcessor>(Strings.EventProcessors_TetraEventProcessorName);

    this.InitializeComponent();

    // Both fill the client area; ShowPlaceholderControlByVisibility keeps exactly one of them
    // visible.
    this.lblDataText.Dock = this.pnlInner.Dock = DockStyle.Fill;
    // Re-renders the same data, so only the elapsed duration changes; ShowData stores it back
    // unchanged and leaves the timer running.
    this.timer.Tick += (_, _) => this.ShowData(this.latestData);
  }

  private void TalkingInfoForm_Load(object sender, EventArgs e)
  {
    this.proc.TalkingBeginEvent += this.Proc_TalkingBeginEvent;
    this.proc.TalkingUpdateEvent += this.Proc_TalkingUpdateEvent;
    this.proc.TalkingEndEvent += this.Proc_TalkingEndEvent;
    this.rtbInner.Text = Strings.Gui_Talking_TalkingForm_InitialCaption;
    // Appends the settings link after the initial caption; clicking it opens the preferences
    // dialog through RtbInner_LinkClicked.
    this.rtbInner.InsertLink(Strings.Gui_Talking_TalkingForm_SettingsLink, this.rtbInner.Text.Length);
    // Selecting all text centres every line, then the selection is cleared again.
    this.rtbInner.SelectAll();
    this.rtbInner.SelectionAlignment = HorizontalAlignment.Center;
    this.rtbInner.DeselectAll();
    this.ApplySettingsToView();
    // Starts in the no-call state with the timer off.
    this.ShowData(null);
  }

  private void ShowPlaceholderControlByVisibility()
  {
    var telegramProc = Instance.Host.GetEventProcessor<ITelegramEventProcessor>(Strings.EventProcessors_TelegramEventProcessorName);
    // Shows the placeholder if the channel list is null, empty, or none of its ids is a key in the
    // telegram processor's Sources; e.g. ids {3, 7} with only source 5 known shows the
    // placeholder.
    if (this.formConfig.GetChannelIds() is null || this.formConfig.GetChannelIds().Length == 0
      || this.formConfig.GetChannelIds().All(sourceId => !telegramProc.Sources.TryGetValue(sourceId, out _)))
    {
      this.pnlInner.Visible = true;
      this.lblDataText.Visible = false;
    }
    else
    {
      this.pnlInner.Visible = false;
      this.lblDataText.Visible = true;
    }
  }

  public void ShowSettings()
  {
    using var dlg = new WindowPreferencesDialog(this.formConfig);
    if (dlg.ShowDialog() == DialogResult.OK)
    {
      // The dialog may have changed whether the form is an MDI child, so this is re-read before
      // reapplying the view.
      this.IsMdi = this.formConfig.IsMdiChild;
      this.ApplySettingsToView();
    }
  }

  private void ApplySettingsToView()
  {
    this.WindowTitle = this.formConfig.WindowTitle;
    this.lblDataText.Font = this.formConfig.GetFont();
    this.ShowPlaceholderControlByVisibility();
  }

  private void ShowData(ITetraTalkingData data)
  {
    this.latestData = data;
    this.timer.Enabled = data != null;
    if (data is null)
    {
      this.lblDataText.Text = Strings.Gui_Talking_TalkingForm_NoTalkGroup;
      this.BackColor = Color.FromKnownColor(KnownColor.Window);
    }
    else
    {
      // An emergency call turns the background dark red; otherwise it stays the window colour.
      this.BackColor = data.IsEmergency() ? Color.DarkRed : Color.FromKnownColor(KnownColor.Window);
      // The as cast yields null when the extension is not an IDescription, which sends the text to
      // the raw party value below.
      var callingPartyDescription = data.CallingPartyExtensions[Strings.Miscellaneous_DescriptionExtensionName] as IDescription;
      var calledPartyDescription = data.CalledPartyExtensions[Strings.Miscellaneous_DescriptionExtensionName] as IDescription;
      // UtcTimestampBegin is used as UTC ticks, converted to local time and formatted as hour and
      // minute.
      string formattedDataText = Strings.Gui_Talking_TalkingForm_WhoCalled
        + new DateTime(data.UtcTimestampBegin, DateTimeKind.Utc).ToLocalTime().ToString(Strings.Miscellaneous_HourMinuteFormatString)
        + Strings.Miscellaneous_QuotationMark;
      // A non-empty long description is preferred; otherwise the raw CallingOpta value is shown,
      // and likewise CalledParty below.
      if (callingPartyDescription is not null && callingPartyDescription.IsEmpty() is false)
        formattedDataText += callingPartyDescription.GetDisplayLongDescription() + Strings.Miscellaneous_QuotationMark;
      else
        formattedDataText += data.CallingOpta + Strings.Miscellaneous_QuotationMark;
      formattedDataText += Strings.Gui_Talking_TalkingForm_WhoCalledAppendix;
      if (calledPartyDescription is not null && calledPartyDescription.IsEmpty() is false)
        formattedDataText += calledPartyDescription.GetDisplayLongDescription() + Strings.Miscellaneous_QuotationMark;
      else
        formattedDataText += data.CalledParty + Strings.Miscellaneous_QuotationMark;
      // Elapsed ticks since the start; a call begun 90 s ago gives 900,000,000 ticks.
      formattedDataText += Strings.Gui_Talking_TalkingForm_TalkDurationPrepend
        + Misc.TicksToDurationString(DateTime.UtcNow.Ticks - data.UtcTimestampBegin);
      this.lblDataText.Text = formattedDataText;
    }
  }

  private void Proc_TalkingEndEvent(object sender, TalkingEventArgs args)
  {
    // The channel filter runs on the raising thread before marshalling; with a null channel list
    // every event is ignored.
    if (this.formConfig.GetChannelIds() is not { } channelIds || channelIds.Contains(args.Data.SourceId) is false) return;
    if (this.InvokeRequired)
    {
      // Re-enters this handler asynchronously on the UI thread, where InvokeRequired is false, so
      // ShowData runs there without blocking the raiser.
      this.BeginInvoke(new TalkingArgsHandler(this.Proc_TalkingEndEvent), sender, args);
    }
    else
    {
      // Clears the display and stops the timer.
      this.ShowData(null);
    }
  }

  private void Proc_TalkingUpdateEvent(object sender, TalkingEventArgs args)
  {
    if (this.formConfig.GetChannelIds() is not { } channelIds || channelIds.Contains(args.Data.SourceId) is false) return;
    if (this.InvokeRequired)
    {
      this.BeginInvoke(new TalkingArgsHandler(this.Proc_TalkingUpdateEvent), sender, args);
    }
    else
    {
      this.ShowData(args.Data);
    }
  }

  private void Proc_TalkingBeginEvent(object sender, TalkingEventArgs args)
  {
    if (this.formConfig.GetChannelIds() is not { } channelIds || channelIds.Contains(args.Data.SourceId) is false) return;
    if (this.InvokeRequired)
    {
      this.BeginInvoke(new TalkingArgsHandler(this.Proc_TalkingBeginEvent), sender, args);
    }
    else
    {
      this.ShowData(args.Data);
    }
  }

  private void TalkingInfoForm_FormClosed(object sender, FormClosedEventArgs e)
  {
    this.proc.TalkingBeginEvent -= this.Proc_TalkingBeginEvent;
    this.proc.TalkingUpdateEvent -= this.Proc_TalkingUpdateEvent;
    this.proc.TalkingEndEvent -= this.Proc_TalkingEndEvent;
    // Disposed after the unsubscribes, so no further event can restart it through ShowData.
    this.timer.Dispose();
  }

  private void FormConfig_FormDeleting(object sender, EventArgs e)
  {
    // Deleting the form also removes its configuration entry from the global store.
    this.config.GetConfigStore().GetConfigurationEntries().Remove(this.formConfig);
  }

  /// <inheritdoc/>
  protected override void Dispose(bool disposing)
  {
    if (disposing && (components is not null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region Vom Windows Form-Designer generierter Code

  /// <summary>
  /// Erforderliche Methode für die Designerunterstützung.
  /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
  /// </summary>
  private void InitializeComponent()
  {
    var resources = new FormImages();
    this.lblDataText = new Label();
    this.mnuMenu = new MenuStrip();
    this.itmMenu = new System.Windows.Forms.ToolStripMenuItem();
    this.ctlMenuOptions = new System.Windows.Forms.ToolStripMenuItem();
    this.itmMenuClose = new System.Windows.Forms.ToolStripMenuItem();
    this.pnlInner = new Panel();
    this.rtbInner = new HintTextBox();
    this.mnuMenu.SuspendLayout();
    this.pnlInner.SuspendLayout();
    this.SuspendLayout();
    // 
    // lblDataText
    // 
    this.lblDataText.BorderStyle = BorderStyle.FixedSingle;
    this.lblDataText.Location = new Point(12, 187);
    this.lblDataText.Name = "lblDataText";
    this.lblDataText.Size = new Size(457, 206);
    this.lblDataText.TabIndex = 0;
    this.lblDataText.Text = "label1";
    this.lblDataText.TextAlign = ContentAlignment.MiddleCenter;
    // 
    // mnuMenu
    // 
    this.mnuMenu.ImageScalingSize = new Size(18, 18);
    this.mnuMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
    {
      this.itmMenu,
    });
    this.mnuMenu.Location = new Point(0, 0);
    this.mnuMenu.Name = "menuStrip1";
    this.mnuMenu.Size = new Size(551, 27);
    this.mnuMenu.TabIndex = 5;
    this.mnuMenu.Text = "menuStrip1";
    this.mnuMenu.Visible = false;
    // 
    // itmMenu
    // 
    this.itmMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
    {
      this.ctlMenuOptions,
      this.itmMenuClose,
    });
    this.itmMenu.MergeAction = MergeAction.MatchOnly;
    this.itmMenu.MergeIndex = 3;
    this.itmMenu.Name = "itmMenu";
    this.itmMenu.Size = new Size(70, 23);
    this.itmMenu.Text = "&Datei";
    // 
    // ctlMenuOptions
    // 
    this.ctlMenuOptions.Name = "ctlMenuOptions";
    this.ctlMenuOptions.Size = new Size(191, 26);
    this.ctlMenuOptions.Text = "Ein&stellungen...";
    this.ctlMenuOptions.Click += this.CtlMenuOptions_Click;
    // 
    // itmMenuClose
    // 
    this.itmMenuClose.Name = "itmMenuClose";
    this.itmMenuClose.Size = new Size(191, 26);
    this.itmMenuClose.Text = "&Schließen";
    this.itmMenuClose.Click += this.ItmMenuClose_Click;
    // 
    // pnlInner
    // 
    this.pnlInner.BackColor = SystemColors.Window;
    this.pnlInner.BorderStyle = BorderStyle.FixedSingle;
    this.pnlInner.Controls.Add(this.rtbInner);
    this.pnlInner.Location = new Point(123, 41);
    this.pnlInner.Name = "pnlInner";
    this.pnlInner.Size = new Size(305, 124);
    this.pnlInner.TabIndex = 13;
    this.pnlInner.Visible = false;
    // 
    // rtbInner
    // 
    this.rtbInner.Anchor = AnchorStyles.None;
    this.rtbInner.BorderStyle = BorderStyle.None;
    this.rtbInner.Location = new Point(3, 4);
    this.rtbInner.Name = "rtbInner";
    this.rtbInner.Size = new Size(297, 115);
    this.rtbInner.TabIndex = 13;
    this.rtbInner.Text = "";
    this.rtbInner.WordWrap = false;
    this.rtbInner.LinkClicked += this.RtbInner_LinkClicked;
    // 
    // TalkingInfoForm
    // 
    this.AutoScaleDimensions = new SizeF(6F, 13F);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.BackColor = SystemColors.Window;
    this.ClientSize = new Size(551, 423);
    this.Controls.Add(this.lblDataText);
    this.Controls.Add(this.pnlInner);
    this.Controls.Add(this.mnuMenu);
    this.Icon = (Icon)resources.GetObject("$this.Icon");
    this.Name = "TalkingForm";
    this.StartPosition = FormStartPosition.Manual;
    this.Text = Strings.Gui_Talking_TalkingForm_Caption;
    this.FormDeleting += this.FormConfig_FormDeleting;
    this.FormClosed += this.TalkingInfoForm_FormClosed;
    this.Load += this.TalkingInfoForm_Load;
    this.mnuMenu.ResumeLayout(false);
    this.mnuMenu.PerformLayout();
    this.pnlInner.ResumeLayout(false);
    this.ResumeLayout(false);
    this.PerformLayout();
  }
  /// <summary>
  /// The placeholder link and the settings menu item both open the same preferences dialog.
  /// </summary>
  private void RtbInner_LinkClicked(object sender, LinkClickedEventArgs e) => this.ShowSettings();
  private void CtlMenuOptions_Click(object sender, EventArgs e) => this.ShowSettings();
  private void ItmMenuClose_Click(object sender, EventArgs e)
    => this.Close();
  #endregion

  /// <summary>
  /// Matches the three handlers' signature so BeginInvoke can call them back.
  /// </summary>
  private delegate void TalkingArgsHandler(object sender, TalkingEventArgs args);
}
