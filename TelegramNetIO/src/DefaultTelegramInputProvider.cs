using System;
using BosMon.Data;

/// <summary>
/// Провайдер данных телеграмм
/// </summary>
internal sealed class DefaultTelegramInputProvider : ITelegramInputProvider {

    private TelegramBridge m_bridge; // Ссылка на мост телеграмм

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="bridge">Ссылка на мост телеграмм</param>
    public DefaultTelegramInputProvider(TelegramBridge bridge) {
        m_bridge = bridge;
    }

    #region - Методы ITelegramInputProvider -

    /// <summary>
    /// Отдаёт свою иконку
    /// </summary>
    public System.Drawing.Image Image {
        get { return BitmapResources.GetSecondaryBitmap(); }
    }

    /// <summary>
    /// Отдаёт имя
    /// </summary>
    public String Name {
        get { return "SDR"; }
    }

    /// <summary>
    /// Отдаёт свою категорию
    /// </summary>
    public String Category {
        get { return "Data"; }
    }

    /// <summary>
    /// Отдаёт описание
    /// </summary>
    public String Description {
        get { return "SDR"; }
    }

    /// <summary>
    /// Спрашивает параметры
    /// </summary>
    /// <param name="source"></param>
    public System.Windows.Forms.DialogResult EditSettings(ITelegramSource source) {
        // The source is cast directly, so passing any other ITelegramSource type throws
        // InvalidCastException.
        HttpTelegramInput input = (HttpTelegramInput)source;
        ConfigurationTemplate2 settings = input.GetCurrentSettings();
        SettingsDialog frm = new SettingsDialog(settings);
        System.Windows.Forms.DialogResult Result = frm.ShowDialog();
        // Settings change only on OK; on cancel the dialog's copy is dropped and the module is not
        // re-attached.
        if (Result == System.Windows.Forms.DialogResult.OK) {
            settings.CopyFrom(frm.GetSettings());
            // The module is re-attached after the copy so it picks up the changed settings.
            m_bridge.AttachModule(input);
        }
        return Result;
    }

    /// <summary>
    /// Создаёт новый источник
    /// </summary>
    /// <returns></returns>
    public ITelegramSource CreateSettings() {
        ConfigurationTemplate2 settings = new ConfigurationTemplate2();
        HttpTelegramInput input = new HttpTelegramInput(m_bridge, settings);
        // The new input is added with false as the second argument and returned to the caller,
        // which owns the new source.
        m_bridge.AddModule(input, false);
        return input;
    }

    /// <summary>
    /// Требует удаления
    /// </summary>
    /// <param name="source"></param>
    public void DeleteSettings(ITelegramSource source) {
        // Same cast rule as in EditSettings; the module is removed from the bridge only.
        HttpTelegramInput input = (HttpTelegramInput)source;
        m_bridge.RemoveModule(input);
    }

    #endregion
}
