/*
 * Sends plain-text mail over SMTP through MailKit, using the server, port, encryption and
 * credentials of the configuration given to the constructor. Send and SendAsync build the same
 * message: CreateEmptyMessage adds the X-Mailer header, then sender, recipients, subject and body
 * are filled in. A fresh SmtpClient then connects, authenticates if configured, sends and
 * disconnects. GetEncryptionType translates the configured encryption value into MailKit socket
 * options on every connection.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows.Forms;

using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Log;
using BosMon.Utils;

using TelegramsEvents.Prefs;

using MailKit;
using MimeKit;
using System.Threading;

namespace TelegramsEvents.Actions
{
    class EMailClient
    {
        /// <summary>
        /// Read on every send, so changes made to the same configuration object apply to the next
        /// message without creating a new client.
        /// </summary>
        private PluginEMailConfiguration m_configuration;

        public EMailClient(PluginEMailConfiguration configuration)
        {
            m_configuration = configuration;
        }

        /// <summary>
        /// One-to-one mapping. A value outside the four known members throws
        /// ArgumentOutOfRangeException before the connection is attempted.
        /// </summary>
        private MailKit.Security.SecureSocketOptions GetEncryptionType(PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE encryptionType)
        {
            switch (encryptionType)
            {
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.NONE:
                    return MailKit.Security.SecureSocketOptions.None;
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.AUTO:
                    return MailKit.Security.SecureSocketOptions.Auto;
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.STARTTLS:
                    return MailKit.Security.SecureSocketOptions.StartTls;
                case PluginEMailConfiguration.MAILSERVER_ENCRYPTION_TYPE.SSL:
                    return MailKit.Security.SecureSocketOptions.SslOnConnect;
                default:
                    throw new ArgumentOutOfRangeException("encryptionType");
            }
        }

        /// <summary>
        /// Recipients arrive as one string split on commas and semicolons, with entries trimmed and
        /// blanks dropped; "a; ;b," yields "a" and "b". A null recipients string throws on Split.
        /// The sender and each recipient get an empty display name.
        /// </summary>
        public void Send(string from, string recipients, string subject, string body) {
            MimeMessage message = CreateEmptyMessage();
            message.From.Add(new MailboxAddress("", from));
            foreach (string address in recipients.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).Where(a => a.Length > 0))
                message.To.Add(new MailboxAddress("", address));
            message.Subject = subject;
            message.Body = new TextPart("plain") { Text = body };

            using (var client = new MailKit.Net.Smtp.SmtpClient()) {
                // Each call opens its own connection; nothing is kept open between sends.
                client.Connect(m_configuration.MailServerName, m_configuration.MailServerPort, GetEncryptionType(m_configuration.MailServerEncryptionType));
                // Credentials are sent only when the configuration asks for authentication.
                if (m_configuration.MailServerAuthenticate)
                    client.Authenticate(m_configuration.MailServerUserName, m_configuration.MailServerPassword);
                client.Send(message);
                // Passing true makes MailKit send QUIT before closing. The using block disposes
                // the client even when an earlier step throws.
                client.Disconnect(true);
            }
        }

        /// <summary>
        /// Same steps as Send, but every network call takes the token, so cancellation can
        /// interrupt the connect, login, transfer or disconnect.
        /// </summary>
        public async Task SendAsync(string from, string recipients, string subject, string body, CancellationToken cancellationToken) {
            MimeMessage message = CreateEmptyMessage();
            message.From.Add(new MailboxAddress("", from));
            foreach (string address in recipients.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).Where(a => a.Length > 0))
                message.To.Add(new MailboxAddress("", address));
            message.Subject = subject;
            message.Body = new TextPart("plain") { Text = body };

            using (var client = new MailKit.Net.Smtp.SmtpClient()) {
                await client.ConnectAsync(m_configuration.MailServerName, m_configuration.MailServerPort, GetEncryptionType(m_configuration.MailServerEncryptionType), cancellationToken);
                if (m_configuration.MailServerAuthenticate)
                    await client.AuthenticateAsync(m_configuration.MailServerUserName, m_configuration.MailServerPassword, cancellationToken);
                await client.SendAsync(message, cancellationToken);
                await client.DisconnectAsync(true, cancellationToken);
            }
        }

        public MimeMessage CreateEmptyMessage()
        {
            // The header carries only the major and minor parts of the host application's product
            // version.
            BosMonVersion ver = new BosMonVersion(Application.ProductVersion);

            MimeMessage message = new MimeMessage();
            message.Headers.Add("X-Mailer", "BosMon " + ver.Major.ToString() + "." + ver.Minor.ToString());
            return message;
        }
    };
}
