using System;
using FmsStatusStorage;

using BosMon.Data;
using BosMon.Data.Telegrams;
using FmsStatusStorage.Events;
using FmsStatusStorage.Core;

/// <summary>
/// Класс, транслирующий события изменения статусов в хранилище в виде телеграмм.
/// </summary>
sealed class TelegramForwarder
{
    private StatusStorageCoordinator m_Coordinator;
    /// <summary>
    /// Guards Subscribe and Unsubscribe so repeated calls neither add the handler twice nor remove
    /// it when absent.
    /// </summary>
    private bool m_bOn;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="gateway">Экземпляр класса хранилища, создавшего данный объект.</param>
    public TelegramForwarder( StatusStorageCoordinator gateway )
    {
        m_Coordinator = gateway;
    }

    /// <summary>
    /// Получить состояние подключения:
    /// true - транслировать события хранилища;
    /// false - не транслировать.
    /// </summary>
    /// <returns>Состояние подключения.</returns>
    public bool IsSubscribed()
    {
        return m_bOn;
    }

    /// <summary>
    /// Подключиться к событиям хранилища.
    /// </summary>
    public void Subscribe()
    {
        if( !m_bOn )
        {
            m_bOn = true;
            m_Coordinator.GetFmsStatusProcessor().StatusChangedEvent += new FmsStatusEvenHandler( HandlerStatusChanged );
        }
    }

    /// <summary>
    /// Отключиться от событий хранилища.
    /// </summary>
    public void Unsubscribe()
    {
        if( m_bOn )
        {
            m_bOn = false;
            // A new delegate instance still removes the handler, because delegate equality
            // compares target and method.
            m_Coordinator.GetFmsStatusProcessor().StatusChangedEvent -= new FmsStatusEvenHandler( HandlerStatusChanged );
        }
    }

    /// <summary>
    /// Обработчик события изменения статуса в хранилище.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Данные события.</param>
    private void HandlerStatusChanged( Object sender, FmsStatusEventArgs e )
    {
        // Nothing is forwarded while the recorder is loading, so statuses replayed from storage do
        // not become telegrams. An active status of 0 or less also disables forwarding.
        if( m_Coordinator.GetConfiguration().IsReportEnabled() && m_Coordinator.GetConfiguration().GetActiveStatus() > 0 && m_Coordinator.GetStatusRecorder().GetState() != FmsStatusStorage.StorageState.Loading )
        {
            bool bIsDataValid = false;
            if( ( e.Status.Flags & FmsStatusItem.FLAG_IS_MANUAL_GENERATED ) > 0 && ( m_Coordinator.GetConfiguration().GetNotificationMode() & ConfigurationSettings.NotificationMode.NewEventsOnly ) > 0 )
            {
                bIsDataValid = true;
            }
            else if( ( e.Status.Flags & FmsStatusItem.FLAG_IS_AUTO_GENERATED ) > 0 && ( m_Coordinator.GetConfiguration().GetNotificationMode() & ConfigurationSettings.NotificationMode.MissedEventsOnly ) > 0 )
            {
                bIsDataValid = true;
            }

            if( bIsDataValid )
            {
                // The telegram carries the configured active status value, not a value from the
                // event.
                FmsTelegram telegram = new FmsTelegram( e.Status.Timestamp, e.Item.Address, e.Status.Status, e.Status.Info, 0u, m_Coordinator.GetConfiguration().GetActiveStatus(), string.Empty, null );
                m_Coordinator.GetTelegramProcessor().NewEvent( this, new TelegramEventArgs( telegram ) );
            }
        }
    }

}
