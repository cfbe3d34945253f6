/*
 * Shows a sequence of status telegrams as a three-column list of time, direction and status,
 * coloring rows from the status description attached to each telegram. The list is rebuilt from
 * scratch whenever SetTelegrams is called and again when the control loads. The Add and Remove
 * methods pass event handlers straight through to the inner list view, since it is private.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Gui;
using BosMon.UserManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VehiclesWindow
{
    sealed class TelegramListView : UserControl
    {
        private IEnumerable<StatusTelegram> telegrams;

        /// <summary>
        /// Must be set before any non-empty list is filled, since every row's time text uses its
        /// time format.
        /// </summary>
        public MdiFormSettings dateFormatter;

        private IContainer components;

        private BosMonListView listView;

        private ColumnHeader timeColumn;

        private ColumnHeader directionColumn;

        private ColumnHeader statusColumn;

        public TelegramListView()
        {
            InitializeComponent();
        }

        public IEnumerable<StatusTelegram> GetTelegrams()
        {
            return telegrams;
        }

        /// <summary>
        /// Keeps the sequence and fills at once; Load enumerates it again, so the sequence must be
        /// re-enumerable.
        /// </summary>
        public void SetTelegrams(IEnumerable<StatusTelegram> value)
        {
            telegrams = value;
            FillList(value);
        }

        public void AddMouseLeaveHandler(EventHandler handler)
        {
            listView.MouseLeave += handler;
        }

        public void RemoveMouseLeaveHandler(EventHandler handler)
        {
            listView.MouseLeave -= handler;
        }

        public void AddMouseEnterHandler(EventHandler handler)
        {
            listView.MouseEnter += handler;
        }

        public void RemoveMouseEnterHandler(EventHandler handler)
        {
            listView.MouseEnter -= handler;
        }

        public void AddMouseDoubleClickHandler(MouseEventHandler handler)
        {
            listView.MouseDoubleClick += handler;
        }

        public void RemoveMouseDoubleClickHandler(MouseEventHandler handler)
        {
            listView.MouseDoubleClick -= handler;
        }

        public void AddMouseDownHandler(MouseEventHandler handler)
        {
            listView.MouseDown += handler;
        }

        public void RemoveMouseDownHandler(MouseEventHandler handler)
        {
            listView.MouseDown -= handler;
        }

        public void AddDoubleClickHandler(EventHandler handler)
        {
            listView.DoubleClick += handler;
        }

        public void RemoveDoubleClickHandler(EventHandler handler)
        {
            listView.DoubleClick -= handler;
        }

        /// <summary>
        /// Clears and refills between SuspendLayout and ResumeLayout, resuming in finally even if a
        /// row throws; null items leave the list empty.
        /// </summary>
        private void FillList(IEnumerable<StatusTelegram> items)
        {
            listView.SuspendLayout();
            try
            {
                listView.Items.Clear();
                if (items != null)
                {
                    foreach (StatusTelegram item in items)
                    {
                        VehicleWithStatusDescription vehicleWithStatusDescription = item.Extensions[ResourceStrings.pe(-1305860098)] as VehicleWithStatusDescription;
                        string[] columns = new string[3];
                        // Timestamp is taken as DateTime ticks.
                        columns[0] = new DateTime(item.Timestamp).ToString(dateFormatter.GetTimeFormat());
                        string direction;
                        // Any nonzero direction gets one label and zero gets the other.
                        if (item.Direction != 0)
                        {
                            direction = ResourceStrings.pe(-1305860152);
                        }
                        else
                        {
                            direction = ResourceStrings.pe(-1305860133);
                        }
                        columns[1] = direction;
                        // Falls back to the telegram's address when no vehicle status description
                        // is attached, and such rows keep default colors.
                        columns[2] = ((vehicleWithStatusDescription != null) ? vehicleWithStatusDescription.StatusDescription.LongDescription : item.Address);
                        ListViewItem listItem = new ListViewItem(columns);
                        if (vehicleWithStatusDescription != null)
                        {
                            // Color.Empty means no color was set, so the list's own color stays.
                            if (vehicleWithStatusDescription.StatusDescription.BackColor != Color.Empty)
                            {
                                listItem.BackColor = vehicleWithStatusDescription.StatusDescription.BackColor;
                            }
                            if (vehicleWithStatusDescription.StatusDescription.ForeColor != Color.Empty)
                            {
                                listItem.ForeColor = vehicleWithStatusDescription.StatusDescription.ForeColor;
                            }
                        }
                        listView.Items.Add(listItem);
                    }
                }
            }
            finally
            {
                listView.ResumeLayout();
            }
            // Only time and direction are fitted to their content; the status column takes the
            // rest through AutoSizeLastColumn.
            listView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            listView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private void TelegramListView_Load(object sender, EventArgs e)
        {
            FillList(GetTelegrams());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fill-docked, single-select details list with its three columns and hooks
        /// TelegramListView_Load to Load.
        /// </summary>
        private void InitializeComponent()
        {
            listView = new BosMonListView();
            timeColumn = new ColumnHeader();
            directionColumn = new ColumnHeader();
            statusColumn = new ColumnHeader();
            SuspendLayout();
            listView.AutoSizeLastColumn = true;
            listView.BorderStyle = BorderStyle.None;
            listView.Columns.AddRange(new ColumnHeader[3] { timeColumn, directionColumn, statusColumn });
            listView.Dock = DockStyle.Fill;
            listView.DoubleClickActivation = false;
            listView.FullRowSelect = true;
            listView.GridLines = true;
            listView.HideSelection = false;
            listView.Location = new Point(0, 0);
            listView.MultiSelect = false;
            listView.Name = ResourceStrings.pe(-1305860182);
            listView.Size = new Size(217, 210);
            listView.TabIndex = 0;
            listView.UseCompatibleStateImageBehavior = false;
            listView.View = View.Details;
            timeColumn.Text = ResourceStrings.pe(-1305860165);
            directionColumn.Text = ResourceStrings.pe(-1305860212);
            directionColumn.Width = 80;
            statusColumn.Text = ResourceStrings.pe(-1305860195);
            statusColumn.Width = 77;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(listView);
            Name = ResourceStrings.pe(-1305860242);
            Size = new Size(217, 210);
            Load += new EventHandler(TelegramListView_Load);
            ResumeLayout(false);
        }
    }
}
