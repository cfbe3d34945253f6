/*
 * Keeps subscriber statuses in a database table named after the settings profile, with one
 * background thread doing all database work. Initialize starts that thread with loading. The
 * thread connects, checks or creates the table, and reads stored rows back into the in-memory
 * statuses. Attach starts the thread without loading. UpdateStatus queues items, and the source
 * start/stop handlers store a command; both signal the same event, so each wake first handles the
 * command and then drains the queue. The thread alone owns the connection, and the configuration
 * can be replaced only while no thread exists.
 */
using System;
using FmsStatusStorage;
using System.Data;
using System.Data.Common;
using System.Threading;

using BosMon.DBManagement;
using BosMon.Data.Descriptions;
using FmsStatusStorage.Core;
using FmsStatusStorage.Events;

/// <summary>
/// Класс, реализующий хранение статусов абонентов в базе данных.
/// </summary>
sealed partial class FmsStatusDbWriter : FmsStatusStoreBase
{
    /// <summary>
    /// Request passed from the monitored-source handlers to the worker thread through
    /// m_eDatabaseCommand; None means no request is pending.
    /// </summary>
    private enum WorkerCommand
    {
        None = 0,
        Open = 1,
        Close = 2
    }

    /// <summary>
    /// Unchangeable pair that carries one write request through the lock-free queue, from
    /// UpdateStatus to the worker thread.
    /// </summary>
    private sealed class QueuedStatus
    {
        public readonly FmsStatusItem Status;
        public readonly string Address;

        public QueuedStatus( string address, FmsStatusItem status )
        {
            Address = address;
            Status = status;
        }
    }

    /// <summary>
    /// The worker copies this reference once when it starts, which is why SetConfiguration refuses
    /// changes while m_Thread is set.
    /// </summary>
    private IBosMonDBConfiguration m_Configuration;
    /// <summary>
    /// Coordinator settings that supply the profile name used as the table name, the poll interval
    /// and the sync-on-load flag.
    /// </summary>
    private ConfigurationSettings m_Settings;

    private DbConnection m_Connection;
    /// <summary>
    /// Loop flag for the worker; it is set before the thread starts and cleared by ThreadStop.
    /// </summary>
    private bool m_bRunning;
    private Thread m_Thread;
    private BosMon.Data.MonitoredSource m_MonSource;
    /// <summary>
    /// Last command written by the start/stop handlers. The worker reads it after every wake and
    /// resets only Open back to None.
    /// </summary>
    private WorkerCommand m_eDatabaseCommand;
    /// <summary>
    /// Filled by UpdateStatus from any thread and drained only by the worker thread.
    /// </summary>
    private BosMon.Collections.LockFreeQueue<QueuedStatus> m_Queue = new BosMon.Collections.LockFreeQueue<QueuedStatus>();
    /// <summary>
    /// Auto-reset, so several Set calls before the worker wakes release a single WaitOne. Nothing
    /// is lost, because each wake drains the whole queue.
    /// </summary>
    private AutoResetEvent m_Event = new AutoResetEvent( false );
    private object m_LockDatabase = new object();

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="gateway">Экземпляр класса хранилища, создавшего данный объект.</param>
    /// <param name="Configuration">Конфигурация подключения к базе данных.</param>
    /// <param name="next">Следующий объект в конвейерной обработке входного потока информации.</param>
    public FmsStatusDbWriter( StatusStorageCoordinator gateway, IBosMonDBConfiguration Configuration ) : this( gateway, Configuration, null )
    {
    }

    /// <summary>
    /// Throws when the coordinator has no settings, then creates the monitored source and hooks its
    /// start/stop requests. The source is added to the host's list only when the worker starts.
    /// </summary>
    public FmsStatusDbWriter( StatusStorageCoordinator gateway, IBosMonDBConfiguration Configuration, FmsStatusStoreBase next ) :
        base( gateway, next )
    {
        // Only the coordinator settings are checked here; a null Configuration is rejected later
        // by Attach or Initialize.
        if( gateway.GetConfiguration() == null ) throw new BosMon.Exceptions.BosMonArgumentNullException();

        m_Configuration = Configuration;
        m_Settings = gateway.GetConfiguration();

        // The source's UID is created from the same resolved string that is passed as its first
        // name argument.
        m_MonSource = new BosMon.Data.MonitoredSource( BosMon.Utils.Misc.CreateUID( StringResolver.Resolve( 579937617 ) ), StringResolver.Resolve( 579937617 ), StringResolver.Resolve( 579937602 ) );
        m_MonSource.OnStartRequested += new EventHandler<EventArgs>( HandlerMonSourceStart );
        m_MonSource.OnStopRequested += new EventHandler<EventArgs>( HandlerMonSourceStop );
    }

    /// <summary>
    /// Получить конфигурацию подключения к базе данных, которая используется в текущий момент.
    /// </summary>
    /// <returns>Конфигурация подключения к базе данных.</returns>
    public IBosMonDBConfiguration GetConfiguration()
    {
        return m_Configuration;
    }

    /// <summary>
    /// Установить конфигурацию подключения к базе данных (только пока поток записи не запущен).
    /// </summary>
    /// <param name="configuration">Конфигурация подключения к базе данных.</param>
    public void SetConfiguration( IBosMonDBConfiguration configuration )
    {
        // A running worker has already captured the old configuration, so changing it now would
        // not take effect.
        if( m_Thread != null ) throw new BosMon.Exceptions.BosMonInternalException( StringResolver.Resolve( 579937651 ) );

        m_Configuration = configuration;
    }

    /// <summary>
    /// Обработчик запроса остановки источника данных.
    /// </summary>
    /// <param name="sender">Экземпляр, породивший событие.</param>
    /// <param name="e"></param>
    private void HandlerMonSourceStop( object sender, EventArgs e )
    {
        // The handlers only record the command and wake the worker; opening and closing happen on
        // the worker thread.
        m_eDatabaseCommand = WorkerCommand.Close;
        m_Event.Set();
    }

    /// <summary>
    /// Обработчик запроса запуска источника данных.
    /// </summary>
    /// <param name="sender">Экземпляр, породивший событие.</param>
    /// <param name="e"></param>
    private void HandlerMonSourceStart( object sender, EventArgs e )
    {
        m_eDatabaseCommand = WorkerCommand.Open;
        m_Event.Set();
    }

    /// <summary>
    /// Проверяет доступность таблицы в базе данных.
    /// В случае отсутствия таблицы сообщает об этом пользователю и создаёт её.
    /// </summary>
    /// <param name="connection">Подключение к базе данных.</param>
    private void DatabaseCheck( DbConnection connection )
    {
        // The probe query against the profile table is the whole check. Any exception is logged
        // and treated as a missing table: the user is told, and then the create statement runs. An
        // exception from the create statement is not caught here, so it reaches DatabaseConnect,
        // which closes the connection and rethrows.
        bool bOk = false;

        try
        {
            using( DbCommand command = connection.CreateCommand() )
            {
                command.CommandText = StringResolver.Resolve( 579937581 ) + m_Settings.GetProfileName() + StringResolver.Resolve( 579937755 );
                command.CommandType = CommandType.Text;
                // The scalar result is ignored; only whether the query runs without throwing
                // matters.
                command.ExecuteScalar();
                bOk = true;
            }
        }
        catch( Exception ex )
        {
            BosMon.Log.BosMonLog.WriteLine( BosMon.Log.LogSeverity.Error, StringResolver.Resolve( 579937733 ), StringResolver.Resolve( 579937772 ), StringResolver.Resolve( 579937682 ) + ex.ToString() );
        }

        if( !bOk )
        {
            // Если мы здесь, значит невозможно обратиться к таблице базы данных
            if( BosMon.BosMonEnvironment.IsFirstStart )
            {
                BosMon.BosMonClasses.Host.AddMessage( BosMon.Utils.MessageType.Error, StringResolver.Resolve( 579937664 ) );
            }
            else
            {
                BosMon.Gui.BosMonMessageBox.Show( StringResolver.Resolve( 579937664 ) );
            }

            string SQLCOMMAND = StringResolver.Resolve( 579937405 ) + m_Settings.GetProfileName() + StringResolver.Resolve( 579937386 );

            using( DbCommand command = connection.CreateCommand() )
            {
                command.CommandText = SQLCOMMAND;
                command.CommandType = CommandType.Text;
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Закрыть соединение с базой данных.
    /// </summary>
    /// <param name="connection">Соединение с базой данных.</param>
    private void DatabaseClose( DbConnection connection )
    {
        // Only closes the connection and marks the source Inactive; the caller disposes the
        // connection.
        connection.Close();
        m_MonSource.SourceState = BosMon.Data.SourceState.Inactive;
    }

    /// <summary>
    /// Возвращает открытое соединение с базой данных.
    /// Вызывает исключение в случае, если невозможно подключиться к базе данных.
    /// </summary>
    /// <param name="configuration">Конфигурация подключения к базе данных.</param>
    /// <returns>Открытое соединение с базой данных.</returns>
    private DbConnection DatabaseConnect( IBosMonDBConfiguration configuration )
    {
        // The source becomes Active only after both the open and the table check succeed. On any
        // failure a partly opened connection is closed and disposed, and the exception is rethrown
        // so the caller chooses how to report it.
        DbConnection @this = null;

        try
        {
            @this = (DbConnection)( configuration.GetConnection() );
            @this.Open();

            this.DatabaseCheck( @this );
            m_MonSource.SourceState = BosMon.Data.SourceState.Active;
        }
        catch
        {
            if( @this != null )
            {
                @this.Close();
                @this.Dispose();
            }
            throw;
        }

        return @this;
    }

    /// <summary>
    /// Экранирует строковое значение для подстановки в текст SQL-запроса.
    /// </summary>
    /// <param name="value">Исходное значение.</param>
    /// <returns>Экранированное значение.</returns>
    private static string EscapeSqlLiteral( string value )
    {
        // Doubles each single quote so the value stays inside a quoted SQL literal; for example
        // a'b becomes a''b. Null is returned as null.
        return value == null ? null : value.Replace( "'", "''" );
    }

    /// <summary>
    /// Обновление данных в БД или запись в случае их отсутствия.
    /// </summary>
    /// <param name="connection">Подключение к базе данных.</param>
    /// <param name="address">Адрес абонента.</param>
    /// <param name="FmsStatus">Данные для записи.</param>
    /// <exception cref="BosMon.Exceptions.BosMonIOException"/>
    private void DatabaseWriteFmsStatus( DbConnection connection, string address, FmsStatusItem FmsStatus )
    {
        // The timestamp is stored as a Unix timestamp; the reader converts it back with
        // ConvertFromUnixTimestamp using the same false argument.
        long timestamp = BosMon.Utils.Misc.ConvertToUnixTimestamp( FmsStatus.Timestamp, false );

        string SQLCOMMAND_UPDATE = null;
        string SQLCOMMAND_INSERT = null;

        string safe_tableName = m_Settings.GetProfileName();
        // Only the address is escaped; the table name, numbers and flags are inserted into the SQL
        // text as they are.
        string safe_address = EscapeSqlLiteral( address );
        // Direction selects between two sets of resolved statement fragments. Both sets place the
        // values in the same order: timestamp, status, flags, then the address.
        if( FmsStatus.GetDirection() == Direction.FromVehicle )
        {
            SQLCOMMAND_UPDATE = string.Concat( new[] { StringResolver.Resolve( 579937512 ), safe_tableName, StringResolver.Resolve( 579937439 ), timestamp.ToString(), StringResolver.Resolve( 579937409 ), FmsStatus.Status.ToString(), StringResolver.Resolve( 579937452 ), FmsStatus.Flags.ToString(), StringResolver.Resolve( 579938142 ), safe_address, StringResolver.Resolve( 579938119 ) } );
            SQLCOMMAND_INSERT = string.Concat( new[] { StringResolver.Resolve( 579938168 ), safe_tableName, StringResolver.Resolve( 579938148 ), safe_address, StringResolver.Resolve( 579938085 ), timestamp.ToString(), StringResolver.Resolve( 579938270 ), FmsStatus.Status.ToString(), StringResolver.Resolve( 579938270 ), FmsStatus.Flags.ToString(), StringResolver.Resolve( 579938262 ) } );
        }
        else
        {
            SQLCOMMAND_UPDATE = string.Concat( new[] { StringResolver.Resolve( 579937512 ), safe_tableName, StringResolver.Resolve( 579938255 ), timestamp.ToString(), StringResolver.Resolve( 579938289 ), FmsStatus.Status.ToString(), StringResolver.Resolve( 579938204 ), FmsStatus.Flags.ToString(), StringResolver.Resolve( 579938142 ), safe_address, StringResolver.Resolve( 579938119 ) } );
            SQLCOMMAND_INSERT = string.Concat( new[] { StringResolver.Resolve( 579938168 ), safe_tableName, StringResolver.Resolve( 579938190 ), safe_address, StringResolver.Resolve( 579938085 ), timestamp.ToString(), StringResolver.Resolve( 579938270 ), FmsStatus.Status.ToString(), StringResolver.Resolve( 579938270 ), FmsStatus.Flags.ToString(), StringResolver.Resolve( 579938262 ) } );
        }

        using( DbCommand command = connection.CreateCommand() )
        {
            command.CommandText = SQLCOMMAND_UPDATE;
            command.CommandType = CommandType.Text;

            try
            {
                // Update first; when no row was affected, insert instead. The two statements run
                // separately on the same command object.
                if( command.ExecuteNonQuery() < 1 )
                {
                    command.CommandText = SQLCOMMAND_INSERT;
                    command.ExecuteNonQuery();
                }
            }
            catch( Exception ex )
            {
                // Any database error is wrapped as BosMonIOException. The worker catches it and
                // drops its connection.
                throw new BosMon.Exceptions.BosMonIOException( StringResolver.Resolve( 579937871 ) + ex.Message, ex );
            }
        }
    }

    /// <summary>
    /// Загрузить данные из БД.
    /// </summary>
    /// <param name="connection">Подключение к базе данных.</param>
    private void DatabaseReadFmsStatus( DbConnection connection )
    {
        // Reads every row of the profile table. For each direction, an item is built only when its
        // status, time and flags are all non-null and the time is not later than now. Rows whose
        // address fails IsAddressValid are skipped.
        IDataReader reader;
        FmsStatus pstatus;

        string SQLCOMMAND_SELECT = StringResolver.Resolve( 579937899 ) + m_Settings.GetProfileName() + StringResolver.Resolve( 579937993 );

        pstatus = null;

        // The reference time is the local DateTime.Now in ticks; each converted stored time is
        // compared with it in ticks.
        DateTime dt = DateTime.Now;
        long utcTime = dt.Ticks;
        int EXCEEDTEST_COUNT = 0;

        using( DbCommand command = connection.CreateCommand() )
        {
            command.CommandText = SQLCOMMAND_SELECT;
            command.CommandType = CommandType.Text;
            reader = command.ExecuteReader();
            using( reader )
            {
                int addressOrd = reader.GetOrdinal( StringResolver.Resolve( 579937985 ) );
                int statusMS2BSOrd = reader.GetOrdinal( StringResolver.Resolve( 579938039 ) );
                int timeMS2BSOrd = reader.GetOrdinal( StringResolver.Resolve( 579938021 ) );
                int flagsMS2BSOrd = reader.GetOrdinal( StringResolver.Resolve( 579937942 ) );
                int statusBS2MSOrd = reader.GetOrdinal( StringResolver.Resolve( 579937931 ) );
                int timeBS2MSOrd = reader.GetOrdinal( StringResolver.Resolve( 579937977 ) );
                int flagsBS2MSOrd = reader.GetOrdinal( StringResolver.Resolve( 579937962 ) );

                while( reader.Read() )
                {
                    string address = reader.GetString( addressOrd );

                    byte statusMS2BS = 0;
                    byte statusBS2MS = 0;
                    uint flagsMS2BS = 0;
                    uint flagsBS2MS = 0;

                    long timeMS2BS = 0;
                    long timeBS2MS = 0;
                    DateTime dtTime;

                    if( !reader.IsDBNull( statusMS2BSOrd ) && !reader.IsDBNull( timeMS2BSOrd ) && !reader.IsDBNull( flagsMS2BSOrd ) )
                    {
                        // The unchecked casts keep bit patterns: a stored -1 becomes flags
                        // 0xFFFFFFFF, and status keeps only the low byte, so 300 becomes 44.
                        flagsMS2BS = unchecked( (uint)( reader.GetInt32( flagsMS2BSOrd ) ) );
                        dtTime = BosMon.Utils.Misc.ConvertFromUnixTimestamp( reader.GetInt32( timeMS2BSOrd ), false );
                        timeMS2BS = dtTime.Ticks;
                        statusMS2BS = unchecked( (byte)( reader.GetInt32( statusMS2BSOrd ) ) );

                        // A future time is set to 0, which later stops the item from being
                        // appended, and it is counted for the log.
                        if( timeMS2BS > utcTime )
                        {
                            timeMS2BS = 0;  // Время из будущего - отбрасываем
                            EXCEEDTEST_COUNT++;
                        }

                        // Called even when the time was just reset to 0.
                        UpdateHighestTicks( timeMS2BS );
                    }

                    if( !reader.IsDBNull( statusBS2MSOrd ) && !reader.IsDBNull( timeBS2MSOrd ) && !reader.IsDBNull( flagsBS2MSOrd ) )
                    {
                        flagsBS2MS = unchecked( (uint)( reader.GetInt32( flagsBS2MSOrd ) ) );
                        dtTime = BosMon.Utils.Misc.ConvertFromUnixTimestamp( reader.GetInt32( timeBS2MSOrd ), false );
                        timeBS2MS = dtTime.Ticks;
                        statusBS2MS = unchecked( (byte)( reader.GetInt32( statusBS2MSOrd ) ) );

                        if( timeBS2MS > utcTime )
                        {
                            timeBS2MS = 0;  // Время из будущего - отбрасываем
                            EXCEEDTEST_COUNT++;
                        }

                        UpdateHighestTicks( timeBS2MS );
                    }

                    // This bit is set on both flag values for every row read, including directions
                    // that end up not appended.
                    flagsMS2BS |= 0x10000000u;
                    flagsBS2MS |= 0x10000000u;

                    FmsStatusItem item;
                    if( FmsStatus.IsAddressValid( address ) )
                    {
                        // Consecutive rows with the same address reuse the object fetched last
                        // time instead of calling GetStatus again.
                        if( pstatus == null || pstatus.Address != address )
                            pstatus = (FmsStatus)( GetStatus( address ) );

                        // A zero time means the column group was null or held a future time, so no
                        // item is created.
                        if( timeMS2BS != 0 )
                        {
                            item = new FmsStatusItem( timeMS2BS, statusMS2BS, FmsStatusItem.INFO_DIRECTION_FROM_VEHICLE, flagsMS2BS, null );
                            pstatus.Append( item );
                        }

                        if( timeBS2MS != 0 )
                        {
                            item = new FmsStatusItem( timeBS2MS, statusBS2MS, FmsStatusItem.INFO_DIRECTION_TO_VEHICLE, flagsBS2MS, null );
                            pstatus.Append( item );
                        }
                    }
                }
            }
        }

        // Future times are reported in one log entry with the total count, not one entry per row.
        if( EXCEEDTEST_COUNT > 0 ) BosMon.Log.BosMonLog.WriteLine( BosMon.Log.LogSeverity.Error, StringResolver.Resolve( 579937733 ), StringResolver.Resolve( 579936607 ), StringResolver.Resolve( 579936589 ) + EXCEEDTEST_COUNT.ToString() + StringResolver.Resolve( 579936639 ) );
    }

    /// <summary>
    /// Drops a status that is older than the highest loaded tick or has bit 2u set in Flags. Drops
    /// it too when its code is marked in the filter: the primary filter for FromVehicle, the
    /// secondary one otherwise. All others are queued through UpdateStatus. For example, with
    /// highest tick T, an event stamped before T is ignored.
    /// </summary>
    protected override void OnStatusChanged( object sender, FmsStatusEventArgs e )
    {
        if( e.Status.Timestamp < GetHighestTicks() )
        {
            return;
        }

        if( ( e.Status.Flags & 2u ) > 0 ) return;
        bool bStore = false;
        if( e.Status.GetDirection() == Direction.FromVehicle ) bStore = !StatusStorageCoordinator.GetPrimaryCodeFilter()[e.Status.Status];
        else bStore = !StatusStorageCoordinator.GetSecondaryCodeFilter()[e.Status.Status];
        if( bStore )
        {
            UpdateStatus( e.Item.Address, (FmsStatusItem)e.Status );
        }
    }

    /// <summary>
    /// Запуск потока обработки данных.
    /// </summary>
    private void ThreadStart( bool bIsSourceStart )
    {
        // A new thread is created only when none exists. m_bRunning is set before Start so the
        // loop is entered, and the thread is a background thread.
        Thread trd = m_Thread;
        if( trd == null )
        {
            m_bRunning = true;
            trd = new Thread( new ParameterizedThreadStart( ThreadDatabaseWriteFunction ) );
            trd.IsBackground = true;
            trd.Start( bIsSourceStart );
            m_Thread = trd;
        }
    }

    /// <summary>
    /// Остановка потока обработки данных.
    /// </summary>
    private void ThreadStop()
    {
        // Clearing the flag and setting the event make WaitOne return and the loop exit. The
        // thread gets up to 5 seconds to finish before Abort. m_Thread itself is cleared by the
        // worker's finally block.
        Thread trd = m_Thread;
        if( trd != null )
        {
            m_bRunning = false;
            m_Event.Set();

            trd.Join( 5000 ); /* Подождать 5 секунд */
            if( trd.IsAlive )
            {
                trd.Abort();
            }

            trd = null;
        }
    }

    /// <summary>
    /// Рабочий поток записи в базу данных.
    /// </summary>
    /// <param name="obj_bIsSourceStart">Признак запуска источника сразу при старте.</param>
    private void ThreadDatabaseWriteFunction( Object obj_bIsSourceStart )
    {
        // The configuration is read once here. Stale queue items are discarded, and the source is
        // registered with the host. If Initialize started the thread, it connects and loads first.
        // Then it waits for signals until stopped.
        bool bIsSourceStart = (bool)obj_bIsSourceStart;
        DbConnection connection = null;
        IBosMonDBConfiguration configuration = m_Configuration;
        try
        {
            // Items queued before this thread started are thrown away by the drain that follows.
            QueuedStatus queueItem;

            /// Очистить очередь перед началом работы
            while( m_Queue.Dequeue( out queueItem ) ) ;
            queueItem = null;

            /// Добавить источник как признак факта работы шлюза в данной конфигурации
            GetHost().GetPluginHost().GetMonitoredSources().Sources.Add( m_MonSource );

            if( bIsSourceStart )
            {
                try
                {
                    connection = DatabaseConnect( configuration );
                    // The state is Loading while stored rows are read; the finally block returns
                    // it to Running even when reading throws.
                    SetState( FmsStatusStorage.StorageState.Loading );

                    /// Загрузим данные.
                    try
                    {
                        RaiseStatusChanged( this, new StorageEventArgs( StorageEventArgs.EVENT_TYPES.Loading ) );
                        DatabaseReadFmsStatus( connection );

                        // When sync-on-load is enabled, timeouts are applied to all loaded
                        // statuses before loading is reported as finished.
                        if( m_Settings.IsSyncOnLoad() )
                        {
                            StatusMonitor.ApplyTimeouts( GetAllStatuses(), m_Settings );
                        }
                    }
                    finally
                    {
                        SetState( FmsStatusStorage.StorageState.Running );
                    }

                    RaiseStatusChanged( this, new StorageEventArgs( StorageEventArgs.EVENT_TYPES.LoadingFinished ) );
                }
                catch( Exception ex )
                {
                    // A failed initial load is logged and shown, and the thread still enters the
                    // main loop; it can reconnect there later.
                    BosMon.Log.BosMonLog.WriteLine( BosMon.Log.LogSeverity.Critical, StringResolver.Resolve( 579937733 ), StringResolver.Resolve( 579936515 ), string.Concat( StringResolver.Resolve( 579936559 ), ex.Message, StringResolver.Resolve( 579936719 ), ex.StackTrace ) );
                    BosMon.Gui.BosMonErrorBox.Show( string.Concat( StringResolver.Resolve( 579936704 ), ex.Message ) );
                }
            }

            // utcTime holds the time of the last connection attempt and is the base for the poll
            // interval.
            DateTime dt = DateTime.Now;
            long utcTime = dt.Ticks;

            while( m_bRunning )
            {
                /// Ожидание сигнала на запись данных в БД или команды источника.
                m_Event.WaitOne();

                // Checked again after waking, so that ThreadStop ends the loop without processing
                // the queue.
                if( !m_bRunning ) break;
                WorkerCommand eCommand = m_eDatabaseCommand;

                // Close is not reset to None. Later wakes caused by queued statuses therefore do
                // not reconnect until an Open arrives.
                if( connection != null && eCommand == WorkerCommand.Close )
                {
                    /// Закрыть соединение с базой данных.
                    DatabaseClose( connection );
                    connection.Dispose();
                    connection = null;
                }
                else if( connection == null && eCommand != WorkerCommand.Close )
                {
                    bool bIsSourceRestart = false;                      // Запрошен запуск источника
                    bool bIsRegularTimeoutExpared = false;              // Пора выполнить попытку подключения

                    // Open is consumed and causes an immediate connection attempt. Without it, a
                    // reconnect happens only when the poll interval is positive and has passed
                    // since the last attempt.
                    if( eCommand == WorkerCommand.Open )
                    {
                        m_eDatabaseCommand = WorkerCommand.None;
                        bIsSourceRestart = true;

                        bIsRegularTimeoutExpared = true;
                    }
                    else if( m_Settings.GetPollInterval() > 0 )
                    {
                        // Example: with a 30000 ms interval and the last attempt at time t, a wake
                        // at t+20 s skips the attempt and a wake at t+31 s retries. The check runs
                        // only when the event wakes the thread.
                        if( ( utcTime + m_Settings.GetPollInterval() * TimeSpan.TicksPerMillisecond ) < DateTime.Now.Ticks ) bIsRegularTimeoutExpared = true;
                    }

                    if( bIsRegularTimeoutExpared )
                    {
                        // The attempt time is reset before trying, so a failed attempt also
                        // restarts the interval.
                        m_MonSource.SourceState = BosMon.Data.SourceState.Connecting;
                        dt = DateTime.Now;
                        utcTime = dt.Ticks;

                        try
                        {
                            connection = DatabaseConnect( configuration );
                        }
                        catch( Exception exc1 )
                        {
                            BosMon.Log.BosMonLog.WriteLine( BosMon.Log.LogSeverity.Critical, StringResolver.Resolve( 579937733 ), StringResolver.Resolve( 579936659 ), string.Concat( StringResolver.Resolve( 579936698 ), exc1.Message ) );
                            // A failure after an explicit Open shows an error box; a periodic
                            // retry only writes a protocol message.
                            if( bIsSourceRestart ) BosMon.Gui.BosMonErrorBox.Show( exc1 );
                            else GetHost().GetPluginHost().ProtocolMessage( string.Concat( StringResolver.Resolve( 579936341 ), exc1.Message ) );
                        }
                    }
                }

                // The whole queue is drained on every wake. Items dequeued while there is no
                // connection are discarded.
                while( m_Queue.Dequeue( out queueItem ) )
                {
                    try
                    {
                        if( connection != null )
                        {
                            SetState( FmsStatusStorage.StorageState.Storing );
                            try
                            {
                                DatabaseWriteFmsStatus( connection, queueItem.Address, queueItem.Status );
                            }
                            finally
                            {
                                SetState( FmsStatusStorage.StorageState.Running );
                            }
                        }
                    }
                    catch( Exception exc2 )
                    {
                        BosMon.Log.BosMonLog.WriteLine( BosMon.Log.LogSeverity.Critical, StringResolver.Resolve( 579937733 ), StringResolver.Resolve( 579936659 ), string.Concat( StringResolver.Resolve( 579936285 ), exc2.Message ) );
                        // A failed write closes the connection and sets it to null, so the next
                        // wake goes through the reconnect path. If Close itself throws, the
                        // reference is kept.
                        try { connection.Close(); connection = null; }
                        catch( Exception ) { }
                    }
                }
            }

            return;
        }
        catch( Exception exc1 )
        {
            // Unexpected errors end the thread after logging. The finally block resets the storage
            // state to None and clears m_Thread so ThreadStart can create a new thread.
            BosMon.Log.BosMonLog.WriteLine( BosMon.Log.LogSeverity.Critical, StringResolver.Resolve( 579937733 ), StringResolver.Resolve( 579936659 ), string.Concat( StringResolver.Resolve( 579937682 ), exc1.Message ) );
            return;
        }
        finally
        {
            SetState( FmsStatusStorage.StorageState.None );
            m_Thread = null;
        }
    }

    public override void Attach()
    {
        // Attach needs a configuration; it starts the worker without loading stored rows.
        if( m_Configuration == null ) throw new BosMon.Exceptions.BosMonInternalException( StringResolver.Resolve( 579936316 ) );

        base.Attach();
        ThreadStart( false );
    }

    public override void Detach()
    {
        // The worker is stopped before the base class detaches this writer from the pipeline.
        ThreadStop();
        base.Detach();
    }

    public override void Initialize()
    {
        if( m_Configuration == null ) throw new BosMon.Exceptions.BosMonInternalException( StringResolver.Resolve( 579936316 ) );

        // Starts the worker with loading. If a worker already exists, ThreadStart does nothing and
        // no load happens.
        ThreadStart( true );
    }

    /// <summary>
    /// Добавить задачу в очередь записи.
    /// </summary>
    /// <param name="address">Адрес абонента.</param>
    /// <param name="status">Данные о статусе абонента.</param>
    public override void UpdateStatus( string address, FmsStatusItem status )
    {
        // Returns right away; the write happens later on the worker thread, in queue order.
        m_Queue.Enqueue( new QueuedStatus( address, status ) );
        m_Event.Set();
    }
}
