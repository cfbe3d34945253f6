/*
 * Builds a plain-text email from a sender, receiver, subject and text, and delivers it over SMTP
 * with MailKit. A blocking form and an awaitable form follow the same steps. The connection
 * target, socket security and credentials all come from the AppSettings passed to the constructor.
 * CreateMessage supplies the base message with a version header, and GetSocketOptions turns the
 * settings' start mode into MailKit's socket option.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MailKit;
using MailKit.Net.Smtp;
using MimeKit;

internal sealed class MailNotifier
{
    private AppSettings m_settings;

    public MailNotifier(AppSettings a)
    {
        m_settings = a;
    }

    /// <summary>
    /// Maps each AppSettings.StartMode value to the MailKit SecureSocketOptions member of the same
    /// name. Any other value, such as an out-of-range integer cast to the enum, falls through to
    /// NotImplementedException.
    /// </summary>
    private MailKit.Security.SecureSocketOptions GetSocketOptions(AppSettings.StartMode a)
    {
        switch (a)
        {
            case AppSettings.StartMode.None:
                return MailKit.Security.SecureSocketOptions.None;
            case AppSettings.StartMode.Auto:
                return MailKit.Security.SecureSocketOptions.Auto;
            case AppSettings.StartMode.StartTls:
                return MailKit.Security.SecureSocketOptions.StartTls;
            case AppSettings.StartMode.SslOnConnect:
                return MailKit.Security.SecureSocketOptions.SslOnConnect;
        }
        throw new NotImplementedException();
    }

    public void SendMail(string sender, string receiver, string subject, string textMessage)
    {
        // Starting from CreateMessage gives every sent mail the version header. The display names
        // are empty, so only the bare addresses appear.
        MimeMessage message = CreateMessage();
        message.From.Add(
            new MailboxAddress(string.Empty,
            sender));

        message.To.Add(new MailboxAddress(string.Empty,
            receiver));

        message.Subject = subject;

        message.Body = new TextPart("plain")
        {
            Text = textMessage
        };

        using (SmtpClient client = new SmtpClient())
        {
            // MailKit's Connect takes a host, a port and socket options. Here the value from
            // GetLogFilePath is the host and GetRetryCount is the port.
            client.Connect(m_settings.GetLogFilePath(), m_settings.GetRetryCount(), GetSocketOptions(m_settings.GetStartMode()));

            // Note: only authenticate
            // if the host requires authentication
            if (m_settings.GetIsEnabled() == true)
            {
                // Authenticate takes a user name and then a password, filled from GetServerName
                // and GetContactEmail in that order.
                client.Authenticate(m_settings.GetServerName(), m_settings.GetContactEmail());
            }


            client.Send(message);
            // Disconnect(true) ends the session politely before closing. If Connect, Authenticate
            // or Send throws, the using block still disposes the client and the exception reaches
            // the caller.
            client.Disconnect(true);
        }
    }

    /// <summary>
    /// Same steps as SendMail, but each network call is awaited and observes aToken, so
    /// cancellation can stop at connect, authentication, send or disconnect.
    /// </summary>
    public async Task SendMailAsync(string sender, string receiver, string subject, string textMessage, CancellationToken aToken)
    {
        MimeMessage message = CreateMessage();
        message.From.Add(
            new MailboxAddress(string.Empty,
            sender));

        message.To.Add(new MailboxAddress(string.Empty,
            receiver));

        message.Subject = subject;

        message.Body = new TextPart("plain")
        {
            Text = textMessage
        };

        using (SmtpClient client = new SmtpClient())
        {
            await client.ConnectAsync(m_settings.GetLogFilePath(), m_settings.GetRetryCount(), GetSocketOptions(m_settings.GetStartMode()), aToken);

            // Note: only authenticate
            // if the host requires authentication
            if (m_settings.GetIsEnabled() == true)
            {
                await client.AuthenticateAsync(m_settings.GetServerName(), m_settings.GetContactEmail(), aToken);
            }

            await client.SendAsync(message, aToken);
            await client.DisconnectAsync(true, aToken);
        }
    }

    /// <summary>
    /// Parses the running application's product version with the version helper and keeps only its
    /// major and minor parts for a custom header. For example, major 4 and minor 2 give a header
    /// value ending in "4.2".
    /// </summary>
    public MimeMessage CreateMessage()
    {
        ushort usMajLibVersion;
        ushort usMinLibVersion;

        //Zusätzliche Infos im Headerbereich...
        BosMon.Utils.BosMonVersion oBMonVerHlp = new BosMon.Utils.BosMonVersion(System.Windows.Forms.Application.ProductVersion);
        MimeMessage message = new MimeMessage();
        usMajLibVersion = oBMonVerHlp.Major;
        usMinLibVersion = oBMonVerHlp.Minor;
        message.Headers.Add("BosMon-Info",
            "BosMon v. " +
            usMajLibVersion.ToString() +
            "." +
            usMinLibVersion.ToString());

        return message;
    }
}
