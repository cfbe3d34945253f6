/*
 * Shows a dialog for one telegram's description, location and keywords, each on its own page
 * picked from a tile menu on the left. Setting Telegram pulls the three data objects out of the
 * telegram's extension slots. On Load, SetDataDisplay drops menu entries for missing data, and
 * SetDataControl builds the description editor that fits the telegram kind and fills the location
 * and keyword pages. Selecting a menu entry runs ShowSelectedPanel, which shows one of the stacked
 * panels. OK saves the edited description through the descriptions plugin only when the editor
 * reports a change, and the dialog result tells the caller whether that happened.
 */
namespace TelegramsWindow.Gui
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using AddTelegramDescriptions.Gui;
    using BosMon.Data.Telegrams;
    using BosMon.Gui;
    using BosMon.Data.Descriptions;
    using BosMon.Data.Location;
    using BosMon.Data.Keyword;
    using MiscWindows;
    using TelegramInformation.Gui;

    public class TelegramDetailsDlg : Form
    {
        private ITelegram telegram;
        private bool addressReadonly;
        /// <summary>
        /// The panel shown for the telegram menu entry: pnTelegramMsg when the editor sits above
        /// the free text, otherwise pnTelegramDescription.
        /// </summary>
        private Panel telegramInputControl;
        /// <summary>
        /// The description editor built by SetDataControl; IsDataModified and
        /// SaveAndReplaceDescription tell its kind by type test. It stays null for telegram kinds
        /// that get no editor.
        /// </summary>
        private Control telegramTabInputControl;
        private IDescription iDescription;
        private ILocation location;
        private IAlarmKeywords alarmKeywords;
        /// <summary>
        /// Menu entries are kept apart from lvMenu so SetDataDisplay can clear the list and add
        /// back only the entries whose data exists; ShowSelectedPanel compares against them by
        /// reference.
        /// </summary>
        private ListViewItem liTelegram;
        private ListViewItem liLocation;
        private ListViewItem liKeywords;

        private IContainer components;
        private ListView lvMenu;
        private HorizontalLine horizontalLine;
        private Button btnNo;
        private Button btnOk;
        private VerticalLine verticalLine;
        private ImageList ilMenu;
        private Panel pnLocation;
        private Panel pnTelegramInformation;
        private Panel pnTelegramDescription;
        private LocationControl locationControl;
        private Label lblFree;
        private TextBox tbFree;
        private Panel pnTelegramMsg;
        private Panel pnDescription;
        private Label lblPanelPosition;
        private Label lblSizeMarker;
        private LinkLabel lblGMap;
        private TextBox tbInformation;
        private TextBox tbShort;
        private Label lblInformation;
        private Label lblShort;
        private TextBox tbLong;
        private Label lblLong;

        public TelegramDetailsDlg()
        {
            InitializeComponent();
            // The hidden lblSizeMarker sets the form size from its position: with the designer
            // value (500, 220) the form is 500 by 220, replacing the ClientSize set in
            // InitializeComponent.
            Size = new Size(lblSizeMarker.Location.X, lblSizeMarker.Location.Y);
            // Taken by index before Load clears the list, so this order must match the items added
            // in InitializeComponent.
            liTelegram = lvMenu.Items[0];
            liLocation = lvMenu.Items[1];
            liKeywords = lvMenu.Items[2];
        }

        public TelegramDetailsDlg(string topic, ITelegram telegram, bool addressReadonly)
        {
            InitializeComponent();
            Size = new Size(lblSizeMarker.Location.X, lblSizeMarker.Location.Y);
            this.Text = topic;
            // Goes through the setter so the extension data and locationControl are filled before
            // Load runs.
            Telegram = telegram;

            liTelegram = lvMenu.Items[0];
            liLocation = lvMenu.Items[1];
            liKeywords = lvMenu.Items[2];
        }

        /// <summary>
        /// Shared by every dialog instance: the menu index last shown, so the next dialog opens on
        /// the same page when that index still exists.
        /// </summary>
        private static int lastIndex = -1;

        public ITelegram Telegram
        {
            get
            {
                return telegram;
            }

            set
            {
                telegram = value;

                if (telegram != null)
                {
                    // Each extension slot is cast directly; a slot holding another type throws
                    // InvalidCastException here.
                    // Without 032's description slot (index -1, 032 not started) there is no description.
                    iDescription = AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex < 0 ? null : (IDescription)telegram.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
                    alarmKeywords = (IAlarmKeywords)telegram.Extensions[TelegramInformation.TelegramInformationPlugin.TelegramKeywordsIndex];
                    location = (ILocation)telegram.Extensions[TelegramInformation.TelegramInformationPlugin.TelegramLocationIndex];
                }
                else
                {
                    iDescription = null;
                    alarmKeywords = null;
                    location = null;
                }

                // Runs for null too, so the location control is cleared when the telegram is set
                // to null.
                locationControl.LocationInformation = location;
            }
        }

        public bool AddressReadonly
        {
            get
            {
                return addressReadonly;
            }

            set
            {
                addressReadonly = value;
            }
        }

        #region Data modified
        /// <summary>
        /// Asks the current editor whether its input changed; returns false when no editor was
        /// built, as for telegram kinds other than POCSAG, ZVEI and FMS.
        /// </summary>
        bool IsDataModified()
        {
            if (this.telegramTabInputControl is EditPocsagNumberDescriptionControl)
            {
                return ((EditPocsagNumberDescriptionControl)this.telegramTabInputControl).IsModified();
            }
            else
            {
                if (this.telegramTabInputControl is EditFmsFzgDescriptionControl)
                {
                    return ((EditFmsFzgDescriptionControl)this.telegramTabInputControl).IsModified();
                }
                else
                {
                    if (this.telegramTabInputControl is EditZveiDescriptionControl)
                    {
                        return ((EditZveiDescriptionControl)this.telegramTabInputControl).IsModified();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Each branch needs both the editor kind and a matching description: CreateNewItem builds
        /// Item from the editor input, Item is passed to ReplaceBy on the description held by the
        /// telegram, then SaveRecords writes the records. With no matching description nothing is
        /// saved.
        /// </summary>
        void SaveAndReplaceDescription()
        {
            if (telegramTabInputControl is EditPocsagNumberDescriptionControl && this.iDescription is PocsagDescription)
            {
                PocsagAddressDescription pad = ((PocsagDescription)this.iDescription).AddressDescription;

                EditPocsagNumberDescriptionControl epndc = (EditPocsagNumberDescriptionControl)telegramTabInputControl;
                epndc.CreateNewItem();
                pad.ReplaceBy(epndc.Item);
                AddTelegramDescriptions.AddTelegramDescriptionsPlugin.SaveRecords(false, false);
            }
            else
            {
                if (telegramTabInputControl is EditFmsFzgDescriptionControl && this.iDescription is FmsDescription)
                {
                    FmsFzgDescription ffd = ((FmsDescription)this.iDescription).FmsFzgDescription;

                    EditFmsFzgDescriptionControl efdc = (EditFmsFzgDescriptionControl)telegramTabInputControl;
                    efdc.CreateNewItem();
                    ffd.ReplaceBy(efdc.Item);
                    AddTelegramDescriptions.AddTelegramDescriptionsPlugin.SaveRecords(false, false);
                }
                else
                {
                    // ZVEI descriptions are replaced through IDescription directly, so any
                    // non-null description is accepted here.
                    if (telegramTabInputControl is EditZveiDescriptionControl && this.iDescription != null)
                    {
                        EditZveiDescriptionControl ezdc = (EditZveiDescriptionControl)telegramTabInputControl;
                        ezdc.CreateNewItem();
                        this.iDescription.ReplaceBy(ezdc.Item);
                        AddTelegramDescriptions.AddTelegramDescriptionsPlugin.SaveRecords(false, false);

                    }
                }
            }
        }
        #endregion

        #region Data display

        /// <summary>
        /// Keeps the fixed order telegram, location, keywords, so indices shift when data is
        /// missing: without a location the keywords entry is index 1.
        /// </summary>
        private void SetDataDisplay()
        {
            lvMenu.Items.Clear();
            if (iDescription != null)
            {
                lvMenu.Items.Add(liTelegram);
            }
            if (location != null)
            {
                lvMenu.Items.Add(liLocation);
            }
            if (alarmKeywords != null)
            {
                lvMenu.Items.Add(liKeywords);
            }

        }

        /// <summary>
        /// All four panels share one position (set in Load), so each is hidden first and at most
        /// one is shown. SelectedIndexChanged also fires when the selection is dropped; then
        /// nothing is shown and lastIndex keeps its value.
        /// </summary>
        private void ShowSelectedPanel()
        {
            pnTelegramDescription.Visible =
                pnTelegramMsg.Visible =
                pnLocation.Visible =
                pnTelegramInformation.Visible = false;
            if (lvMenu.SelectedItems.Count == 0)
            {
                return;
            }
            lastIndex = lvMenu.SelectedIndices[0];
            ListViewItem liEntry = lvMenu.SelectedItems[0];
            if (liEntry == liTelegram)
            {
                // For the telegram entry the editor's host panel is shown; pnTelegramDescription
                // is used only when no editor was built.
                if (telegramInputControl != null)
                {
                    telegramInputControl.Visible = true;
                }
                else
                    pnTelegramDescription.Visible = true;
            }
            else
            {
                if (liEntry == liLocation)
                {
                    pnLocation.Visible = true;
                }
                else
                {
                    if (liEntry == liKeywords)
                    {
                        pnTelegramInformation.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handler for lvMenu selection changes; exceptions go to the error box instead of leaving
        /// the event.
        /// </summary>
        private void DataDisplay(object sender, System.EventArgs e)
        {
            try
            {
                ShowSelectedPanel();
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }

        }
        #endregion

        #region Data Control Creation
        /// <summary>
        /// Picks the editor by telegram kind and places it in one of two hosts: inside
        /// pnDescription above the read-only free text on pnTelegramMsg, or alone on
        /// pnTelegramDescription. Needs Telegram set first, since it reads iDescription, location
        /// and alarmKeywords.
        /// </summary>
        private void SetDataControl()
        {

            if (this.telegram is PocsagTelegram)
            {
                EditPocsagNumberDescriptionControl epndc = new EditPocsagNumberDescriptionControl(this.iDescription == null? null : (this.iDescription as PocsagDescription).AddressDescription, true);

                this.pnDescription.Controls.Add(epndc);
                this.tbFree.Text = ((PocsagTelegram)telegram).Msg;

                this.telegramInputControl = pnTelegramMsg;
                this.telegramTabInputControl = epndc;
            }
            else
            {
                if (this.telegram is ZveiDtmfTelegram || this.telegram is ZveiTelegram)
                {
                    EditZveiDescriptionControl ezdc = new EditZveiDescriptionControl(this.iDescription as ZveiDescription, true);

                    this.pnTelegramDescription.Controls.Add(ezdc);

                    this.telegramInputControl = pnTelegramDescription;
                    this.telegramTabInputControl = ezdc;

                }
                else
                {
                    if (this.telegram is FmsTelegram)
                    {
                        EditFmsFzgDescriptionControl efdc = new EditFmsFzgDescriptionControl(this.iDescription == null? null : (this.iDescription as FmsDescription).FmsFzgDescription, true);

                        // FMS telegrams get the free-text page only when Msg holds text; an empty
                        // or null message puts the editor alone on its page.
                        string freeText = ((FmsTelegram)this.telegram).Msg;
                        if (String.IsNullOrEmpty(freeText))
                        {
                            this.pnTelegramDescription.Controls.Add(efdc);
                            this.telegramInputControl = pnTelegramDescription;
                        }
                        else
                        {
                            this.pnDescription.Controls.Add(efdc);
                            this.tbFree.Text = freeText;
                            this.telegramInputControl = pnTelegramMsg;
                        }
                        this.telegramTabInputControl = efdc;
                    }
                }
            }

            this.locationControl.LocationInformation = this.location;

            if (location != null)
            {
                // The map link starts disabled in the designer and is enabled only for a location
                // with non-empty coordinates.
                if (!location.Coordinates.IsEmpty())
                {
                    lblGMap.Enabled = true;
                }
            }
            // set information panel
            if (this.alarmKeywords != null)
            {
                this.tbShort.Text = alarmKeywords.KeyShort;
                this.tbLong.Text = alarmKeywords.KeyLong;
                this.tbInformation.Text = alarmKeywords.Text;
            }
        }

        #endregion

        #region Load
        private void TelegramDetailsDlg_Load(object sender, EventArgs e)
        {
            try
            {
                // Stacks the four pages at the hidden lblPanelPosition marker, (110, 1) in the
                // designer.
                pnLocation.Location =
                    pnTelegramInformation.Location =
                    pnTelegramDescription.Location =
                    pnTelegramMsg.Location = lblPanelPosition.Location;

                // Order matters: the menu and editor must exist before an item is selected,
                // because selecting raises SelectedIndexChanged and ShowSelectedPanel reads
                // telegramInputControl.
                SetDataDisplay();
                SetDataControl();

                if (lvMenu.Items.Count > 0)
                {
                    // The static lastIndex may come from a dialog with more entries: lastIndex 2
                    // with only two entries falls back to entry 0.
                    if (lastIndex < 0 || lastIndex >= lvMenu.Items.Count)
                    {
                        lvMenu.Items[0].Selected = true;
                    }
                    else
                    {
                        lvMenu.Items[lastIndex].Selected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }
        #endregion

        #region Click events
        private void btnNo_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Sends the location to every map form the MiscWindows plugin lists; with none, the user
        /// is told no mapping plugin is selected. Without a location nothing happens.
        /// </summary>
        private void OpenOnGoogleMaps(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (this.location != null)
                {
                    IMapForm[] mbfs = MiscWindowsPlugin.GetInstance().MapsForms;
                    if (mbfs != null && mbfs.Length > 0)
                    {
                        foreach (IMapForm mbf in mbfs)
                            mbf.OpenLocation(this.location, true);
                    }
                    else
                        BosMonMessageBox.Show("No Mapping plugin is selected!");
                }
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }
        #endregion

        #region Button OK
        /// <summary>
        /// The result is OK only when the editor reported a change and saving was run; an unchanged
        /// dialog closes with Cancel, so the result alone says whether anything was edited.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (IsDataModified())
            {
                SaveAndReplaceDescription();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
            this.Close();
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three menu items are added in the order Telegram, Location, Keywords, which the
        /// constructors rely on, with image indices 0, 3 and 2 into ilMenu. lblPanelPosition and
        /// lblSizeMarker are invisible layout markers read by Load and the constructors.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ListViewItem listViewItem1 = new ListViewItem("Telegram", 0);
            ListViewItem listViewItem2 = new ListViewItem("Location", 3);
            ListViewItem listViewItem3 = new ListViewItem("Keywords", 2);
            ComponentResourceManager resources = new MissingResourceManager(typeof(TelegramDetailsDlg));
            this.lvMenu = new ListView();
            this.ilMenu = new ImageList(this.components);
            this.horizontalLine = new HorizontalLine();
            this.btnNo = new Button();
            this.btnOk = new Button();
            this.verticalLine = new VerticalLine();
            this.pnLocation = new Panel();
            this.lblGMap = new LinkLabel();
            this.locationControl = new LocationControl();
            this.pnTelegramInformation = new Panel();
            this.tbInformation = new TextBox();
            this.tbShort = new TextBox();
            this.lblInformation = new Label();
            this.lblShort = new Label();
            this.pnTelegramDescription = new Panel();
            this.lblFree = new Label();
            this.tbFree = new TextBox();
            this.pnTelegramMsg = new Panel();
            this.pnDescription = new Panel();
            this.lblPanelPosition = new Label();
            this.lblSizeMarker = new Label();
            this.lblLong = new Label();
            this.tbLong = new TextBox();
            this.pnLocation.SuspendLayout();
            this.pnTelegramInformation.SuspendLayout();
            this.pnTelegramMsg.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvMenu
            // 
            this.lvMenu.BorderStyle = BorderStyle.None;
            this.lvMenu.Dock = DockStyle.Left;
            this.lvMenu.Items.AddRange(new ListViewItem[] {
                listViewItem1,
                listViewItem2,
                listViewItem3});
            this.lvMenu.LargeImageList = this.ilMenu;
            this.lvMenu.Location = new Point(0, 0);
            this.lvMenu.MultiSelect = false;
            this.lvMenu.Name = "lvMenu";
            this.lvMenu.Size = new Size(105, 428);
            this.lvMenu.TabIndex = 0;
            this.lvMenu.TileSize = new Size(100, 60);
            this.lvMenu.UseCompatibleStateImageBehavior = false;
            this.lvMenu.View = View.Tile;
            this.lvMenu.SelectedIndexChanged += new EventHandler(this.DataDisplay);
            // 
            // ilMenu
            // 
            // the image stream's resource is not in the source: four blank images stand in for it
            this.ilMenu.Images.AddRange(new Image[] { new Bitmap(16, 16), new Bitmap(16, 16), new Bitmap(16, 16), new Bitmap(16, 16) });
            this.ilMenu.TransparentColor = Color.Transparent;
            this.ilMenu.Images.SetKeyName(0, "Telegram.png");
            this.ilMenu.Images.SetKeyName(1, "Description.png");
            this.ilMenu.Images.SetKeyName(2, "Keywords.png");
            this.ilMenu.Images.SetKeyName(3, "Location.png");
            // 
            // horizontalLine
            // 
            this.horizontalLine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.horizontalLine.Location = new Point(112, 389);
            this.horizontalLine.Name = "horizontalLine";
            this.horizontalLine.Size = new Size(793, 2);
            this.horizontalLine.TabIndex = 12;
            // 
            // btnNo
            // 
            this.btnNo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNo.DialogResult = DialogResult.Cancel;
            this.btnNo.Location = new Point(854, 402);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(75, 23);
            this.btnNo.TabIndex = 14;
            this.btnNo.Text = "Cancel";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new EventHandler(this.btnNo_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Location = new Point(773, 402);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 13;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // verticalLine
            // 
            this.verticalLine.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.verticalLine.Location = new Point(105, 0);
            this.verticalLine.Name = "verticalLine";
            this.verticalLine.Size = new Size(2, 412);
            this.verticalLine.TabIndex = 15;
            // 
            // pnLocation
            // 
            this.pnLocation.Controls.Add(this.lblGMap);
            this.pnLocation.Controls.Add(this.locationControl);
            this.pnLocation.Location = new Point(110, 1);
            this.pnLocation.Name = "pnLocation";
            this.pnLocation.Size = new Size(385, 150);
            this.pnLocation.TabIndex = 16;
            // 
            // lblGMap
            // 
            this.lblGMap.AutoSize = true;
            this.lblGMap.Enabled = false;
            this.lblGMap.Location = new Point(214, 129);
            this.lblGMap.Name = "lblGMap";
            this.lblGMap.Size = new Size(94, 13);
            this.lblGMap.TabIndex = 1;
            this.lblGMap.TabStop = true;
            this.lblGMap.Text = "Show on the map";
            this.lblGMap.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenOnGoogleMaps);
            // 
            // locationControl
            // 
            this.locationControl.Location = new Point(0, 0);
            this.locationControl.LocationInformation = null;
            this.locationControl.Name = "locationControl";
            this.locationControl.Size = new Size(332, 126);
            this.locationControl.TabIndex = 0;
            // 
            // pnTelegramInformation
            // 
            this.pnTelegramInformation.Controls.Add(this.tbLong);
            this.pnTelegramInformation.Controls.Add(this.lblLong);
            this.pnTelegramInformation.Controls.Add(this.tbInformation);
            this.pnTelegramInformation.Controls.Add(this.tbShort);
            this.pnTelegramInformation.Controls.Add(this.lblInformation);
            this.pnTelegramInformation.Controls.Add(this.lblShort);
            this.pnTelegramInformation.Location = new Point(113, 191);
            this.pnTelegramInformation.Name = "pnTelegramInformation";
            this.pnTelegramInformation.Size = new Size(385, 150);
            this.pnTelegramInformation.TabIndex = 17;
            // 
            // tbInformation
            // 
            this.tbInformation.Location = new Point(93, 68);
            this.tbInformation.Multiline = true;
            this.tbInformation.Name = "tbInformation";
            this.tbInformation.ReadOnly = true;
            this.tbInformation.Size = new Size(248, 51);
            this.tbInformation.TabIndex = 4;
            // 
            // tbShort
            // 
            this.tbShort.Location = new Point(93, 13);
            this.tbShort.Name = "tbShort";
            this.tbShort.ReadOnly = true;
            this.tbShort.Size = new Size(248, 20);
            this.tbShort.TabIndex = 3;
            // 
            // lblInformation
            // 
            this.lblInformation.AutoSize = true;
            this.lblInformation.Location = new Point(32, 71);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new Size(53, 13);
            this.lblInformation.TabIndex = 2;
            this.lblInformation.Text = "Information:";
            // 
            // lblShort
            // 
            this.lblShort.AutoSize = true;
            this.lblShort.Location = new Point(4, 16);
            this.lblShort.Name = "lblShort";
            this.lblShort.Size = new Size(83, 13);
            this.lblShort.TabIndex = 1;
            this.lblShort.Text = "Short keyword:";
            // 
            // pnTelegramDescription
            // 
            this.pnTelegramDescription.Location = new Point(529, 191);
            this.pnTelegramDescription.Name = "pnTelegramDescription";
            this.pnTelegramDescription.Size = new Size(335, 160);
            this.pnTelegramDescription.TabIndex = 18;
            // 
            // lblFree
            // 
            this.lblFree.AutoSize = true;
            this.lblFree.Location = new Point(3, 102);
            this.lblFree.Name = "lblFree";
            this.lblFree.Size = new Size(51, 13);
            this.lblFree.TabIndex = 0;
            this.lblFree.Text = "Free text:";
            // 
            // tbFree
            // 
            this.tbFree.Location = new Point(104, 99);
            this.tbFree.Multiline = true;
            this.tbFree.Name = "tbFree";
            this.tbFree.ReadOnly = true;
            this.tbFree.Size = new Size(278, 48);
            this.tbFree.TabIndex = 1;
            // 
            // pnTelegramMsg
            // 
            this.pnTelegramMsg.Controls.Add(this.lblFree);
            this.pnTelegramMsg.Controls.Add(this.pnDescription);
            this.pnTelegramMsg.Controls.Add(this.tbFree);
            this.pnTelegramMsg.Location = new Point(529, 4);
            this.pnTelegramMsg.Name = "pnTelegramMsg";
            this.pnTelegramMsg.Size = new Size(385, 150);
            this.pnTelegramMsg.TabIndex = 20;
            // 
            // pnDescription
            // 
            this.pnDescription.Location = new Point(0, 0);
            this.pnDescription.Name = "pnDescription";
            this.pnDescription.Size = new Size(335, 93);
            this.pnDescription.TabIndex = 2;
            // 
            // lblPanelPosition
            // 
            this.lblPanelPosition.AutoSize = true;
            this.lblPanelPosition.Location = new Point(110, 1);
            this.lblPanelPosition.Name = "lblPanelPosition";
            this.lblPanelPosition.Size = new Size(22, 13);
            this.lblPanelPosition.TabIndex = 21;
            this.lblPanelPosition.Text = "X";
            this.lblPanelPosition.Visible = false;
            // 
            // lblSizeMarker
            // 
            this.lblSizeMarker.AutoSize = true;
            this.lblSizeMarker.Location = new Point(500, 220);
            this.lblSizeMarker.Name = "lblSizeMarker";
            this.lblSizeMarker.Size = new Size(22, 13);
            this.lblSizeMarker.TabIndex = 22;
            this.lblSizeMarker.Text = "X";
            this.lblSizeMarker.Visible = false;
            // 
            // lblLong
            // 
            this.lblLong.AutoSize = true;
            this.lblLong.Location = new Point(5, 45);
            this.lblLong.Name = "lblLong";
            this.lblLong.Size = new Size(80, 13);
            this.lblLong.TabIndex = 5;
            this.lblLong.Text = "Long keyword:";
            // 
            // tbLong
            // 
            this.tbLong.Location = new Point(93, 42);
            this.tbLong.Name = "tbLong";
            this.tbLong.ReadOnly = true;
            this.tbLong.Size = new Size(248, 20);
            this.tbLong.TabIndex = 6;
            // 
            // TelegramDetailsDlg
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnNo;
            this.ClientSize = new Size(933, 428);
            this.Controls.Add(this.pnTelegramMsg);
            this.Controls.Add(this.lblPanelPosition);
            this.Controls.Add(this.pnTelegramDescription);
            this.Controls.Add(this.pnTelegramInformation);
            this.Controls.Add(this.pnLocation);
            this.Controls.Add(this.verticalLine);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.horizontalLine);
            this.Controls.Add(this.lvMenu);
            this.Controls.Add(this.lblSizeMarker);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TelegramDetailsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Telegram details";
            this.Load += new EventHandler(this.TelegramDetailsDlg_Load);
            this.pnLocation.ResumeLayout(false);
            this.pnLocation.PerformLayout();
            this.pnTelegramInformation.ResumeLayout(false);
            this.pnTelegramInformation.PerformLayout();
            this.pnTelegramMsg.ResumeLayout(false);
            this.pnTelegramMsg.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
