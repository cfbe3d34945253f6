/*
 * Wraps an asynchronous web result together with a list of session tokens and one selected token,
 * all kept with the request for the code that handles it.
 */
using System;
using System.Collections.Generic;
using System.Net;

internal sealed class PendingRequest : AsyncWebResult
{
    private List<SessionToken> entries;

    private SessionToken currentEntry;

    public PendingRequest(WebRequest webRequest, AsyncCallback callback, object state)
        : base(webRequest, callback, state)
    {
        // The list starts empty, so GetEntries never returns null, while the current entry stays
        // null until SetCurrentEntry is called.
        entries = new List<SessionToken>();
    }

    public List<SessionToken> GetEntries()
    {
        return entries;
    }

    public SessionToken GetCurrentEntry()
    {
        return currentEntry;
    }

    public void SetCurrentEntry(SessionToken bosMonDataContainer)
    {
        currentEntry = bosMonDataContainer;
    }
}
