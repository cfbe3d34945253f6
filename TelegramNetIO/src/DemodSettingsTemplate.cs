/*
 * Holds the demodulator settings: several scalar values plus two nested section configurations for
 * telegram grouping and range alarms, all mirrored into a key-value configuration storage. The
 * storage constructor applies this template, binds both sections and loads the saved values. The
 * parameterless constructor builds an unbound instance that keeps the field defaults. Each setter
 * updates its field and writes the value under a fixed key, while LoadState and SaveState move all
 * scalar keys at once. The chat id value is stored encrypted and decrypted on load.
 */
using System;
using System.Collections.Generic;
using BosMon.Prefs;
using BosMon.Gui;
using BosMon.Exceptions;
using PelneNor.TelegramGrouping;
using PelneNor.RangeAlarm;
using BosMon.Utils;
using TelegramNetIO.Resources.Strings;

/// <summary>
/// Конфигурация BosMon
/// </summary>
internal sealed partial class DemodSettingsTemplate : ConfigurationSettings, IBosMonConfigurationTemplate {
    /// <summary>
    /// Максимальный интервал между телеграммами в пакете
    /// </summary>
    private Int32 m_spacing = 10000;
    /// <summary>
    /// Отображаться при запуске
    /// </summary>
    private Boolean m_show_on_start = true;
    /// <summary>
    /// Последняя выгрузка в номенклатур
    /// </summary>
    private Int64 m_nomenclature_sync_timestamp = 0;
    /// <summary>
    /// Период хранения телеграмм
    /// </summary>
    private Int32 m_storable_period = 1000 * 60 * 10;
    /// <summary>
    /// Persisted under key SendToTelegram and read through GetFileLogEnabled; LoadState forces it
    /// back to false when no chat id is set.
    /// </summary>
    private Boolean m_sendtotelegram = false;
    private String m_sendtotelegramchatid = String.Empty;
    /// <summary>
    /// Read through GetQueueCapacity and stored under GrabAbonentMin; the default of 7000 matches
    /// the default in IntVariables.
    /// </summary>
    private Int32 m_abonentMin = 7000;
    /// <summary>
    /// Read through GetAlarmDelayMs but stored under the key NomenclatureSyncTimestamp, with a
    /// default of 5000.
    /// </summary>
    private Int32 m_alarm_delay = 5000;
    private TelegramGroupingConfiguration m_cfg_telegrams_grouping;
    private RangeAlarmConfiguration m_cfg_range_alarm;
    /// <summary>
    /// Returned by reference from GetItemIds, so callers change this very list.
    /// </summary>
    private List<Int32> m_capcodes = new List<Int32>();
    /// <summary>
    /// Read and written only through GetActive and SetActive, and kept in memory without any
    /// storage key.
    /// </summary>
    private Boolean m_auto_wave_change = true;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="storage">Хранилище данных для конфигурации</param>
    public DemodSettingsTemplate(IBosMonConfigurationStorage storage) : base(storage, ConfigItem.ItemKind.Demodulator) {
        // The template is applied before the sections are read and LoadState runs, so the storage
        // already knows this template's keys when values are read.
        GetStorage().ApplyTemplate(this);
        m_cfg_telegrams_grouping = new TelegramGroupingConfiguration(GetStorage().GetSection("TelegramsGrouping"));
        m_cfg_range_alarm = new RangeAlarmConfiguration(GetStorage().GetSection("RangeAlarm"));
        LoadState();
    }

    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public DemodSettingsTemplate()
        : base(ConfigItem.ItemKind.Demodulator) {
        // With no storage, both sections start unbound and LoadState is not called, so every field
        // keeps its initializer, e.g. StorablePeriod 1000*60*10 = 600000 ms.
        m_cfg_telegrams_grouping = new TelegramGroupingConfiguration();
        m_cfg_range_alarm = new RangeAlarmConfiguration();
    }

    #region - Методы -

    public override IBosMonConfigurationStorage GetStorage() {
        return base.GetStorage();
    }

    public override void SetStorage(IBosMonConfigurationStorage a) {
        if (a != null) {
            // Applies the template before the base class binds the storage, matching the order
            // used in the constructor; a null storage also detaches both sections.
            a.ApplyTemplate(this);
            base.SetStorage(a);
            m_cfg_telegrams_grouping.Storage = a.GetSection("TelegramsGrouping");
            m_cfg_range_alarm.Storage = a.GetSection("RangeAlarm");
        } else {
            base.SetStorage(a);
            m_cfg_telegrams_grouping.Storage = null;
            m_cfg_range_alarm.Storage = null;
        }
    }

    /// <summary>
    /// Получить конфигурацию группирования
    /// </summary>
    /// <returns>Конфигурация</returns>
    public TelegramGroupingConfiguration GetTelegramGrouping() {
        return m_cfg_telegrams_grouping;
    }

    /// <summary>
    /// Получить конфигурацию оповещений
    /// </summary>
    /// <returns>Конфигурация</returns>
    public RangeAlarmConfiguration GetRangeAlarm() {
        return m_cfg_range_alarm;
    }

    public Boolean GetActive() {
        return m_auto_wave_change;
    }

    public void SetActive(Boolean value) {
        m_auto_wave_change = value;
    }

    /// <summary>
    /// Дата и время последней выгрузки в номенклатур
    /// </summary>
    public Int64 GetRetentionMs() {
        return m_nomenclature_sync_timestamp;
    }

    public void SetRetentionMs(Int64 value) {
        m_nomenclature_sync_timestamp = value;
    }

    /// <summary>
    /// Список абонентов для конвертера (DV) сообщений
    /// </summary>
    public List<Int32> GetItemIds() {
        // Callers receive the live list, not a copy.
        return m_capcodes;
    }

    /// <summary>
    /// Получить признак отображения приложения при запуске приложения
    /// </summary>
    public Boolean GetShowNotifications() {
        return m_show_on_start;
    }

    /// <summary>
    /// Установить признак отображения приложения при запуске приложения
    /// </summary>
    public void SetShowNotifications(Boolean value) {
        m_show_on_start = value;
        // The field changes first, and the value is then written through the current storage under
        // ShowOnStart.
        BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "ShowOnStart", value);
    }

    public Int32 GetQueueCapacity() {
        return m_abonentMin;
    }

    public void SetQueueCapacity(Int32 value) {
        // Negative values throw before anything changes, so both the field and the storage keep
        // their old value; zero is accepted.
        if (value < 0) {
            throw new BosMonArgumentException();
        }
        m_abonentMin = value;
        BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "GrabAbonentMin", value);
    }

    public Boolean GetFileLogEnabled() {
        return m_sendtotelegram;
    }

    public void SetFileLogEnabled(Boolean value) {
        m_sendtotelegram = value;
        BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "SendToTelegram", value);
    }

    public String GetFilePath() {
        return m_sendtotelegramchatid;
    }

    public void SetFilePath(String value) {
        m_sendtotelegramchatid = value;
        // Only the encrypted form reaches storage, and LoadState decrypts it again.
        BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "SendToTelegramChatIds", TelegramCrypto.Encrypt(value));
    }

    /// <summary>
    /// Получить максимальный период хранения телеграмм
    /// </summary>
    public Int32 GetTelegramTimeoutMs() {
        return m_storable_period;
    }

    /// <summary>
    /// Установить максимальный период хранения телеграмм
    /// </summary>
    public void SetTelegramTimeoutMs(Int32 value) {
        // Same rule as the other numeric setters: negatives throw with no side effect, and 0 is
        // allowed.
        if (value < 0) {
            throw new BosMonArgumentException();
        }
        m_storable_period = value;
        BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "StorablePeriod", value);
    }

    /// <summary>
    /// Получить максимальный интервал между телеграммами в пакете
    /// </summary>
    public Int32 GetGroupWindowMs() {
        return m_spacing;
    }

    /// <summary>
    /// Установить максимальный интервал между телеграммами в пакете
    /// </summary>
    public void SetGroupWindowMs(Int32 value) {
        if (value < 0) {
            throw new BosMonArgumentException();
        }
        m_spacing = value;
        BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "Spacing", value);
    }

    public Int32 GetAlarmDelayMs() {
        return m_alarm_delay;
    }

    public void SetAlarmDelayMs(Int32 value) {
        if (value < 0) {
            throw new BosMonArgumentException();
        }
        m_alarm_delay = value;
        // The key differs from the field name; LoadState and SaveState use the same key, so the
        // value still round-trips.
        BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "NomenclatureSyncTimestamp", value);
    }

    #endregion
    #region - Применение и копирование -

    public void CopyFrom(DemodSettingsTemplate config) {
        // Base settings and both sections are imported before the scalars are copied, and
        // SaveState then writes the result to this instance's storage, if one is bound.
        base.CopyFrom(config);
        m_cfg_telegrams_grouping.Import(config.m_cfg_telegrams_grouping);
        m_cfg_range_alarm.Import(config.m_cfg_range_alarm);
        m_spacing = config.GetGroupWindowMs();
        m_storable_period = config.GetTelegramTimeoutMs();
        m_sendtotelegramchatid = config.GetFilePath();
        m_show_on_start = config.GetShowNotifications();
        m_abonentMin = config.GetQueueCapacity();
        m_sendtotelegram = config.GetFileLogEnabled();
        SaveState();
    }

    #endregion
    #region - Конфигурация - хранилище - основные методы

    /// <summary>
    /// Считать параметры конфигурации из хранилища
    /// </summary>
    protected override void LoadState() {
        // The base state is loaded first; the reads below run only when a storage is bound.
        base.LoadState();
        GetKind();
        IBosMonConfigurationStorage a = GetStorage();
        if (a != null) {
            m_abonentMin = a.ReadInteger("GrabAbonentMin");
            m_sendtotelegram = a.ReadBoolean("SendToTelegram");

            try {
                // If the stored text cannot be decrypted, an error box is shown, the previous chat
                // id value is kept, and the remaining keys still load.
                m_sendtotelegramchatid = TelegramCrypto.Decrypt(a.ReadString("SendToTelegramChatIds"));
            }catch (Exception) { 
                BosMonErrorBox.Show(Strings.ERROR_READING_CFG_STORAGE);
            }
            m_storable_period = a.ReadInteger("StorablePeriod");
            m_spacing = a.ReadInteger("Spacing");
            m_show_on_start = a.ReadBoolean("ShowOnStart");
            m_alarm_delay = a.ReadInteger("NomenclatureSyncTimestamp");

            // Проверка входных значений
            if (m_abonentMin < 0) {
                m_abonentMin = 0;
            }
            if (m_storable_period < 0) {
                m_storable_period = 0;
            }
            if (m_spacing < 0) {
                m_spacing = 0;
            }
            if (m_alarm_delay < 0) {
                m_alarm_delay = 0;
            }
            if (m_sendtotelegram && String.IsNullOrEmpty(m_sendtotelegramchatid)) {
                // Goes through the setter, so the false value is also written back to storage, not
                // just kept in memory.
                SetFileLogEnabled(false);
            }
        }
    }

    /// <summary>
    /// Записать параметры конфигурации в хранилище
    /// </summary>
    protected override void SaveState() {
        base.SaveState();
        IBosMonConfigurationStorage a = GetStorage();
        if (a != null) {
            a.Write("GrabAbonentMin", m_abonentMin);
            a.Write("SendToTelegram", m_sendtotelegram);
            // The chat id is encrypted here just as in SetFilePath, so LoadState always reads an
            // encrypted value.
            a.Write("SendToTelegramChatIds", TelegramCrypto.Encrypt(m_sendtotelegramchatid));

            a.Write("StorablePeriod", m_storable_period);
            a.Write("Spacing", m_spacing);
            a.Write("ShowOnStart", m_show_on_start);
            a.Write("NomenclatureSyncTimestamp", m_alarm_delay);
        }
    }

    #endregion
    #region - Свойства -

    public override TKeyVal<bool>[] BoolVariables {get{ 
            // Adds this class's boolean keys and their defaults to the base class list; the
            // defaults match the field initializers.
            return ArrayEx.Merge(
                new TKeyVal<bool>[] {
                    new TKeyVal<bool>("SendToTelegram", false),
                    new TKeyVal<bool>("ShowOnStart", true)
                }, base.BoolVariables);
        }
    }

    public override TKeyVal<int>[] IntVariables{get{
            // The integer defaults repeat the field initializers: 7000, 600000 (10 minutes in ms),
            // 10000 and 5000.
            return ArrayEx.Merge(
                new TKeyVal<int>[] {
                    new TKeyVal<int>("GrabAbonentMin", 7000),
                    new TKeyVal<int>("StorablePeriod", 600000),
                    new TKeyVal<int>("Spacing", 10000),
                    new TKeyVal<int>("NomenclatureSyncTimestamp", 5000)}, 
                base.IntVariables);
        }
    }

    public override TKeyVal<long>[] LongVariables { get{
            // No long keys are added here; the nomenclature timestamp is held only in memory.
            return base.LongVariables;
        }
    }

    public override TKeyVal<string>[] StringVariables { get{
            return ArrayEx.Merge(
                new TKeyVal<string>[] {
                    new TKeyVal<string>("SendToTelegramChatIds", String.Empty) },
                base.StringVariables);
        } }

    /// <summary>
    /// Lists the two section names that the constructor and SetStorage use to bind the grouping and
    /// range alarm configurations.
    /// </summary>
    public override TKeyVal<bool>[] Sections {
        get {
            return ArrayEx.Merge(
                new TKeyVal<bool>[] {
                    new TKeyVal<bool>("TelegramsGrouping", true),
                    new TKeyVal<bool>("RangeAlarm", true)
                }, 
                base.Sections);
        }
    }

    #endregion
}
