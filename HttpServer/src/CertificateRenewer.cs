/*
 * Keeps the embedded web host's HTTPS listener running with a certificate stored at the settings'
 * data file path, and replaces that certificate before it expires. Start runs RunAsync on a
 * background task with its own cancellation source, and Stop cancels it. Each loop pass stops the
 * host and loads the stored certificate. If one loads, the host serves it and the certificate is
 * checked once a day until it is within seven days of expiry. The pass then generates a one-year
 * certificate, saves it over the same file and loops back to load it.
 */
#nullable enable

using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

using BosMon;
using BosMon.Exceptions;
using BosMon.Log;

internal sealed class CertificateRenewer
{
    private readonly EmbeddedWebHost _webHost;
    private readonly AccountLookupHandler _accountLookupHandler;
    private readonly ApplicationSettings _settings;

    private readonly string _host;
    private readonly int _port;

    /// <summary>
    /// Created by Start. Stop and CertManagerTask both read it, so Start must run first.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource;
    
    /// <summary>
    /// Last message passed to InformStatus and returned by GetLastStatus; it is null until the
    /// first report.
    /// </summary>
    private string? _status;
    private StatusCallback? _statusHandler;

    public CertificateRenewer(EmbeddedWebHost webHost, ApplicationSettings settings, string host, int port, AccountLookupHandler accountLookupHandler)
    {
        _webHost = webHost;
        _settings = settings;
        _host = host;
        _port = port;
        _accountLookupHandler = accountLookupHandler;
    }

    public string? GetLastStatus()
    {
        return _status;
    }

    private void SetStatus(string value)
    {
        _status = value;
    }

    public StatusCallback? GetStatusHandler()
    {
        return _statusHandler;
    }

    public void SetStatusHandler(StatusCallback? value)
    {
        _statusHandler = value;
    }

    /// <summary>
    /// The status is stored before the callback runs, so GetLastStatus already matches what the
    /// callback receives. The callback runs synchronously on the calling thread, which is the
    /// background task when started through Start.
    /// </summary>
    private void InformStatus(string status)
    {
        SetStatus(status);
        GetStatusHandler()?.Invoke(this, status);
    }

    private async Task<byte[]> LoadFileAsync(string file, CancellationToken token)
    {
        using FileStream fileStream = File.Open(file, FileMode.Open);
        byte[] bytes = new byte[fileStream.Length];
        await fileStream.ReadAsync(bytes, 0, (int)fileStream.Length, token).ConfigureAwait(false);
        return bytes;
    }

    /// <summary>
    /// FileMode.Create replaces any existing file, so a new PFX overwrites the old certificate.
    /// </summary>
    private async Task SaveFileAsync(string file, byte[] data, CancellationToken token)
    {
        using FileStream fileStream = File.Open(file, FileMode.Create, FileAccess.Write);
        await fileStream.WriteAsync(data, 0, data.Length, token).ConfigureAwait(false);
    }

    /// <summary>
    /// A parse failure is logged as a warning and rethrown, so RunAsync can treat it the same way
    /// as a missing file.
    /// </summary>
    private async Task<X509Certificate?> LoadCertificateAsync(string filename, CancellationToken token)
    {
        try
        {
            return new X509Certificate2(await LoadFileAsync(filename, token).ConfigureAwait(false));
        }
        catch (CryptographicException e)
        {
            BosMonLog.WriteException(LogSeverity.Warning, "CertManager", "LoadCertificateAsync", e);
            throw;
        }
    }

    private bool CheckCertificateExpirationDate(X509Certificate? certificate, int daysUntilExpirationWarning)
    {
        if (certificate is null)
            throw new BosMonArgumentNullException();

        // Example with a threshold of 7: a difference of 10 returns false, and 7 or less returns
        // true, which ends the daily wait in RunAsync.
        int diff = CertificateDates.DifferenceInDaysFromNow(certificate.GetExpirationDateString());
        return diff <= daysUntilExpirationWarning;
    }

    public void Start()
    {
        _cancellationTokenSource = new CancellationTokenSource();
        Task.Run(new Func<Task>(CertManagerTask));
    }

    public void Stop()
    {
        _cancellationTokenSource.Cancel();
    }

    private async Task CertManagerTask()
    {
        try
        {
            // Nothing awaits the task started in Start, so any exception from RunAsync is logged
            // here at Emergency. This includes the cancellation raised by Task.Delay after Stop.
            await RunAsync(_cancellationTokenSource!.Token);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Emergency, "CertManager", "CertManagerTask", e);
        }
    }
    
    public async Task RunAsync(CancellationToken token)
    {
        X509Certificate? cert = null;

        while (true)
        {
            // Stopping first lets the host start listening again with the certificate loaded in
            // this pass.
            _webHost.Stop();
            try
            {
                cert = await LoadCertificateAsync(_settings.GetDataFilePath(), token);
            }
            catch (FileNotFoundException)
            {
            }
            catch (CryptographicException)
            {
            }

            // A missing or unreadable file was swallowed above, so serving is skipped and a new
            // certificate is created straight away.
            if (cert != null)
            {
                InformStatus("Loaded old certificate");
                _webHost.ListenSecure(_host, _port, _accountLookupHandler, cert);

                // Rechecks once a day. For example, a certificate 30 days from expiry is served
                // through 23 checks, at 30 down to 8, before renewal starts at 7.
                while (!CheckCertificateExpirationDate(cert, daysUntilExpirationWarning: 7))
                {
                    InformStatus($"Certificate expires on {cert.GetExpirationDateString()}");
                    await Task.Delay(TimeSpan.FromDays(1), token).ConfigureAwait(false);
                }
            }

            InformStatus("Loading new certificate");
            try
            {
                // The first settings item is passed separately from the full list, so the list
                // needs at least one entry. Validity runs from now for one year, in UTC.
                CertificateFactory.CertificateBundle bundle = CertificateFactory.CreateCertificate(
                    _settings.GetItems()[0],
                    _settings.GetItems(),
                    DateTime.UtcNow,
                    DateTime.UtcNow.AddYears(1),
                    _settings.GetCommonName(),
                    _settings.GetOrganization(),
                    _settings.GetOrganizationalUnit(),
                    _settings.GetLocality(),
                    _settings.GetState(),
                    _settings.GetCountry());
                InformStatus("Certificate ok");

                // Packs the certificate and its private key into PKCS#12 bytes, which the next
                // loop pass reads back from the same path.
                byte[] pfx = CertificateFactory.CreatePkcs12("Certificate", string.Empty, bundle.Certificate, bundle.KeyPair.Private);
                await SaveFileAsync(_settings.GetDataFilePath(), pfx, token).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The error is reported as status and then rethrown, which ends RunAsync.
                InformStatus($"Failed to load a new certificate: {e.Message}");
                throw;
            }
        }
    }

    /// <summary>
    /// Signature for status listeners, which receive the renewer and the message text.
    /// </summary>
    public delegate void StatusCallback(CertificateRenewer sender, string status);
}
