/*
 * Holds an MDI window's appearance settings (four colors, a display mode, title and footer text
 * and two fonts) and persists them through a configuration storage. Plain values live in fields,
 * and each setter also writes its value through the base class right away. The two fonts are
 * handed to FontConfiguration objects, each bound to its own storage section. ReadConfiguration
 * and WriteConfiguration move all plain values in bulk through Storage, and colors are stored as
 * integer indexes into KnownColorTable rather than as RGB values.
 */
using BosMon.Prefs;
using System.Drawing;

sealed partial class MdiFormSettings : BosMonMdiFormConfiguration {
    /// <summary>
    /// Binds each font configuration to its own sub-section of the given storage, so font values
    /// are kept apart from the window's plain keys.
    /// </summary>
    public MdiFormSettings(IBosMonConfigurationStorage ASTorage) :
            base(ASTorage) {
        fWndCfg = new FontConfiguration(Storage.GetSection(strWindow));
        fWndLocCfg = new FontConfiguration(Storage.GetSection(strWindowLoc));
    }

    /// <summary>
    /// Builds an instance with no storage: both font configurations start unbound and the title
    /// gets the default window title from resources.
    /// </summary>
    public MdiFormSettings() {
        fWndCfg = new FontConfiguration();
        fWndLocCfg = new FontConfiguration();
        WindowTitle = strDefWindowTitle;
    }

    /// <summary>
    /// Replacing the storage must also rebind both font sub-sections, or the fonts would keep
    /// reading and writing the previous storage; assigning null detaches them as well.
    /// </summary>
    public override IBosMonConfigurationStorage Storage {
        get => base.Storage;
        set {
            base.Storage = value;
            if (value != null) {
                fWndCfg.Storage = value.GetSection(strWindow);
                fWndLocCfg.Storage = value.GetSection(strWindowLoc);
            }
            else {
                fWndCfg.Storage = null;
                fWndLocCfg.Storage = null;
            }
        }
    }

    # region Доступ к настройкам окна

    public Color GetBorderColor() => fBorderColor;
    /// <summary>
    /// Each color setter keeps the full Color in its field but persists only the KnownColorTable
    /// index of its KnownColor; Color.ToKnownColor yields 0 for a color built from RGB values, so
    /// only named colors are described by what is stored.
    /// </summary>
    public void SetBorderColor(Color AColor) {
        fBorderColor = AColor;
        WriteIfNotNull(strBorderColor, KnownColorTable.GetColorIndex(AColor.ToKnownColor()));
    }
    public Color GetFrameColor() => fFrameColor;
    public void SetFrameColor(Color AColor) {
        fFrameColor = AColor;
        WriteIfNotNull(strFrameColor, KnownColorTable.GetColorIndex(AColor.ToKnownColor()));
    }
    public DisplayMode GetDisplayMode() => fDisplayMode;
    /// <summary>
    /// The enum is persisted as its integer value; ReadConfiguration takes it back only when it
    /// lies between the Solid and AutoHide values.
    /// </summary>
    public void SetDisplayMode(DisplayMode AValue) {
        fDisplayMode = AValue;
        WriteIfNotNull(strDisplayMode, (int)fDisplayMode);
    }
    public Color GetForeColor() => fForeColor;
    public void SetForeColor(Color AColor) {
        fForeColor = AColor;
        WriteIfNotNull(strForeColor, KnownColorTable.GetColorIndex(AColor.ToKnownColor()));
    }
    public Color GetBackColor() => fBackColor;
    public void SetBackColor(Color AColor) {
        fBackColor = AColor;
        WriteIfNotNull(strBackColor, KnownColorTable.GetColorIndex(AColor.ToKnownColor()));
    }

    /// <summary>
    /// Fonts have no fields here: both accessors go straight to the font configuration bound to the
    /// matching section.
    /// </summary>
    public Font GetMainFont() => fWndCfg.GetFont();
    public void SetMainFont(Font AFont) => fWndCfg.SetFont(AFont);

    public Font GetAltFont() => fWndLocCfg.GetFont();
    public void SetAltFont(Font AFont) => fWndLocCfg.SetFont(AFont);

    public string GetTitleText() => fTitleText;
    public void SetTitleText(string AValue) {
        fTitleText = AValue;
        WriteIfNotNull(strTitleText, AValue);
    }

    public string GetFooterText() => fFooterText;
    public void SetFooterText(string AValue) {
        fFooterText = AValue;
        WriteIfNotNull(strFooterText, AValue);
    }

    # endregion
    # region Сохранение/загрузка конфигурации

    /// <summary>
    /// Чтение конфигурации
    /// </summary>
    public override void ReadConfiguration() {
        base.ReadConfiguration();
        // Reads through Storage directly, so a storage must be assigned, by the storage
        // constructor or the Storage setter, before this is called.
        fTitleText = Storage.ReadString(strTitleText);
        fFooterText = Storage.ReadString(strFooterText);

        // Reverses the setters' encoding: the stored index becomes a KnownColor via
        // KnownColorTable, and then a Color.
        fForeColor = Color.FromKnownColor(KnownColorTable.ToKnownColor(Storage.ReadInteger(strForeColor)));
        fBackColor = Color.FromKnownColor(KnownColorTable.ToKnownColor(Storage.ReadInteger(strBackColor)));
        fFrameColor = Color.FromKnownColor(KnownColorTable.ToKnownColor(Storage.ReadInteger(strFrameColor)));
        fBorderColor = Color.FromKnownColor(KnownColorTable.ToKnownColor(Storage.ReadInteger(strBorderColor)));

        int nValue = Storage.ReadInteger(strDisplayMode);

        // An out-of-range value, for example a hand-edited number, is ignored, and the mode
        // already held is kept (AutoHide unless something was set).
        if (nValue >= (int)DisplayMode.Solid && nValue <= (int)DisplayMode.AutoHide)
            fDisplayMode = (DisplayMode)nValue;
    }

    /// <summary>
    /// Запись конфигурации
    /// </summary>
    public override void WriteConfiguration() {
        base.WriteConfiguration();
        // Writes go through Storage.Write directly rather than WriteIfNotNull, using the same keys
        // and color encoding as the setters.
        Storage.Write(strTitleText, fTitleText);
        Storage.Write(strFooterText, fFooterText);

        Storage.Write(strForeColor, KnownColorTable.GetColorIndex(fForeColor.ToKnownColor()));
        Storage.Write(strBackColor, KnownColorTable.GetColorIndex(fBackColor.ToKnownColor()));
        Storage.Write(strFrameColor, KnownColorTable.GetColorIndex(fFrameColor.ToKnownColor()));
        Storage.Write(strBorderColor, KnownColorTable.GetColorIndex(fBorderColor.ToKnownColor()));
        Storage.Write(strDisplayMode, (int)fDisplayMode);
    }

    # endregion
    # region Доступные для чтения/записи параметры конфигурации

    /// <summary>
    /// Возвращает список символьных параметров в поддерживаемых разделах файла конфигурации
    /// </summary>
    public override TKeyVal<string>[] StringVariables => Merge(base.StringVariables, new TKeyVal<string>[] {
        new TKeyVal<string>(strTitleText, string.Empty),
        new TKeyVal<string>(strFooterText, string.Empty)
    });

    /// <summary>
    /// Возвращает список целочисленных параметров в поддерживаемых разделах файла конфигурации
    /// </summary>
    public override TKeyVal<int>[] IntVariables => Merge(base.IntVariables, new TKeyVal<int>[] {
        new TKeyVal<int>(strDisplayMode, 1),
        new TKeyVal<int>(strForeColor, KnownColorTable.GetColorIndex(KnownColor.ControlText)),
        new TKeyVal<int>(strBackColor, KnownColorTable.GetColorIndex(KnownColor.Control)),
        new TKeyVal<int>(strFrameColor, KnownColorTable.GetColorIndex(KnownColor.Control)),
        new TKeyVal<int>(strBorderColor, KnownColorTable.GetColorIndex(KnownColor.ControlText))
    });

    /// <summary>
    /// Возвращает список поддерживаемых разделов конфигурации
    /// </summary>
    public override TKeyVal<bool>[] Sections => Merge(new TKeyVal<bool>[] {
        new TKeyVal<bool>(strWindow, true),
        new TKeyVal<bool>(strWindowLoc, true)
    }, base.Sections);

    # endregion
    # region Поля класса
    /// <summary>
    /// These back the main and alternative fonts, bound to the strWindow and strWindowLoc sections
    /// respectively.
    /// </summary>
    FontConfiguration fWndCfg;
    FontConfiguration fWndLocCfg;

    /// <summary>
    /// The initializers are the in-memory defaults; ReadConfiguration overwrites each of them,
    /// except the display mode when the stored value is out of range.
    /// </summary>
    DisplayMode fDisplayMode = DisplayMode.AutoHide;
    string fTitleText = string.Empty;
    string fFooterText = string.Empty;
    Color fForeColor = SystemColors.ControlText;
    Color fBackColor = SystemColors.Control;
    Color fFrameColor = SystemColors.Control;
    Color fBorderColor = SystemColors.ControlText;

    /// <summary>
    /// Section and key names are looked up once from the string resources by numeric id and shared
    /// by all instances.
    /// </summary>
    static readonly string strWindow = StringResources.GetString(835311634);
    static readonly string strWindowLoc = StringResources.GetString(835311712);
    static readonly string strDefWindowTitle = StringResources.GetString(835311734);
    static readonly string strBorderColor = StringResources.GetString(835311692);
    static readonly string strFrameColor = StringResources.GetString(835311708);
    static readonly string strDisplayMode = StringResources.GetString(835311782);
    static readonly string strForeColor = StringResources.GetString(835311793);
    static readonly string strBackColor = StringResources.GetString(835311750);
    static readonly string strTitleText = StringResources.GetString(835311767);
    static readonly string strFooterText = StringResources.GetString(835311845);

    # endregion
}
