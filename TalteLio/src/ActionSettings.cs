/*
 * Holds the settings of one action and keeps them in step with a configuration storage inherited
 * from BosMonConfiguration. Each setter updates its field and then writes the value through
 * WriteIfNotNull. ReadConfiguration and WriteConfiguration move every field in bulk, and the
 * BoolVariables, IntVariables, StringVariables and Sections overrides supply the keys and defaults
 * that the base class merges in. Commands are kept in numbered sections, one per entry, with a
 * count key that tells ReadConfiguration how many sections to load. ExecuteAction passes the
 * telegram and variables carried by the event arguments to the action provider on a background
 * task and logs any fault.
 */
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using TalteLio.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Конфигурация действия NorraRel.
/// </summary>
internal sealed class ActionSettings : BosMon.Prefs.BosMonConfiguration, IActionSettings, ICloneable
{
    #region Поля

    /// <summary>
    /// Действие.
    /// </summary>
    private ActionProvider m_Action;

    /// <summary>
    /// Действие активировано.
    /// </summary>
    private bool m_Enabled = true;

    /// <summary>
    /// Телеграмма вручную.
    /// </summary>
    private bool m_ManualTelegramOnly;

    /// <summary>
    /// Предоставить результат телеграммы вручную.
    /// </summary>
    private bool m_ProvideManualTelegramResult;

    /// <summary>
    /// Идентификатор.
    /// </summary>
    private int m_Id;

    /// <summary>
    /// Описание.
    /// </summary>
    private string m_Description;

    /// <summary>
    /// Строка формата вывода логов.
    /// </summary>
    private string m_LogFormatString = StringDecoder.GetString(1148697490);

    /// <summary>
    /// Строка формата вывода ошибок.
    /// </summary>
    private string m_ErrorFormatString = StringDecoder.GetString(1148697524);

    /// <summary>
    /// Строка формата вывода уведомлений.
    /// </summary>
    private string m_NotificationFormatString = StringDecoder.GetString(1148697539);

    /// <summary>
    /// Строка формата детализированного вывода.
    /// </summary>
    private string m_TelegramsFormatString = StringDecoder.GetString(1148697352);

    /// <summary>
    /// Команды.
    /// </summary>
    private IMessageLookup[] Commands;

    #endregion

    #region Конструкторы

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="ActionProvider">Действие, для которого создана конфигурация.</param>
    public ActionSettings(ActionProvider ActionProvider)
    {
        // A null provider is rejected here because EditAction and ExecuteAction call m_Action
        // without checking it.
        if (ActionProvider == null)
            throw new BosMonArgumentNullException(StringDecoder.GetString(1148697367));

        m_Action = ActionProvider;
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="ActionProvider">Действие, для которого создана конфигурация.</param>
    /// <param name="Storage">Хранилище.</param>
    public ActionSettings(ActionProvider ActionProvider, BosMon.Prefs.IBosMonConfigurationStorage Storage) : base(Storage)
    {
        // Same check as the other constructor. Passing Storage to the base attaches the storage
        // that setters, ReadConfiguration and WriteConfiguration work against.
        if (ActionProvider == null)
            throw new BosMonArgumentNullException(StringDecoder.GetString(1148697367));

        m_Action = ActionProvider;
    }

    #endregion

    #region Публичные методы
    /// <summary>
    /// Краткое описание.
    /// </summary>
    public string Description => StringDecoder.GetString(1148697404);

    /// <summary>
    /// Действие. Не может быть пустым.
    /// </summary>
    public IActionProvider ActionProvider => m_Action;

    /// <summary>
    /// Строка формата журнала.
    /// </summary>
    public string GetLogFormatString() => m_LogFormatString;

    /// <summary>
    /// Установить строку формата журнала.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetLogFormatString(string Value)
    {
        m_LogFormatString = Value;

        // The key written here must equal the key used in ReadConfiguration, WriteConfiguration
        // and StringVariables. If only one of them is changed, the log format no longer
        // round-trips.
        WriteIfNotNull(StringDecoder.GetString(1148697438), Value);
    }

    /// <summary>
    /// Строка формата ошибок.
    /// </summary>
    public string GetErrorFormatString() => m_ErrorFormatString;

    /// <summary>
    /// Установить строку формата ошибок.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetErrorFormatString(string Value)
    {
        m_ErrorFormatString = Value;

        WriteIfNotNull(StringDecoder.GetString(1148697449), Value);
    }

    /// <summary>
    /// Строка формата уведомлений.
    /// </summary>
    public string GetNotificationFormatString() => m_NotificationFormatString;

    /// <summary>
    /// Установить строку формата уведомлений.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetNotificationFormatString(string Value)
    {
        m_NotificationFormatString = Value;

        WriteIfNotNull(StringDecoder.GetString(1148697471), Value);
    }

    /// <summary>
    /// Строка формата вывода детализированной информации.
    /// </summary>
    public string GetTelegramFormatString() => m_TelegramsFormatString;

    /// <summary>
    /// Установить строку формата вывода детализированной информации.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetTelegramFormatString(string Value)
    {
        m_TelegramsFormatString = Value;

        WriteIfNotNull(StringDecoder.GetString(1148697229), Value);
    }

    /// <summary>
    /// Ключ API службы, прокси и данные сообщения (ключевое слово, информация, ответ).
    /// </summary>
    private string m_ApiKey = string.Empty, m_ProxyAddress = string.Empty, m_ProxyUser = string.Empty, m_ProxyPassword = string.Empty, m_ProxyPort = string.Empty, m_MessageKeyword = string.Empty;
    /// <summary>
    /// These six string and four boolean settings use nameof of their own field as the storage key.
    /// Renaming a field therefore changes its key, and values saved under the old name are no
    /// longer read.
    /// </summary>
    private bool m_UseDefaultCredentials, m_UseSystemProxy, m_Information, m_ResponseRequired;

    public string GetApiKey() => m_ApiKey;
    public void SetApiKey(string Value) { m_ApiKey = Value; WriteIfNotNull(nameof(m_ApiKey), Value); }
    public string GetProxyAddress() => m_ProxyAddress;
    public void SetProxyAddress(string Value) { m_ProxyAddress = Value; WriteIfNotNull(nameof(m_ProxyAddress), Value); }
    public string GetProxyUser() => m_ProxyUser;
    public void SetProxyUser(string Value) { m_ProxyUser = Value; WriteIfNotNull(nameof(m_ProxyUser), Value); }
    public string GetProxyPassword() => m_ProxyPassword;
    public void SetProxyPassword(string Value) { m_ProxyPassword = Value; WriteIfNotNull(nameof(m_ProxyPassword), Value); }
    public string GetProxyPort() => m_ProxyPort;
    public void SetProxyPort(string Value) { m_ProxyPort = Value; WriteIfNotNull(nameof(m_ProxyPort), Value); }
    public bool GetUseDefaultCredentials() => m_UseDefaultCredentials;
    public void SetUseDefaultCredentials(bool Value) { m_UseDefaultCredentials = Value; WriteIfNotNull(nameof(m_UseDefaultCredentials), Value); }
    public bool GetUseSystemProxy() => m_UseSystemProxy;
    public void SetUseSystemProxy(bool Value) { m_UseSystemProxy = Value; WriteIfNotNull(nameof(m_UseSystemProxy), Value); }
    /// <summary>
    /// m_MessageKeyword, m_Information and m_ResponseRequired have only getters. In this class
    /// their values are set only by ReadConfiguration, so they reflect whatever the storage holds.
    /// </summary>
    public string GetMessageKeyword() => m_MessageKeyword;
    public bool GetInformation() => m_Information;
    public bool GetResponseRequired() => m_ResponseRequired;

    /// <summary>
    /// Действие включено.
    /// </summary>
    public bool Enabled { get => m_Enabled; set { m_Enabled = value; WriteIfNotNull(StringDecoder.GetString(1148697244), value); } }

    /// <summary>
    /// Идентификатор действия. Уникален в пределах одного действия. 0 еще не присвоен.
    /// </summary>
    public int Id => m_Id;

    /// <summary>
    /// Установить идентификатор.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetId(int Value)
    {
        // The Id is persisted under the same key that IntVariables gives a default of 0 and that
        // ReadConfiguration reads back.
        m_Id = Value;

        WriteIfNotNull(StringDecoder.GetString(1148697234), Value);
    }

    /// <summary>
    /// Имя.
    /// </summary>
    public string Name => StringDecoder.GetString(1148697404);

    /// <summary>
    /// Описание конфигурации.
    /// </summary>
    public string GetDescription() => m_Description;

    /// <summary>
    /// Установить описание.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetDescription(string Value)
    {
        m_Description = Value;

        WriteIfNotNull(StringDecoder.GetString(1148697259), Value);
    }

    /// <summary>
    /// Запрашивать исключительно телеграммы, созданные вручную?
    /// </summary>
    /// <returns>Возвращается true, если действию следует реагировать только на телеграммы,
    /// сгенерированные вручную.</returns>
    public bool GetManualTelegramOnly() => m_ManualTelegramOnly;

    /// <summary>
    /// Определить, возвращать ли сообщения через телеграммы, генерированные вручную.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetManualTelegramOnly(bool Value)
    {
        m_ManualTelegramOnly = Value;

        WriteIfNotNull(StringDecoder.GetString(1148697273), Value);
    }

    /// <summary>
    /// Нужно ли предоставлять результат отправки телеграммы, через телеграммы, генерированные вручную?
    /// </summary>
    /// <returns>Возвращается true, если результат нужно отправлять посредством телеграмм, генерируемых вручную.</returns>
    public bool GetProvideManualTelegramResult() => m_ProvideManualTelegramResult;

    /// <summary>
    /// Определить, возвращать ли результат отправки телеграмм.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetProvideManualTelegramResult(bool Value)
    {
        m_ProvideManualTelegramResult = Value;

        WriteIfNotNull(StringDecoder.GetString(1148697285), Value);
    }

    /// <summary>
    /// Заполнить имена команд по информации о группах.
    /// </summary>
    /// <param name="Groups">Группы.</param>
    public void SetGroupsInfo(GetGroupsData Groups)
    {
        // A null group list leaves every command name unchanged.
        if (Groups == null)
            return;

        // Before ReadConfiguration or SetCommands has run, Commands is null and there is nothing
        // to name.
        if (Commands is null)
            return;

        // The foreach casts each IMessageLookup to ConnectionEntry, so every element of Commands
        // must be a ConnectionEntry or the loop throws InvalidCastException.
        foreach (ConnectionEntry cmd in Commands)
        {
            // Identifiers are compared ignoring case, and the first match wins. For example, a
            // command with identifier "ABC" takes the name of a group whose identifier is "abc".
            // With no match, the name is cleared to an empty string rather than left as it was.
            GetGroupData group = Groups.Where(p => p.Identifier.Equals(cmd.GetIdentifier(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (group == null)
                cmd.SetName(string.Empty);
            else
                cmd.SetName(group.Name);
        }
    }

    /// <summary>
    /// Получить команды.
    /// </summary>
    public IMessageLookup[] GetCommands() => Commands;

    /// <summary>
    /// Записать команды.
    /// </summary>
    /// <param name="Value">Значение.</param>
    public void SetCommands(IMessageLookup[] Value)
    {
        // Only with storage attached is the section layout touched. Without storage, just the
        // in-memory array is replaced.
        if (!(Storage is null))
        {
            // Saving is suspended so the removals and the count write form one batch. ResumeSave
            // sits in finally so an exception cannot leave saving suspended.
            SuspendSave();
            try
            {
                // Index ends up equal to Value.Length, or 0 for null. For example, three commands
                // remove the sections with suffixes 0, 1 and 2 and store a count of 3.
                int Index = 0;
                if (!(Value is null))
                {
                    IMessageLookup[] Items = Value;
                    int Position = 0;
                    while (Position < Items.Length)
                    {
                        // One numbered section is removed for each new command. Sections at higher
                        // indices from an earlier, longer list are not touched here.
                        RemoveSection(StringDecoder.GetString(1148696815) + Index.ToString());
                        Index++;
                        Position++;
                    }
                }

                Write(StringDecoder.GetString(1148697324), Index);
            }
            finally
            {
                ResumeSave();
            }
        }

        // The field is replaced in every case, including when Value is null or no storage is
        // attached.
        Commands = Value;
    }

    /// <summary>
    /// Чтение настроек из файла конфигурации приложения.
    /// </summary>
    public override void ReadConfiguration()
    {
        // The base class reads first, then this class reads its own keys.
        base.ReadConfiguration();

        m_Id = ReadInteger(StringDecoder.GetString(1148697234));
        m_Enabled = ReadBoolean(StringDecoder.GetString(1148697244));
        m_Description = ReadString(StringDecoder.GetString(1148697259));
        m_LogFormatString = ReadString(StringDecoder.GetString(1148697438));
        m_ErrorFormatString = ReadString(StringDecoder.GetString(1148697449));
        m_NotificationFormatString = ReadString(StringDecoder.GetString(1148697471));
        m_TelegramsFormatString = ReadString(StringDecoder.GetString(1148697229));
        m_ManualTelegramOnly = ReadBoolean(StringDecoder.GetString(1148697273));
        m_ProvideManualTelegramResult = ReadBoolean(StringDecoder.GetString(1148697285));
        m_ApiKey = ReadString(nameof(m_ApiKey));
        m_ProxyAddress = ReadString(nameof(m_ProxyAddress));
        m_ProxyUser = ReadString(nameof(m_ProxyUser));
        m_ProxyPassword = ReadString(nameof(m_ProxyPassword));
        m_ProxyPort = ReadString(nameof(m_ProxyPort));
        m_MessageKeyword = ReadString(nameof(m_MessageKeyword));
        m_UseDefaultCredentials = ReadBoolean(nameof(m_UseDefaultCredentials));
        m_UseSystemProxy = ReadBoolean(nameof(m_UseSystemProxy));
        m_Information = ReadBoolean(nameof(m_Information));
        m_ResponseRequired = ReadBoolean(nameof(m_ResponseRequired));

        // The count key says how many numbered command sections to load. The list is pre-sized to
        // that count.
        int Count = ReadInteger(StringDecoder.GetString(1148697324));
        System.Collections.Generic.List<ConnectionEntry> Commands = new System.Collections.Generic.List<ConnectionEntry>(Count);
        for (int i = 0; i < Count; i++)
        {
            // A section that fails to load is logged and skipped, so the resulting array can be
            // shorter than Count. For example, with Count 3 and a failure on section 1, two
            // commands remain, and the next WriteConfiguration stores them as sections 0 and 1
            // with a count of 2.
            try
            {
                ConnectionEntry Command = new ConnectionEntry(GetSection(StringDecoder.GetString(1148696815) + i.ToString()));
                Commands.Add(Command);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringDecoder.GetString(1148697336), StringDecoder.GetString(1148697098), ex);
            }
        }
        // this.Commands refers to the field, because the local list shadows it under the same
        // name.
        this.Commands = Commands.ToArray();
    }

    /// <summary>
    /// Запись настроек в файл конфигурации приложения.
    /// </summary>
    public override void WriteConfiguration()
    {
        // The base class writes first, in the same order as ReadConfiguration.
        base.WriteConfiguration();

        Write(StringDecoder.GetString(1148697234), m_Id);
        Write(StringDecoder.GetString(1148697244), m_Enabled);
        Write(StringDecoder.GetString(1148697259), m_Description);
        Write(StringDecoder.GetString(1148697438), m_LogFormatString);
        Write(StringDecoder.GetString(1148697449), m_ErrorFormatString);
        Write(StringDecoder.GetString(1148697471), m_NotificationFormatString);
        Write(StringDecoder.GetString(1148697229), m_TelegramsFormatString);
        Write(StringDecoder.GetString(1148697273), m_ManualTelegramOnly);
        Write(StringDecoder.GetString(1148697285), m_ProvideManualTelegramResult);
        Write(nameof(m_ApiKey), m_ApiKey);
        Write(nameof(m_ProxyAddress), m_ProxyAddress);
        Write(nameof(m_ProxyUser), m_ProxyUser);
        Write(nameof(m_ProxyPassword), m_ProxyPassword);
        Write(nameof(m_ProxyPort), m_ProxyPort);
        Write(nameof(m_MessageKeyword), m_MessageKeyword);
        Write(nameof(m_UseDefaultCredentials), m_UseDefaultCredentials);
        Write(nameof(m_UseSystemProxy), m_UseSystemProxy);
        Write(nameof(m_Information), m_Information);
        Write(nameof(m_ResponseRequired), m_ResponseRequired);

        // A null command list is saved as a count of 0, so ReadConfiguration later yields an empty
        // array rather than null.
        if (Commands is null)
            Write(StringDecoder.GetString(1148697324), 0);
        else
        {
            int Index = 0;
            foreach (ConnectionEntry Command in Commands)
            {
                string Section = StringDecoder.GetString(1148696815) + Index.ToString();
                // An existing section with this index is removed first, so the command gets a new,
                // empty section instead of one holding old keys.
                if (SectionExists(Section))
                    RemoveSection(Section);

                // The command's Storage is rebound to the newly added section, tying that entry to
                // its index in the list.
                Command.Storage = AddSection(Section);
                Index++;
            }
            // The stored count equals the number of commands just written, matching what
            // ReadConfiguration loops over.
            Write(StringDecoder.GetString(1148697324), Index);
        }
    }

    /// <summary>
    /// Редактировать действие.
    /// </summary>
    /// <returns>Результат редактирования.</returns>
    public DialogResult EditAction() => m_Action.ShowActionDialog(this);

    /// <summary>
    /// Запустить выполнение действия.
    /// </summary>
    /// <param name="Source">Источник сообщения.</param>
    /// <param name="Filter">Фильтр.</param>
    /// <param name="EventArgs">Параметры.</param>
    public void ExecuteAction(AlarmEvent Source, string Filter, AlarmEventArgs EventArgs)
    {
        // The telegram and the variables are taken from the event arguments and passed on as they
        // are to the action provider.
        BosMon.Data.Telegrams.ITelegram Telegram = EventArgs.GetAdditionalData<BosMon.Data.Telegrams.ITelegram>();
        IVariablesCollection Variables = EventArgs.GetAdditionalData<IVariablesCollection>();
        // The action runs on the thread pool, so the caller returns immediately and no one awaits
        // the result. CancellationToken.None means the run cannot be cancelled from here. The
        // continuation runs only when the task faults and writes T.Exception to the log;
        // successful runs produce no log entry.
        _ = Task.Run(async () => await m_Action.RunActionAsync(Source.Id, Filter, this, Variables, Telegram, CancellationToken.None).ConfigureAwait(false)).ContinueWith((Task T) => { BosMonLog.WriteException(LogSeverity.Error, StringDecoder.GetString(1148696702), StringDecoder.GetString(1148697478), T.Exception); }, TaskContinuationOptions.OnlyOnFaulted);
    }

    #endregion

    #region Члены IActionSettings

    /// <summary>
    /// Создание дубликата объекта.
    /// </summary>
    /// <returns>Копия объекта.</returns>
    public object Clone() => MemberwiseClone();

    #endregion

    #region Переопределенные члены BosMonConfiguration

    /// <summary>
    /// Значения логических переменных для записи в хранилище.
    /// </summary>
    public override BosMon.Prefs.TKeyVal<bool>[] BoolVariables
    {
        get
        {
            // The base class's boolean defaults are merged with this class's own. Enabled defaults
            // to true, and every other flag defaults to false.
            return Merge(base.BoolVariables, new BosMon.Prefs.TKeyVal<bool>[]
            {
                new BosMon.Prefs.TKeyVal<bool>(StringDecoder.GetString(1148697244), true),
                new BosMon.Prefs.TKeyVal<bool>(StringDecoder.GetString(1148697273), false),
                new BosMon.Prefs.TKeyVal<bool>(StringDecoder.GetString(1148697285), false),
                new BosMon.Prefs.TKeyVal<bool>(nameof(m_UseDefaultCredentials), false),
                new BosMon.Prefs.TKeyVal<bool>(nameof(m_UseSystemProxy), false),
                new BosMon.Prefs.TKeyVal<bool>(nameof(m_Information), false),
                new BosMon.Prefs.TKeyVal<bool>(nameof(m_ResponseRequired), false),
            });
        }
    }

    /// <summary>
    /// Значения целочисленных переменных для записи в хранилище.
    /// </summary>
    public override BosMon.Prefs.TKeyVal<int>[] IntVariables
    {
        get
        {
            // Id and the command count default to 0. The third default comes from
            // ActionProvider.ComputeActionId(), which is called each time this getter is read.
            return Merge(base.IntVariables, new BosMon.Prefs.TKeyVal<int>[]
            {
                new BosMon.Prefs.TKeyVal<int>(StringDecoder.GetString(1148697234), 0),
                new BosMon.Prefs.TKeyVal<int>(StringDecoder.GetString(1148697324), 0),
                new BosMon.Prefs.TKeyVal<int>(StringDecoder.GetString(1148697106), global::ActionProvider.ComputeActionId()),
            });
        }
    }

    /// <summary>
    /// Значения строковых переменных для записи в хранилище.
    /// </summary>
    public override BosMon.Prefs.TKeyVal<string>[] StringVariables
    {
        get
        {
            // The error, log and notification format keys default to the same decoded strings as
            // their field initializers. The description and all proxy and API settings default to
            // an empty string.
            return Merge(base.StringVariables, new BosMon.Prefs.TKeyVal<string>[]
            {
                new BosMon.Prefs.TKeyVal<string>(StringDecoder.GetString(1148697259), string.Empty),
                new BosMon.Prefs.TKeyVal<string>(StringDecoder.GetString(1148697449), StringDecoder.GetString(1148697524)),
                new BosMon.Prefs.TKeyVal<string>(StringDecoder.GetString(1148697438), StringDecoder.GetString(1148697490)),
                new BosMon.Prefs.TKeyVal<string>(StringDecoder.GetString(1148697471), StringDecoder.GetString(1148697539)),
                new BosMon.Prefs.TKeyVal<string>(StringDecoder.GetString(1148697229), StringDecoder.GetString(1148697121)),
                new BosMon.Prefs.TKeyVal<string>(nameof(m_ApiKey), string.Empty),
                new BosMon.Prefs.TKeyVal<string>(nameof(m_ProxyAddress), string.Empty),
                new BosMon.Prefs.TKeyVal<string>(nameof(m_ProxyUser), string.Empty),
                new BosMon.Prefs.TKeyVal<string>(nameof(m_ProxyPassword), string.Empty),
                new BosMon.Prefs.TKeyVal<string>(nameof(m_ProxyPort), string.Empty),
                new BosMon.Prefs.TKeyVal<string>(nameof(m_MessageKeyword), string.Empty),
            });
        }
    }

    /// <summary>
    /// Значения секций для записи в хранилище.
    /// </summary>
    public override BosMon.Prefs.TKeyVal<bool>[] Sections
        => Merge(base.Sections, CreateSectionNames(StringDecoder.GetString(1148697324), StringDecoder.GetString(1148696815)));

    #endregion
}
