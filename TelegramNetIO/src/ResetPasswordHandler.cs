/*
 * Handles a form request that registers a device account and hands it a fresh password. The
 * request's serial number selects the account named "device_" plus that serial; the caller must
 * then supply either the device's current password or, when the device has none or is locked, the
 * admin account's password, and a locked device also needs the admin account to pass the
 * "RegistrationCodeUpdate" path check. When a device id is posted it is bound through the push
 * notification service first. A 16-character password is then generated, returned as JSON, and
 * only afterwards stored on the account and locked. Each rejection logs an error message to the
 * host and returns 403 or 401.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using HttpServer;
using HttpServer.Exceptions;

using BosMon;
using static BosMon.BosMonClasses;
using BosMon.Exceptions;
using BosMon.UserManagement;
using BosMon.Data.Serialization;
using BosMon.Utils;

using TelegramNetIO;

sealed class ResetPasswordHandler : HttpTelegramPageBase
{
    readonly PushNotificationService _pushNotificationService;

    public ResetPasswordHandler(PushNotificationService pushNotificationService) :
        base("register_device")
    {
        // A null service is rejected at construction, so the handler can call it without checks.
        _pushNotificationService = pushNotificationService ?? throw new BosMonArgumentNullException(nameof(pushNotificationService));
    }

    /// <summary>
    /// Maps each of length non-zero random bytes into a 58-character alphabet by modulo; the
    /// alphabet leaves out lowercase l and o and the digits 0 and 1. Example: byte 100 gives 100 %
    /// 58 = 42, which is past the 24 lowercase letters, so uppercase index 18, 'S'.
    /// </summary>
    static string CreatePassword(int length)
    {
        char[] validChars = "abcdefghijkmnpqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ23456789".ToCharArray();

        byte[] bytes = new byte[1];
        using (RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider())
        {
            rnd.GetNonZeroBytes(bytes);

            bytes = new byte[length];
            rnd.GetNonZeroBytes(bytes);
        }

        StringBuilder sb = new StringBuilder(length);
        foreach (byte b in bytes)
        {
            sb.Append(validChars[b % validChars.Length]);
        }

        return sb.ToString();
    }

    bool TryGetValue<T>(T? value, out T result) where T: struct
    {
        if (value.HasValue)
        {
            result = value.Value;
            return true;
        }

        result = default;
        return false;
    }

    public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken cancellationToken)
    {
        IAccessManager accessManager = Host.GetAccessManager();
        // The admin account serves both for the permission check on locked devices and as the
        // fallback password source.
        IAccountSettings adminAccount = accessManager.Accounts.GetByLoginName<IAccountSettings>("admin");
        // Throws BadRequestException when the serial number is missing, before any account is
        // looked up.
        ResetRequest receivedData = new ResetRequest(context);

        if (!accessManager.Accounts.TryGetByLoginName("device_" + receivedData.LoginName, out IDeviceAccountSettings deviceAccount))
        {
            Host.AddMessage(MessageType.Error, $"РЈСЃС‚СЂРѕР№СЃС‚РІРѕ СЃ СЃРµСЂРёР№РЅС‹Рј РЅРѕРјРµСЂРѕРј {receivedData.LoginName} РѕС‚СЃСѓС‚СЃС‚РІСѓРµС‚!");
            return (HttpStatusCode?)HttpStatusCode.Forbidden;
        }

        // A locked password blocks re-registration unless the admin account is granted the
        // "RegistrationCodeUpdate" path.
        if (deviceAccount.PasswordLocked && adminAccount.CheckPath("RegistrationCodeUpdate") != AccessResult.Success)
        {
            Host.AddMessage(MessageType.Error, $"РЈСЃС‚СЂРѕР№СЃС‚РІРѕ '{deviceAccount.UserName}' СѓР¶Рµ Р·Р°СЂРµРіРёСЃС‚СЂРёСЂРѕРІР°РЅРѕ Рё РїР°СЂРѕР»СЊ Р·Р°Р±Р»РѕРєРёСЂРѕРІР°РЅ, Р° Сѓ Р’Р°СЃ РЅРµРґРѕСЃС‚Р°С‚РѕС‡РЅРѕ РїСЂР°РІ РґР»СЏ РёР·РјРµРЅРµРЅРёСЏ РєРѕРґР° СЂРµРіРёСЃС‚СЂР°С†РёРё.");
            return (HttpStatusCode?)HttpStatusCode.Forbidden;
        }

        // An unlocked device with a password must get that exact password, compared
        // case-sensitively; locked devices, and devices without a password, fall through to the
        // admin password instead. If the admin password is empty, the request passes.
        if (!deviceAccount.PasswordLocked && !string.IsNullOrEmpty(deviceAccount.Password))
        {
            if (!deviceAccount.Password.Equals(receivedData.SuppliedPassword))
            {
                Host.AddMessage(MessageType.Error, $"РЈСЃС‚СЂРѕР№СЃС‚РІРѕ '{deviceAccount.UserName}' СѓР¶Рµ Р·Р°СЂРµРіРёСЃС‚СЂРёСЂРѕРІР°РЅРѕ Рё РїР°СЂРѕР»СЊ Р·Р°Р±Р»РѕРєРёСЂРѕРІР°РЅ, РЅРѕ РґР»СЏ РѕР±РЅРѕРІР»РµРЅРёСЏ Р’Р°рј РЅРµРѕР±С…РѕРґРёРјРѕ РІРІРµСЃС‚Рё РєРѕСЂСЂРµРєС‚РЅС‹Р№ РїР°СЂРѕР»СЊ Р° Сѓ РІР°СЃ РѕРЅ РЅРµРІРµСЂРЅС‹Р№.");
                return (HttpStatusCode?)HttpStatusCode.Unauthorized;
            }
        }
        else if (adminAccount.Password is { Length: > 0 } && !adminAccount.Password.Equals(receivedData.SuppliedPassword))
        {
            Host.AddMessage(MessageType.Error, $"РЈСЃС‚СЂРѕР№СЃС‚РІРѕ '{deviceAccount.UserName}' РјРѕР¶РµС‚ Р·Р°СЂРµРіРёСЃС‚СЂРёСЂРѕРІР°С‚СЊСЃСЏ С‚РѕР»СЊРєРѕ СЃ РїСЂР°РІРёР»СЊРЅС‹Рј РїР°СЂРѕР»РµРј Р°РґРјРёРЅРёСЃС‚СЂР°С‚РѕСЂР°.");
            return (HttpStatusCode?)HttpStatusCode.Unauthorized;
        }

        // The push service receives the bare serial, not the "device_" prefixed login; on failure
        // the request ends with 403 and the account's password stays unchanged.
        if (!string.IsNullOrEmpty(receivedData.DeviceId))
        {
            try
            {
                await _pushNotificationService.AssignPushDeviceAsync(receivedData.LoginName, receivedData.DeviceId);
                deviceAccount.PushRegistered = true;
            }
            catch (Exception exc)
            {
                Host.AddMessage(MessageType.Error, $"Р РµРіРёСЃС‚СЂР°С†РёСЏ СѓСЃС‚СЂРѕР№СЃС‚РІР° '{deviceAccount.UserName}' Р·Р°РІРµСЂС€РёР»Р°СЃСЊ РѕС€РёР±РєРѕР№: {exc.Message}");
                return (HttpStatusCode?)HttpStatusCode.Forbidden;
            }
        }

        string newPassword = CreatePassword(16);

        string data = new BosMonJsonSerializationWriter(false, 0)
            .Serialize(new PasswordResponse(newPassword, "ok"));

        // The response is written before the account is updated, so if RespondAsync throws, the
        // old password and lock state remain.
        await context.RespondAsync(data, Constants.CT_JSON, cancellationToken).ConfigureAwait(false);

        deviceAccount.Password = newPassword;
        // Locking means the next registration for this device needs the admin path permission
        // above.
        deviceAccount.PasswordLocked = true;

        Host.AddMessage(MessageType.Info, $"РЈСЃС‚СЂРѕР№СЃС‚РІРѕ '{deviceAccount.UserName}' СѓСЃРїРµС€РЅРѕ Р·Р°СЂРµРіРёСЃС‚СЂРёСЂРѕРІР°РЅРѕ");
        return HttpStatusCode.OK;
    }

    /// <summary>
    /// Serialized as an object named "register_device" holding the password under the shared
    /// password key and a "status" field.
    /// </summary>
    sealed class PasswordResponse: IBosMonSerializable
    {
        public string Password;
        public string Status;

        public PasswordResponse(string password, string status)
        {
            Password = password;
            Status = status;
        }

        public void GetSerializedData(IBosMonSerializationWriter serializer, IBosMonSerializationAdditionalInfo info)
        {
            serializer.Begin();
            serializer.Write(Constants.KeyPassword, Password);
            serializer.Write("status", Status);
            serializer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) => "register_device";
    }

    /// <summary>
    /// Reads serial number, password and push device id from the form; only the serial number is
    /// required, and the other two may be null or empty.
    /// </summary>
    sealed class ResetRequest
    {
        public string LoginName;
        public string SuppliedPassword;
        public string DeviceId;

        public ResetRequest(IBosMonHttpListenerContext context)
        {
            LoginName = context.RequestFormDataValue(Constants.KeySerialNumber);
            SuppliedPassword = context.RequestFormDataValue(Constants.KeyPassword);
            DeviceId = context.RequestFormDataValue(Constants.KeyDeviceFirebaseId);

            if (String.IsNullOrEmpty(LoginName))
            {
                throw new BadRequestException("РўСЂРµР±СѓСЋС‚СЃСЏ РІСЃРµ РѕР±СЏР·Р°С‚РµР»СЊРЅС‹Рµ РїР°СЂР°РјРµС‚СЂС‹");
            }
        }
    }
}
