using BosMon.Log;
using BosMon.UserManagement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Properties = PushProvider.Properties;

/// <summary>
/// Builds one HTTP request from the template, sends it, and keeps the error code, result message
/// and response body of the last send.
/// </summary>
internal sealed class PushRequestSender
{
    #region Fields

    /// <summary>
    /// Einstellungen der Benachrichtigungsaktion
    /// </summary>
    private NotifyActionSettings actionSettings;

    /// <summary>
    /// Referenz auf die Konfigurationsvorlage
    /// </summary>
    private ConfigurationTemplate template;

    /// <summary>
    /// Fehlercode vom Provider
    /// </summary>
    private string errorCode = string.Empty;

    /// <summary>
    /// Ergebnis vom Provider
    /// </summary>
    private string resultMessage = string.Empty;

    /// <summary>
    /// Antwort vom Server
    /// </summary>
    private string responseBody = string.Empty;

    #endregion

    #region Constructor

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="actionSettings">Notify action settings</param>
    /// <param name="template">Configuration</param>
    public PushRequestSender(NotifyActionSettings actionSettings, ConfigurationTemplate template)
    {
        this.template = template;
        this.actionSettings = actionSettings;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the error code.
    /// </summary>
    /// <returns>Response code</returns>
    public string GetErrorCode()
    {
        return this.errorCode;
    }

    /// <summary>
    /// Gets the result message.
    /// </summary>
    /// <returns>Result message</returns>
    public string GetResultMessage()
    {
        return this.resultMessage;
    }

    /// <summary>
    /// Gets the Server Response.
    /// </summary>
    /// <returns>Response</returns>
    public string GetResponseBody()
    {
        return this.responseBody;
    }

    /// <summary>
    /// Gets the notify action settings this sender was created with.
    /// </summary>
    /// <returns>Notify action settings</returns>
    public NotifyActionSettings GetConfiguration()
    {
        return this.actionSettings;
    }

    /// <summary>
    /// Gets the configuration template used to create this sender.
    /// </summary>
    /// <returns>Configuration</returns>
    public ConfigurationTemplate GetEndpoint()
    {
        return this.template;
    }

    /// <summary>
    /// Substitutes variable from the Request URL string with the actual values.
    /// </summary>
    /// <param name="url">Destination URL</param>
    /// <param name="notification">Telegram</param>
    /// <param name="settings">Device configuration</param>
    /// <param name="message">Message</param>
    /// <returns>Substituted Request URL</returns>
    private string BuildRequestUrl(string url, ActionRequest notification, IDeviceAccountSettings settings, string message)
    {
        // JSON mode carries its data in the body, so no URL is built and the caller gets an empty
        // string.
        if (this.template.GetMode() == ConfigurationTemplate.AlertMode.Json)
        {
            return string.Empty;
        }

        // Inserts the delimiter only when neither side already has it, so it is never doubled or
        // missing. Both parts must be non-empty.
        if (url.Length > 0 && this.template.GetTemplateText().Length > 0
            && !url.EndsWith(Properties.Resources.Delimiter)
            && !this.template.GetTemplateText().StartsWith(Properties.Resources.Delimiter))
        {
            return this.SubstituteVariables(url + Properties.Resources.Delimiter + this.template.GetTemplateText(), notification, settings, message);
        }

        return this.SubstituteVariables(url + this.template.GetTemplateText(), notification, settings, message);
    }

    /// <summary>
    /// Substitutes variables from the string with the values prepared by the script.
    /// </summary>
    /// <param name="text">String with variables</param>
    /// <param name="notification">Telegram</param>
    /// <param name="settings">Device configuration</param>
    /// <param name="message">Message</param>
    /// <returns>Substituted string</returns>
    private string ApplyScriptVariables(string text, ActionRequest notification, IDeviceAccountSettings settings, string message)
    {
        // The script host is fetched before the null check, so a template without one fails even
        // for null text.
        ScriptHost cvSerializer = this.template.GetConfigFile();
        if (text == null)
        {
            return null;
        }
        // Source entries 0 to 4 are read by position; a source with fewer than five entries throws
        // IndexOutOfRangeException.
        var jsonObject = new ArrayDictionary<string, string>(new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>(Properties.Resources.MsgBreak, message),
            new KeyValuePair<string, string>(Properties.Resources.DeviceAccountDescription, settings.Description),
            new KeyValuePair<string, string>(Properties.Resources.AlertTime, notification.GetTarget().ToString()),
            new KeyValuePair<string, string>(Properties.Resources.AlertType, notification.GetTitle()),
            new KeyValuePair<string, string>(Properties.Resources.RadarSystemName, notification.GetBody()),
            new KeyValuePair<string, string>(Properties.Resources.AlertSignalName, notification.GetNote()),
            new KeyValuePair<string, string>(Properties.Resources.SourceLocationLongitude, notification.GetSource().GetEntries()[0].PendingValue),
            new KeyValuePair<string, string>(Properties.Resources.SourceLocationLatitude, notification.GetSource().GetEntries()[1].PendingValue),
            new KeyValuePair<string, string>(Properties.Resources.SourceLocationHeight, notification.GetSource().GetEntries()[2].PendingValue),
            new KeyValuePair<string, string>(Properties.Resources.SourceLocationIntendedName, notification.GetSource().GetEntries()[3].PendingValue),
            new KeyValuePair<string, string>(Properties.Resources.SourceLocationIntendedShortName, notification.GetSource().GetEntries()[4].PendingValue)
        });

        // The script can change the values in the dictionary. Only the values read back after this
        // call are substituted.
        cvSerializer.Configure(jsonObject);

        // Alle Vorkommen mit Werten ersetzen
        text = text.Replace(Properties.Resources.MsgBreak_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.MsgBreak]));
        // Each placeholder is URL-encoded even when the text is a JSON body, because the same
        // substitution serves URL and body.
        text = text.Replace(Properties.Resources.DeviceAccountDescription_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.DeviceAccountDescription]));
        text = text.Replace(Properties.Resources.AlertTime_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.AlertTime]));
        text = text.Replace(Properties.Resources.AlertType_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.AlertType]));
        text = text.Replace(Properties.Resources.RadarSystemName_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.RadarSystemName]));
        text = text.Replace(Properties.Resources.AlertSignalName_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.AlertSignalName]));
        text = text.Replace(Properties.Resources.SourceLocationLongitude_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.SourceLocationLongitude]));
        text = text.Replace(Properties.Resources.SourceLocationLatitude_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.SourceLocationLatitude]));
        text = text.Replace(Properties.Resources.SourceLocationHeight_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.SourceLocationHeight]));
        text = text.Replace(Properties.Resources.SourceLocationIntendedName_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.SourceLocationIntendedName]));
        text = text.Replace(Properties.Resources.SourceLocationIntendedShortName_V, HttpUtility.UrlEncode(jsonObject[Properties.Resources.SourceLocationIntendedShortName]));

        return text;
    }

    /// <summary>
    /// Substitutes variable from the Body string with the actual values.
    /// </summary>
    /// <param name="text">Body</param>
    /// <param name="notification">Telegram</param>
    /// <param name="settings">Device configuration</param>
    /// <param name="message">Message</param>
    /// <returns>Substituted Response Body</returns>
    private string SubstituteVariables(string text, ActionRequest notification, IDeviceAccountSettings settings, string message)
    {
        // Null text passes through as null, which lets BuildJsonBody signal "no body".
        if (text == null)
        {
            return null;
        }

        // When the script defines a configure method, substitution goes through the script. The
        // direct replacements below only run without one.
        if (this.template.GetConfigFile().HasConfigureMethod())
        {
            return this.ApplyScriptVariables(text, notification, settings, message);
        }

        text = text.Replace(Properties.Resources.MsgBreak_V, HttpUtility.UrlEncode(message));
        text = text.Replace(Properties.Resources.DeviceAccountDescription_V, HttpUtility.UrlEncode(settings.Description));
        text = text.Replace(Properties.Resources.AlertTime_V, HttpUtility.UrlEncode(notification.GetTarget().ToString()));
        text = text.Replace(Properties.Resources.AlertType_V, HttpUtility.UrlEncode(notification.GetTitle()));
        text = text.Replace(Properties.Resources.RadarSystemName_V, HttpUtility.UrlEncode(notification.GetBody()));
        text = text.Replace(Properties.Resources.AlertSignalName_V, HttpUtility.UrlEncode(notification.GetNote()));
        // Same positional use of source entries 0 to 4 as in ApplyScriptVariables.
        text = text.Replace(Properties.Resources.SourceLocationLongitude_V, HttpUtility.UrlEncode(notification.GetSource().GetEntries()[0].PendingValue));
        text = text.Replace(Properties.Resources.SourceLocationLatitude_V, HttpUtility.UrlEncode(notification.GetSource().GetEntries()[1].PendingValue));
        text = text.Replace(Properties.Resources.SourceLocationHeight_V, HttpUtility.UrlEncode(notification.GetSource().GetEntries()[2].PendingValue));
        text = text.Replace(Properties.Resources.SourceLocationIntendedName_V, HttpUtility.UrlEncode(notification.GetSource().GetEntries()[3].PendingValue));
        text = text.Replace(Properties.Resources.SourceLocationIntendedShortName_V, HttpUtility.UrlEncode(notification.GetSource().GetEntries()[4].PendingValue));

        return text;
    }

    /// <summary>
    /// Substitutes variable from the JSON Body string with the actual values.
    /// </summary>
    /// <param name="notification">Telegram</param>
    /// <param name="settings">Device configuration</param>
    /// <param name="message">Message</param>
    /// <returns>Substituted JSON Body</returns>
    private string BuildJsonBody(ActionRequest notification, IDeviceAccountSettings settings, string message)
    {
        // A null return tells the callers to send a POST with ContentLength 0.
        if (this.template.GetMode() != ConfigurationTemplate.AlertMode.Json)
        {
            return null;
        }

        return this.SubstituteVariables(this.template.GetTemplateText(), notification, settings, message);
    }

    /// <summary>
    /// Checks the HTTP Status Code, either by the configured script or by the status code itself.
    /// </summary>
    /// <param name="statusCode">HTTP Status Code</param>
    /// <param name="headerKeys">Header Keys</param>
    /// <param name="response">Server Responce</param>
    /// <returns>True if the request succeeded</returns>
    private bool CheckResponse(int statusCode, string[] headerKeys, string response)
    {
        // A check method in the script takes over completely. The error code is then not set by
        // this class.
        ScriptHost cvSerializer = this.template.GetConfigFile();
        if (cvSerializer.HasCheckMethod())
        {
            return cvSerializer.Check(statusCode, headerKeys, response, out this.resultMessage);
        }
        else if (statusCode == (int)HttpStatusCode.OK)
        {
            // Status 200 alone counts as success; any other code, including other 2xx codes, is
            // reported as failure with its number.
            this.resultMessage = Properties.Resources.BosMonDeviceId;
            return true;
        }
        else
        {
            this.errorCode = statusCode.ToString();
            return false;
        }
    }

    /// <summary>
    /// Checks if all user variables get configured
    /// </summary>
    /// <param name="message">Error message</param>
    /// <returns>Succeeded</returns>
    public bool ValidateEndpoint(out string message)
    {
        return ValidateEndpoint(this.template, out message);
    }

    /// <summary>
    /// Fails on the first entry that is set but has an empty pending value, and names its key in
    /// the message. Unset entries are skipped.
    /// </summary>
    public static bool ValidateEndpoint(ConfigurationTemplate template, out string message)
    {
        foreach (ConfigurationTemplate.SettingEntry cvUserVariable in template.GetEntries())
        {
            if (cvUserVariable.IsSet)
            {
                if (String.IsNullOrEmpty(cvUserVariable.PendingValue))
                {
                    message = Properties.Resources.UserVariableEmpty + cvUserVariable.Key + Properties.Resources.EnterValue;
                    return false;
                }
            }
            else { continue; }
        }

        message = String.Empty;
        return true;
    }

    /// <summary>
    /// Build a HttpWebRequest for the telegram and send it.
    /// </summary>
    /// <param name="notification">Telegram</param>
    /// <param name="settings">Device</param>
    /// <param name="message">Message</param>
    /// <returns>True if the request succeeded</returns>
    public async Task<bool> SendAsync(ActionRequest notification, IDeviceAccountSettings settings, string message)
    {
        #region HttpWebRequest creation and send it

        // The notification is reset before every send, so a retry starts from the same state.
        notification.Reset();

        string cvUrl;
        // GET appends the template text to the address; other methods only substitute variables in
        // the address itself.
        if (this.template.ModeToString() == Properties.Resources.RequestTypeGet)
        {
            cvUrl = this.BuildRequestUrl(this.template.GetAddress(), notification, settings, message);
        }
        else
        {
            cvUrl = this.SubstituteVariables(this.template.GetAddress(), notification, settings, message);
        }

        // Like Send, this path adds an Authorization header from the URL's user info.
        WebRequest cvWebRequest = WebRequest.Create(cvUrl);

        string cvUserName;
        string cvPassword;
        if (this.TryGetUserInfo(cvUrl, out cvUserName, out cvPassword))
        {
            string cvCredentials = Convert.ToBase64String(Encoding.GetEncoding(Properties.Resources.CredentialEncoding).GetBytes(cvUserName + Properties.Resources.CredentialSeparator + cvPassword));
            cvWebRequest.Headers.Add(Properties.Resources.AuthorizationHeader, Properties.Resources.AuthorizationScheme + cvCredentials);
        }

        // Credentials are removed from the URL before it is written to the log.
        BosMonLog.WriteLine(LogSeverity.Debug, Properties.Resources.ClassName, Properties.Resources.FromBosMonToPushProvider, Properties.Resources.MessageCreation + this.template.ModeToString() + Properties.Resources.MessageSendTo + RemoveUserInfo(cvUrl));

        cvWebRequest.Method = this.template.ModeToString();
        if (this.template.ModeToString() == Properties.Resources.RequestTypePost)
        {
            // JSON body
            // Body string
            string cvBody = this.BuildJsonBody(notification, settings, message);

            // Body string to byte array
            byte[] cvRequest = cvBody == null ? null : Encoding.UTF8.GetBytes(cvBody);

            if (cvRequest == null)
            {
                // The length is set explicitly to 0 for an empty POST, and no request stream is
                // opened.
                cvWebRequest.ContentLength = 0;
            }
            else
            {
                BosMonLog.WriteLine(LogSeverity.Debug, Properties.Resources.ClassName, Properties.Resources.FromBosMonToPushProvider, Properties.Resources.RequestBodyString + cvBody);

                // Set its content length
                cvWebRequest.ContentLength = cvRequest.Length;
                // The template token is used as the content type.
                cvWebRequest.ContentType = this.template.GetToken();
                using (Stream cvStreamWatcher = await cvWebRequest.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    await cvStreamWatcher.WriteAsync(cvRequest, 0, cvRequest.Length).ConfigureAwait(false);
                }
            }
        }

        #endregion

        #region Serverantwort holen

        // GetResponseAsync throws WebException for error statuses, so CheckResponse mostly sees
        // successful responses.
        using (HttpWebResponse cvWebResponse = (HttpWebResponse) await cvWebRequest.GetResponseAsync().ConfigureAwait(false))
        {
            using (StreamReader cvStreamReader = new StreamReader(cvWebResponse.GetResponseStream()))
            {
                this.responseBody = await cvStreamReader.ReadToEndAsync().ConfigureAwait(false);
            } // end using cvStreamReader

            BosMonLog.WriteLine(LogSeverity.Debug, Properties.Resources.ClassName, Properties.Resources.FromPushProviderToBosMon, Properties.Resources.ServerResponce + this.responseBody);

            return this.CheckResponse((int) cvWebResponse.StatusCode, cvWebResponse.Headers.AllKeys, this.responseBody);
        }

        #endregion
    } // end SendAsync

    /// <summary>
    /// Build a HttpWebRequest for the telegram, add the credentials from the URI and send it.
    /// </summary>
    /// <param name="notification">Telegram</param>
    /// <param name="settings">Device</param>
    /// <param name="message">Message</param>
    /// <returns>True if the request succeeded</returns>
    public bool Send(ActionRequest notification, IDeviceAccountSettings settings, string message)
    {
        #region HttpWebRequest creation and send it

        notification.Reset();

        string cvUrl;
        if (this.template.ModeToString() == Properties.Resources.RequestTypeGet)
        {
            cvUrl = this.BuildRequestUrl(this.template.GetAddress(), notification, settings, message);
        }
        else
        {
            cvUrl = this.SubstituteVariables(this.template.GetAddress(), notification, settings, message);
        }

        // Uri parsing in TryGetUserInfo below throws on a relative or invalid URL, before any
        // request is sent.
        WebRequest cvWebRequest = WebRequest.Create(cvUrl);

        // Credentials from the URI
        string cvUserName;
        string cvPassword;
        if (this.TryGetUserInfo(cvUrl, out cvUserName, out cvPassword))
        {
            // Basic credentials: Base64 of user, separator and password in the configured
            // encoding.
            string cvCredentials = Convert.ToBase64String(Encoding.GetEncoding(Properties.Resources.CredentialEncoding).GetBytes(cvUserName + Properties.Resources.CredentialSeparator + cvPassword));
            cvWebRequest.Headers.Add(Properties.Resources.AuthorizationHeader, Properties.Resources.AuthorizationScheme + cvCredentials);
        }

        BosMonLog.WriteLine(LogSeverity.Debug, Properties.Resources.ClassName, Properties.Resources.FromBosMonToPushProvider, Properties.Resources.MessageCreation + this.template.ModeToString() + Properties.Resources.MessageSendTo + RemoveUserInfo(cvUrl));

        cvWebRequest.Method = this.template.ModeToString();
        if (this.template.ModeToString() == Properties.Resources.RequestTypePost)
        {
            // JSON body
            string cvBody = this.BuildJsonBody(notification, settings, message);

            // Body string to byte array
            byte[] cvRequest = cvBody == null ? null : Encoding.UTF8.GetBytes(cvBody);

            if (cvRequest == null)
            {
                cvWebRequest.ContentLength = 0;
            }
            else
            {
                BosMonLog.WriteLine(LogSeverity.Debug, Properties.Resources.ClassName, Properties.Resources.FromBosMonToPushProvider, Properties.Resources.RequestBodyString + cvBody);

                // Set its content length
                cvWebRequest.ContentLength = cvRequest.Length;
                cvWebRequest.ContentType = this.template.GetToken();
                using (Stream cvStreamWatcher = cvWebRequest.GetRequestStream())
                {
                    cvStreamWatcher.Write(cvRequest, 0, cvRequest.Length);
                }
            }
        }

        #endregion

        #region Serverantwort holen

        // The blocking GetResponse throws WebException on error statuses, just like the async
        // path.
        using (HttpWebResponse cvWebResponse = (HttpWebResponse) cvWebRequest.GetResponse())
        {
            using (StreamReader cvStreamReader = new StreamReader(cvWebResponse.GetResponseStream()))
            {
                this.responseBody = cvStreamReader.ReadToEnd();
            } // end using cvStreamReader

            BosMonLog.WriteLine(LogSeverity.Debug, Properties.Resources.ClassName, Properties.Resources.FromPushProviderToBosMon, Properties.Resources.ServerResponce + this.responseBody);

            return this.CheckResponse((int) cvWebResponse.StatusCode, cvWebResponse.Headers.AllKeys, this.responseBody);
        }

        #endregion
    } // end Send

    /// <summary>
    /// Splits the username and password from the URI.
    /// </summary>
    /// <param name="url">URI string</param>
    /// <param name="userName">Username</param>
    /// <param name="password">Password</param>
    /// <returns>True if it contains them</returns>
    private bool TryGetUserInfo(string url, out string userName, out string password)
    {
        var myUri = new Uri(url);

        if (!String.IsNullOrEmpty(myUri.UserInfo))
        {
            // Only exactly one colon is accepted. A password containing ':' yields no credentials.
            // The parts are not URL-decoded.
            var myUserInfo = myUri.UserInfo.Split(':');
            if (myUserInfo.Length == 2)
            {
                userName = myUserInfo[0];
                password = myUserInfo[1];

                return true;
            }
        }

        password = null;
        userName = null;
        return false;
    } // end TryGetUserInfo

    /// <summary>
    /// Removes the username and password from the URI for logging.
    /// </summary>
    /// <param name="url">URI string</param>
    /// <returns>URI string without credentials</returns>
    private static string RemoveUserInfo(string url)
    {
        Uri cvUri;
        // Null, relative or credential-free URLs are returned unchanged.
        if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out cvUri) || String.IsNullOrEmpty(cvUri.UserInfo))
        {
            return url;
        }

        // Rebuilds the absolute URI without the user info, so user and password never reach the
        // log.
        return cvUri.GetComponents(UriComponents.AbsoluteUri & ~UriComponents.UserInfo, UriFormat.UriEscaped);
    }
    #endregion
}
