/*
 * Fetches a group list from a web API and posts messages to it, with each request sending the
 * stored API key in an X-API-Key header. GetGroupsAsync deserializes a successful JSON response,
 * caches it together with the UTC fetch time, and returns the cached value. GetGroupsWithWaitAsync
 * wraps that call in a wait dialog whose cancel button cancels the request. PostMessageAsync sends
 * a message as form fields built by reflection. Any non-success HTTP status is raised as a
 * BosMonIOException carrying the reason phrase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BosMon;
using BosMon.Exceptions;
using BosMon.Extensions;
using BosMon.Gui;
using BosMon.Prefs;
using Newtonsoft.Json;
using TalteLio.Models;

internal sealed class GroupsClient
{
    private readonly string                         _apiHost;
    private readonly string                         _apiKey;
    private          GetGroupsData                  _getGroupsData;
    /// <summary>
    /// Stays DateTime.MinValue until the first successful fetch, so GetLastFetchTime can show that
    /// no data has been loaded yet.
    /// </summary>
    private          DateTime                       _getGroupsDataTimeStamp = DateTime.MinValue;

    public GroupsClient(string apiHost, string apiKey)
    {
        _apiHost = apiHost ?? throw new BosMonArgumentNullException(nameof(apiHost));
        _apiKey  = apiKey  ?? throw new BosMonArgumentNullException(nameof(apiKey));
    }

    /// <summary>
    /// Returns the result of the last successful fetch; a failed or cancelled fetch leaves the
    /// earlier value and timestamp in place.
    /// </summary>
    public GetGroupsData GetCachedGroups()
    {
        return _getGroupsData;
    }

    private void SetGetGroupsData(GetGroupsData getGroupsData)
    {
        _getGroupsData = getGroupsData;
    }

    public DateTime GetLastFetchTime()
    {
        return _getGroupsDataTimeStamp;
    }

    private void SetGetGroupsDateTimeStamp(DateTime timeStamp)
    {
        _getGroupsDataTimeStamp = timeStamp;
    }

    /// <summary>
    /// Each call creates a new client with the key header, and the callers dispose it in their
    /// using blocks.
    /// </summary>
    private HttpClient GetHttpClient()
    {
        HttpClient client = new HttpClient();
        client.DefaultRequestHeaders.Add("X-API-Key", _apiKey);
        return client;   
    }

    public async Task<GetGroupsData> GetGroupsWithWaitAsync()
    {
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        WaitDialogTask dialogTask = new WaitDialogTask(true, TaskWaitMsg.FROM_API);

        // A named local function is used so the same handler can be detached in the finally block.
        void OnCancelButtonClicked(object sender, EventArgs e) => cancellationTokenSource.Cancel();

        dialogTask.CancelButtonClicked += OnCancelButtonClicked;

        WaitDialog.Add(dialogTask);

        try
        {
            return await GetGroupsAsync(cancellationTokenSource.Token);
        }
        finally
        {
            // Runs on success, on error and on cancellation, so the dialog is always taken down
            // and the handler unhooked.
            WaitDialog.Remove(dialogTask);
            dialogTask.CancelButtonClicked -= OnCancelButtonClicked;
        }
    }

    public async Task<GetGroupsData> GetGroupsAsync(CancellationToken cancellationToken)
    {
        string url = $"{_apiHost}/api/v3/groups";

        using (HttpClient client = GetHttpClient())
        {
            HttpResponseMessage response =
                await client.GetAsync(url, cancellationToken).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                // The cache and the timestamp are written only on the success path, and only after
                // deserialization has succeeded.
                SetGetGroupsData(JsonConvert.DeserializeObject<GetGroupsData>(responseBody));
                SetGetGroupsDateTimeStamp(DateTime.UtcNow);

                return GetCachedGroups();
            }

            throw new BosMonIOException(response.ReasonPhrase);
        }
    }

    public async Task PostMessageAsync(PostMessageData message, CancellationToken cancellationToken)
    {
        string url = $"{_apiHost}/api/v3/messages/list";

        using (HttpClient client = GetHttpClient())
        {
            // Konvertiere PostMessageData zu einem IEnumerable<KeyValuePair<string, string>>
            IEnumerable<KeyValuePair<string, string>> formData = ToFormFields(message);

            // Erstelle Inhalt im application/x-www-form-urlencoded Format
            FormUrlEncodedContent content = new FormUrlEncodedContent(formData.ToArray());

            // Sende POST-Anfrage
            HttpResponseMessage response = await client.PostAsync(url, content, cancellationToken).ConfigureAwait(false);

            // Überprüfe Erfolg
            if (!response.IsSuccessStatusCode)
            {
                throw new BosMonIOException(response.ReasonPhrase);
            }
        }
    }

    // Konvertiert ein Objekt in KeyValuePair<string, string>
    private static IEnumerable<KeyValuePair<string, string>> ToFormFields(PostMessageData message)
    {
        // Walks the public instance properties of the runtime type, and each property name becomes
        // a form field name.
        foreach (var property in message.GetType().GetProperties())
        {
            var value = property.GetValue(message);
            // Skips null values and empty strings; for a null, the cast gives null, so
            // IsNullOrEmpty is true. Other values are sent through ToString, so a bool true
            // becomes "True".
            if (value is null or string && string.IsNullOrEmpty((string)value))
                continue;

            yield return new KeyValuePair<string, string>(property.Name, value.ToString());
        }
    }
}
