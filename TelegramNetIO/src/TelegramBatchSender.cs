/*
 * AccountAlarmActivity links an alarm event activity to one user account and derives its push id
 * from it. TelegramBatchSender hands a batch of these activities to PushNotificationService on a
 * thread-pool task without waiting for it, and logs any fault as Fatal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Data.Serialization;
using BosMon.UserManagement;
using TelegramsEvents;

#region AccountAlarmActivity

internal sealed class AccountAlarmActivity : AlarmEventActivity
{
    private IAccountSettings _accountSettings;

    public AccountAlarmActivity(int threadId, AlarmEvent alarmEvent, IAccountSettings accountSettings)
        : base(threadId, 8, alarmEvent, "Пользователь " + accountSettings.LoginName)
    {
        InitAccountSettings(accountSettings);
    }

    public IAccountSettings GetAccountSettings()
    {
        return _accountSettings;
    }

    private STATES _state;

    public void SetState(STATES state) => _state = state;

    /// <summary>The device's push id: its serial number (one device, one notification).</summary>
    public string PushID => (_accountSettings as IDeviceAccountSettings)?.SerialNumber ?? _accountSettings.LoginName;

    private void InitAccountSettings(IAccountSettings value)
    {
        _accountSettings = value;
    }
}

#endregion

#region TelegramBatchSender

internal sealed class TelegramBatchSender
{
    private readonly PushNotificationService _parent;
    private readonly TaskQueue _queue = new TaskQueue();

    public TelegramBatchSender(PushNotificationService parent)
    {
        // A null parent throws at once.
        _parent = parent ?? throw new BosMonArgumentNullException("TelegramBatchSender.Parent");
    }

    /// <summary>
    /// Returns at once; the caller cannot see when sending ends or whether it failed. A null batch
    /// sends nothing. savedItems is passed on as is, so it is used after this method returns.
    /// </summary>
    public void SendBatch(int threadId, long alarmEventId, IEnumerable<AccountAlarmActivity> savedItems, StationAlarmNotification data)
    {
        if (savedItems == null)
            return;

        System.Threading.Tasks.Task.Run(async () => //весь код будет выполнен в отдельном потоке
        {
            await _parent.SendPushAsync(threadId, alarmEventId, savedItems, data).ConfigureAwait(false);
        }).ContinueWith(antecedent =>
        {
            // Runs only when the task faulted and logs its AggregateException.
            BosMonLog.WriteException(LogSeverity.Fatal, "Net::Push", "SendBatch", antecedent.Exception);
        }, TaskContinuationOptions.OnlyOnFaulted);
    }
}

#endregion
