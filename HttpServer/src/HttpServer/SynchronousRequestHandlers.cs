/*
 * Delegate types for request handlers and response callbacks. Each returns a nullable status code,
 * and the thread-pool worker sends that code only when it is not null.
 */
using System;
using HttpServer.WebSocket;
using System.Net;
using HttpServer.Server;

namespace HttpServer
{
    public delegate HttpStatusCode? BosMonHttpRequestEventHandler(IHttpClientContext context, RequestEventArgs e);
    public delegate HttpStatusCode? BosMonWebSocketRequestEventHandler(IHttpClientContext context, RequestEventArgs e);
    public delegate HttpStatusCode? HttpResponseCallback(IHttpClientContext context, RequestEventArgs request);
    public delegate HttpStatusCode? HttpResponseCallbackWithState(IHttpClientContext context, RequestEventArgs request, Object state);
}
