/*
 * Edits the add-on's settings and the host's account tags in a two-page preferences dialog built
 * on BosMonPreferencesDialog2. On Load, InitControls_ copies the controller's Label, Mode, Order
 * and AccountTags into the radio buttons, text box and tag strip. UpdateAccountTagsListView then
 * fills the second page from the access manager's tag collection through a ListViewShadowCopy.
 * Adds, edits and removals on that page stay in the shadow copy until WriteAccountTagsListView
 * pushes them into the live collection and saves it, which happens when the tag panel is hidden
 * and when OK is clicked. OK first runs UpdatePreferences_, which writes the controls back into
 * the settings and replaces the controller's ScriptHost, then writes the tags and closes; Cancel
 * only closes, without calling UpdatePreferences_.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using AddTelegramDescriptions.Gui;

using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;


/// <summary>
/// The mapping from radio buttons to DisplayMode and SortOrder2 values is read in InitControls_ and
/// written in UpdatePreferences_; both must be changed together, or a stored value will not survive
/// a round trip through the dialog.
/// </summary>
internal sealed class PreferencesDialog : BosMonPreferencesDialog2
{
  public PreferencesDialog(AddTelegramDescriptionsController a)
  {
    // Every settings read and write goes through app, so a null controller is rejected before any
    // control is built.
    this.app = a ?? throw new BosMonArgumentNullException("a");

    // Controls are built first, because SetItems below needs systemPanel and
    // accountTagsListViewPanel, and the shadow copy needs accountTagsListView to exist.
    this.InitializeComponent_();

    // One help link is created here and shared by both pages.
    HelpLink link = HelpLink.CreateFromIdentifier("AddTelegramDescriptions", @"DatenAuswertungsPreferences", HelpLink.Type.HTML);

    // Registers two pages in this order: the general page backed by systemPanel and the monitor
    // page backed by accountTagsListViewPanel, each with its own bitmap.
    this.SetItems(new BosMonPreferencesDialog2.PreferencesItem[] {
        new BosMonPreferencesDialog2.PreferencesItem(BosMon.Resources.GuiStrings.gui_general,
                                                     ResourceImages.GetBitmap3(),
                                                     this.systemPanel,
                                                     link),
        new BosMonPreferencesDialog2.PreferencesItem(BosMon.Resources.GuiStrings.gui_monitor,
                                                     ResourceImages.GetBitmap10(),
                                                     this.accountTagsListViewPanel,
                                                     link)
      }
    );

    // The shadow copy wraps the list view, so tag edits are collected without touching the access
    // manager until WriteAccountTagsListView runs.
    this.accountTagsShadowCopy = new ListViewShadowCopy<IAccountTag>(this.accountTagsListView);
    // This handler ties each row's text and Tag to the value the shadow copy holds for that row.
    this.accountTagsShadowCopy.OnUpdateListViewItem += this.OnAccountTagsListViewItemUpdated;
  }


  /// <summary>
  /// Refreshes one list row from its tag: column 0 gets Name, column 1 gets Description, and Tag
  /// keeps the tag itself. OnAccountTagsListViewSelectionChanged later casts Tag back to
  /// IAccountTag to read Editable. Every row needs at least two sub-items for this to work, which
  /// is why rows are created with two empty strings.
  /// </summary>
  private void OnAccountTagsListViewItemUpdated(object sender, UpdateListViewItemShadowCopyEventArgs<IAccountTag> e)
  {
    e.ListViewItem.SubItems[0].Text = e.Value.Name;
    e.ListViewItem.SubItems[1].Text = e.Value.Description;
    e.ListViewItem.Tag = e.Value;
  }


  /// <summary>
  /// Copies the controller's settings into the controls. It runs on every Load, so the dialog opens
  /// with the stored values rather than the designer defaults.
  /// </summary>
  private void InitControls_()
  {
    this.descriptionRichTextBox.Text = this.app.GetSettings().Label;

    // Each DisplayMode value checks one radio button in groupBox1: None →
    // initCrawlModeCurrentRadioButton, UnknownOnly → applyModeKnownRadioButton, KnownAndUnknown →
    // initCrawlModeRecursiveRadioButton, AccountTags → applyModeNoneRadioButton.
    if (this.app.GetSettings().Mode == ConfigurationTemplate.DisplayMode.None)
    {
      this.initCrawlModeCurrentRadioButton.Checked = true;
    }
    else if (this.app.GetSettings().Mode == ConfigurationTemplate.DisplayMode.UnknownOnly)
    {
      this.applyModeKnownRadioButton.Checked = true;
    }
    else if (this.app.GetSettings().Mode == ConfigurationTemplate.DisplayMode.KnownAndUnknown)
    {
      this.initCrawlModeRecursiveRadioButton.Checked = true;
    }
    else if (this.app.GetSettings().Mode == ConfigurationTemplate.DisplayMode.AccountTags)
    {
      // Checking this button raises CheckedChanged, so OnApplyModeRadioChanged enables the
      // description text box and validate button whenever the stored mode is AccountTags.
      this.applyModeNoneRadioButton.Checked = true;
    }
    else
    {
      // Any other Mode value throws here, before the tag strip and Order are loaded.
      throw new BosMonInternalException("ungültiger ApplyMode = [{0}]");
    }

    // Rebuilds the tag strip from the stored AccountTags; a null array leaves the strip empty.
    this.AppyTagsToTagsControl(this.accountTagsControl, this.app.GetSettings().AccountTags);

    // Order uses the second radio group in applyDescriptionModeSectionBox: OnlyCurrent →
    // applyModeAccountTagsRadioButton, Recursive → applyModeUnknownRadioButton. Any other value
    // throws.
    if (this.app.GetSettings().Order == ConfigurationTemplate.SortOrder2.OnlyCurrent)
    {
      this.applyModeAccountTagsRadioButton.Checked = true;
    }
    else if (this.app.GetSettings().Order == ConfigurationTemplate.SortOrder2.Recursive)
    {
      this.applyModeUnknownRadioButton.Checked = true;
    }
    else
    {
      throw new BosMonInternalException("ungültiger CrawlMode = [{0}]");
    }
  }


  /// <summary>
  /// Writes the controls back into the controller's settings. It is called only from the OK
  /// handler, and it runs before WriteAccountTagsListView.
  /// </summary>
  private void UpdatePreferences_()
  {
    // A non-empty description becomes a new ScriptHost for the controller, and an empty one clears
    // it with null. In both cases Label below stores the raw text, so the next InitControls_ shows
    // it again.
    if (this.descriptionRichTextBox.Text.Length > 0)
    {
      ScriptHost descriptions = new ScriptHost(this.descriptionRichTextBox.Text);
      this.app.SetScriptHost(descriptions);
    }
    else
    {
      this.app.SetScriptHost(null);
    }

    this.app.GetSettings().Label = this.descriptionRichTextBox.Text;

    // Each strip item's Tag holds the IAccountTag set by AppyTagsToTagsControl, so the stored
    // array keeps the strip's order. An empty strip stores an empty array, not null.
    this.app.GetSettings().AccountTags = this.accountTagsControl.Items.Select(a => (IAccountTag)a.Tag).ToArray();

    // This is the inverse of the mapping in InitControls_. If none of the four buttons is checked,
    // Mode keeps its previous value.
    if (this.initCrawlModeCurrentRadioButton.Checked)
    {
      this.app.GetSettings().Mode = ConfigurationTemplate.DisplayMode.None;
    }
    else if (this.applyModeKnownRadioButton.Checked)
    {
      this.app.GetSettings().Mode = ConfigurationTemplate.DisplayMode.UnknownOnly;
    }
    else if (this.initCrawlModeRecursiveRadioButton.Checked)
    {
      this.app.GetSettings().Mode = ConfigurationTemplate.DisplayMode.KnownAndUnknown;
    }
    else if (this.applyModeNoneRadioButton.Checked)
    {
      this.app.GetSettings().Mode = ConfigurationTemplate.DisplayMode.AccountTags;
    }

    // Only applyModeUnknownRadioButton selects Recursive. Every other state, including neither
    // button checked, stores OnlyCurrent.
    if (this.applyModeUnknownRadioButton.Checked)
    {
      this.app.GetSettings().Order = ConfigurationTemplate.SortOrder2.Recursive;
    }
    else
    {
      this.app.GetSettings().Order = ConfigurationTemplate.SortOrder2.OnlyCurrent;
    }
  }


  /// <summary>
  /// Settings are loaded into the controls before the tag list is filled; both steps run on every
  /// Load.
  /// </summary>
  private void OnFormLoad(object sender, EventArgs e)
  {
    this.InitControls_();
    this.UpdateAccountTagsListView();
  }


  /// <summary>
  /// Closes without calling UpdatePreferences_, so the settings keep their old values. Tag changes
  /// already written by WriteAccountTagsListView are not undone.
  /// </summary>
  private void OnCancelButtonClick(object sender, EventArgs e)
  {
    this.Close();
  }


  /// <summary>
  /// This is wired only to applyModeNoneRadioButton.CheckedChanged, which fires on both checking
  /// and unchecking. As a result, the text box and validate button are enabled exactly while
  /// AccountTags mode is selected.
  /// </summary>
  private void OnApplyModeRadioChanged(object sender, EventArgs e)
  {
    bool enable = this.applyModeNoneRadioButton.Checked;

    this.validateButton.Enabled = enable;
    this.descriptionRichTextBox.Enabled = enable;
  }


  /// <summary>
  /// Replaces the strip's contents with one item per tag, labelled with its Name and carrying the
  /// tag in Tag. Layout is suspended for the rebuild and resumed when the helper is disposed at the
  /// end of the using block.
  /// </summary>
  private void AppyTagsToTagsControl(TagsControl control, IAccountTag[] accountTags)
  {
    using (var layoutHelper = new SuspendResumeLayoutHelper(control, false))
    {
      // alte Items freigeben, damit der "CloseClick" entfernt wird.
      foreach (TagControlItem item in control.Items)
      {
        item.CloseClick -= this.OnApplyModeAccountTags_CloseClick;
      }

      // Clearing must come after the detach loop: once the strip is cleared, the old items can no
      // longer be reached to remove the handler.
      control.Clear();

      // neue Items hinzufügen
      if (accountTags != null)
      {
        // Tags are added in array order, so the strip shows them in the same order
        // UpdatePreferences_ later stores.
        foreach (var accountTag in accountTags)
        {
          var item = new TagControlItem(accountTag.Name);
          item.Tag = accountTag;

          item.CloseClick += this.OnApplyModeAccountTags_CloseClick;

          control.Add(item);
        }
      }
    }
  }


  /// <summary>
  /// Removes the clicked item by rebuilding the strip from all the other items. Items are compared
  /// by reference, so another item with the same name stays. Example: with strip A, B, C, a close
  /// click on B rebuilds the strip from A, C.
  /// </summary>
  private void OnApplyModeAccountTags_CloseClick(object sender, EventArgs e)
  {
    TagControlItem item2Remove = (TagControlItem)sender;
    _ = (IAccountTag)item2Remove.Tag;

    IEnumerable<TagControlItem> remainingItems = this.accountTagsControl.Items.Where(a => a != item2Remove);
    IAccountTag[] rt = remainingItems.Select(a => (IAccountTag)a.Tag).ToArray();

    this.AppyTagsToTagsControl(this.accountTagsControl, rt);
  }


  /// <summary>
  /// Opens EditTagsDlg with the strip's current tags and, on OK, rebuilds the strip from the
  /// dialog's result. Cancel leaves the strip as it was.
  /// </summary>
  private void OnApplyModeAccountTags_EditClick(object sender, EventArgs e)
  {
    _ = AccessManager.GetInstance().AccountTags;

    IReadOnlyList<TagControlItem> alreadyAdded = this.accountTagsControl.Items;
    IAccountTag[] alreadyAddedTags = alreadyAdded.Select(a => (IAccountTag)a.Tag).ToArray();

    var dlg = new EditTagsDlg();
    // OfType keeps only tags that are AccountTag instances. Any other IAccountTag in the strip is
    // not passed to the dialog, so it is missing from the result on OK.
    dlg.Tags = alreadyAddedTags.OfType<AccountTag>().ToArray();

    if (dlg.ShowDialog() == DialogResult.OK)
    {
      this.AppyTagsToTagsControl(this.accountTagsControl, dlg.Tags);
    }
  }


  /// <summary>
  /// While the thumb is dragged, copies the new scroll value into AutoScrollPosition on the dragged
  /// axis, so the panel content follows the thumb. Other scroll event types are left to the panel.
  /// </summary>
  private void systemPanel_Scroll(object sender, ScrollEventArgs e)
  {
    Point pos = this.systemPanel.AutoScrollPosition; // save pos
    pos = new Point(pos.X, pos.Y);

    if (e.Type == ScrollEventType.ThumbTrack)
    {
      if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
      {
        pos.Y = e.NewValue;
      }
      else
      {
        pos.X = e.NewValue;
      }

      this.systemPanel.AutoScrollPosition = pos;
    }
  }


  /// <summary>
  /// Refills the shadow copy from the access manager's current tag collection. Each tag gets one
  /// entry, with the tag as original and null as modified.
  /// </summary>
  private void UpdateAccountTagsListView()
  {
    IAccountTags accountTags = Instance.Host.GetAccessManager().AccountTags;

    // BeginUpdate stops redrawing during the refill. The finally block makes sure EndUpdate runs
    // even if enumeration or Add throws; otherwise the list would stay frozen.
    this.accountTagsListView.BeginUpdate();

    try
    {
      // Clearen und den IAccountTags aktualisieren
      this.accountTagsShadowCopy.Clear();
      foreach (IAccountTag accountTag in accountTags)
      {
        // The two empty sub-items give OnAccountTagsListViewItemUpdated the columns 0 and 1 it
        // writes.
        this.accountTagsShadowCopy.Add(new ListViewItem(new string[] { string.Empty, string.Empty }), accountTag, null);
      }
    }
    finally
    {
      this.accountTagsListView.EndUpdate();
    }
  }


  /// <summary>
  /// Applies the shadow copy's entries to the live tag collection and then saves the access
  /// manager. Modified entries import the new values into the original object, added ones go into
  /// the collection, and removed ones are taken out. Each entry goes through at most one branch,
  /// checked in that order.
  /// </summary>
  private void WriteAccountTagsListView()
  {
    // VisibleChanged is wired inside InitializeComponent_, which runs before the constructor
    // creates the shadow copy, so this method can be reached while the shadow copy is still null.
    // In that case nothing is written or saved.
    if (this.accountTagsShadowCopy != null)
    {
      IAccountTags accountTags = Instance.Host.GetAccessManager().AccountTags;

      foreach (ListViewShadowCopy<IAccountTag>.Item item in this.accountTagsShadowCopy)
      {
        if (item.IsModified())
        {
          // Changes go into the existing original object; the edited copy is not put into the
          // collection in its place.
          item.Original.Import(item.Modified);
        }
        else if (item.IsAdded())
        {
          // Added and removed entries are cast to AccountTag for the collection's Add and Remove.
          // An entry of another IAccountTag type throws InvalidCastException here.
          accountTags.Add((AccountTag)item.Modified);
        }
        else if (item.IsRemoved())
        {
          accountTags.Remove((AccountTag)item.Original);
        }
      }

      // Saving runs once after all entries are processed, even when no entry changed.
      Instance.Host.GetAccessManager().Save();
    }
  }


  /// <summary>
  /// Creates a fresh tag, lets the user edit it, and only on OK adds it to the shadow copy as an
  /// entry with a null original and the new tag as modified.
  /// </summary>
  private void OnAccountTagsListView_AddClick(object sender, EventArgs e)
  {
    var at = new AccountTag(0, @"neu");
    EditTagDlg dlg = new EditTagDlg() { AccountTag = at };

    if (dlg.ShowDialog() == DialogResult.OK)
    {
      this.accountTagsShadowCopy.Add(new ListViewItem(new string[] { string.Empty, string.Empty }), null, at);
    }
  }


  private void OnAccountTagsListViewEditClick(object sender, EventArgs e)
  {
    // Does nothing unless exactly one row is selected.
    if (this.accountTagsListView.SelectedItems.Count == 1)
    {
      ListViewItem item = this.accountTagsListView.SelectedItems[0];

      // Edits a clone so that cancelling the dialog leaves the shadow copy's value untouched. Only
      // on OK does Modify store the clone for the row.
      IAccountTag newTag = (IAccountTag)this.accountTagsShadowCopy.Get(item).Clone();

      EditTagDlg dlg = new EditTagDlg() { AccountTag = newTag };

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        this.accountTagsShadowCopy.Modify(item, newTag);
      }
    }
  }


  /// <summary>
  /// Removal acts on the shadow copy only; the collection changes when WriteAccountTagsListView
  /// processes the entries.
  /// </summary>
  private void OnAccountTagsListViewRemoveClick(object sender, EventArgs e)
  {
    if (this.accountTagsListView.SelectedItems.Count == 1)
    {
      ListViewItem item = this.accountTagsListView.SelectedItems[0];

      this.accountTagsShadowCopy.Remove(item);
    }
  }


  private void OnAccountTagsListViewSelectionChanged(object sender, EventArgs e)
  {
    // Remove and Edit are enabled only for a single selected row whose tag reports Editable. With
    // no rows or several rows selected, both buttons are disabled.
    bool enable = this.accountTagsListView.SelectedItems.Count == 1 && ((IAccountTag)this.accountTagsListView.SelectedItems[0].Tag).Editable;

    this.accountTagsListRemoveButton.Enabled = enable;
    this.accountTagsListEditButton.Enabled = enable;
  }


  private void OnAccountTagsListViewDoubleClick(object sender, EventArgs e)
  {
    // Double-click goes through the edit handler, which applies its own single-selection check.
    this.OnAccountTagsListViewEditClick(sender, e);
  }


  private void OnVisibleChanged(object sender, EventArgs e)
  {
    // Pending tag changes are written as soon as the tag panel becomes hidden; showing the panel
    // writes nothing.
    if (!this.accountTagsListViewPanel.Visible)
    {
      this.WriteAccountTagsListView();
    }
  }


  #region IDisposable
  /// <see cref="IDisposable"/>
  protected override void Dispose(bool disposing)
  {
    // Releases the designer container only when disposing; base.Dispose runs in both cases.
    if (disposing && this.components != null)
    {
      this.components.Dispose();
    }

    base.Dispose(disposing);
  }
  #endregion

  #region WinFormsDesigner
  /// <summary>
  /// Creates every control, sets layout and texts, and wires the event handlers the rest of the
  /// class relies on. Layout is suspended on each container before configuration and resumed at the
  /// end, so positions are computed once.
  /// </summary>
  private void InitializeComponent_()
  {
    // A placeholder row, added to accountTagsListView further down.
    ListViewItem listViewItem1 = new ListViewItem(new string[] {
            "#systemName",
            string.Empty}, -1);
    this.systemPanel = new System.Windows.Forms.Panel();
    this.applyDescriptionModeSectionBox = new BosMon.Gui.BosMonSectionBox();
    this.applyModeAccountTagsRadioButton = new System.Windows.Forms.RadioButton();
    this.applyModeUnknownRadioButton = new System.Windows.Forms.RadioButton();
    this.defaultDescriptionSectionBox = new BosMon.Gui.BosMonSectionBox();
    this.groupBox1 = new System.Windows.Forms.GroupBox();
    this.initCrawlModeCurrentRadioButton = new System.Windows.Forms.RadioButton();
    this.initCrawlModeRecursiveRadioButton = new System.Windows.Forms.RadioButton();
    this.applyModeNoneRadioButton = new System.Windows.Forms.RadioButton();
    this.descriptionRichTextBox = new System.Windows.Forms.RichTextBox();
    this.validateButton = new System.Windows.Forms.Button();
    this.applyModeKnownRadioButton = new System.Windows.Forms.RadioButton();
    this.groupBox2 = new System.Windows.Forms.GroupBox();
    this.accountTagsEditButton = new System.Windows.Forms.Button();
    this.accountTagsControl = new BosMon.Gui.TagsControl();
    this.accountTagsListViewPanel = new System.Windows.Forms.Panel();
    this.accountTagsListRemoveButton = new System.Windows.Forms.Button();
    this.accountTagsListEditButton = new System.Windows.Forms.Button();
    this.accountTagsListAddButton = new System.Windows.Forms.Button();
    this.accountTagsListView = new BosMon.Gui.BosMonListView();
    this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
    this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
    this.systemPanel.SuspendLayout();
    this.applyDescriptionModeSectionBox.ContentsPanel.SuspendLayout();
    this.applyDescriptionModeSectionBox.SuspendLayout();
    this.defaultDescriptionSectionBox.ContentsPanel.SuspendLayout();
    this.defaultDescriptionSectionBox.SuspendLayout();
    this.groupBox1.SuspendLayout();
    this.groupBox2.SuspendLayout();
    this.accountTagsListViewPanel.SuspendLayout();
    this.SuspendLayout();
    // 
    // systemPanel
    // 
    this.systemPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right));
    this.systemPanel.AutoScroll = true;
    this.systemPanel.Controls.Add(this.applyDescriptionModeSectionBox);
    this.systemPanel.Controls.Add(this.defaultDescriptionSectionBox);
    this.systemPanel.Location = new System.Drawing.Point(54, 46);
    this.systemPanel.Name = "monitorPanel";
    this.systemPanel.Size = new System.Drawing.Size(610, 496);
    this.systemPanel.TabIndex = 20;
    // The general page starts hidden.
    this.systemPanel.Visible = false;
    this.systemPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.systemPanel_Scroll);
    // 
    // applyDescriptionModeSectionBox
    // 
    this.applyDescriptionModeSectionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
    // 
    // applyDescriptionModeSectionBox.ContentsPanel
    // 
    this.applyDescriptionModeSectionBox.ContentsPanel.Controls.Add(this.applyModeAccountTagsRadioButton);
    this.applyDescriptionModeSectionBox.ContentsPanel.Controls.Add(this.applyModeUnknownRadioButton);
    this.applyDescriptionModeSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    this.applyDescriptionModeSectionBox.ContentsPanel.Enabled = true;
    this.applyDescriptionModeSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
    this.applyDescriptionModeSectionBox.ContentsPanel.Name = "applyDescriptionModeSectionBoxContentsPanel";
    this.applyDescriptionModeSectionBox.ContentsPanel.Size = new System.Drawing.Size(608, 61);
    this.applyDescriptionModeSectionBox.ContentsPanel.TabIndex = 3;
    this.applyDescriptionModeSectionBox.ContentsPanel.Visible = true;
    this.applyDescriptionModeSectionBox.Location = new System.Drawing.Point(3, 3);
    this.applyDescriptionModeSectionBox.Name = "applyDescriptionModeSectionBox";
    this.applyDescriptionModeSectionBox.Size = new System.Drawing.Size(608, 89);
    this.applyDescriptionModeSectionBox.TabIndex = 24;
    this.applyDescriptionModeSectionBox.Title = "Benutze die Beschreibungen für Fahrzeuge und Gruppen";
    // 
    // applyModeAccountTagsRadioButton
    // 
    this.applyModeAccountTagsRadioButton.AutoSize = true;
    this.applyModeAccountTagsRadioButton.Location = new System.Drawing.Point(4, 31);
    this.applyModeAccountTagsRadioButton.Name = "applyModeAccountTagsRadioButton";
    this.applyModeAccountTagsRadioButton.Size = new System.Drawing.Size(82, 17);
    this.applyModeAccountTagsRadioButton.TabIndex = 1;
    this.applyModeAccountTagsRadioButton.TabStop = true;
    this.applyModeAccountTagsRadioButton.Text = "nur bei folgenden";
    this.applyModeAccountTagsRadioButton.UseVisualStyleBackColor = true;
    // 
    // applyModeUnknownRadioButton
    // 
    this.applyModeUnknownRadioButton.AutoSize = true;
    this.applyModeUnknownRadioButton.Location = new System.Drawing.Point(3, 5);
    this.applyModeUnknownRadioButton.Name = "applyModeUnknownRadioButton";
    this.applyModeUnknownRadioButton.Size = new System.Drawing.Size(156, 17);
    this.applyModeUnknownRadioButton.TabIndex = 0;
    this.applyModeUnknownRadioButton.TabStop = true;
    this.applyModeUnknownRadioButton.Text = "unbekannten Fahrzeugen";
    this.applyModeUnknownRadioButton.UseVisualStyleBackColor = true;
    // 
    // defaultDescriptionSectionBox
    // 
    this.defaultDescriptionSectionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
    // 
    // defaultDescriptionSectionBox.ContentsPanel
    // 
    this.defaultDescriptionSectionBox.ContentsPanel.Controls.Add(this.groupBox1);
    this.defaultDescriptionSectionBox.ContentsPanel.Controls.Add(this.groupBox2);
    this.defaultDescriptionSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    this.defaultDescriptionSectionBox.ContentsPanel.Enabled = true;
    this.defaultDescriptionSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
    this.defaultDescriptionSectionBox.ContentsPanel.Name = "applyDescriptionModeSectionBoxContentsPanel";
    this.defaultDescriptionSectionBox.ContentsPanel.Size = new System.Drawing.Size(604, 370);
    this.defaultDescriptionSectionBox.ContentsPanel.TabIndex = 3;
    this.defaultDescriptionSectionBox.ContentsPanel.Visible = true;
    this.defaultDescriptionSectionBox.Location = new System.Drawing.Point(3, 98);
    this.defaultDescriptionSectionBox.Name = "defaultDescriptionSectionBox";
    this.defaultDescriptionSectionBox.Size = new System.Drawing.Size(604, 398);
    this.defaultDescriptionSectionBox.TabIndex = 23;
    this.defaultDescriptionSectionBox.Title = "Standard-Fahrzeugbeschreibungen";
    // 
    // groupBox1
    // 
    this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
    this.groupBox1.Controls.Add(this.initCrawlModeCurrentRadioButton);
    this.groupBox1.Controls.Add(this.initCrawlModeRecursiveRadioButton);
    this.groupBox1.Controls.Add(this.applyModeNoneRadioButton);
    this.groupBox1.Controls.Add(this.descriptionRichTextBox);
    this.groupBox1.Controls.Add(this.validateButton);
    this.groupBox1.Controls.Add(this.applyModeKnownRadioButton);
    this.groupBox1.Location = new System.Drawing.Point(0, 6);
    this.groupBox1.Name = "groupBox1";
    this.groupBox1.Size = new System.Drawing.Size(601, 239);
    this.groupBox1.TabIndex = 14;
    this.groupBox1.TabStop = false;
    this.groupBox1.Text = "Globale Einstellungen";
    // 
    // initCrawlModeCurrentRadioButton
    // 
    this.initCrawlModeCurrentRadioButton.AutoSize = true;
    this.initCrawlModeCurrentRadioButton.Location = new System.Drawing.Point(15, 19);
    this.initCrawlModeCurrentRadioButton.Name = "initCrawlModeCurrentRadioButton";
    this.initCrawlModeCurrentRadioButton.Size = new System.Drawing.Size(90, 17);
    this.initCrawlModeCurrentRadioButton.TabIndex = 6;
    this.initCrawlModeCurrentRadioButton.TabStop = true;
    this.initCrawlModeCurrentRadioButton.Text = "Benutze nur das aktuelle Ereignis";
    this.initCrawlModeCurrentRadioButton.UseVisualStyleBackColor = true;
    // 
    // initCrawlModeRecursiveRadioButton
    // 
    this.initCrawlModeRecursiveRadioButton.AutoSize = true;
    this.initCrawlModeRecursiveRadioButton.Location = new System.Drawing.Point(15, 42);
    this.initCrawlModeRecursiveRadioButton.Name = "initCrawlModeRecursiveRadioButton";
    this.initCrawlModeRecursiveRadioButton.Size = new System.Drawing.Size(138, 17);
    this.initCrawlModeRecursiveRadioButton.TabIndex = 7;
    this.initCrawlModeRecursiveRadioButton.TabStop = true;
    this.initCrawlModeRecursiveRadioButton.Text = "Benutze das neuste Ereignis mit Beschreibung";
    this.initCrawlModeRecursiveRadioButton.UseVisualStyleBackColor = true;
    // 
    // applyModeNoneRadioButton
    // 
    this.applyModeNoneRadioButton.AutoSize = true;
    this.applyModeNoneRadioButton.Location = new System.Drawing.Point(15, 88);
    this.applyModeNoneRadioButton.Name = "applyModeNoneRadioButton";
    this.applyModeNoneRadioButton.Size = new System.Drawing.Size(52, 17);
    this.applyModeNoneRadioButton.TabIndex = 1;
    this.applyModeNoneRadioButton.TabStop = true;
    this.applyModeNoneRadioButton.Text = "keinen";
    this.applyModeNoneRadioButton.UseVisualStyleBackColor = true;
    this.applyModeNoneRadioButton.CheckedChanged += new System.EventHandler(this.OnApplyModeRadioChanged);
    // 
    // descriptionRichTextBox
    // 
    this.descriptionRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
    this.descriptionRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    // Starts disabled. OnApplyModeRadioChanged enables it, together with validateButton, while
    // applyModeNoneRadioButton is checked.
    this.descriptionRichTextBox.Enabled = false;
    this.descriptionRichTextBox.Location = new System.Drawing.Point(31, 111);
    this.descriptionRichTextBox.Name = "descriptionRichTextBox";
    this.descriptionRichTextBox.Size = new System.Drawing.Size(564, 99);
    this.descriptionRichTextBox.TabIndex = 3;
    this.descriptionRichTextBox.Text = "";
    // 
    // validateButton
    // 
    this.validateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.validateButton.Enabled = false;
    this.validateButton.Location = new System.Drawing.Point(520, 216);
    this.validateButton.Name = "validateButton";
    this.validateButton.Size = new System.Drawing.Size(75, 23);
    this.validateButton.TabIndex = 5;
    this.validateButton.Text = "Prüfen";
    this.validateButton.UseVisualStyleBackColor = true;
    // Validate only constructs a ScriptHost from the current text and drops it; nothing is stored
    // in the controller.
    this.validateButton.Click += new System.EventHandler((object a, System.EventArgs b) =>
    {
      var regexpFilter = new ScriptHost(this.descriptionRichTextBox.Text);
    }); // click validate
    // 
    // applyModeKnownRadioButton
    // 
    this.applyModeKnownRadioButton.AutoSize = true;
    this.applyModeKnownRadioButton.Location = new System.Drawing.Point(15, 65);
    this.applyModeKnownRadioButton.Name = "applyModeKnownRadioButton";
    this.applyModeKnownRadioButton.Size = new System.Drawing.Size(234, 17);
    this.applyModeKnownRadioButton.TabIndex = 4;
    this.applyModeKnownRadioButton.TabStop = true;
    this.applyModeKnownRadioButton.Text = "nur bekannte Fahrzeuge vorhanden sind";
    this.applyModeKnownRadioButton.UseVisualStyleBackColor = true;
    // 
    // groupBox2
    // 
    this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
    this.groupBox2.Controls.Add(this.accountTagsEditButton);
    this.groupBox2.Controls.Add(this.accountTagsControl);
    this.groupBox2.Location = new System.Drawing.Point(0, 251);
    this.groupBox2.Name = "groupBox2";
    this.groupBox2.Size = new System.Drawing.Size(604, 115);
    this.groupBox2.TabIndex = 13;
    this.groupBox2.TabStop = false;
    this.groupBox2.Text = "Account-Schlagworte";
    // 
    // accountTagsEditButton
    // 
    this.accountTagsEditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.accountTagsEditButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
    this.accountTagsEditButton.Location = new System.Drawing.Point(497, 86);
    this.accountTagsEditButton.Name = "accountTagsEditButton";
    this.accountTagsEditButton.Size = new System.Drawing.Size(101, 23);
    this.accountTagsEditButton.TabIndex = 10;
    this.accountTagsEditButton.Text = "&Bearbeiten";
    this.accountTagsEditButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
    this.accountTagsEditButton.UseVisualStyleBackColor = true;
    this.accountTagsEditButton.Click += new System.EventHandler(this.OnApplyModeAccountTags_EditClick);
    // 
    // accountTagsControl
    // 
    this.accountTagsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
    this.accountTagsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.accountTagsControl.Location = new System.Drawing.Point(5, 19);
    this.accountTagsControl.Name = "applyModeAccountTags";
    this.accountTagsControl.Size = new System.Drawing.Size(593, 61);
    this.accountTagsControl.TabIndex = 9;
    // 
    // accountTagsListViewPanel
    // 
    this.accountTagsListViewPanel.Controls.Add(this.accountTagsListRemoveButton);
    this.accountTagsListViewPanel.Controls.Add(this.accountTagsListEditButton);
    this.accountTagsListViewPanel.Controls.Add(this.accountTagsListAddButton);
    this.accountTagsListViewPanel.Controls.Add(this.accountTagsListView);
    this.accountTagsListViewPanel.Location = new System.Drawing.Point(114, 63);
    this.accountTagsListViewPanel.Name = "accountTagListViewPanel";
    this.accountTagsListViewPanel.Size = new System.Drawing.Size(610, 455);
    this.accountTagsListViewPanel.TabIndex = 21;
    // Drives OnVisibleChanged, which writes tag changes whenever this panel is hidden.
    this.accountTagsListViewPanel.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
    // 
    // accountTagsListRemoveButton
    // 
    this.accountTagsListRemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.accountTagsListRemoveButton.Enabled = false;
    this.accountTagsListRemoveButton.Image = ResourceImages.GetBitmap5();
    this.accountTagsListRemoveButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
    this.accountTagsListRemoveButton.Location = new System.Drawing.Point(518, 420);
    this.accountTagsListRemoveButton.Name = "accountTagsListRemoveButton";
    this.accountTagsListRemoveButton.Size = new System.Drawing.Size(89, 23);
    this.accountTagsListRemoveButton.TabIndex = 3;
    this.accountTagsListRemoveButton.Text = "&Entfernen";
    this.accountTagsListRemoveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
    this.accountTagsListRemoveButton.UseVisualStyleBackColor = true;
    this.accountTagsListRemoveButton.Click += new System.EventHandler(this.OnAccountTagsListViewRemoveClick);
    // 
    // accountTagsListEditButton
    // 
    this.accountTagsListEditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.accountTagsListEditButton.Enabled = false;
    this.accountTagsListEditButton.Image = ResourceImages.GetBitmap6();
    this.accountTagsListEditButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
    this.accountTagsListEditButton.Location = new System.Drawing.Point(421, 420);
    this.accountTagsListEditButton.Name = "accountTagsListEditButton";
    this.accountTagsListEditButton.Size = new System.Drawing.Size(91, 23);
    this.accountTagsListEditButton.TabIndex = 2;
    this.accountTagsListEditButton.Text = "&Bearbeiten";
    this.accountTagsListEditButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
    this.accountTagsListEditButton.UseVisualStyleBackColor = true;
    this.accountTagsListEditButton.Click += new System.EventHandler(this.OnAccountTagsListViewEditClick);
    // 
    // accountTagsListAddButton
    // 
    this.accountTagsListAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.accountTagsListAddButton.Image = ResourceImages.GetBitmap2();
    this.accountTagsListAddButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
    this.accountTagsListAddButton.Location = new System.Drawing.Point(321, 420);
    this.accountTagsListAddButton.Name = "accountTagsListAddButton";
    this.accountTagsListAddButton.Size = new System.Drawing.Size(94, 23);
    this.accountTagsListAddButton.TabIndex = 1;
    this.accountTagsListAddButton.Text = "Hin&zufügen";
    this.accountTagsListAddButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
    this.accountTagsListAddButton.UseVisualStyleBackColor = true;
    this.accountTagsListAddButton.Click += new System.EventHandler(this.OnAccountTagsListView_AddClick);
    // 
    // accountTagsListView
    // 
    this.accountTagsListView.AllowColumnReorder = true;
    this.accountTagsListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right));
    this.accountTagsListView.AutoSizeLastColumn = true;
    this.accountTagsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
    this.accountTagsListView.DoubleClickActivation = false;
    this.accountTagsListView.FullRowSelect = true;
    this.accountTagsListView.GridLines = true;
    this.accountTagsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
    this.accountTagsListView.HideSelection = false;
    this.accountTagsListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
    this.accountTagsListView.Location = new System.Drawing.Point(3, 3);
    this.accountTagsListView.Name = "accountTagListview";
    this.accountTagsListView.Size = new System.Drawing.Size(604, 411);
    this.accountTagsListView.TabIndex = 0;
    this.accountTagsListView.UseCompatibleStateImageBehavior = false;
    this.accountTagsListView.View = System.Windows.Forms.View.Details;
    // Keeps the Edit and Remove buttons in step with the selection.
    this.accountTagsListView.SelectedIndexChanged += new System.EventHandler(this.OnAccountTagsListViewSelectionChanged);
    this.accountTagsListView.DoubleClick += new System.EventHandler(this.OnAccountTagsListViewDoubleClick);
    // 
    // columnHeader1
    // 
    this.columnHeader1.Text = "Schlagwort";
    // 
    // columnHeader2
    // 
    this.columnHeader2.Text = "Regulärer Ausdruck (mit Gruppen und Modifikatoren)";
    this.columnHeader2.Width = 540;
    // 
    // PreferencesDialog
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size(784, 541);
    this.Controls.Add(this.accountTagsListViewPanel);
    this.Controls.Add(this.systemPanel);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.Name = "datenAuswertungsPreferences";
    // OK sets DialogResult, stores the settings, writes tag changes and closes, in that order. If
    // UpdatePreferences_ throws, the tag changes are not written.
    this.OkButtonClick += new System.EventHandler((object a, System.EventArgs b) =>
    {
      this.DialogResult = DialogResult.OK;
      this.UpdatePreferences_();
      this.WriteAccountTagsListView();
      this.Close();
    });
    this.CancelButtonClick += new System.EventHandler(this.OnCancelButtonClick);
    this.Load += new System.EventHandler(this.OnFormLoad);
    // Both panels are moved to index 0 in turn, so accountTagsListViewPanel ends up at the front
    // of the z-order and systemPanel directly behind it.
    this.Controls.SetChildIndex(this.systemPanel, 0);
    this.Controls.SetChildIndex(this.accountTagsListViewPanel, 0);
    this.systemPanel.ResumeLayout(false);
    this.applyDescriptionModeSectionBox.ContentsPanel.ResumeLayout(false);
    this.applyDescriptionModeSectionBox.ContentsPanel.PerformLayout();
    this.applyDescriptionModeSectionBox.ResumeLayout(false);
    this.defaultDescriptionSectionBox.ContentsPanel.ResumeLayout(false);
    this.defaultDescriptionSectionBox.ResumeLayout(false);
    this.groupBox1.ResumeLayout(false);
    this.groupBox1.PerformLayout();
    this.groupBox2.ResumeLayout(false);
    this.accountTagsListViewPanel.ResumeLayout(false);
    this.ResumeLayout(false);

  }

  /// <summary>
  /// Controller passed to the constructor; it is the source and target of every settings read and
  /// write.
  /// </summary>
  private AddTelegramDescriptionsController app;
  private System.ComponentModel.IContainer components = null;
  private System.Windows.Forms.Panel systemPanel;
  private BosMonSectionBox applyDescriptionModeSectionBox;
  private BosMonSectionBox defaultDescriptionSectionBox;
  private System.Windows.Forms.RadioButton applyModeUnknownRadioButton;
  private System.Windows.Forms.GroupBox groupBox1;
  private System.Windows.Forms.RadioButton applyModeNoneRadioButton;
  private System.Windows.Forms.RichTextBox descriptionRichTextBox;
  private System.Windows.Forms.Button validateButton;
  private System.Windows.Forms.RadioButton applyModeKnownRadioButton;
  private System.Windows.Forms.GroupBox groupBox2;
  private System.Windows.Forms.Button accountTagsEditButton;
  private TagsControl accountTagsControl;
  /// <summary>
  /// Holds pending tag edits for the list view. It is null until the constructor creates it after
  /// InitializeComponent_.
  /// </summary>
  private ListViewShadowCopy<IAccountTag> accountTagsShadowCopy;
  private System.Windows.Forms.Panel accountTagsListViewPanel;
  private System.Windows.Forms.Button accountTagsListRemoveButton;
  private System.Windows.Forms.Button accountTagsListEditButton;
  private System.Windows.Forms.Button accountTagsListAddButton;
  private BosMonListView accountTagsListView;
  private System.Windows.Forms.ColumnHeader columnHeader1;
  private System.Windows.Forms.ColumnHeader columnHeader2;
  /// <summary>
  /// Sits in groupBox1 with initCrawlModeRecursiveRadioButton, applyModeNoneRadioButton and
  /// applyModeKnownRadioButton; sharing one container makes these four a mutually exclusive
  /// DisplayMode choice.
  /// </summary>
  private System.Windows.Forms.RadioButton initCrawlModeCurrentRadioButton;
  private System.Windows.Forms.RadioButton initCrawlModeRecursiveRadioButton;
  /// <summary>
  /// Shares applyDescriptionModeSectionBox's contents panel with applyModeUnknownRadioButton,
  /// forming the two-way SortOrder2 choice.
  /// </summary>
  private System.Windows.Forms.RadioButton applyModeAccountTagsRadioButton;
  #endregion WinFormsDesigner
}
