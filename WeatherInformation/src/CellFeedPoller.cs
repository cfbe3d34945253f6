/*
 * Polls an HTTP feed for weather warning cells on a background task and keeps a locked in-memory
 * list of those cells in step with a set of observed cell ids. Callers set the ids with
 * SetCellIds. Each run of Task either fetches the feed, at most once per DelayedTimeout, through
 * GenerateWebRequest, GetResponse and ParseXMLCells, or only drops cells for ids that are no
 * longer observed. SetObservedCells compares the new cells with the stored list and raises
 * CellsChangedHandler events by change kind after it releases the lock. LastModified is sent with
 * each request, updated from the feed, and reset when ids are added.
 */
using BosMon;
using static BosMon.BosMonClasses;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Xml;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Web;
using WeatherInformation;

internal sealed class CellFeedPoller : BackgroundWorkerTask
{
    /// <summary>
    /// Registration serial, sent as a request header by GenerateWebRequest.
    /// </summary>
    private string MyUniqueId;
    private bool IsUserLicensed;
    private readonly List<WeatherWarning> WeatherInformationCellsList = new List<WeatherWarning>();
    /// <summary>
    /// Starts at a fixed StringTable value and is URL-encoded into every request. ParseXMLCells
    /// replaces it with feed values that parse as ulong, and TaskCheckWeatherInformation puts the
    /// start value back when ids are added.
    /// </summary>
    private string LastModified = StringTable.asa(549079020);
    private string Url;
    /// <summary>
    /// Ids set by callers through SetCellIds; null stands for none.
    /// </summary>
    private string[] ObservedAllCells;
    /// <summary>
    /// Ids the last full check worked with. Task compares this reference with ObservedAllCells to
    /// see whether SetCellIds has run since then.
    /// </summary>
    private string[] ObservedSpecificCells;
    private bool OnlyLatest;
    /// <summary>
    /// DateTime ticks of the last fetch. It starts at 0, so the first run is always far past
    /// DelayedTimeout and fetches.
    /// </summary>
    private long LastTicks;
    private readonly LockFreeQueue<ObservedIdsModifiedEventArgs> WeatherInformationUnfilteredTelegrams = new LockFreeQueue<ObservedIdsModifiedEventArgs>();
    /// <summary>
    /// Milliseconds; GetPollInterval returns it, and Task waits this long when OnlyLatest makes it
    /// skip a run.
    /// </summary>
    private int RetryTimeout = 10000;
    /// <summary>
    /// Milliseconds assigned to Timeout after a fetch or after an exception in Task: 5 * 60 * 1000
    /// = 300000, five minutes.
    /// </summary>
    private int SuccessTimeout = 5 * 60 * 1000;
    /// <summary>
    /// Minimum gap between fetches, and the Timeout for removal-only runs: 60000 ms.
    /// </summary>
    private int DelayedTimeout = 1 * 60 * 1000;
    /// <summary>
    /// Starts as an empty lambda. Removing handlers leaves at least this one in place, so
    /// SetObservedCells can invoke the field without a null check.
    /// </summary>
    private CellsChangedHandler WeatherInformationDispatchEvent = (sender, e) => { };



    protected CellFeedPoller(
            string uri,
            string xml
        )
    {
        // Seeds the cell list from the given XML without any request; SetBaseUrl throws here on a
        // bad address.
        MyUniqueId = Host.GetRegistrationData().Serial;
        IsUserLicensed = Host.GetRegistrationData().HasUserLicense;
        SetBaseUrl(uri);

        // Parsing may also set LastModified from the XML. Events raised here reach only the empty
        // default handler, since no handler can be added before the constructor ends.
        var weatherInformationCellsList = ParseXMLCells(xml);
        SetObservedCells(weatherInformationCellsList, null, null);
    }



    /// <summary>
    /// A feed address that is no http(s) URL is logged and left unset (the feed addresses are hidden
    /// texts); SetBaseUrl points the poller at a feed later.
    /// </summary>
    public CellFeedPoller(string uri)
    {
        MyUniqueId = Host.GetRegistrationData().Serial;

        // Unlike the other constructor, an invalid address is only logged, so Url stays null.
        try
        {
            SetBaseUrl(uri);
        }
        catch (BosMonArgumentException exception)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.asa(549077197), uri, exception);
        }
    }



    public void AddCellsChangedHandler(CellsChangedHandler handler)
    {
        // Lock-free add: combine with the value read, and store it only if the field still holds
        // that value.
        CellsChangedHandler current = WeatherInformationDispatchEvent;
        CellsChangedHandler previous;

        do
        {
            previous = current;
            CellsChangedHandler combined = (CellsChangedHandler)Delegate.Combine(previous, handler);
            // If another thread changed the field in between, CompareExchange returns the newer
            // value and the loop combines again on top of it.
            current = Interlocked.CompareExchange(ref WeatherInformationDispatchEvent, combined, previous);
        }
        while (current != previous);
    }



    public void RemoveCellsChangedHandler(CellsChangedHandler handler)
    {
        // Same retry loop as AddCellsChangedHandler, using Delegate.Remove.
        CellsChangedHandler current = WeatherInformationDispatchEvent;
        CellsChangedHandler previous;

        do
        {
            previous = current;
            CellsChangedHandler remaining = (CellsChangedHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref WeatherInformationDispatchEvent, remaining, previous);
        }
        while (current != previous);
    }



    public string GetBaseUrl()
    {
        return Url;
    }



    public void SetBaseUrl(string uri)
    {
        // Only absolute http or https addresses pass; a relative path or an ftp scheme throws
        // BosMonArgumentException and Url keeps its old value.
        if (!Uri.TryCreate(uri, UriKind.Absolute, out var uriResult) || uriResult.Scheme != Uri.UriSchemeHttp && uriResult.Scheme != Uri.UriSchemeHttps)
        {
            throw new BosMonArgumentException(StringTable.asa(549077050));
        }

        this.Url = uri;
    }



    public int GetPollInterval()
    {
        return RetryTimeout;
    }



    public void SetPollInterval(int retryTimeout)
    {
        RetryTimeout = retryTimeout;
    }



    public int GetErrorRetryInterval()
    {
        return SuccessTimeout;
    }



    public void SetErrorRetryInterval(int successTimeout)
    {
        SuccessTimeout = successTimeout;
    }



    public int GetRefreshInterval()
    {
        return DelayedTimeout;
    }



    public void SetRefreshInterval(int delayedTimeout)
    {
        DelayedTimeout = delayedTimeout;
    }



    public string[] GetCellIds()
    {
        return ObservedAllCells;
    }



    public void SetCellIds(string[] cellIds)
    {
        // An empty array becomes null, so "no ids" has one form. TaskCheckWeatherInformation
        // copies it into ObservedSpecificCells, and Task then sets an infinite Timeout.
        if (cellIds != null && cellIds.Length == 0)
        {
            cellIds = null;
        }

        ObservedAllCells = cellIds;

        // Wakes the worker so the new ids are handled without waiting out the current Timeout.
        Wakeup();
    }



    public WeatherWarning[] GetCells()
    {
        // Returns a copy taken under the lock, so callers can enumerate it while the poller
        // changes the list.
        lock (WeatherInformationCellsList)
        {
            return WeatherInformationCellsList.ToArray();
        }
    }



    private System.Net.HttpWebRequest GenerateWebRequest()
    {
        // The observed ids are combined by ArrayEx.Concat into one query value.
        string observedIdentifierTelComplete = ArrayEx.Concat(StringTable.asa(549078903), ObservedSpecificCells, true);

        // The URL is Url followed by the encoded LastModified and the encoded id string, each
        // placed behind a fixed StringTable fragment.
        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Url + StringTable.asa(549077004) + HttpUtility.UrlEncode(this.LastModified) + StringTable.asa(549077019) + HttpUtility.UrlEncode(observedIdentifierTelComplete));

        // Server certificates are checked by BosMon.Utils.Net.BosMonServerCertificateValidation
        // for this request.
        webRequest.ServerCertificateValidationCallback += BosMon.Utils.Net.BosMonServerCertificateValidation;

        webRequest.Headers.Add(StringTable.asa(549077015), MyUniqueId);
        webRequest.Headers.Add(StringTable.asa(549077093), IsUserLicensed.ToString());

        // Requests go through the system proxy settings.
        var proxyServer = WebRequest.GetSystemWebProxy();
        webRequest.Proxy = proxyServer;

        return webRequest;
    }



    private HttpWebResponse GetResponse(HttpWebRequest webRequest)
    {
        HttpWebResponse webResponse;

        try
        {
            webResponse = (HttpWebResponse)webRequest.GetResponse();
        }
        catch (WebException ex)
        {
            // HttpWebRequest throws WebException for non-success HTTP statuses. When a response is
            // attached, it is returned so the caller can check its status; failures without one,
            // such as a timeout, are rethrown.
            if (!(ex.Response is HttpWebResponse response))
            {
                throw;
            }

            webResponse = response;
        }

        return webResponse;
    }



    private string GetResponseString(HttpWebResponse webResponse)
    {
        string responseString;

        // Reads the body as UTF-8 and disposes the stream and reader.
        using (var responseStream = webResponse.GetResponseStream())
        using (var streamReader = new System.IO.StreamReader(responseStream, System.Text.Encoding.UTF8))
        {
            responseString = streamReader.ReadToEnd();
        }

        return responseString;
    }



    private void CheckWebResponse(HttpWebResponse webResponse)
    {
        var statusCode = webResponse.StatusCode;
    }



    private bool IsULongOut(string str)
    {
        // Accepts only digits that fit in a ulong: "-5" or "abc" fail, so LastModified keeps its
        // old value.
        return ulong.TryParse(str, out _);
    }



    private List<WeatherWarning> ParseXMLCells(string xml)
    {
        List<WeatherWarning> list = new List<WeatherWarning>();

        FastXMLDocument doc = new FastXMLDocument(xml);
        FastXMLNode root = doc.RootNode;

        // Any other root name yields an empty list, and SetObservedCells then drops every stored
        // cell.
        if (root.Name == StringTable.asa(549077064))
        {
            foreach (FastXMLNode child in root.SubNodes)
            {
                if (child.Name == StringTable.asa(549077083))
                {
                    WeatherWarning weatherInformationCell = new WeatherWarning(child);
                    list.Add(weatherInformationCell);
                }
                else if (child.Name == StringTable.asa(549078752) && IsULongOut(child.Value))
                {
                    // A side effect: the feed's value becomes the LastModified sent with the next
                    // request.
                    LastModified = child.Value;
                }
            }
        }

        return list;
    }



    public void StartPolling(bool onlyLatest)
    {
        OnlyLatest = onlyLatest;
        // The timeout is set to infinite before Start(null) begins the task.
        Timeout = System.Threading.Timeout.Infinite;

        Start(null);
    }



    public void AddCell(WeatherWarningRecord weatherInformationCell)
    {
        // Copies the current list and appends the new cell, so the diff keeps existing cells and
        // adds only this one. If an equal cell is already stored, nothing changes and no event is
        // raised.
        List<WeatherWarning> tmp =
            new List<WeatherWarning>(WeatherInformationCellsList)
            {
                (WeatherWarning)weatherInformationCell
            };

        SetObservedCells(tmp, null, null);
    }



    private void SetObservedCells(List<WeatherWarning> cells, string[] ChangedObservedSpecificCells, string[] RemovedObservedSpecificCells)
    {
        var nowRemovedWeatherInformationCellsList = new List<WeatherWarning>();
        var nowChangedWeatherInformationCellsList = new List<WeatherWarning>();

        var nowAddedWeatherInformationCellsList = new List<WeatherWarning>();
        var nowAddedChangedWeatherInformationCellsList = new List<WeatherWarning>();

        // The list is read and changed only under this lock; events are raised after it is
        // released.
        lock (WeatherInformationCellsList)
        {
            for (var i = 0; i < WeatherInformationCellsList.Count; i++)
            {
                var weatherInformationCell = WeatherInformationCellsList[i];

                // Membership uses List.Contains, so it depends on WeatherWarning equality. Null
                // cells remove every stored cell.
                if (cells == null || !cells.Contains(weatherInformationCell) || (RemovedObservedSpecificCells != null && Array.IndexOf(RemovedObservedSpecificCells, weatherInformationCell.CellId) > -1))
                {
                    WeatherInformationCellsList.RemoveAt(i);
                    i--;

                    // Dropped cells whose id is in the removed ids are reported as
                    // RemovedObservedCells; all other dropped cells go out under
                    // AddedObservedCells.
                    if (RemovedObservedSpecificCells != null && Array.IndexOf(RemovedObservedSpecificCells, weatherInformationCell.CellId) > -1)
                    {
                        nowRemovedWeatherInformationCellsList.Add(weatherInformationCell);
                    }
                    else
                    {
                        nowAddedWeatherInformationCellsList.Add(weatherInformationCell);
                    }
                }
            }

            // Skipped when the caller passes the stored list itself, as TaskRemoveNotObservedCells
            // does; then only the removal pass applies.
            if (cells != null && cells != WeatherInformationCellsList)
            {
                for (var i = 0; i < cells.Count; i++)
                {
                    var weatherInformationCell = cells[i];

                    if (!WeatherInformationCellsList.Contains(weatherInformationCell))
                    {
                        WeatherInformationCellsList.Add(weatherInformationCell);

                        // New cells whose id is in the changed ids are reported as
                        // RemovedChangedObservedCells; the others as AddedChangedObservedCells.
                        if (ChangedObservedSpecificCells != null && Array.IndexOf(ChangedObservedSpecificCells, weatherInformationCell.CellId) > -1)
                        {
                            nowChangedWeatherInformationCellsList.Add(weatherInformationCell);
                        }
                        else
                        {
                            nowAddedChangedWeatherInformationCellsList.Add(weatherInformationCell);
                        }
                    }
                }
            }
        }

        // Each kind is raised as a separate event in this fixed order, and only when it has cells.
        if (nowAddedWeatherInformationCellsList.Count > 0)
        {
            CellsChangedEventArgs eventArgs = new CellsChangedEventArgs(CellsChangedEventArgs.CellChangeKind.AddedObservedCells, nowAddedWeatherInformationCellsList);
            WeatherInformationDispatchEvent(this, eventArgs);
        }

        if (nowRemovedWeatherInformationCellsList.Count > 0)
        {
            CellsChangedEventArgs eventArgs = new CellsChangedEventArgs(CellsChangedEventArgs.CellChangeKind.RemovedObservedCells, nowRemovedWeatherInformationCellsList);
            WeatherInformationDispatchEvent(this, eventArgs);
        }

        if (nowAddedChangedWeatherInformationCellsList.Count > 0)
        {
            CellsChangedEventArgs eventArgs = new CellsChangedEventArgs(CellsChangedEventArgs.CellChangeKind.AddedChangedObservedCells, nowAddedChangedWeatherInformationCellsList);
            WeatherInformationDispatchEvent(this, eventArgs);
        }

        if (nowChangedWeatherInformationCellsList.Count > 0)
        {
            CellsChangedEventArgs eventArgs = new CellsChangedEventArgs(CellsChangedEventArgs.CellChangeKind.RemovedChangedObservedCells, nowChangedWeatherInformationCellsList);
            WeatherInformationDispatchEvent(this, eventArgs);
        }
    }



    private string[] GetRemovedItems(string[] newStringArray, string[] oldStringArray)
    {
        // Returns the entries of the new array that are missing from the old one. A null new array
        // gives null, and a null old array gives the new array itself.
        if (newStringArray == null)
        {
            return null;
        }

        if (oldStringArray == null)
        {
            return newStringArray;
        }

        var resultObservedCellsList = new List<string>();

        foreach (var newString in newStringArray)
        {
            if (Array.IndexOf(oldStringArray, newString) < 0)
            {
                resultObservedCellsList.Add(newString);
            }
        }

        // No difference gives null, not an empty array: new {A,B} against old {A,B} returns null,
        // and new {A,C} returns {C}.
        if (resultObservedCellsList.Count == 0)
        {
            return null;
        }

        return resultObservedCellsList.ToArray();
    }



    private void GetArrayDifferences(string[] newObservedCells, string[] oldObservedCells, out string[] addedObservedCells, out string[] removedObservedCells)
    {
        // Null arrays count as empty. For new {B,C} and old {A,B}, added is {C} and removed is
        // {A}; an empty result is reported as null.
        var resultObservedCellsList = new List<string>();

        if (newObservedCells != null)
        {
            foreach (string m in newObservedCells)
            {
                if (oldObservedCells == null || Array.IndexOf(oldObservedCells, m) < 0)
                {
                    resultObservedCellsList.Add(m);
                }
            }
        }

        if (resultObservedCellsList.Count > 0)
        {
            addedObservedCells = resultObservedCellsList.ToArray();
        }
        else
        {
            addedObservedCells = null;
        }

        // The same list is reused for the removed pass.
        resultObservedCellsList.Clear();

        if (oldObservedCells != null)
        {
            foreach (string m in oldObservedCells)
            {
                if (newObservedCells == null || Array.IndexOf(newObservedCells, m) < 0)
                {
                    resultObservedCellsList.Add(m);
                }
            }
        }

        if (resultObservedCellsList.Count > 0)
        {
            removedObservedCells = resultObservedCellsList.ToArray();
        }
        else
        {
            removedObservedCells = null;
        }
    }



    /// <summary>
    /// Removes the cells whose ids are no longer in the requested cell ids.
    /// </summary>
    private void TaskRemoveNotObservedCells()
    {
        // Reads ObservedAllCells once, so a concurrent SetCellIds cannot change it halfway through
        // this run.
        string[] observedAllCells = ObservedAllCells;
        string[] observedSpecificCells = null;
        string[] removedCells = null;
        if (observedAllCells != ObservedSpecificCells)
        {
            GetArrayDifferences(observedAllCells, ObservedSpecificCells, out observedSpecificCells, out removedCells);

            if (removedCells != null)
            {
                // Passing the stored list makes SetObservedCells drop only the cells of the
                // removed ids; added ids wait for the next full check.
                SetObservedCells(WeatherInformationCellsList, null, removedCells);

                ObservedSpecificCells = ArrayEx.RemoveItems(ObservedSpecificCells, removedCells);
            }
        }
    }



    /// <summary>
    /// Check Weather Information status, retrieve new data if server is updated, and set ObservedCells to corresponding values if an update is fetched.
    /// </summary>
    /// <returns>False if no cell ids are observed</returns>
    private bool TaskCheckWeatherInformation()
    {
        // Read once for the same reason as in TaskRemoveNotObservedCells.
        string[] observedAllCells = ObservedAllCells;
        string[] addedObservedCells = null;
        string[] removedObservedCells = null;

        // Reference comparison: only a new array from SetCellIds triggers the diff. After the
        // diff, both fields hold the same array until the next SetCellIds.
        if (observedAllCells != ObservedSpecificCells)
        {
            GetArrayDifferences(observedAllCells, ObservedSpecificCells, out addedObservedCells, out removedObservedCells);
            ObservedSpecificCells = observedAllCells;
        }

        // With no ids, all cells are dropped and no request is sent.
        if (ArrayEx.IsNullOrEmpty(ObservedSpecificCells))
        {
            SetObservedCells(null, addedObservedCells, removedObservedCells);
            return false;
        }

        // New ids get the start value again instead of the last one received, so the request is
        // not tied to the previous LastModified.
        if (addedObservedCells != null)
        {
            LastModified = StringTable.asa(549079020);
        }


        HttpWebRequest webRequest = GenerateWebRequest();

        BosMonLog.WriteLine(LogSeverity.Debug, StringTable.asa(549077077), StringTable.asa(549077182), StringTable.asa(549077131) + (ObservedSpecificCells == null ? StringTable.asa(549077222) : ObservedSpecificCells.Length.ToString()) + StringTable.asa(549077245));

        HttpWebResponse webResponse = null;
        try
        {
            // Network failures are logged and the run reports true with the cells unchanged.
            webResponse = GetResponse(webRequest);
        }
        catch (Exception exception)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.asa(549077197), StringTable.asa(549077182), exception);
            return true;
        }

        BosMonLog.WriteLine(LogSeverity.Debug, StringTable.asa(549077077), StringTable.asa(549077182), StringTable.asa(549077205) + webResponse.StatusCode.ToString());

        // Any status other than 200 leaves the cells unchanged, and the response is closed.
        if (webResponse.StatusCode != HttpStatusCode.OK)
        {
            CheckWebResponse(webResponse);
            webResponse.Close();
            return true;
        }

        string responseString = GetResponseString(webResponse);

        var weatherInformationCellsList = ParseXMLCells(responseString);

        // The parsed list replaces the stored cells, with the added and removed ids choosing the
        // event kinds.
        SetObservedCells(weatherInformationCellsList, addedObservedCells, removedObservedCells);

        return true;
    }



    protected override void Task(bool firstRun, object state, ref bool repeat)
    {
        try
        {
            var now = DateTime.Now;
            var ticks = now.Ticks;

            // While OnlyLatest is set, a run that is not the first only reschedules at
            // RetryTimeout. The first run clears the flag and continues normally.
            if (OnlyLatest)
            {
                if (!firstRun)
                {
                    Timeout = RetryTimeout;
                    return;
                }

                OnlyLatest = false;
            }

            // Ticks are 100 ns, so milliseconds * 10000 gives ticks: 60000 ms is 600000000 ticks.
            // Within that gap since the last fetch, only the removal pass runs.
            if (ticks - LastTicks < ((long)DelayedTimeout * 10000))
            {
                Timeout = DelayedTimeout;
                TaskRemoveNotObservedCells();
            }
            else
            {
                Timeout = SuccessTimeout;
                TaskCheckWeatherInformation();
                // Updated after the fetch attempt, including failed ones, so a failing feed is not
                // asked again within DelayedTimeout.
                LastTicks = ticks;
            }

            // With no observed ids the Timeout becomes infinite; SetCellIds calls Wakeup when ids
            // are set again.
            if (ObservedSpecificCells == null)
            {
                Timeout = System.Threading.Timeout.Infinite;
            }
        }
        catch (Exception exception)
        {
            // Errors are logged and the task retries after SuccessTimeout.
            BosMonLog.WriteException(LogSeverity.Error, StringTable.asa(549077197), StringTable.asa(549077304), exception);
            Timeout = SuccessTimeout;
            return;
        }
    }



}
