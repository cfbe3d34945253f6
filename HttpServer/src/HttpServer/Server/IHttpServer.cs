/*
 * Defines the contract of an HTTP server: a settable server name, events raised for ordinary
 * requests, WebSocket requests and realm lookups, and Start and Stop to control listening on an
 * address and port.
 */
using System;
using BosMon.Exceptions;
using BosMon.Jobs;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using HttpServer.WebSocket;
using System.Security.Principal;
using System.Security.Authentication;
using BosMon;
using BosMon.Utils;
using BosMon.DbObjects;
using BosMon.DbObjects.TaskObjects;
using BosMon.BmAdmin;
using HttpServer.Templates;
using HttpServer.PageHandlers;

namespace HttpServer.Server
{
    public interface IHttpServer
    {
        string ServerName { get; set; }

        event EventHandler<RequestEventArgs> RequestReceived;
        event EventHandler<RequestEventArgs> WebSocketRequestReceived;
        event RealmHandler RealmWanted;

        void Start(IPAddress address, int port);
        void Start(X509Certificate certificate, IPAddress address, int port);

        void Stop();
    }
}
