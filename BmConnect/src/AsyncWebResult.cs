/*
 * Builds the asynchronous result object that tracks one outgoing web request, and picks the result
 * type from the kind of service request being sent. The result holds the WebRequest and, once
 * assigned through SetTransport, the service request behind it.
 */
using System;
using System.Net;

internal class AsyncWebResult : AsyncResult
{
    private WebRequest mBosMonWebRequest;
    private ServiceRequest mTransport;

    protected AsyncWebResult(WebRequest webRequest, AsyncCallback callback, object state) : base(callback, state)
    {
        this.mBosMonWebRequest = webRequest;
    }

    internal WebRequest GetRequest()
    {
        return mBosMonWebRequest;
    }

    internal void SetRequest(WebRequest webRequest)
    {
        mBosMonWebRequest = webRequest;
    }

    internal ServiceRequest GetTransport()
    {
        return mTransport;
    }

    internal void SetTransport(ServiceRequest transport)
    {
        mTransport = transport;
    }

    /// <summary>
    /// The transport is only checked for its type here and is not stored, so GetTransport returns
    /// null until SetTransport is called.
    /// </summary>
    internal static AsyncWebResult Create(ServiceRequest transport, WebRequest webRequest, AsyncCallback callback, object state)
    {
        switch (transport)
        {
            case RevisionRequest _:
                {
                    return new PendingRequest(webRequest, callback, state);
                }
            case ChannelModeRequest _:
                {
                    var channelModeRequest = (ChannelModeRequest)transport;
                    var pendingRequest = new PendingRequest(webRequest, callback, state);

                    // A channel-mode request starts with a session entry built from the request's
                    // mode and channel, with the other two fields set to zero.
                    pendingRequest.SetCurrentEntry(new SessionToken(
                        channelModeRequest.Mode,
                        0,
                        channelModeRequest.Channel,
                        0));

                    return pendingRequest;
                }
            default:
                {
                    return new AsyncWebResult(webRequest, callback, state);
                }
        }
    }
}
