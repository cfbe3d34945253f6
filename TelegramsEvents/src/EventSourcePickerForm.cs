/*
 * Modal picker that lists the controller's event source providers with their icons and lets the
 * user choose one. The list is filled on load. Each selection change stores the chosen provider or
 * clears it, and OK or a double-click closes with DialogResult.OK so the caller can read
 * GetSelectedProvider.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;
using TelegramsEvents.EventSources;

internal sealed class EventSourcePickerForm : Form
{
    private TelegramsPluginController m_TelegramsEvents;

    private IEventSourceProvider m_EventSourceProvider;

    private IContainer components;

    private Button m_OKButton;

    private Button m_CancelButton;

    private BosMonListView m_ListView;

    private ImageList m_ImageList;

    private ColumnHeader m_ColumnHeader;

    private BosMonSectionBox m_BosMonSectionBox1;

    public EventSourcePickerForm(TelegramsPluginController telegramsEvents)
    {
        this.m_TelegramsEvents = telegramsEvents;
        this.InitializeComponent();
        // Preset so that closing by any other path reports Cancel.
        this.DialogResult = DialogResult.Cancel;
    }

    public IEventSourceProvider GetSelectedProvider()
    {
        return this.m_EventSourceProvider;
    }

    private void AlarmActionEventSelectForm_Load(object sender, EventArgs e)
    {
        ((ListView)this.m_ListView).BeginUpdate();
        try
        {
            IEventSourceProvider[] eventSourceProviders = this.m_TelegramsEvents.GetEventSourceProviders();
            IEventSourceProvider[] array = eventSourceProviders;
            int num = 0;
            IEventSourceProvider eventSourceProvider;
            while (num < array.Length)
            {
                eventSourceProvider = array[num];
                ListViewItem value = new ListViewItem(eventSourceProvider.Name);
                // Icons are keyed by provider name; a provider without an image gets no icon.
                if (eventSourceProvider.Image != null)
                {
                    this.m_ImageList.Images.Add(eventSourceProvider.Name, eventSourceProvider.Image);
                    value.ImageKey = eventSourceProvider.Name;
                }
                // The provider rides in Tag so the selection handler can read it back.
                value.Tag = eventSourceProvider;
                ((ListView)this.m_ListView).Items.Add(value);
                num++;
            }
        }
        finally
        {
            ((ListView)this.m_ListView).EndUpdate();
        }
    }

    /// <summary>
    /// OK is enabled and the provider stored only when exactly one item is selected; otherwise both
    /// are cleared, so GetSelectedProvider returns null.
    /// </summary>
    private void m_ListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (((ListView)this.m_ListView).SelectedItems.Count == 1)
        {
            this.m_OKButton.Enabled = true;
            this.m_EventSourceProvider = (((ListView)this.m_ListView).SelectedItems[0].Tag as IEventSourceProvider);
            return;
        }
        this.m_EventSourceProvider = null;
        this.m_OKButton.Enabled = false;
    }

    private void m_CancelButton_Click(object sender, EventArgs e)
    {
        ((Form)this).Close();
    }

    private void m_OKButton_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
        ((Form)this).Close();
    }

    /// <summary>
    /// Closes with OK without checking the selection; the result is whatever provider the last
    /// selection change stored.
    /// </summary>
    private void m_ListView_DoubleClick(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
        ((Form)this).Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: the list fills a titled section box, OK starts disabled, Enter and Escape
    /// map to OK and Cancel, and the Load handler fills the list.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.m_OKButton = new Button();
        this.m_CancelButton = new Button();
        this.m_ListView = new BosMonListView();
        this.m_ColumnHeader = new ColumnHeader();
        this.m_ImageList = new ImageList(this.components);
        this.m_BosMonSectionBox1 = new BosMonSectionBox();
        this.m_BosMonSectionBox1.ContentsPanel.SuspendLayout();
        ((Control)this.m_BosMonSectionBox1).SuspendLayout();
        base.SuspendLayout();
        this.m_OKButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this.m_OKButton.Enabled = false;
        this.m_OKButton.Location = new Point(64, 252);
        this.m_OKButton.Name = "m_OKButton";
        this.m_OKButton.Size = new Size(75, 23);
        this.m_OKButton.TabIndex = 0;
        this.m_OKButton.Text = "OK";
        this.m_OKButton.UseVisualStyleBackColor = true;
        this.m_OKButton.Click += new EventHandler(this.m_OKButton_Click);
        this.m_CancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this.m_CancelButton.DialogResult = DialogResult.Cancel;
        this.m_CancelButton.Location = new Point(145, 252);
        this.m_CancelButton.Name = "m_CancelButton";
        this.m_CancelButton.Size = new Size(75, 23);
        this.m_CancelButton.TabIndex = 1;
        this.m_CancelButton.Text = "&Cancel";
        this.m_CancelButton.UseVisualStyleBackColor = true;
        this.m_CancelButton.Click += new EventHandler(this.m_CancelButton_Click);
        ((ListView)this.m_ListView).BorderStyle = BorderStyle.None;
        ((ListView)this.m_ListView).Columns.AddRange(new ColumnHeader[]
        {
            this.m_ColumnHeader
        });
        ((Control)this.m_ListView).Dock = DockStyle.Fill;
        this.m_ListView.DoubleClickActivation = false;
        this.m_ListView.ForbidEmptySelection = true;
        ((ListView)this.m_ListView).FullRowSelect = true;
        ((ListView)this.m_ListView).HeaderStyle = ColumnHeaderStyle.None;
        ((ListView)this.m_ListView).HideSelection = false;
        ((ListView)this.m_ListView).LargeImageList = this.m_ImageList;
        ((Control)this.m_ListView).Location = new Point(0, 0);
        ((ListView)this.m_ListView).MultiSelect = false;
        ((Control)this.m_ListView).Name = "m_ListView";
        ((Control)this.m_ListView).Size = new Size(215, 214);
        ((ListView)this.m_ListView).SmallImageList = this.m_ImageList;
        ((ListView)this.m_ListView).Sorting = SortOrder.Ascending;
        ((Control)this.m_ListView).TabIndex = 2;
        ((ListView)this.m_ListView).UseCompatibleStateImageBehavior = false;
        ((ListView)this.m_ListView).View = View.Details;
        ((ListView)this.m_ListView).SelectedIndexChanged += new EventHandler(this.m_ListView_SelectedIndexChanged);
        ((Control)this.m_ListView).DoubleClick += new EventHandler(this.m_ListView_DoubleClick);
        this.m_ColumnHeader.Width = 190;
        this.m_ImageList.ColorDepth = ColorDepth.Depth8Bit;
        this.m_ImageList.ImageSize = new Size(24, 24);
        this.m_ImageList.TransparentColor = Color.Transparent;
        ((Control)this.m_BosMonSectionBox1).Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right) | AnchorStyles.Bottom);
        ((Control)this.m_BosMonSectionBox1).BackColor = SystemColors.Window;
        ((UserControl)this.m_BosMonSectionBox1).BorderStyle = BorderStyle.FixedSingle;
        this.m_BosMonSectionBox1.ContentsPanel.Controls.Add(this.m_ListView);
        this.m_BosMonSectionBox1.ContentsPanel.Dock = DockStyle.Fill;
        this.m_BosMonSectionBox1.ContentsPanel.Enabled = true;
        this.m_BosMonSectionBox1.ContentsPanel.Location = new Point(0, 28);
        this.m_BosMonSectionBox1.ContentsPanel.Name = "ContentsPanel";
        this.m_BosMonSectionBox1.ContentsPanel.Size = new Size(215, 214);
        this.m_BosMonSectionBox1.ContentsPanel.TabIndex = 3;
        this.m_BosMonSectionBox1.ContentsPanel.Visible = true;
        ((Control)this.m_BosMonSectionBox1).Location = new Point(3, 2);
        ((Control)this.m_BosMonSectionBox1).Name = "m_BosMonSectionBox1";
        ((Control)this.m_BosMonSectionBox1).Size = new Size(217, 244);
        ((Control)this.m_BosMonSectionBox1).TabIndex = 4;
        this.m_BosMonSectionBox1.Title = "Input Sources";
        base.AcceptButton = this.m_OKButton;
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = this.m_CancelButton;
        base.ClientSize = new Size(224, 282);
        base.Controls.Add(this.m_BosMonSectionBox1);
        base.Controls.Add(this.m_CancelButton);
        base.Controls.Add(this.m_OKButton);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        this.MinimumSize = new Size(240, 320);
        base.Name = "AlarmActionEventSelectForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        base.SizeGripStyle = SizeGripStyle.Hide;
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Event Source Select";
        base.Load += new EventHandler(this.AlarmActionEventSelectForm_Load);
        this.m_BosMonSectionBox1.ContentsPanel.ResumeLayout(false);
        ((Control)this.m_BosMonSectionBox1).ResumeLayout(false);
        base.ResumeLayout(false);
    }
}
