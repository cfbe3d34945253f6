/*
 * Provides WebSocketMonitoredSource entries whose settings are edited through an
 * AlarmSettingsForm. Unlike the socket-input provider, creating a source does not add it to the
 * bridge, editing does not re-attach it, and deleting only casts the source to check its type.
 * Confirmed edits are copied into the source's existing settings object.
 */
using BosMon.Data;
using BosMon.Data.Serialization;
using BosMon.Utils;
using System.Drawing;
using System.Windows.Forms;

internal sealed class StaticTelegramInputProvider : ITelegramInputProvider
{
    private TelegramBridge bridge;

    public StaticTelegramInputProvider(TelegramBridge bridge)
    {
        this.bridge = bridge;
    }

    public Image Image => BitmapResources.GetSecondaryBitmap();

    public string Name => StringTable.wa(757339963);

    public string Category => StringTable.wa(757342419);

    public string Description => StringTable.wa(757339951);

    public DialogResult EditSettings(ITelegramSource source)
    {
        // Passing a source that is not a WebSocketMonitoredSource throws InvalidCastException
        // before the form opens.
        RangeAlarmSettingsTemplate settings = ((WebSocketMonitoredSource)source).GetConfig();
        AlarmSettingsForm form = new AlarmSettingsForm(settings);
        DialogResult result = form.ShowDialog();
        if (result == DialogResult.OK)
        {
            settings.CopyFrom(form.GetSettings());
        }
        return result;
    }

    public ITelegramSource CreateSettings()
    {
        RangeAlarmSettingsTemplate settings = new RangeAlarmSettingsTemplate();
        return new WebSocketMonitoredSource(bridge, settings);
    }

    public void DeleteSettings(ITelegramSource source)
    {
        // The only effect of this cast is to throw InvalidCastException for a source of any other
        // type.
        _ = (WebSocketMonitoredSource)source;
    }
}
