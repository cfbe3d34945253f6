/*
 * Lets the user create, edit and delete TelegramSocketInput sources that are registered on a
 * shared TelegramBridge. CreateSettings builds an input around fresh RangeAlarmSettingsTemplate
 * settings and adds it to the bridge immediately. EditSettings shows an AlarmSettingsForm and,
 * only when the user confirms, copies the results into the existing settings and re-attaches the
 * input. DeleteSettings removes the input from the bridge.
 */
using BosMon.Data;
using BosMon.Utils;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ManagedTelegramInputProvider : ITelegramInputProvider
{
    private TelegramBridge bridge;

    public ManagedTelegramInputProvider(TelegramBridge bridge)
    {
        this.bridge = bridge;
    }

    public Image Image => BitmapResources.GetSecondaryBitmap();

    public string Name => StringTable.wa(757341359);

    public string Category => StringTable.wa(757342419);

    public string Description => StringTable.wa(757341315);

    public DialogResult EditSettings(ITelegramSource source)
    {
        // Passing any source type other than TelegramSocketInput throws InvalidCastException.
        TelegramSocketInput input = (TelegramSocketInput)source;
        RangeAlarmSettingsTemplate settings = input.GetSettings();
        AlarmSettingsForm form = new AlarmSettingsForm(settings);
        DialogResult result = form.ShowDialog();
        if (result == DialogResult.OK)
        {
            // The form's result is copied into the existing settings object, so the input keeps
            // the same instance. AttachModule runs only when the dialog returns OK.
            settings.CopyFrom(form.GetSettings());
            bridge.AttachModule(input);
        }
        return result;
    }

    public ITelegramSource CreateSettings()
    {
        RangeAlarmSettingsTemplate settings = new RangeAlarmSettingsTemplate();
        TelegramSocketInput input = new TelegramSocketInput(bridge, settings);
        // The input is registered on the bridge, with false as the flag, as soon as it is created,
        // before any settings are edited.
        bridge.AddModule(input, false);
        return input;
    }

    public void DeleteSettings(ITelegramSource source)
    {
        TelegramSocketInput value = (TelegramSocketInput)source;
        bridge.RemoveModule(value);
    }
}
