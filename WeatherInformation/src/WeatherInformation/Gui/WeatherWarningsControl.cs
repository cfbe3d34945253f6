/*
 * Shows the weather warnings held by the host's event processor in a one-column XPTable, one row
 * per warning, filtered by the chosen cell ids and minimum severity and coloured by severity. A
 * font embedded in the assembly is loaded once into a static private collection, and the two
 * static heading fonts built from it are shared by every instance and handed to the cell renderer.
 * The constructor looks up the processor. Load builds the column, fills the rows, subscribes to
 * change events and only then lets the property setters refilter. Destroying the handle undoes the
 * subscription, and change events raised off the UI thread are marshalled back with BeginInvoke.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.Prefs;
using BosMon.Plugins;
using System.Drawing.Text;
using XPTable.Events;
using XPTable.Models;
using XPTable.Renderers;

namespace WeatherInformation.Gui
{
    public class WeatherWarningsControl : UserControl
    {
        public WeatherWarningsControl() 
        {
            InitializeComponent();

            // The collection is static, so only the first instance created in the process loads
            // the embedded font.
            if (WeatherWarningsControl.m_fonts.Families.Length == 0)
                LoadFonts();

            // The first heading uses the first family of the private collection, which is why the
            // fonts must be loaded before this line.
            if (m_heading1 == null)
                m_heading1 = new Font(m_fonts.Families[0], 20.0f);
            if (m_heading2 == null)
                m_heading2 = new Font(Res.GetString(Res.WeatherInformationPlugin_ImperialBold), 8, FontStyle.Bold);
            // Without a host the processor stays null, so Load neither fills the table nor
            // subscribes, and the property setters only store their values.
            if (BosMon.BosMonClasses.Host != null)
                m_eventProcessor = (IWeatherWarningsEventProcessor)BosMon.BosMonClasses.Host.GetEventProcessor(WeatherEventProcessor.processorName);
        }

        private IWeatherWarningsEventProcessor m_eventProcessor;

        /// <summary>
        /// These are static, so every instance shares them and they are never disposed here.
        /// </summary>
        private static PrivateFontCollection m_fonts = new PrivateFontCollection();
        private static Font m_heading1;
        private static Font m_heading2;

        /// <summary>
        /// Setting this before Load, or without an event processor, only stores the value; after
        /// Load it refilters at once. Null shows warnings from every cell.
        /// </summary>
        public string[] CellIds
        {
            get { return m_cellIds; }
            set 
            {
                m_cellIds = value;
                if (m_readyToPopulate)
                    UpdateWarnings();
            }
        }

        /// <summary>
        /// Warnings whose Severity compares below this value are skipped; the default Minor admits
        /// Minor and everything ordered above it.
        /// </summary>
        public WeatherWarningSeverity MinSeverity
        {
            get { return m_minSeverity; }
            set
            {
                m_minSeverity = value;
                if (m_readyToPopulate)
                    UpdateWarnings();
            }
        }

        /// <summary>
        /// The menu is attached to the inner table, because the table fills the whole control and
        /// receives the right-clicks.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get { return m_mainLV.ContextMenuStrip; }
            set { m_mainLV.ContextMenuStrip = value; }
        }

        private string[] m_cellIds;
        private bool m_readyToPopulate = false;
        private WeatherWarningSeverity m_minSeverity = WeatherWarningSeverity.Minor;

        protected bool m_added = false;

        /// <summary>
        /// The rows are rebuilt in this model on every refresh, and the column model holds the
        /// single column that BuildWarningsLV adds.
        /// </summary>
        private TableModel m_tempTelegramEnvironment = new TableModel();
        private ColumnModel m_blankWeatherResultEnvironment = new ColumnModel();
        /// <summary>
        /// Stretches the single column to the usable width: for a client width of 300 with a
        /// 17-pixel scroll bar visible, the column gets 300 - 17 - 5 = 278. The column-count guard
        /// makes Resize events that arrive before Load do nothing.
        /// </summary>
        private void ReSizeSubjectLine()
        {
            if (m_blankWeatherResultEnvironment != null && m_blankWeatherResultEnvironment.Columns.Count > 0)
            {
                // We assume the first TelegramListViewItem is the Subject
                Size s = m_mainLV.ClientSize;
                int w = s.Width;
                if (m_mainLV.VScroll)
                    w -= SystemInformation.VerticalScrollBarWidth;
                w -= 5;
                m_blankWeatherResultEnvironment.Columns[0].Width = w;
            }
        }
        // The standard issue font collection doesn't have the one we want; this method installs the one we want.
        private static void AddFont(PrivateFontCollection collection, string resourceName)
        {
            // Get the font
            byte[] font4embed = GetResourceAsBinary(System.Reflection.Assembly.GetExecutingAssembly(), resourceName);

            // Put the font data in a block of memory
            IntPtr block_of_memory = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(font4embed.Length);

            // Install it
            System.Runtime.InteropServices.Marshal.Copy(font4embed, 0, block_of_memory, font4embed.Length);
            // The pointer and length must match the copied bytes, because the collection reads the
            // font data straight from this block.
            collection.AddMemoryFont(block_of_memory, font4embed.Length);
            // The collection reads the font from this memory for as long as it lives (the whole
            // process, as it is static), so the memory is not freed.
        }
        // An asbinary method that gets the resource from our assembly regardless of who is calling us
        private static byte[] GetResourceAsBinary(System.Reflection.Assembly assembly, string resourceName)
        {
            // A null stream means no resource has that name; the error names the resource instead
            // of failing later on a null stream.
            System.IO.Stream stm = assembly.GetManifestResourceStream(resourceName);
            if (stm == null)
                throw new Exception(String.Format(Res.GetString(Res.WeatherInformationPlugin_NoSuchEmbededResource), resourceName));
            byte[] bin = new byte[stm.Length];
            stm.Read(bin, 0, (int)stm.Length);
            stm.Close();
            return bin;
        }
        /// <summary>
        /// Adds a column on each call, so it is called only once, from Load. The renderer draws
        /// each cell from the three-string array built in UpdateWarnings, using the two heading
        /// fonts.
        /// </summary>
        private void BuildWarningsLV()
        {
            // Initial frame
            m_mainLV.TableModel = m_tempTelegramEnvironment;
            m_mainLV.ColumnModel = m_blankWeatherResultEnvironment;
            m_blankWeatherResultEnvironment.Columns.Add(new TextColumn(Res.GetString(Res.WeatherWarningEditor_NoWarnings)));
            m_blankWeatherResultEnvironment.Columns[0].Renderer = new TwoLineCellRenderer(m_heading1, m_heading2);
        }
        /// <summary>
        /// True when every bit of member is also set in group.
        /// </summary>
        private bool Includes(WeatherWarningGroup group, WeatherWarningGroup member)
        {
            return ((group & member) == member);
        }
        /// <summary>
        /// The flags are tested in a fixed order and the first match wins, so a group combining
        /// Thunderstorm and Hail is named Thunderstorm.
        /// </summary>
        private string GroupName(WeatherWarningGroup group)
        {
            if (Includes(group, WeatherWarningGroup.Thunderstorm))
                return Res.GetString(Res.WeatherWarningGroup_Thundershtorm);
            if (Includes(group, WeatherWarningGroup.Tornado))
                return Res.GetString(Res.WeatherWarningGroup_Tornado);
            if (Includes(group, WeatherWarningGroup.Hail))
                return Res.GetString(Res.WeatherWarningGroup_Hail);
            if (Includes(group, WeatherWarningGroup.Wind))
                return Res.GetString(Res.WeatherWarningGroup_Wind);
            if (Includes(group, WeatherWarningGroup.Glaze))
                return Res.GetString(Res.WeatherWarningGroup_Glaze);
            if (Includes(group, WeatherWarningGroup.Snowdrift))
                return Res.GetString(Res.WeatherWarningGroup_Snowdrift);
            if (Includes(group, WeatherWarningGroup.Fog))
                return Res.GetString(Res.WeatherWarningGroup_Fog);
            if (Includes(group, WeatherWarningGroup.Snowfall))
                return Res.GetString(Res.WeatherWarningGroup_Snowfall);
            if (Includes(group, WeatherWarningGroup.Rain))
                return Res.GetString(Res.WeatherWarningGroup_Rain);
            if (Includes(group, WeatherWarningGroup.Frost))
                return Res.GetString(Res.WeatherWarningGroup_Frost);
            if (Includes(group, WeatherWarningGroup.Heat))
                return Res.GetString(Res.WeatherWarningGroup_Heat);
            if (Includes(group, WeatherWarningGroup.Thaw))
                return Res.GetString(Res.WeatherWarningGroup_Thaw);
            if (Includes(group, WeatherWarningGroup.None))
                return String.Empty;
            else
                return Res.GetString(Res.WeatherWarningGroup_Error);
        }
        /// <summary>
        /// Rebuilds all rows from the processor's full list, so it needs a non-null
        /// m_eventProcessor; callers in this class check for that before calling. The rows are
        /// cleared first, so when GetWarnings returns null the table stays empty and the column is
        /// not resized.
        /// </summary>
        public void UpdateWarnings()
        {
            m_tempTelegramEnvironment.Rows.Clear();

            IWeatherWarning[] warnings = m_eventProcessor.GetWarnings();
            if (warnings != null)
            {
                // BeginUpdate holds back repainting while rows are added, and the finally block
                // makes sure painting resumes even if a warning throws part-way.
                m_mainLV.BeginUpdate();
                try
                {
                    foreach (IWeatherWarning warning in warnings)
                    {
                        // Only show warnings in the selected regions
                        if (m_cellIds != null)
                            if (Array.IndexOf<string>(m_cellIds, warning.CellId) < 0)
                                continue;
                        // Only show warnings above the indicated severity
                        if (warning.Severity < m_minSeverity)
                            continue;

                        Row row = new Row();
                        m_tempTelegramEnvironment.Rows.Add(row);

                        // Onset and expiry are converted from UTC to local time and formatted with
                        // the date pattern from the resources.
                        string additionalText = warning.ToString()
                            + Res.GetString(Res.WeatherWarningEditor_Area)
                            + warning.AreaDescription
                            + Res.GetString(Res.WeatherWarningEditor_Onset)
                            + warning.UtcOnset.ToLocalTime().ToString(Res.GetString(Res.WeatherWarningEditor_DateFormat))
                            + Res.GetString(Res.WeatherWarningEditor_Expires)
                            + warning.UtcExpires.ToLocalTime().ToString(Res.GetString(Res.WeatherWarningEditor_DateFormat))
                            + Res.GetString(Res.WeatherWarningEditor_tr_td_a);
                        // The cell value is an array of group name, headline and detail text, in
                        // that order, which is the shape the two-line renderer draws.
                        Cell lvi = new Cell((object)new string[] { GroupName(warning.Group), warning.Headline, additionalText });
                        lvi.ToolTipText = warning.Headline + Res.GetString(Res.WeatherWarningEditor_BR) + additionalText;

                        Cell color = new Cell();
                        // Minor gets yellow, Moderate orange, Severe red and Extreme violet; any
                        // other value keeps the default background.
                        switch (warning.Severity)
                        {
                            case WeatherWarningSeverity.Minor:
                                lvi.BackColor = color.BackColor = Color.Yellow;
                                break;
                            case WeatherWarningSeverity.Moderate:
                                lvi.BackColor = color.BackColor = Color.Orange;
                                break;
                            case WeatherWarningSeverity.Severe:
                                lvi.BackColor = color.BackColor = Color.Red;
                                break;
                            case WeatherWarningSeverity.Extreme:
                                lvi.BackColor = color.BackColor = Color.Violet;
                                break;
                        }

                        row.Cells.Add(lvi);
                    }
                }
                finally
                {
                    m_mainLV.EndUpdate();
                }

                // The row count can show or hide the vertical scroll bar, which changes the width
                // the column may take.
                ReSizeSubjectLine();
            }
        }
        /// <summary>
        /// The event may be raised on another thread. BeginInvoke queues the refresh on the UI
        /// thread without blocking the raiser, and the event arguments are ignored because the
        /// whole list is rebuilt.
        /// </summary>
        private void WarningsEventHandler(object sender, WeatherWarningsModifiedEventArgs whnmea)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(UpdateWarnings));
                return;
            }
            UpdateWarnings();
        }
        private void LoadFonts()
        {
            AddFont(m_fonts, Res.GetString(Res.WeatherInformationPlugin_Imperial));
        }

        /// <summary>
        /// The handler is subscribed after the first fill, and m_readyToPopulate is set last, so
        /// property setters refilter only once the model exists, and only with an event processor.
        /// </summary>
        private void WeatherWarningsControl_Load(object sender, EventArgs e)
        {
            BuildWarningsLV();
            // This sizes the column to the current width even when no processor exists and no rows
            // are added.
            ReSizeSubjectLine();
            if (m_eventProcessor != null)
            {
                UpdateWarnings();
                m_eventProcessor.WarningsModifiedEvent += WarningsEventHandler;
            }
            m_readyToPopulate = m_eventProcessor != null;
        }

        private void m_mainLV_Resize(object sender, EventArgs e)
        {
            ReSizeSubjectLine();
        }

        private void m_mainLV_ItemClick(object sender, CellClickEventArgs e)
        {
            e.SetHandled(true);
        }

        /// <summary>
        /// The flag is cleared before unsubscribing, so setters called from now on only store their
        /// values, and the processor's event no longer keeps a reference to this control.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            m_readyToPopulate = false;

            if (m_eventProcessor != null)
                m_eventProcessor.WarningsModifiedEvent -= WarningsEventHandler;

            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Table m_mainLV;

        /// <summary>
        /// Sets up the table to fill the control with no header and tooltips on, and wires the
        /// CellClick, Resize and Load handlers that drive the logic above.
        /// </summary>
        private void InitializeComponent()
        {
            DataSourceColumnBinder columnLayout1 = new DataSourceColumnBinder();
            DragDropRenderer colorRule1 = new DragDropRenderer();
            this.m_mainLV = new Table();
            ((System.ComponentModel.ISupportInitialize)(this.m_mainLV)).BeginInit();
            this.SuspendLayout();
            // 
            // m_mainLV
            // 
            this.m_mainLV.GridLines = GridLines.Both;
            this.m_mainLV.GridColor = System.Drawing.Color.Black;
            this.m_mainLV.DataMember = null;
            this.m_mainLV.DataSourceColumnBinder = columnLayout1;
            this.m_mainLV.Dock = System.Windows.Forms.DockStyle.Fill;
            colorRule1.ForeColor = System.Drawing.Color.Red;
            this.m_mainLV.DragDropRenderer = colorRule1;
            this.m_mainLV.EnableToolTips = true;
            this.m_mainLV.FullRowSelect = true;
            this.m_mainLV.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_mainLV.Location = new System.Drawing.Point(0, 0);
            this.m_mainLV.Name = "m_mainLV";
            this.m_mainLV.NoItemsText = "No weather warnings";
            this.m_mainLV.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_mainLV.Size = new System.Drawing.Size(150, 150);
            this.m_mainLV.TabIndex = 1;
            this.m_mainLV.Text = "Weather warnings";
            this.m_mainLV.BorderColor = System.Drawing.Color.Black;
            this.m_mainLV.CellClick += new CellClickEventHandler(this.m_mainLV_ItemClick);
            this.m_mainLV.Resize += new System.EventHandler(this.m_mainLV_Resize);
            // 
            // WeatherWarningsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_mainLV);
            this.Name = "WeatherWarningsControl";
            this.Load += new System.EventHandler(this.WeatherWarningsControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_mainLV)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
