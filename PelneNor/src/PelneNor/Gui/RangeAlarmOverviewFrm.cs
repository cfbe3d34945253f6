/*
 * Shows a small popup listing each range alarm handler that has a telegram source, with an icon
 * column for its alarm state: idle, ok or failed. On Load the rows are built once from the range
 * alarm processor fetched in the constructor, and each row keeps its handler in Tag. The icons are
 * set straight away. After that, a one-second timer only refreshes the icons, so handlers
 * registered later appear only after the window is opened again. The window closes itself as soon
 * as it is deactivated or left.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Gui;
using PelneNor.RangeAlarm;

// ReSharper disable once CheckNamespace
namespace PelneNor.Gui
{
    /// <summary>
    /// Popup window showing the state of the registered range alarms.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class RangeAlarmOverviewFrm : Form
    {
        #region members

        /// <summary>
        /// Supplies the handlers listed in RepopulateList; it is fetched once in the constructor
        /// from WaveDemodController.GetInstance().
        /// </summary>
        private IRangeAlarmEventProcessor m_alarmEventProcessor;

        #endregion

        #region data members

        private IContainer components;

        private ColumnHeader HDR_DESCRIPTION;
        private ColumnHeader HDR_IMAGE;
        private BosMonListView LVW_ALARM_OVERVIEW;
        private Timer TMR_UPDATE;

        #endregion

        private ImageList imageList;

        /// <summary>
        /// Construct new overview window instance
        /// </summary>
        public RangeAlarmOverviewFrm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            m_alarmEventProcessor = WaveDemodController.GetInstance().GetRangeAlarm();
            LVW_ALARM_OVERVIEW.CheckBoxes = false;
        }

        private void RepopulateList()
        {
            LVW_ALARM_OVERVIEW.BeginUpdate();
            try
            {
                LVW_ALARM_OVERVIEW.Items.Clear();
                LVW_ALARM_OVERVIEW.Groups.Clear();
                ListViewGroup alarmsGroup = new ListViewGroup(Strings.ALARMDLG_REGISTERED_ALARMS);
                LVW_ALARM_OVERVIEW.Groups.Add(alarmsGroup);

                // Copies the handlers into an array first, so the loop works on a fixed snapshot
                // of the collection.
                IRangeAlarmHandler[] handlers = m_alarmEventProcessor.Handlers.ToArray();
                for (int i = 0; i < handlers.Length; i++)
                {
                    IRangeAlarmHandler handler = handlers[i];
                    // Handlers without a telegram source get no row, so a row index need not equal
                    // the handler's index.
                    if (handler.TryGetTelegramSource(out ITelegramSource source) == false)
                    {
                        continue;
                    }

                    ListViewItem item = new ListViewItem(source.SourceDescription, alarmsGroup);
                    // The empty second column holds only the state icon; OnUpdateList reads it as
                    // SubItems[1] and caches the last shown state in its Tag.
                    ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, string.Empty);
                    item.SubItems.Add(subItem);

                    // The handler stays on the row so the timer refresh can ask for its current
                    // state.
                    item.Tag = handler;
                    LVW_ALARM_OVERVIEW.Items.Add(item);
                }
            }
            finally
            {
                LVW_ALARM_OVERVIEW.EndUpdate();
            }
        }

        private void OnUpdateList()
        {
            for (int idx = 0; idx < LVW_ALARM_OVERVIEW.Items.Count; idx++)
            {
                ListViewItem item = LVW_ALARM_OVERVIEW.Items[idx];
                IRangeAlarmHandler handler = (IRangeAlarmHandler)item.Tag;
                ListViewItem.ListViewSubItem subItem = item.SubItems[1];

                // Skips rows whose cached state equals the current one, so an icon is only redrawn
                // on a change; a null Tag, as on the first pass after RepopulateList, always falls
                // through.
                if (subItem.Tag != null && (RANGE_ALARM_STATE)subItem.Tag == handler.AlarmState)
                {
                    continue;
                }

                subItem.Tag = handler.AlarmState;
                BosMonListView.LV_ITEM lvItem = new BosMonListView.LV_ITEM
                {
                    iItem = idx,
                    iSubItem = 1,
                    pszText = string.Empty,
                    mask = 3u
                };
                // Image indices follow the ImageList keys set in InitializeComponent: Ok maps to
                // 1, Failed maps to 2, and every other state maps to the idle image 0.
                switch (handler.AlarmState)
                {
                    case RANGE_ALARM_STATE.Ok:
                        lvItem.iImage = 1;
                        break;
                    case RANGE_ALARM_STATE.Failed:
                        lvItem.iImage = 2;
                        break;
                    default:
                        lvItem.iImage = 0;
                        break;
                }

                // Sets the sub-item image through a native message on the list view handle,
                // addressed by row index idx and column 1, so the row order must match Items.
                BosMonListView.SendMessage(LVW_ALARM_OVERVIEW.Handle, 4102, 0, ref lvItem);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RangeAlarmOverviewFrm));
            this.imageList = new ImageList(this.components);
            this.LVW_ALARM_OVERVIEW = new BosMonListView();
            this.HDR_DESCRIPTION = new ColumnHeader();
            this.HDR_IMAGE = new ColumnHeader();
            this.TMR_UPDATE = new Timer(this.components);
            this.SuspendLayout();
            // 
            // imageList
            // 
            for (int i = 0; i < 3; i++) this.imageList.Images.Add(new Bitmap(16, 16)); // the image resources are not in the repo: blank placeholders
            this.imageList.TransparentColor = Color.Transparent;
            this.imageList.Images.SetKeyName(0, "btn_idle.bmp");
            this.imageList.Images.SetKeyName(1, "btn_ok.bmp");
            this.imageList.Images.SetKeyName(2, "btn_alarm.bmp");
            // 
            // LVW_ALARM_OVERVIEW
            // 
            this.LVW_ALARM_OVERVIEW.BorderStyle = BorderStyle.None;
            this.LVW_ALARM_OVERVIEW.Columns.AddRange(new ColumnHeader[] {
            this.HDR_DESCRIPTION,
            this.HDR_IMAGE});
            this.LVW_ALARM_OVERVIEW.Dock = DockStyle.Fill;
            this.LVW_ALARM_OVERVIEW.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LVW_ALARM_OVERVIEW.FullRowSelect = true;
            this.LVW_ALARM_OVERVIEW.HeaderStyle = ColumnHeaderStyle.None;
            this.LVW_ALARM_OVERVIEW.HideSelection = false;
            this.LVW_ALARM_OVERVIEW.Location = new Point(0, 0);
            this.LVW_ALARM_OVERVIEW.MultiSelect = false;
            this.LVW_ALARM_OVERVIEW.Name = "LVW_ALARM_OVERVIEW";
            this.LVW_ALARM_OVERVIEW.Size = new Size(192, 166);
            this.LVW_ALARM_OVERVIEW.SmallImageList = this.imageList;
            this.LVW_ALARM_OVERVIEW.TabIndex = 1;
            this.LVW_ALARM_OVERVIEW.UseCompatibleStateImageBehavior = false;
            this.LVW_ALARM_OVERVIEW.View = View.Details;
            // 
            // HDR_DESCRIPTION
            // 
            this.HDR_DESCRIPTION.Width = 145;
            // 
            // HDR_IMAGE
            // 
            this.HDR_IMAGE.Width = 20;
            // 
            // TMR_UPDATE
            // 
            this.TMR_UPDATE.Enabled = true;
            this.TMR_UPDATE.Interval = 1000;
            this.TMR_UPDATE.Tick += new EventHandler(this.OnUpdateTimerElapsed);
            // 
            // RangeAlarmOverviewFrm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(192, 166);
            this.ControlBox = false;
            this.Controls.Add(this.LVW_ALARM_OVERVIEW);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RangeAlarmOverviewFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Deactivate += new EventHandler(OnDeactivate);
            this.Load += new EventHandler(OnListLoad);
            this.Leave += new EventHandler(this.OnWindowClosing);
            this.ResumeLayout(false);
        }

        #endregion

        private void OnWindowClosing(object sender, EventArgs e)
        {
            Close();
        }

        #region Event handling ............................................................

        // ReSharper disable once InconsistentNaming
        private void OnUpdateTimerElapsed(object sender, EventArgs e)
        {
            OnUpdateList();
        }

        /// <summary>
        /// Closing on deactivation makes the popup disappear as soon as focus moves to another
        /// window.
        /// </summary>
        private void OnDeactivate(object sender, EventArgs e)
        {
            Close();
        }

        private void OnListLoad(object sender, EventArgs e)
        {
            RepopulateList();
            // Runs the icon update once right away, so states show before the first timer tick one
            // second later.
            OnUpdateList();
            // Sizes the icon column to its content, then narrows it by 2 pixels.
            LVW_ALARM_OVERVIEW.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            LVW_ALARM_OVERVIEW.Columns[1].Width -= 2;
        }

        #endregion
    }
}
