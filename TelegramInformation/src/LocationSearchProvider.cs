using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using TelegramInformation.Location.SearchProvider;

/// <summary>
/// Resolves addresses against the imported data file; the geocoder exists only between Start and
/// Stop.
/// </summary>
internal sealed class LocationSearchProvider : PluginBase, ILocationSearchProvider, TelegramInformation.ISearchProvider
{
    private bool m_bStarted;

    private LocationGeocoder m_Geocoder;

    private string xmlFilename = string.Empty;

    public LocationSearchProvider(IBosMonConfigurationStorage storage) : base(ComputeProviderId(), storage)
    {
    }

    /// <summary>
    /// The same value is the expected "settingsVersion", so stored configuration is accepted only
    /// when it matches this id.
    /// </summary>
    public static int ComputeProviderId()
    {
        return BosMon.Utils.Misc.CreateUID("1");
    }

    /// <summary>
    /// Whether user-editable configuration settings are available for this plugin, or not.
    /// </summary>
    public override bool EditSettingsAvaiable => true;

    public override void Start()
    {
        // Base functionality
        base.Start();

        // Guards against a repeated Start creating a second geocoder or importing twice.
        if (!m_bStarted)
        {
            m_Geocoder = new LocationGeocoder();
            // An empty configured filename means no import at start-up.
            if (xmlFilename.Length > 0)
            {
                importXmlFile(false);
            }

            // Boot flag
            m_bStarted = true;
        }
    }

    /// <summary>
    /// Serves as a hook which is called upon unload of plugin.
    /// </summary>
    public override void Stop() {
        base.Stop();

        // Clearing and dropping the geocoder means every later search throws until Start runs
        // again.
        if (m_bStarted) {
            m_bStarted = false;

            m_Geocoder.Clear();
            m_Geocoder = null;
        }
    }

    /// <summary>
    /// Reads plugin-specific configuration from the underlying <see cref="IBosMonConfigurationStorage"/>.
    /// </summary>
    public override void ReadConfiguration()
    {
        // A stored version differing from the provider id rejects the whole configuration before
        // the filename is read.
        if (Storage.ReadInteger(StringLookup.GetString(-1907471979)) != ComputeProviderId()) {
            throw new BosMonFormatException();
        }

        xmlFilename = Storage.ReadString("Filename");

        // Base functionality
        base.ReadConfiguration();
    }

    /// <summary>
    /// Failures never escape: interactive calls show a message box, others go to the host protocol.
    /// </summary>
    void importXmlFile(bool bInteractive)
    {
        try
        {
            m_Geocoder.ImportFromFile(xmlFilename);

            var host = BosMon.Instance.Host;
            int count = m_Geocoder.GetCount();
            host.ProtocolMessage("Import " + count + " alarm descriptions done.");
        }
        catch (Exception ex)
        {
            if (bInteractive)
            {
                BosMonMessageBox.Show("Import of \"" + xmlFilename + "\" failed: " + ex.Message);
            }
            else
            {
                BosMon.Instance.Host.ProtocolMessage ("Import of \"" + xmlFilename + "\" failed: " + ex.Message);
            }
        }
    }

#region TelegramInformation.ISearchProvider implementation.

    /// <summary>
    /// Searches an address from its components and returns the matching
    /// <see cref="BosMon.Data.Location.Location"/>, carrying <paramref name="position"/> as its coordinates.
    /// </summary>
    public async Task<BosMon.Data.Location.Location> SearchAddressAsync(BosMon.Data.Location.GeoCoordinates position,
                                string country, string premisesId, string localityName, string subLocalityName,
                                string streetName, string houseNumber, string postalCode, string premiseName)
    {
        // Searches need the geocoder, which only exists after Start.
        if (!m_bStarted)
        {
            throw new BosMonInternalException("Called SearchAddressAsync before plugin was started.");
        }

        // Postal code, premises id and premise name take no part in the lookup; the caller's
        // position replaces the found coordinates.
        BosMon.Data.Location.Location loc = m_Geocoder.FindLocation(country, localityName, subLocalityName, streetName, houseNumber);
        if (loc != null) {
            loc.Coordinates = position;
        }
        return loc;
    }

    /// <summary>
    /// Searches an address from its components, where <paramref name="streetName"/> also holds
    /// the house number, and returns the matching <see cref="BosMon.Data.Location.Location"/>.
    /// </summary>
    public async Task<BosMon.Data.Location.Location> SearchAddressAsync(BosMon.Data.Location.GeoCoordinates position,
                                string country, string premisesId, string localityName, string subLocalityName,
                                string streetName, string postalCode, string premiseName) {

        if (!m_bStarted) {
            throw new BosMonInternalException("Called SearchAddressAsync before plugin was started.");
        }

        // Splits a combined street and house number at the last non-digit before the rightmost
        // digit run, e.g. "Hauptstr. 12a" gives "Hauptstr. " (trailing space kept) and "12a";
        // without any digit nothing is split and the house number stays empty.
        string housenrLhs = streetName;
        string housenrRhs = String.Empty;
        if (housenrLhs != null) {
            // If there are any digits at the end, split the string there
            int index = housenrLhs.Length - 1;
            bool found_nondigit = false;
            // Index 0 is never examined, so a string that is only a number, like "12", stays
            // unsplit.
            while (index > 0) {
                if (housenrLhs[index] >= '0' && housenrLhs[index] <= '9') {
                    found_nondigit = true;
                } else if (found_nondigit) {
                    housenrRhs = housenrLhs.Substring(index + 1);
                    housenrLhs = housenrLhs.Substring(0, index + 1);
                    break;
                }
                index--;
            }
        }

        BosMon.Data.Location.Location loc = m_Geocoder.FindLocation(country, localityName, subLocalityName, housenrLhs, housenrRhs);
        if (loc != null) {
            loc.Coordinates = position;
        }
        return loc;
    }
#endregion

#region BosMon.Plugins.ISettings implementation.

    /// <summary>
    /// Presents the UI where plugin-specific configuration can be edited.
    /// </summary>
    public override System.Windows.Forms.DialogResult EditSettings()
    {
        var dlg = new SettingsForm (this);

        System.Windows.Forms.DialogResult dlgResult = dlg.ShowDialog();
        if ( dlgResult == System.Windows.Forms.DialogResult.OK)
        {
            // Runs after the form's OK handler, which already set the path and imported
            // non-interactively when started; this pass reports errors in a dialog.
            if (m_bStarted) importXmlFile (true);

            return System.Windows.Forms.DialogResult.OK;
        }

        return System.Windows.Forms.DialogResult.Cancel;
    }

    public string GetFilePath()
    {
        return this.xmlFilename;
    }

    /// <summary>
    /// The path is kept in memory and written to storage before any import, so a failed import
    /// still leaves it configured.
    /// </summary>
    public void SetFilePath(string _xmlFilename) {
        xmlFilename = _xmlFilename;
        WriteIfNotNull("Filename", _xmlFilename);

        if (m_bStarted) importXmlFile (false);
    }
#endregion

#region BosMon.Plugins.IPlugin implementation.

    /// <summary>
    /// Returns the name of the plugin.
    /// </summary>
    public string Name
    {
        get => "TelegramInformation";
    }

    /// <summary>
    /// Returns a description of the plugin.
    /// </summary>
    public override string Description
    {
        get => "TelegramInformation";
    }

    /// <summary>
    /// Called by host to query the list of global variables this plugin provides at any
    /// time, not only upon reception of telegrams.
    /// If there are none, must return an empty array rather than <code>null</code>.
    /// </summary>
    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            // Combined with the base variables; the host requires an array, never null.
            TKeyVal<string>[] newVars = new TKeyVal<string>[]
            {
                new TKeyVal<string>("Filename", string.Empty)
            };

            return Merge (newVars, base.StringVariables);
        }
    }
#endregion
}
