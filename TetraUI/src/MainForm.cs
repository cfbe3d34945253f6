/*
 * An MDI window for TETRA ports that holds a checkbox port list, a line chart and a map. On Load,
 * StartPorts picks the ports whose Id appears in the configuration's window layout, starts their
 * cell information and subscribes to its updates. FormClosing undoes this through StopPorts, and
 * activePorts is the state the two methods share. Reinitialize restarts the ports, then
 * re-registers the map and the web socket and HTTP handlers under paths built from the trimmed
 * window title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BosMon.Exceptions;

internal sealed class MainForm : BosMon.Gui.BosMonMdiForm {
    private readonly PluginHost host = null;
    private readonly MdiFormConfiguration configuration = null;
    private TetraInput.ITetraPort[] activePorts = null;
    private HttpPages.Handlers.IBosMonWsControllerFactory controllerFactory = null;
    private IContainer components;
    private BosMon.Gui.BosMonListView portListView;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private ColumnHeader columnHeader3;
    private ColumnHeader columnHeader4;
    private ColumnHeader columnHeader5;
    private SplitContainer chartMapSplitContainer;
    private ColumnHeader columnHeader6;
    private ContextMenuStrip contextMenu;
    private ToolStripMenuItem secondContextMenuItem;
    private ToolStripMenuItem firstContextMenuItem;
    private ToolStripMenuItem thirdContextMenuItem;
    private SplitContainer mainSplitContainer;
    private MenuStrip menuStrip;
    private ToolStripMenuItem windowMenuItem;
    private ToolStripMenuItem refreshMenuItem;
    private ToolStripMenuItem closeMenuItem;
    private System.Windows.Forms.DataVisualization.Charting.Chart chart;
    private MiscWindows.Gui.MapsControl mapsControl;

    /// <summary>
    /// formConfiguration is checked before pluginHost, and either null throws
    /// BosMonArgumentNullException. Both fields are set before InitializeComponent wires the
    /// handlers that use them.
    /// </summary>
    public MainForm(PluginHost pluginHost, MdiFormConfiguration formConfiguration) : base(StringTable.Get(831894203), formConfiguration) {
        MdiFormConfiguration checkedConfiguration = formConfiguration;
        if (formConfiguration is null) {
            throw new BosMonArgumentNullException(StringTable.Get(831894172));
        }

        configuration = checkedConfiguration;
        PluginHost checkedHost = pluginHost;
        if (checkedHost is null) {
            throw new BosMonArgumentNullException(StringTable.Get(831894120));
        }

        host = checkedHost;
        // Each time the factory runs the lambda, it gets a new CellsWsController.
        controllerFactory = HttpPages.Handlers.BosMonWsControllerBase.CreateFactory(() => new CellsWsController());
        InitializeComponent();
    }

    public void ResetState() { }

    /// <summary>
    /// Ports are stopped before they are restarted, so handlers are not added twice. Handlers are
    /// unregistered before they are registered again, so the same title-based paths are replaced
    /// rather than duplicated. The same web socket path goes to both the public and the private web
    /// server.
    /// </summary>
    private void Reinitialize() {
        StopPorts();
        StartPorts();
        controllerFactory?.UnregisterWsFromHttpWebServer();
        controllerFactory?.UnregisterHttpHandler();
        mapsControl.UnregisterFromHttpServer();
        mapsControl.RegisterAtHttpServer((HttpPages.Handlers.HttpModuleHandler)host.GetLayoutStore(), StringTable.Get(831894143) + base.WindowTitle.Trim());
        controllerFactory.RegisterWsAtHttpWebServer(HttpServer.HttpServerPlugin.GetInstance().PublicWebserver, StringTable.Get(831894095) + this.WindowTitle.Trim() + StringTable.Get(831894104));
        controllerFactory.RegisterWsAtHttpWebServer(HttpServer.HttpServerPlugin.GetInstance().PrivateWebserver, StringTable.Get(831894095) + this.WindowTitle.Trim() + StringTable.Get(831894104));
        controllerFactory.RegisterHttpHandler((HttpPages.Handlers.HttpModuleHandler)host.GetLayoutStore(), StringTable.Get(831894143) + this.WindowTitle.Trim() + StringTable.Get(831894104));
    }

    /// <summary>
    /// Unsubscribes and stops every port, then clears the array, so a second call does nothing.
    /// </summary>
    private void StopPorts() {
        if (activePorts != null) {
            TetraInput.ITetraPort[] tetraPortArray = activePorts;
            for (int i = 0; i < tetraPortArray.Length; i++) {
                TetraInput.ITetraPort port = tetraPortArray[i];
                port.CellsInformation.CellsInformationUpdate -= OnCellsInformationUpdate;
                port.CellsInformation.Stop();
            }

            activePorts = null;
        }
    }

    private void StartPorts() {
        // GetActivePorts is lazy, so ToArray is what actually starts and subscribes the ports.
        // StopPorts should run first, or the previous array is replaced while its ports stay
        // running.
        activePorts = GetActivePorts().ToArray();
    }

    private void OnCellsInformationUpdate(object sender, int value) { }

    private void OnChartResize(object sender, EventArgs e) { }

    /// <summary>
    /// Disposes the container that owns the context menu.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Splits the form into the port list, 343 px wide, and a chart above the map, 99 px tall, with
    /// the chart showing 28 zero points. A user close removes this window's configuration from the
    /// config store. Any close that is not cancelled stops the ports. The menu strip is hidden.
    /// </summary>
    private void InitializeComponent() {
        components = new Container();
        System.Windows.Forms.DataVisualization.Charting.Series series;
        System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
        series = new System.Windows.Forms.DataVisualization.Charting.Series();
        System.Windows.Forms.DataVisualization.Charting.DataPoint point28;
        System.Windows.Forms.DataVisualization.Charting.DataPoint point1 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point2 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point3 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point4 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point5 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point6 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point7 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point8 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point9 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point10 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point11 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point12 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point13 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point14 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point15 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point16 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point17 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point18 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point19 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point20 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point21 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point22 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point23 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point24 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point25 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point26 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        System.Windows.Forms.DataVisualization.Charting.DataPoint point27 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        point28 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0d, 0d);
        mainSplitContainer = new SplitContainer();
        portListView = new BosMon.Gui.BosMonListView();
        columnHeader1 = new ColumnHeader();
        columnHeader2 = new ColumnHeader();
        columnHeader3 = new ColumnHeader();
        columnHeader4 = new ColumnHeader();
        columnHeader5 = new ColumnHeader();
        columnHeader6 = new ColumnHeader();
        chartMapSplitContainer = new SplitContainer();
        chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
        mapsControl = new MiscWindows.Gui.MapsControl();
        contextMenu = new ContextMenuStrip(components);
        firstContextMenuItem = new ToolStripMenuItem();
        secondContextMenuItem = new ToolStripMenuItem();
        thirdContextMenuItem = new ToolStripMenuItem();
        menuStrip = new MenuStrip();
        windowMenuItem = new ToolStripMenuItem();
        refreshMenuItem = new ToolStripMenuItem();
        closeMenuItem = new ToolStripMenuItem();
        ((ISupportInitialize)mainSplitContainer).BeginInit();
        mainSplitContainer.Panel1.SuspendLayout();
        mainSplitContainer.Panel2.SuspendLayout();
        mainSplitContainer.SuspendLayout();
        ((ISupportInitialize)chartMapSplitContainer).BeginInit();
        chartMapSplitContainer.Panel1.SuspendLayout();
        chartMapSplitContainer.Panel2.SuspendLayout();
        chartMapSplitContainer.SuspendLayout();
        ((ISupportInitialize)chart).BeginInit();
        contextMenu.SuspendLayout();
        menuStrip.SuspendLayout();
        SuspendLayout();
        mainSplitContainer.Dock = DockStyle.Fill;
        mainSplitContainer.Location = new System.Drawing.Point(0, 0);
        mainSplitContainer.Name = StringTable.Get(831894059);
        mainSplitContainer.Panel1.Controls.Add(portListView);
        mainSplitContainer.Panel2.Controls.Add(chartMapSplitContainer);
        mainSplitContainer.Size = new System.Drawing.Size(1031, 579);
        mainSplitContainer.SplitterDistance = 343;
        mainSplitContainer.TabIndex = 0;
        portListView.AutoSizeLastColumn = true;
        portListView.CheckBoxes = true;
        portListView.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3, columnHeader4, columnHeader5, columnHeader6 });
        portListView.Dock = DockStyle.Fill;
        portListView.DoubleClickActivation = false;
        portListView.FullRowSelect = true;
        portListView.HideSelection = false;
        portListView.Location = new System.Drawing.Point(0, 0);
        portListView.Name = StringTable.Get(831894065);
        portListView.Size = new System.Drawing.Size(343, 579);
        portListView.TabIndex = 0;
        portListView.UseCompatibleStateImageBehavior = false;
        portListView.View = View.Details;
        columnHeader1.Text = StringTable.Get(831894047);
        columnHeader2.Text = StringTable.Get(831894032);
        columnHeader2.Width = 75;
        columnHeader3.Text = StringTable.Get(831894525);
        columnHeader4.Text = StringTable.Get(831894518);
        columnHeader5.Text = StringTable.Get(831894473);
        columnHeader6.Text = StringTable.Get(831894494);
        columnHeader6.Width = 38;
        chartMapSplitContainer.Dock = DockStyle.Fill;
        chartMapSplitContainer.Location = new System.Drawing.Point(0, 0);
        chartMapSplitContainer.Name = StringTable.Get(831894482);
        chartMapSplitContainer.Orientation = Orientation.Horizontal;
        chartMapSplitContainer.Panel1.Controls.Add(chart);
        chartMapSplitContainer.Panel2.Controls.Add(mapsControl);
        chartMapSplitContainer.Size = new System.Drawing.Size(684, 579);
        chartMapSplitContainer.SplitterDistance = 99;
        chartMapSplitContainer.TabIndex = 0;
        chartArea.BackColor = System.Drawing.Color.White;
        chartArea.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
        chartArea.InnerPlotPosition.Auto = false;
        chartArea.InnerPlotPosition.Height = 77.22319F;
        chartArea.InnerPlotPosition.Width = 96.11893F;
        chartArea.Name = StringTable.Get(831894456);
        chartArea.Position.Auto = false;
        chartArea.Position.Height = 100F;
        chartArea.Position.Width = 100F;
        chart.ChartAreas.Add(chartArea);
        chart.Dock = DockStyle.Fill;
        chart.Location = new System.Drawing.Point(0, 0);
        chart.Name = StringTable.Get(831894411);
        series.BorderWidth = 0;
        series.ChartArea = StringTable.Get(831894456);
        series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
        series.Name = StringTable.Get(831894430);
        point28.MarkerSize = 2;
        series.Points.Add(point1);
        series.Points.Add(point2);
        series.Points.Add(point3);
        series.Points.Add(point4);
        series.Points.Add(point5);
        series.Points.Add(point6);
        series.Points.Add(point7);
        series.Points.Add(point8);
        series.Points.Add(point9);
        series.Points.Add(point10);
        series.Points.Add(point11);
        series.Points.Add(point12);
        series.Points.Add(point13);
        series.Points.Add(point14);
        series.Points.Add(point15);
        series.Points.Add(point16);
        series.Points.Add(point17);
        series.Points.Add(point18);
        series.Points.Add(point19);
        series.Points.Add(point20);
        series.Points.Add(point21);
        series.Points.Add(point22);
        series.Points.Add(point23);
        series.Points.Add(point24);
        series.Points.Add(point25);
        series.Points.Add(point26);
        series.Points.Add(point27);
        series.Points.Add(point28);
        chart.Series.Add(series);
        chart.Size = new System.Drawing.Size(684, 99);
        chart.TabIndex = 0;
        chart.Text = StringTable.Get(831894411);
        chart.Resize += OnChartResize;
        mapsControl.Dock = DockStyle.Fill;
        mapsControl.Location = new System.Drawing.Point(0, 0);
        mapsControl.Name = StringTable.Get(831894380);
        mapsControl.Size = new System.Drawing.Size(684, 476);
        mapsControl.TabIndex = 0;
        contextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        contextMenu.Items.AddRange(new ToolStripItem[] { firstContextMenuItem, secondContextMenuItem, thirdContextMenuItem });
        contextMenu.Name = StringTable.Get(831894398);
        contextMenu.Size = new System.Drawing.Size(166, 70);
        firstContextMenuItem.Name = StringTable.Get(831894342);
        firstContextMenuItem.Size = new System.Drawing.Size(165, 22);
        firstContextMenuItem.Text = StringTable.Get(831894307);
        secondContextMenuItem.Name = StringTable.Get(831894286);
        secondContextMenuItem.Size = new System.Drawing.Size(165, 22);
        secondContextMenuItem.Text = StringTable.Get(831893735);
        thirdContextMenuItem.Name = StringTable.Get(831893746);
        thirdContextMenuItem.Size = new System.Drawing.Size(165, 22);
        thirdContextMenuItem.Text = StringTable.Get(831893668);
        menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
        menuStrip.Items.AddRange(new ToolStripItem[] { windowMenuItem });
        menuStrip.Location = new System.Drawing.Point(0, 0);
        menuStrip.Name = StringTable.Get(831893644);
        menuStrip.Size = new System.Drawing.Size(1031, 28);
        menuStrip.TabIndex = 1;
        menuStrip.Text = StringTable.Get(831893644);
        menuStrip.Visible = false;
        windowMenuItem.DropDownItems.AddRange(new ToolStripItem[] { refreshMenuItem, closeMenuItem });
        windowMenuItem.Name = StringTable.Get(831893663);
        windowMenuItem.Size = new System.Drawing.Size(57, 24);
        windowMenuItem.Text = StringTable.Get(831893628);
        refreshMenuItem.Name = StringTable.Get(831893618);
        refreshMenuItem.Size = new System.Drawing.Size(155, 22);
        refreshMenuItem.Text = StringTable.Get(831893545);
        refreshMenuItem.Click += delegate {
            ResetState();
        };
        closeMenuItem.Name = StringTable.Get(831893558);
        closeMenuItem.Size = new System.Drawing.Size(155, 22);
        closeMenuItem.Text = StringTable.Get(831893527);
        closeMenuItem.Click += delegate {
            Close();
        };
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        ClientSize = new System.Drawing.Size(1031, 579);
        Controls.Add(menuStrip);
        Controls.Add(mainSplitContainer);
        Name = StringTable.Get(831893989);
        Text = StringTable.Get(831894203);
        FormClosing += (object sender, FormClosingEventArgs e) => {
            if (!e.Cancel && e.CloseReason == CloseReason.UserClosing) {
                host.GetConfigStore().GetFormConfigurations().Remove(configuration);
            }

            if (!e.Cancel) {
                StopPorts();
            }
        };
        Load += (object sender, EventArgs e) => {
            StartPorts();
        };
        mainSplitContainer.Panel1.ResumeLayout(false);
        mainSplitContainer.Panel2.ResumeLayout(false);
        ((ISupportInitialize)mainSplitContainer).EndInit();
        mainSplitContainer.ResumeLayout(false);
        chartMapSplitContainer.Panel1.ResumeLayout(false);
        chartMapSplitContainer.Panel2.ResumeLayout(false);
        ((ISupportInitialize)chartMapSplitContainer).EndInit();
        chartMapSplitContainer.ResumeLayout(false);
        ((ISupportInitialize)chart).EndInit();
        contextMenu.ResumeLayout(false);
        menuStrip.ResumeLayout(false);
        menuStrip.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Goes through the layout ids in order and, for each, scans every port. A duplicate id starts,
    /// subscribes and yields its port twice. If Ports is not an array or the layout is not an
    /// int[], it yields nothing.
    /// </summary>
    private System.Collections.Generic.IEnumerable<TetraInput.ITetraPort> GetActivePorts() {
        if (TetraInput.TetraInputPlugin.Ports is TetraInput.ITetraPort[] ports && configuration.GetWindowLayout() is int[] portIds) {
            foreach (int portId in portIds) {
                foreach (TetraInput.ITetraPort port in ports) {
                    // A port that does not implement ISourceObservableItem throws
                    // InvalidCastException here.
                    if (((BosMon.Data.ISourceObservableItem)port).Id == portId) {
                        port.CellsInformation.Start();
                        port.CellsInformation.CellsInformationUpdate += OnCellsInformationUpdate;
                        yield return port;
                    }
                }
            }
        }
    }
}
