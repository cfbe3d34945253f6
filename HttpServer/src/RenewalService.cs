/*
 * Runs a background loop that serves the embedded web host's admin endpoint with a certificate
 * loaded from a PFX file and renews that certificate through an ACME HTTP challenge. StartRenewal
 * launches RunRenewalAsync on the thread pool, and RunRenewalAsync drives RunAsync until
 * cancellation or an unhandled error. Each pass restarts the host when needed and waits until the
 * certificate is within seven days of expiry and the connect handler is online. It then obtains an
 * account, publishes the challenge through the connect handler, requests a new certificate and
 * writes it back to the same file. Progress is reported through SetStatusChange, which stores the
 * text and raises the optional status handler.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using BmConnect;
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using Certes;
using Certes.Acme;
using Certes.Acme.Resource;
using HttpServer.Extensions;

/// <summary>
/// Keeps the certificate of the embedded web host up to date using an ACME HTTP challenge.
/// </summary>
internal sealed class RenewalService
{
    private readonly EmbeddedWebHost _httpServer;

    private readonly string _certificatePath =
        $"{BosMonEnvironment.AppDataPath}{StringResolver.Resolve(-712204831)}";

    /// <summary>
    /// Serves as the PFX password both when the saved certificate is imported and when a renewed
    /// one is written. The two uses must match for a saved file to load.
    /// </summary>
    private readonly string _applicationId =
        Instance.Host.GetRegistrationData().GetFirstFiveSegmentsOfSerial();

    /// <summary>
    /// Holds the ACME account key in PEM form. Reusing it lets later runs sign in to the same
    /// account instead of registering a new one.
    /// </summary>
    private readonly string _accountKeyPath = $"{BosMonEnvironment.AppDataPath}{StringResolver.Resolve(-712204842)}";

    /// <summary>
    /// Fallback certificate used when no saved one can be loaded. Its simple name and subject
    /// fields also set the name and CSR fields of every renewal request.
    /// </summary>
    private readonly X509Certificate2 _exposedCertificate;

    private readonly string _host;

    private readonly int _port;

    private readonly AccountLookupHandler _lookupHandler;

    private readonly IBmConnectHandler _connectHandler;

    /// <summary>
    /// Created in StartRenewal. StopRenewal must only be called after that, because before then
    /// this field is null.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    private readonly bool _registered;

    /// <summary>
    /// Last text passed to SetStatusChange and returned by GetStatus. It is null until the loop
    /// reports its first step.
    /// </summary>
    private string _statusText;

    private StatusChangedHandler _statusChanged;

    public delegate void StatusChangedHandler(RenewalService sender, string statusText);
    
    public RenewalService(
        IBmConnectHandler connectHandler,
        EmbeddedWebHost httpServer,
        X509Certificate2 exposedCertificate,
        string host,
        int port,
        AccountLookupHandler lookupHandler)
    {
        _httpServer         = httpServer;
        _exposedCertificate = exposedCertificate;
        _host               = host;
        _port               = port;
        _lookupHandler      = lookupHandler;
        _connectHandler     = connectHandler;
    }

    public string GetStatus()
    {
        return _statusText;
    }

    private void SetStatusText(string text)
    {
        _statusText = text;
    }

    public StatusChangedHandler GetStatusHandler()
    {
        return _statusChanged;
    }
    
    public void SetStatusHandler(StatusChangedHandler statusChanged)
    {
        _statusChanged = statusChanged;
    }

    /// <summary>
    /// Tries to load the saved account key and sign in with it. Any failure there, whether a
    /// missing file, a bad key or a rejected account, is logged and a fresh account is created
    /// instead. If saving the new key fails, the account is still returned, so the next call will
    /// create another account.
    /// </summary>
    private async Task<AcmeClient> GetAcmeClientAsync()
    {
        try
        {
            var registered = _registered;

            var accountKeyPem = await ReadTextAsync(_accountKeyPath)
                                .ConfigureAwait(false);

            var existingAccount = new AcmeClient(registered, accountKeyPem);
            await existingAccount.GetAccount().ConfigureAwait(false);

            return existingAccount;
        }
        catch (Exception exception)
        {
            BosMonLog.WriteException(LogSeverity.Verbose, StringResolver.Resolve(-712205881), StringResolver.Resolve(-712206019), exception);
        }

        var account = new AcmeClient(_registered, null);
        await account.CreateAccount().ConfigureAwait(false);

        try
        {
            await WriteTextAsync(_accountKeyPath, account.GetAccountKeyPem()).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            BosMonLog.WriteException(LogSeverity.Verbose, StringResolver.Resolve(-712205881), StringResolver.Resolve(-712206019), exception);
        }

        return account;
    }

    /// <summary>
    /// Updates the stored status before raising the handler, so a handler that calls GetStatus sees
    /// the new text. The handler runs on the loop's thread-pool thread.
    /// </summary>
    private void SetStatusChange(string statusText)
    {
        SetStatusText(statusText);

        GetStatusHandler()?.Invoke(this, statusText);
    }

    /// <summary>
    /// Sizes the buffer from the stream length and fills it with one ReadAsync call.
    /// </summary>
    private static async Task<byte[]> ReadBytesAsync(string path, CancellationToken token)
    {
        using (var fileStream = File.Open(path, FileMode.Open))
        {
            var fileContent = new byte[fileStream.Length];
            await fileStream.ReadAsync(fileContent, 0, (int) fileStream.Length, token).ConfigureAwait(false);

            return fileContent;
        }
    }

    private static async Task<string> ReadTextAsync(string path)
    {
        using (var streamReader = new StreamReader(path))
        {
            return await streamReader.ReadToEndAsync().ConfigureAwait(false);
        }
    }

    private static async Task WriteTextAsync(string path, string content)
    {
        using (var streamWriter = new StreamWriter(path))
        {
            await streamWriter.WriteAsync(content).ConfigureAwait(false);
        }
    }

    private static async Task WriteBytesAsync(string path, byte[] content, CancellationToken token)
    {
        // FileMode.Create truncates an existing file, so a renewed certificate replaces the
        // previous one in place.
        using (var fileStream = File.Open(path, FileMode.Create, FileAccess.Write))
        {
            await fileStream.WriteAsync(content, 0, content.Length, token).ConfigureAwait(false);
        }
    }

    private static async Task<X509Certificate2Collection> GetX509Collection(
        string path, string password, CancellationToken cancellationToken)
    {
        var x509Collection = new X509Certificate2Collection();

        var contentBuffer =
            await ReadBytesAsync(path, cancellationToken).ConfigureAwait(false);

        // The password must match the one used when the PFX is built after renewal. A wrong
        // password or a corrupt file surfaces as a CryptographicException, which RunAsync catches.
        x509Collection.Import(contentBuffer, password, X509KeyStorageFlags.DefaultKeySet);

        return x509Collection;
    }

    /// <summary>
    /// Returns the first certificate in the collection that carries a private key, or null if none
    /// does. A null result makes RunAsync fall back to the exposed certificate.
    /// </summary>
    private X509Certificate2 WrapCertificateInCollection(X509Certificate2Collection collection)
    {
        foreach (var t in collection)
        {
            if (t.HasPrivateKey)
            {
                return t;
            }
        }

        return null;
    }

    private bool CheckCertificateValidity(X509Certificate certificate, int days)
    {
        if (certificate == null)
        {
            throw new BosMonArgumentNullException();
        }

        // True when the certificate expires within the given number of days, i.e. it is ready to renew.
        return CertificateDates.DifferenceInDaysFromNow(certificate.GetExpirationDateString()) <= days;
    }

    /// <summary>
    /// Startup
    /// </summary>
    public void StartRenewal()
    {
        _cancellationTokenSource = new CancellationTokenSource();

        // The returned task is not kept, so errors reach the outside only through
        // RunRenewalAsync's logging and host message.
        Task.Run(new Func<Task>(RunRenewalAsync));
    }

    /// <summary>
    /// Stops the renewal loop gracefully using its cancellation token.
    /// </summary>
    public void StopRenewal()
    {
        _cancellationTokenSource.Cancel();
    }

    /// <summary>
    /// Any exception escaping RunAsync ends the loop for good; it is logged and also posted as a
    /// host message. Cancellation raised by a delay outside the renewal try block arrives here as
    /// an exception too.
    /// </summary>
    private async Task RunRenewalAsync()
    {
        try
        {
            await RunAsync(_cancellationTokenSource.Token).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringResolver.Resolve(-712205941), StringResolver.Resolve(-712206334), exception);
            Instance.Host.AddMessage(MessageType.Error, StringResolver.Resolve(-712205979) + exception.Message);
        }
    }

    /// <summary>
    /// lastTicks starts at zero, so the first pass does not wait out the retry interval.
    /// restartServer starts true, so the host is started with the best available certificate before
    /// anything else.
    /// </summary>
    public async Task RunAsync(CancellationToken cancellationToken)
    {
        var lastTicks = 0L;
        X509Certificate certificate = null;
        var restartServer = true;

        while (true)
        {
            if (restartServer)
            {
                // The host is stopped first so it can be started again with whichever certificate
                // is chosen below.
                _httpServer.Stop();

                try
                {
                    var x509Collection = await GetX509Collection(_certificatePath, _applicationId, cancellationToken)
                                         .ConfigureAwait(false);

                    certificate = WrapCertificateInCollection(x509Collection);
                }
                catch (Exception exception)
                when (exception is FileNotFoundException || exception is CryptographicException)
                {
                    BosMonLog.WriteException(LogSeverity.Warning, StringResolver.Resolve(-712206317), StringResolver.Resolve(-712206033), exception);
                }

                // If loading throws, certificate keeps the value from an earlier pass. It is null
                // only when no load has succeeded yet or the file held no certificate with a
                // private key.
                if (certificate == null)
                {
                    SetStatusChange(StringResolver.Resolve(-712206075));
                    _httpServer.ListenAdmin(_host, _port, _lookupHandler, _exposedCertificate);
                }
                else
                {
                    SetStatusChange(StringResolver.Resolve(-712205601));
                    _httpServer.ListenAdmin(_host, _port, _lookupHandler, certificate);
                }

                restartServer = false;
            }

            if (certificate != null)
            {
                // Checks once a day. For a certificate with 30 days left, this loop sleeps 23
                // times before renewal begins.
                while (!CheckCertificateValidity(certificate, 7))
                {
                    SetStatusChange(StringResolver.Resolve(-712205669) + certificate.GetExpirationDateString());

                    await Task.Delay(86400000, cancellationToken).ConfigureAwait(false);
                }
            }

            // 1,200,000,000 ticks of 100 ns each are 120 seconds. A new attempt therefore starts
            // only when the connect handler is online and at least two minutes have passed since
            // the previous one. Each run of the inner countdown takes 121 one-second steps, from
            // 120 down to 0, before the condition is checked again.
            while (!_connectHandler.IsConnected || DateTime.UtcNow.Ticks - lastTicks < 1200000000L)
            {
                for (var i = 120; i >= 0; i--)
                {
                    SetStatusChange(string.Format(StringResolver.Resolve(-712205703), i));

                    await Task.Delay(1000, cancellationToken).ConfigureAwait(false);
                }
            }

            /*
             * Certificate is old enough to renew / new requested
             */
            try
            {
                BosMonLog.WriteLine(LogSeverity.Verbose, StringResolver.Resolve(-712205881), StringResolver.Resolve(-712206019), StringResolver.Resolve(-712205763));

                SetStatusChange(StringResolver.Resolve(-712205815));

                lastTicks = DateTime.UtcNow.Ticks;

                SetStatusChange(StringResolver.Resolve(-712205362));

                var account = await GetAcmeClientAsync().ConfigureAwait(false);

                // The renewal always requests the simple name of the exposed certificate, not that
                // of the currently loaded one.
                var dnsName = _exposedCertificate.GetNameInfo(X509NameType.SimpleName, false);

                SetStatusChange(StringResolver.Resolve(-712205394) + dnsName + StringResolver.Resolve(-712205857));

                var acmeChallengeContext = await account.GetHttpChallengeAsync(new[]
                {
                    dnsName,
                }).ConfigureAwait(false);

                SetStatusChange(StringResolver.Resolve(-712205432));

                // The connect handler publishes the token and key authorization where the ACME
                // server can fetch them. A false result aborts the attempt before validation is
                // requested.
                var setAcmeToken = await _connectHandler.SetAcmeChallengeAsync(
                    acmeChallengeContext.Token, acmeChallengeContext.KeyAuthz).ConfigureAwait(false);

                if (!setAcmeToken)
                {
                    throw new BosMonIOException(StringResolver.Resolve(-712205485));
                }

                SetStatusChange(StringResolver.Resolve(-712205527));

                var challengeStatus = await account.ValidateChallengeAsync(acmeChallengeContext).ConfigureAwait(false);
                // Polls every 10 seconds while pending or processing. Any final status other than
                // Valid aborts the attempt.
                while (challengeStatus.Status == ChallengeStatus.Pending
                       || challengeStatus.Status == ChallengeStatus.Processing)
                {
                    SetStatusChange(StringResolver.Resolve(-712205566));

                    await Task.Delay(10000, cancellationToken);
                    challengeStatus = await account.GetChallengeResourceAsync(acmeChallengeContext).ConfigureAwait(false);
                }

                if (challengeStatus.Status != ChallengeStatus.Valid)
                {
                    throw new BosMonIOException(StringResolver.Resolve(-712205094));
                }

                // Subject fields are copied from the exposed certificate, so the renewed
                // certificate carries the same identity details.
                var certInfo = new CsrInfo
                {
                    CommonName       = dnsName,
                    CountryName      = _exposedCertificate.GetField(StringResolver.Resolve(-712205143)),
                    Locality         = _exposedCertificate.GetField(StringResolver.Resolve(-712205167)),
                    Organization     = _exposedCertificate.GetField(StringResolver.Resolve(-712205159)),
                    OrganizationUnit = _exposedCertificate.GetField(StringResolver.Resolve(-712205183)),
                    State            = _exposedCertificate.GetField(StringResolver.Resolve(-712205176)),
                };

                SetStatusChange(StringResolver.Resolve(-712205200));

                // A new private key is generated on every attempt, and it is stored only in the
                // PFX written below.
                var privateKey = account.GenerateKey();

                SetStatusChange(StringResolver.Resolve(-712205221));

                var chainCertificate = await account.GenerateCertificateAsync(certInfo, privateKey).ConfigureAwait(false);

                SetStatusChange(StringResolver.Resolve(-712205256));

                // The PFX is protected with _applicationId, the same password GetX509Collection
                // uses on the next load.
                var savedBytes = chainCertificate.ToPfx(privateKey).Build(StringResolver.Resolve(-712205291), _applicationId);

                await WriteBytesAsync(_certificatePath, savedBytes, cancellationToken).ConfigureAwait(false);

                // Tells the next pass to stop the host, reload the file just written and listen
                // with it. After that reload the certificate is fresh, so the seven-day wait holds
                // off the next renewal.
                restartServer = true;
            }
            catch (Exception exception)
            {
                // A failed attempt only logs and reports it. restartServer stays false, so the
                // host keeps running with its current certificate and the loop retries after the
                // two-minute gap.
                BosMonLog.WriteException(LogSeverity.Error, StringResolver.Resolve(-712205881), StringResolver.Resolve(-712205282), exception);
                SetStatusChange(StringResolver.Resolve(-712204816) + exception.Message);
            }

            // Stamped again after success or failure, so the two-minute wait before the next
            // attempt counts from the end of this one.
            lastTicks = DateTime.UtcNow.Ticks;
        }
    }
}
