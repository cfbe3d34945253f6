internal sealed class TelegramInputSettingsProvider : BosMon.Data.ITelegramInputProvider
{
    /// <summary>
    /// Every source created or deleted here is registered with, or removed from, this plugin's
    /// registry.
    /// </summary>
    private WaveDemodController parent;
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="TelegramInputSettingsProvider">TelegramInputSettingsProvider</see>-Klasse
    /// </summary>
    /// <param name="parent">Das Hauptplugin</param>
    public TelegramInputSettingsProvider(WaveDemodController parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// Gibt den Anzeigenamen des Telegrammlieferanten als <see cref="System.String">System.String</see> zurück (z. B. "CustomReceiver")
    /// </summary>
    public string Name
    {
        get { return "DemodWave"; }
    }

    /// <summary>
    /// Gibt die Kategorie des Telegrammlieferanten als <see cref="System.String">System.String</see> zurück (z. B. "Telegramme empfangen über").
    /// </summary>
    public string Category
    {
        get { return "Receive telegrams via"; }
    }

    /// <summary>
    /// Gibt die Beschreibung des Telegrammlieferanten als <see cref="System.String"/> zurück (z. B. "CustomReceiver source is a .NET porting of PDC (an ActiveX component demodulating and decoding paging telegrams)")
    /// </summary>
    public string Description
    {
        get { return "DemodWave CustomReceiver source is a port of " + "<a href=\"http://wiki.example/index.php5/PDC\">PDC</a>" + 
                    " (an <a href=\"http://de.wikipedia.org/wiki/ActiveX\">ActiveX</a> component demodulating and decoding paging telegrams)"; }
    }

    /// <summary>
    /// Gibt das Symbolbild zurück
    /// </summary>
    public System.Drawing.Image Image
    {
        get { return ImageResources.GetBitmap02(); }
    }

    /// <summary>
    /// Öffnet den Einstellungsdialog zur Konfiguration eines Telegrammlieferanten
    /// </summary>
    /// <param name="providerSettings">Die Einstellungen des Telegrammlieferanten, die editiert werden sollen</param>
    /// <returns>Ein <see cref="System.Windows.Forms.DialogResult">DialogResult</see>, welches angibt, ob die Änderungen an den Einstellungen angenommen oder verworfen wurden
    /// (<see cref="System.Windows.Forms.DialogResult.OK">OK</see> = Änderungen angenommen, <see cref="System.Windows.Forms.DialogResult.Cancel">Cancel</see> = Änderungen verworfen).</returns>
    public System.Windows.Forms.DialogResult EditSettings(BosMon.Data.ITelegramSource providerSettings)
    {
        // Editor ausführen und Ergebnis zurückgeben
        using (TelegramSourceDialog sd = new TelegramSourceDialog((ProviderSettings)providerSettings))
        {
            // The dialog edits the settings object it was given, and the cast throws if the source
            // was not made by this provider.
            return sd.ShowDialog();
        }
    }

    /// <summary>
    /// Erstellt ein neues <see cref="ProviderSettings">ProviderSettings</see>-Objekt mit den Standardeinstellungen des Telegrammlieferanten
    /// </summary>
    /// <returns>Ein neues <see cref="ProviderSettings">ProviderSettings</see>-Objekt mit Standardeinstellungen, 
    /// für diese Instanz des Plugins registriert</returns>
    public BosMon.Data.ITelegramSource CreateSettings()
    {
        // The new settings are tied to the plugin before they are registered, so the registry
        // never holds an unbound entry.
        ProviderSettings providerSettings = new ProviderSettings();
        providerSettings.SetSourceSettings(parent);

        // Erstelltes Settings-Objekt in Registry speichern:
        parent.GetSourceRegistry().RegisterTelegramSource(providerSettings);

        return providerSettings;
    }

    /// <summary>
    /// Entfernt ein erstelltes <see cref="ProviderSettings">ProviderSettings</see>-Objekt aus der
    /// Liste der Settings
    /// </summary>
    /// <param name="providerSettings">Das <see cref="ProviderSettings">ProviderSettings</see>-Objekt, das entfernt werden soll</param>
    public void DeleteSettings(BosMon.Data.ITelegramSource providerSettings)
    {
        // The source leaves the registry before it is disposed, so the registry never holds a
        // disposed entry.
        ProviderSettings custRecSettings = (ProviderSettings)providerSettings;
        parent.GetSourceRegistry().UnregisterTelegramSource(custRecSettings);
        custRecSettings.Dispose();
    }
}
