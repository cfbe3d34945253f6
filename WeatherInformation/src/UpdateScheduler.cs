using System;
using System.Linq;
using static BosMon.BosMonClasses;
using BosMon.Utils;
using BosMon.Log;
using BosMon;
using WeatherInformation;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Keeps the status bar label in step with the provider's warnings and observed areas. Provider
/// callbacks may arrive on another thread, so icon and registration changes are marshalled through
/// Host.Invoke.
/// </summary>
internal sealed class UpdateScheduler
{
    private ToolStripStatusLabel StatusLabel;
    private readonly WeatherEventProcessor Provider;
    private readonly WeatherMonitorController PluginFoldersConfiguration;
    private WeatherWarningsWindow WarningDlg;

    private bool Registered;

    // The areas currently warning for
    private string[] CurrentWarningAreas;

    // The last warnings retrieved from the provider
    private IWeatherWarning[] CurrentWarnings;

    /// <summary>
    /// Constructor
    /// </summary>
    public UpdateScheduler(WeatherMonitorController pluginFoldersConfiguration)
    {
        this.PluginFoldersConfiguration = pluginFoldersConfiguration;
        this.Provider = pluginFoldersConfiguration.GetWarningStore();

        this.InitializeComponent();
    }

    /// <summary>
    ///  Attaches to the events and loads the current warnings
    /// </summary>
    public void Update()
    {
        // Call once per Shutdown. Each call adds another subscription to both events, and Shutdown
        // removes one.
        this.RegisterWarningsNotifications();

        // Load the current warnings for the current area(s)
        this.CurrentWarnings = this.Provider.GetWarnings();
        this.CurrentWarningAreas = this.Provider.GetObservedIds();

        this.UpdateStatusStrip();
        this.UpdateStatusIcon();
        this.UpdateStatusToolTip();
    }

    /// <summary>
    /// Detaches from the events and removes the status icon
    /// </summary>
    public void Shutdown()
    {
        // Unsubscribe first, so an observed-area callback cannot register the status item again
        // after it is removed.
        this.UnRegisterWarningsNotifications();
        this.UnRegisterStatusItem();
    }

    /// <summary>
    /// Sets up the Status panel
    /// </summary>
    private void InitializeComponent()
    {
        this.StatusLabel = new ToolStripStatusLabel(ResourceImages.GetWarningIcon());
        this.StatusLabel.Click += new EventHandler(this.StatusPaneClicked);
        this.StatusLabel.DoubleClick += new EventHandler(this.StatusLabelDoubleClicked);
        this.StatusLabel.DoubleClickEnabled = true;
        this.StatusLabel.ImageAlign = ContentAlignment.MiddleLeft;
        this.StatusLabel.BorderSides = ToolStripStatusLabelBorderSides.Right;
        this.StatusLabel.BorderStyle = Border3DStyle.Etched;
    }

    private void StatusLabelDoubleClicked(object s, EventArgs e)
    {
    }

    /// <summary>
    /// Attaches to the Weather warning provider and events
    /// </summary>
    private void RegisterWarningsNotifications()
    {
        this.Provider.WarningsModifiedEvent += this.WarningsModifiedCallback;
        this.Provider.AddObservedIdsModifiedHandler(this.WeatherWarningsObservedIdsModifiedCallback);
    }

    /// <summary>
    /// Detach from the provider and events
    /// </summary>
    private void UnRegisterWarningsNotifications()
    {
        this.Provider.RemoveObservedIdsModifiedHandler(this.WeatherWarningsObservedIdsModifiedCallback);
        this.Provider.WarningsModifiedEvent -= this.WarningsModifiedCallback;
    }

    private void StatusPaneClicked(object sender, EventArgs e)
    {
        if (this.WarningDlg != null)
        {
            this.WarningDlg.Close();
            this.WarningDlg = null;
        }
        else
        {
            this.WarningDlg = new WeatherWarningsWindow(this.PluginFoldersConfiguration);

            var mainForm = Host.GetMainFrm();
            // Puts the window's right edge at the label's left edge and its bottom 1 px above the
            // main form's client bottom. For example, a form at (100,50) with client height 600,
            // label X=400, and a window of client width 300 and height 200 gives (200,449).
            WarningDlg.Location = new Point(mainForm.Location.X + StatusLabel.Bounds.Location.X - WarningDlg.ClientSize.Width, mainForm.Location.Y + mainForm.ClientSize.Height - WarningDlg.Height - 1);
            WarningDlg.Show(mainForm);
        }
    }

    #region Callbacks
    /// <summary>
    /// Called by the events to tell us that our list of observed areas have changed
    /// </summary>
    /// <param name="s">The sender</param>
    /// <param name="e">The info about the change</param>
    private void WeatherWarningsObservedIdsModifiedCallback(object s, ObservedIdsModifiedEventArgs e)
    {
        // The exception is logged and not rethrown, so a failure here never reaches the code
        // raising the event.
        try
        {
            // Only the strip and tooltip are refreshed, because the icon depends on the warnings,
            // not on the areas.
            this.CurrentWarningAreas = this.Provider.GetObservedIds();
            this.UpdateStatusStrip();
            this.UpdateStatusToolTip();
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.SEV_ERROR, "WeatherWarningsObservedIdsModifiedCallback", "Exception thrown", ex);
        }
    }

    /// <summary>
    /// Called by the weather warnings provider when the set of warnings have changed
    /// </summary>
    /// <param name="s">The sender</param>
    /// <param name="e">The info about the change</param>
    private void WarningsModifiedCallback(object s, WeatherWarningsModifiedEventArgs e)
    {
        try
        {
            // Registration is not touched, because it depends only on the observed areas.
            this.CurrentWarnings = this.Provider.GetWarnings();
            this.UpdateStatusIcon();
            this.UpdateStatusToolTip();
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.SEV_ERROR, "WarningsModifiedCallback", "Exception thrown", ex);
        }
    }
    #endregion

    /// <summary>
    /// Registers the status icon
    /// </summary>
    private void RegisterStatusItem()
    {
        // The flag stops the label being added to the host twice, since UpdateStatusStrip runs on
        // every observed-area change.
        if (!this.Registered)
        {
            this.Registered = true;
            Host.RegisterStatusItem(1, this.StatusLabel);
        }
    }

    /// <summary>
    /// Unregisters the status icon
    /// </summary>
    private void UnRegisterStatusItem()
    {
        if (this.Registered)
        {
            this.Registered = false;
            Host.UnRegisterStatusItem(this.StatusLabel);
        }
    }

    /// <summary>
    /// Looks at all the warnings provided and find the worst element
    /// </summary>
    /// <param name="warnings">A list of warnings to inspect</param>
    /// <returns>The worst severity returned from the incoming parameter</returns>
    private WeatherWarningSeverity GetWorstSeverity(IWeatherWarning[] warnings)
    {
        var worst = WeatherWarningSeverity.None;

        // This relies on a higher enum value meaning a worse severity. An empty array returns
        // None.
        foreach (var warning in warnings)
        {
            if (warning.Severity > worst)
            {
                worst = warning.Severity;
            }
        }

        return worst;
    }

    /// <summary>
    /// Updates the status strip visibility dependant on whether or not we've actually got an ID selected
    /// </summary>
    private void UpdateStatusStrip()
    {
        // Re-enter on the UI thread and return, so the body never also runs on the calling thread.
        if (Host.InvokeRequired)
        {
            Host.Invoke(new MethodInvoker(this.UpdateStatusStrip));
            return;
        }

        // Only a null list hides the label. An empty array keeps it shown.
        if (this.CurrentWarningAreas == null)
        {
            this.UnRegisterStatusItem();
        }
        else
        {
            this.RegisterStatusItem();
        }
    }

    /// <summary>
    /// Updates the status icon based on the collated worst severity warning returned from the provider
    /// </summary>
    private void UpdateStatusIcon()
    {
        if (Host.InvokeRequired)
        {
            Host.Invoke(new MethodInvoker(this.UpdateStatusIcon));
            return;
        }

        var warnings = this.CurrentWarnings;
        // A null list, like a worst severity of None, shows the default icon.
        if (warnings == null)
        {
            this.StatusLabel.Image = ResourceImages.GetWarningIcon();
            return;
        }

        switch (this.GetWorstSeverity(warnings))
        {
            case WeatherWarningSeverity.None:
                this.StatusLabel.Image = ResourceImages.GetWarningIcon();
                break;

            case WeatherWarningSeverity.Extreme:
                this.StatusLabel.Image = ResourceImages.siExtreme();
                break;

            case WeatherWarningSeverity.Severe:
                this.StatusLabel.Image = ResourceImages.siSevere();
                break;

            case WeatherWarningSeverity.Moderate:
                this.StatusLabel.Image = ResourceImages.siModerate();
                break;

            case WeatherWarningSeverity.Minor:
                this.StatusLabel.Image = ResourceImages.siMinor();
                break;
        }
    }

    /// <summary>
    /// Re-creates the tooltip text
    /// </summary>
    private void UpdateStatusToolTip()
    {
        var warnings = this.CurrentWarnings;
        var observedIds = this.CurrentWarningAreas;

        // This counts observed areas, not warnings.
        var warningCount = observedIds == null ? 0 : this.CurrentWarningAreas.Length;
        var tooltipStrWarningCount = string.Empty;
        var tooltipStrIDs = string.Empty;

        // Null reads as "no warnings", while an empty array reads as "0 warnings have been
        // issued".
        if (warnings == null)
        {
            tooltipStrWarningCount = "You have no warnings in force for the " + warningCount + " areas you're observing.";
        }
        else
        {
            tooltipStrWarningCount = warnings.Length + " warnings have been issued for the " + warningCount + " areas you're observing.";
        }

        if (this.CurrentWarningAreas != null)
        {
            tooltipStrIDs += Environment.NewLine;
            tooltipStrIDs += Environment.NewLine + "Areas:";

            // Names are joined with ", " and a line break after every third. For example, seven
            // areas give "A, B, C,\nD, E, F,\nG".
            for (int i = 0; i < observedIds.Length; i++)
            {
                if (i > 0)
                {
                    if (i % 3 == 0)
                    {
                        tooltipStrIDs += ",\n";
                    }
                    else
                    {
                        tooltipStrIDs += ", ";
                    }
                }

                // Service mode 0 shows only location-table area names. Other modes prefer the
                // catalog's display name and fall back to the table. An id found in neither adds
                // only its separator.
                if (this.PluginFoldersConfiguration.GetServiceMode() == ServiceMode.Production)
                {
                    var wwa = WeatherMonitorController.GetInstance().GetLocationTable()[observedIds[i]];
                    if (wwa != null)
                    {
                        tooltipStrIDs += wwa.Name;
                    }
                }
                else
                {
                    var wwac = WeatherMonitorController.GetInstance().GetWarningCatalog()[observedIds[i]];
                    if (wwac != null)
                    {
                        tooltipStrIDs += wwac.Name;
                    }
                    else
                    {
                        var wwa = WeatherMonitorController.GetInstance().GetLocationTable()[observedIds[i]];
                        if (wwa != null)
                        {
                            tooltipStrIDs += wwa.Name;
                        }
                    }
                }
            }
        }
        this.StatusLabel.ToolTipText = tooltipStrWarningCount + tooltipStrIDs;
    }
}
