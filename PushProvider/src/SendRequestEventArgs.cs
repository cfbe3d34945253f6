using BosMon.Exceptions;
using BosMon.UserManagement;
using System;

/// <summary>
/// Beinhaltet die Informationen zu einer Sendeanforderung.
/// </summary>
internal sealed partial class SendRequestEventArgs : EventArgs
{
    #region Fields

    /// <summary>
    /// Data for one stage of a send request. The notification is always non-null.
    /// </summary>
    public readonly ActionRequest Notification;
    public readonly string token = String.Empty;
    /// <summary>
    /// Detail keeps its empty default unless the second constructor supplies one.
    /// </summary>
    public readonly string detail = String.Empty;
    public readonly IDeviceAccountSettings Settings;
    public readonly SendStage Stage;

    #endregion


    #region Constructors

    /// <summary>
    /// Creates the arguments for a stage of a send request.
    /// </summary>
    /// <param name="notification">Telegram</param>
    /// <param name="stage">Requested stage</param>
    public SendRequestEventArgs(ActionRequest notification, SendStage stage)
    {
        // Rejects a null notification, so handlers can use it without checking.
        if (notification == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.Notification = notification;
        this.Stage = stage;
    }

    /// <summary>
    /// Creates the arguments for a stage of a send request with a token and the device settings.
    /// </summary>
    /// <param name="notification">Telegram</param>
    /// <param name="stage">Requested stage</param>
    /// <param name="token">Token</param>
    /// <param name="detail">Detail</param>
    /// <param name="settings">Device settings</param>
    public SendRequestEventArgs(ActionRequest notification, SendStage stage, string token, string detail, IDeviceAccountSettings settings)
    {
        // Token and settings may be null; only the notification is checked.
        if (notification == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.Notification = notification;
        this.Stage = stage;
        this.token = token;
        this.detail = detail;
        this.Settings = settings;

    }
    #endregion
}
