/*
 * Exposes the vehicle status inputs to the host as a telegram input provider. It keeps an
 * in-memory array of StatusTelegramSource objects in step with the configuration section held by
 * the plugin's config store. ReloadSources rebuilds the array from every stored configuration
 * entry, and CreateSettings adds a new section entry and appends a source for it. DeleteSettings
 * removes both the array element and the stored entry, then disposes the source. EditSettings
 * opens a filter dialog on a source's configuration and reactivates that source only when the user
 * confirms with OK.
 */
using BosMon.Data;
using BosMon.DBManagement;
using BosMon.Log;
using BosMon.Utils;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VehicleStatusManager.Models;

// ----------------------------------------------------------------------
internal sealed class TelegramSourceProvider : BosMon.Data.ITelegramInputProvider
{
    private readonly VehicleStatusService plg;
    /// <summary>
    /// Starts as an empty array, so GetSources returns an empty array rather than null until
    /// ReloadSources or CreateSettings has run.
    /// </summary>
    private StatusTelegramSource[] stinput = new StatusTelegramSource[0];

    public TelegramSourceProvider(VehicleStatusService plugin)
    {
        this.plg = plugin;
    }

    public StatusTelegramSource[] GetSources()
    {
        return stinput;
    }

    private void SetStatusInput(StatusTelegramSource[] a)
    {
        stinput = a;
    }

    public string Name => ResourceCache.GetString(582216114);

    public string Category => ResourceCache.GetString(582216141);

    public string Description => ResourceCache.GetString(582216156);

    public Image Image => Resources2.GetBitmap();

    public ITelegramSource CreateSettings()
    {
        var newSettings = new StatusTelegramSource(plg, plg.GetConfigStore().GetSection().Create());
        SetStatusInput(this.GetSources().Merge(newSettings));
        return newSettings;
    }

    public void ReloadSources()
    {
        SetStatusInput(plg.GetConfigStore().GetSection().Select(a => new StatusTelegramSource(plg, a)).ToArray());
    }

    public void DeleteSettings(ITelegramSource a)
    {
        StatusTelegramSource statusInputDATA = a as StatusTelegramSource;

        SetStatusInput(GetSources().RemoveItem(statusInputDATA));
        plg.GetConfigStore().GetSection().Remove(statusInputDATA.configuration);
        statusInputDATA.Dispose();
    }

    public System.Windows.Forms.DialogResult EditSettings(ITelegramSource a)
    {
        StatusTelegramSource statusInputData = a as StatusTelegramSource;
        var dlgResult = new SourceFilterDialog(statusInputData.configuration).ShowDialog();
        if (dlgResult == DialogResult.OK)
        {
            statusInputData.Activate();
        }
        return dlgResult;
    }
}
