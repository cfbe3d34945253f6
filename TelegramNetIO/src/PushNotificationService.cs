using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using static BosMon.BosMonClasses;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.UserManagement;
using BosMon.Utils;
using TelegramNetIO.Models;

/// <summary>
/// Kapselt das Senden von Meldungen über eine API.
/// </summary>
internal sealed class PushNotificationService
{
    #region private Felder

    private readonly string m_url;
    private readonly string m_serial;
    private readonly bool m_hasLicense;
    private readonly IChunkBuffer m_transformer;
    private readonly IBosMonSerializationWriterFactory m_factory;

    #endregion // private Felder


    #region Konstruktor

    // Der Standardkonstruktor initialisiert die Werte für den Server.
    public PushNotificationService(string url, IChunkBuffer transformer)
    {
        m_url = url ?? throw new BosMonArgumentNullException(nameof(url));
        m_transformer = transformer;
        m_factory = new BosMonJsonSerializationWriterFactory(true);

        // Serial and license state are read once, at construction, and are sent unchanged in every
        // request's headers.
        m_serial = Host.GetRegistrationData().Serial;
        m_hasLicense = Host.GetRegistrationData().HasUserLicense;
    }

    #endregion // Konstruktor


    #region private Methoden

    protected static List<int> GetUnregisteredExtensions(int[] ext)
    {
        // The capacity is the number of extensions not in ext. For example, with ExtCount 10 and
        // ext {1,4,7} it is 7. If ext holds more entries than ExtCount, the capacity is negative
        // and the constructor throws.
        List<int> retVal = new List<int>(BosMon.Data.Telegrams.TelegramExtensionManager.ExtCount - ext.Length);
        for (int i = 0; i < BosMon.Data.Telegrams.TelegramExtensionManager.ExtCount; i++)
        {
            // Values in ext outside 0..ExtCount-1 are ignored here.
            if (Array.IndexOf(ext, i) < 0)
            {
                retVal.Add(i);
            }
        }

        return retVal;
    }

    private HttpWebRequest CreateRequest(string url, string method, IBosMonSerializationWriter writer, IBosMonSerializable body, string contentType)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.ServerCertificateValidationCallback += BosMon.Utils.Net.BosMonServerCertificateValidation;
        request.Proxy = WebRequest.GetSystemWebProxy();
        request.Method = method;
        request.Headers.Add(Constants.BosMonDeUniqueSerialHeader, m_serial);
        request.Headers.Add(Constants.BosMonDeUserLicenseHeader, m_hasLicense.ToString());
        request.Headers.Add(Constants.BosMonDeLoginCodeHeader, Constants.IxvazaLoginCode);

        // A body is written only when writer, body and content type are all given. Otherwise the
        // request carries no content.
        if (writer != null && body != null && contentType != null)
        {
            string serialized = writer.Serialize(body, string.Empty, null);
            // UTF-8 encoding keeps every non-ASCII character, and ContentLength is the
            // byte count after that conversion.
            byte[] payLoad = Encoding.UTF8.GetBytes(serialized);
            request.ContentType = contentType;
            request.ContentLength = payLoad.Length;
            // The body must be written before the response is requested, so the returned request
            // is ready to send.
            var stream = request.GetRequestStream();
            stream.Write(payLoad, 0, payLoad.Length);
            stream.Close();
        }

        return request;
    }

    private T DeserializeJSONOject<T>(HttpWebResponse response)
    {
        T ret;
        using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
        {
            ret = SimpleJson.DeserializeObject<T>(reader.ReadToEnd());
        }

        return ret;
    }

    private async Task<HttpWebResponse> GetResponseAsync(HttpWebRequest request)
    {
#pragma warning disable CA1031 // Do not catch general exception types
        try
        {
            return await request.GetResponseAsync().ConfigureAwait(false) as HttpWebResponse;
        }
        catch (WebException ex)
        {
            // HTTP error statuses come back as a normal response. The exception is rethrown only
            // when no response exists at all, as with connection failures.
            HttpWebResponse response = ex.Response as HttpWebResponse;
            if (null == response)
            {
                throw;
            }
            
            return response;
        }
#pragma warning restore CA1031 // Do not catch general exception types
    }

    // Liefert genau dann true, wenn das Gerät die Bedingungen für Pushnotifications erfüllt.
    private bool CheckDevice(AccountAlarmActivity dev)
    {
        // A device gets pushes only if it is an active device account that is push-registered and
        // has a password. The password is needed to transform the payload.
        if (!(dev.GetAccountSettings() is IDeviceAccountSettings account))
        {
            // Kein Geräte-Account
            return false;
        }

        if (!account.IsActive)
        {
            // Gerät ist nicht aktiv
            return false;
        }

        // Gerät ist nicht registriert
        if (!account.PushRegistered)
        {
            return false;
        }

        // Gerät hat kein Passwort
        if (string.IsNullOrEmpty(account.Password))
        {
            return false;
        }

        return true;
    }

    private PushNotificationRequest CreateRequest(IDeviceAccountSettings account, string payLoad, bool critical, int ringtoneVolume, string ringtone)
    {
        if (m_transformer != null)
        {
            // Each device gets its own transformed body, keyed with its own passwords. Without a
            // transformer, the message text is sent unchanged.
            payLoad = m_transformer.TransformPayload(account.Password, account.PasswordAdditional, payLoad);
        }

        PushNotificationRequest pnr = new PushNotificationRequest
        {
            Body = payLoad,
            BodyType = Constants.PushMessageBodyType,
            Critical = critical,
            RingtoneVolume = ringtoneVolume,
            RingTone = ringtone,
            Serials = new string[] { account.SerialNumber }
        };

        return pnr;
    }

    #endregion // private Methoden


    #region Methoden

    /// <summary>
    /// Sendet die Pushmeldungen an die Geräte.
    /// </summary>
    /// <param name="ttl">Die Lebenszeit der Meldung in Sekunden.</param>
    /// <param name="tel">Das Telegramm, welches die Meldung auslöste.</param>
    /// <param name="clients">Die zu benachrichtigenden Geräte.</param>
    /// <param name="tm">Die Meldung.</param>
    public async Task SendPushAsync(int ttl, long tel, IEnumerable<AccountAlarmActivity> clients, StationAlarmNotification tm)
    {
        // Client basierte Messages
        Dictionary<string, IDeviceAccountSettings> dict = new Dictionary<string, IDeviceAccountSettings>(clients.Count());
        foreach (AccountAlarmActivity cl in clients)
        {
            if (!CheckDevice(cl))
            {
                continue;
            }

            // This cast cannot fail, because CheckDevice has already verified the type.
            IDeviceAccountSettings account = (IDeviceAccountSettings)cl.GetAccountSettings();

            // PushID ist im System doppelt vorhanden, wir benachrichtigen nur 1 mal.
            if (dict.ContainsKey(cl.PushID))
            {
                continue;
            }

            // Im Wörterbuch vermerken dass wir das Gerät benachrichtigen.
            dict.Add(cl.PushID, account);
        }

        List<PushNotificationRequest> packages = new List<PushNotificationRequest>();

        // This step runs outside the try block, so an exception while building a request
        // propagates to the caller.
        foreach (var account in dict)
        {
            packages.Add(
                CreateRequest(
                    account.Value,                          // Account
                    tm.Message,                             // Meldungstext
                    account.Value.IsCritical(tm.SystemID),  // Flash
                    account.Value.RingToneVolume,           // Lautstärke Sollwerttöne
                    tm.GetSignature()                       // Signatur
                )
            );
        }

        // Wir haben überhaupt keine Meldungen zu versenden
        if (packages.Count == 0)
        {
            return;
        }

        List<Exception> errors = new List<Exception>();
#pragma warning disable CA1031 // Do not catch general exception types
        // Requests are sent one after another, one per device. A failed send does not stop the
        // remaining ones; the failures are passed to the caller after the last send.
        for (int i = 0; i < packages.Count; i++)
        {
            try
            {
                // A new writer is created for every request.
                IBosMonSerializationWriter writer = m_factory.CreateInstance();
                HttpWebRequest request = CreateRequest(m_url + Constants.PushEndPoint, Constants.PostMethod, writer, packages[i], Constants.BosMonDeContentType);
                using (await request.GetResponseAsync().ConfigureAwait(false))
                {
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }
        }
#pragma warning restore CA1031 // Do not catch general exception types

        if (errors.Count > 0)
        {
            throw new AggregateException(errors);
        }
    }

    public async Task AssignPushDeviceAsync(string serial, string hash)
    {
        var writer = m_factory.CreateInstance();
        AssignPushDeviceRequest pd = new AssignPushDeviceRequest
        {
            Serial = serial,
            HashToken = hash
        };
        // Device registration uses its own endpoint and content type. Exceptions reach the
        // caller at once.
        var request = CreateRequest(m_url + Constants.AssignPushDeviceEndPont, Constants.PostMethod, writer, pd, Constants.AssignPushContendType);
        using (await request.GetResponseAsync().ConfigureAwait(false))
        {
        }
    }

    #endregion // Methoden
}
