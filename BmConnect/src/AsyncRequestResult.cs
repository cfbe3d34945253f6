/*
 * Carries the session token of a pending asynchronous request, alongside the callback and user
 * state held by the AsyncResult base.
 */
#region Using Directives

using System;

#endregion

internal sealed class AsyncRequestResult : AsyncResult
{
    private SessionToken request;

    internal AsyncRequestResult(SessionToken request,
                                AsyncCallback callback,
                                Object userState)
        : base (callback, userState)
    {
        this.request = request;
    }

    /// <summary>
    /// Builds its own token, passing responseType as both of the two middle SessionToken arguments
    /// along with the owner and timeout.
    /// </summary>
    internal AsyncRequestResult(SessionOwner proto,
                                int responseType,
                                int timeout,
                                AsyncCallback callback,
                                Object userState)
        : base(callback, userState)
    {
        this.request = new SessionToken(proto, responseType, responseType, timeout);
    }

    internal SessionToken GetRequest()
    {
        return request;
    }
}
