/*
 * Dispatches network events. Add validates the target, logs the attempt and starts the transfer on
 * a thread-pool task, so the caller never waits for the network. Legacy formats are written as raw
 * text over TCP, optionally wrapped in SSL; other formats are sent as an HTTP POST to the item's
 * URL. Success and failure are both reported to the host, failures through a continuation that
 * only runs when the task faulted.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

using BosMon;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;

namespace TelegramsEvents.Actions
{
    class NetworkEventList : AlarmEventList<NetworkEventItem>
    {
        private NetworkActionProvider m_parent;

        public NetworkEventList(NetworkActionProvider parent)
        {
            m_parent = parent;
        }

        public override void Add(NetworkEventItem item)
        {
            // Host and port are required for every format, including the HTTP one that posts to
            // Url instead. A rejected item is only reported to the protocol and never sent.
            if (string.IsNullOrEmpty(item.HostName) || item.Port <= 0)
            {
                Instance.Host.ProtocolMessage(string.Format("Ereignis per Netzwerk senden: Host \"{0}\" oder Port \"{1}\" ungültig.", item.HostName, item.Port));
                return;
            }

            Instance.Host.ProtocolMessage(string.Format("Ereignis per Netzwerk senden: Sende an \"{0}:{1}\".", item.HostName, item.Port));

            // Add returns as soon as the task is scheduled. Exceptions from serializing or sending
            // surface only in the continuation below.
            Task.Run(async () =>
            {
                if (item.Format == NETWORK_EVENT_FORMAT.LEGACY_FULL || item.Format == NETWORK_EVENT_FORMAT.LEGACY_SIMPLE)
                {
                    await SendLegacyAsync(item.HostName, item.Port, item.UseSSL, item.GetData());
                }
                else // HTTP POST request
                {
                    // A null Url becomes an empty string, which WebRequest.Create rejects by
                    // throwing, so the error ends up in the faulted continuation. The content type
                    // is passed as empty.
                    await SendWebViaWebRequestAsync(item.Url ?? "", "", item.GetData());
                }

                // The success message names host and port even for HTTP sends.
                Instance.Host.AddMessage(MessageType.INFORMATION, string.Format("Netzwerkereignis an \"{0}:{1}\" versandt.", item.HostName, item.Port));
            })
            .ContinueWith(x =>
            {
                // The task's AggregateException is unwrapped to its innermost exception. An
                // AggregateException around a SocketException therefore reports the socket error's
                // own message.
                Exception ex = x.Exception;
                while (ex.InnerException != null) ex = ex.InnerException;

                BosMonLog.WriteLine(LogSeverity.Severe, "TelegramEvents", "Send", "Could not connect: " + ex.Message);
                Instance.Host.ProtocolMessage("Ereignis per Netzwerk senden: " + ex.Message);
                Instance.Host.AddMessage(MessageType.ERROR, string.Format("Fehler beim Senden von Netzwerkereignis an \"{0}:{1}\": {2}", item.HostName, item.Port, ex.Message));
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private static Boolean ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Custom certificate validation because the receiving server may use an invalid certificate (self-signed, etc.)
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            Console.WriteLine("Certificate error: {0}", sslPolicyErrors);

            return true;
        }

        private async Task SendWebViaWebRequestAsync(String url, String contentType, String data)
        {
            // ContentLength must be the UTF-8 byte count, not the string length: "ä" is one
            // character but two bytes.
            Byte[] buf = Encoding.UTF8.GetBytes(data);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.Proxy = WebRequest.DefaultWebProxy;
            request.ContentType = contentType;
            request.ContentLength = buf.Length;

            request.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);

            using (var requestStream = await request.GetRequestStreamAsync())
            {
                await requestStream.WriteAsync(buf, 0, buf.Length);
                requestStream.Close();
            }

            // HttpWebRequest already throws WebException for error statuses. This check
            // additionally treats other success codes, such as 204, as failure, since only 200 is
            // accepted.
            using (HttpWebResponse response = (HttpWebResponse)(await request.GetResponseAsync()))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new BosMonIOException(String.Format("Fehlercode: {0} {1}", response.StatusCode, response.StatusDescription));
                }
            }
        }

        private class RequestState
        {
            public NetworkEventItem Item;
            public Socket Socket;
        }

        private async Task SendLegacyAsync(string hostName, int port, Boolean enableSSL, String data)
        {
            using (TcpClient client = new TcpClient())
            {
                // The TCP connection opens first; the optional SSL layer is then built on the
                // connected stream.
                await client.ConnectAsync(hostName, port);

                // Local function capturing client and enableSSL. Without SSL it returns the plain
                // network stream.
                async Task<Stream> CreateStreamAsync(string host)
                {
                    // Create the secure stream
                    if (enableSSL)
                    {
                        SslStream stream = new SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(ValidateServerCertificate), null);
                        await stream.AuthenticateAsClientAsync(host);
                        return stream;
                    }

                    return client.GetStream();
                }

                using (Stream stream = await CreateStreamAsync($"{hostName}:{port}"))
                {
                    // UTF8Encoding(false) writes no byte-order mark, so the receiver's first bytes
                    // are the payload itself. AutoFlush pushes the text out on write. Disposing
                    // writer, stream and client closes the connection without reading any reply.
                    using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
                    {
                        writer.AutoFlush = true;
                        await writer.WriteAsync(data);
                    }
                }
            }
        }
    }
}
