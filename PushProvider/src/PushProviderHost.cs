/*
 * Connects the push plugin to the host application: the constructor loads the stored action
 * configurations, registers one alarm action provider and keeps a static reference to this host
 * that GetCurrent returns. Start registers the preferences page and starts a background
 * dispatcher, and Stop and Dispose remove both again. A single handler turns the dispatcher's
 * progress events into protocol lines and host messages, and it carries a counter from one send
 * stage to the next. Stop on a host that was never started does nothing, because both removal
 * steps check for null first.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using BosMon.Log;
using BosMon.Utils;
using BosMon.Plugins;

using PushProvider;

internal sealed class PushProviderHost: IDisposable
{
    private PushProviderPlugin _PushProviderPlugin;
    private IBosMonHost _BosMonHost;
    private EntryStore _ActionManager;
    private AlarmActionProvider _ActionProvider;
    /// <summary>
    /// Set by the constructor and cleared by Dispose, so GetCurrent returns the most recently
    /// constructed host until that host is disposed.
    /// </summary>
    private static PushProviderHost _This;
    private ScriptHost _ScriptHost;

    private PushSettingsControl _ConfigPage;       
    /// <summary>
    /// Reset to zero at the Started stage, raised by one for each Retrying stage, and printed in
    /// the Waiting stage's protocol line.
    /// </summary>
    private int     _iSuccesfulCnt = 0;

    private AlertDispatcher _worker;

    private bool     _isDisposed;
    #region c´tor

    public PushProviderHost(PushProviderPlugin plugIn)
    {
        _PushProviderPlugin = plugIn;
        _BosMonHost = plugIn.PluginHost;

        // Published before the store is loaded and the provider is registered, so GetCurrent
        // already returns this host while construction is still running.
        _This = this; 

        _ActionManager = new EntryStore(_PushProviderPlugin.ConfigurationStorage);
        // The settings are loaded before _SetupProvider runs, so the store is already filled when
        // the provider is added to the global list.
        _ActionManager.LoadSettings();

        _SetupProvider();
    }


    #endregion

    #region public props
    /// <summary>
    /// Store of the configurations
    /// </summary>
    public EntryStore GetStore() {
        return _ActionManager;
    }

    /// <summary>
    /// Worker
    /// </summary>
    public AlertDispatcher GetRetryTimer() {
        return _worker;
    }

    /// <summary>
    /// Script host
    /// </summary>
    public ScriptHost GetConfig() {
        return _ScriptHost;
    }

    #endregion

    #region static
    /// <summary>
    /// Current instance
    /// </summary>
    public static PushProviderHost GetCurrent() {
        return _This;
    }
    #endregion

    #region methods

    /// <summary>
    /// Start Worker
    /// </summary>
    public void Start() {
        _AddPushProviderPreferenceTab();
        StartRetryTimer();
    }

    /// <summary>
    /// Stop worker
    /// </summary>
    public void Stop() {
        _RemovePushProviderPreferenceTab();
        StopRetryTimer();
    }

    /// <summary>
    /// Stops Timer
    /// </summary>
    public void StopRetryTimer() {
        // The field is read once into a local so that the stop, the handler removal and the
        // clearing all act on the same dispatcher.
        AlertDispatcher worker = _worker;
        if(worker != null) {
            worker.StopAndWait();
            // The new delegate has the same target and method as the one added in StartRetryTimer,
            // so it compares equal to that delegate and can be used to remove it.
            worker.RemoveDispatchedHandler(new EventHandler<SendRequestEventArgs>(this._SynchronizeWorker));
            _worker = null;
        }
    }

    /// <summary>
    /// Starts Timer
    /// </summary>
    public void StartRetryTimer() {
        AlertDispatcher worker = new AlertDispatcher(3, 1000);
        // The handler is attached before Start so that the dispatcher's earliest progress events
        // already reach _SynchronizeWorker.
        worker.AddDispatchedHandler(new EventHandler<SendRequestEventArgs>(this._SynchronizeWorker));
        _worker = worker;
        worker.Start();
    }
    #endregion
    #region Action
    /// <summary>
    /// Reports the progress of the worker
    /// </summary>
    /// <param name="sender"> sender</param>
    /// <param name="e">e</param>
    private void _SynchronizeWorker(object sender, SendRequestEventArgs e)
    {
        try {
            // Both texts fall back to an empty string when the notification, its source or the
            // settings is null, so each message below can still be built.
            string strInfo = e.Notification==null || e.Notification.GetSource()==null?String.Empty:" for Action '"+e.Notification.GetSource().GetDisplayName();
            string  strResult = e.Settings==null?String.Empty:"\n\n - Status: "+e.Settings.Description;
        
            switch(e.Stage) {
            case SendRequestEventArgs.SendStage.Started:
                _iSuccesfulCnt=0;
                // When there is no notification or no recipient array, the count is 0 and the
                // message reports "0 target(s)".
                int iTargets = e.Notification!=null && e.Notification.GetRecipients()!=null?e.Notification.GetRecipients().Length:0;
                _BosMonHost.ProtocolMessage("Action"+strInfo+"\n\n - Status: "+iTargets.ToString()+" target(s)");
                break;
            case SendRequestEventArgs.SendStage.Sent:
                _BosMonHost.ProtocolMessage("Done: " + e.token);
                _BosMonHost.AddMessage(MessageType.Info,"PushProvider -> "+strInfo+" transfer: "+strResult+" - "+e.token);
                break;
            case SendRequestEventArgs.SendStage.Failed:
                _BosMonHost.ProtocolMessage("Failed: "+strInfo+"\n"+e.token);
                // The token is appended only when it is not empty; otherwise the message ends with
                // a period.
                if(!String.IsNullOrEmpty(e.token))
                {
                    _BosMonHost.AddMessage(MessageType.Info,"PushProvider -> "+strInfo+" transfer: "+strResult+" - "+e.token);
                }
                else
                {
                    _BosMonHost.AddMessage(MessageType.Info,"PushProvider -> "+strInfo+" transfer: "+strResult+".");
                }
                break;
            case SendRequestEventArgs.SendStage.Retrying:
                if(!String.IsNullOrEmpty(e.token))
                {
                    _BosMonHost.AddMessage(MessageType.Normal,"PushProvider -> Action "+strInfo+strResult+" - "+e.token);
                }
                else
                {
                    _BosMonHost.AddMessage(MessageType.Normal,"PushProvider -> Action "+strInfo+strResult+".");
                }
                // Example: after Started, two Retrying events raise the counter to 2, and the next
                // Waiting line then reads "wait 2 bgworker cycles".
                _iSuccesfulCnt++;
                break;
            case SendRequestEventArgs.SendStage.Waiting:
                _BosMonHost.ProtocolMessage("Fetch next telegram - wait "+_iSuccesfulCnt.ToString()+" bgworker cycles...");
                break;
            } // switch

        } catch(Exception ex) {
            // The exception is logged as fatal and is not rethrown, so it does not leave the
            // handler.
            BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Fatal,"PushProvider.SynchronizeWorker", string.Empty,"Problem:"+ex.Message+"\n"+ex.StackTrace);
        }
    }
    #endregion methods

    private void _SetupProvider()
    {
        // The null check means the provider is created and added to the global action provider
        // list only once for each host.
        if(_ActionProvider == null)
        {
            _ActionProvider = new AlarmActionProvider(this);
            TelegramsEvents.Actions.ActionProviders.Add(_ActionProvider);
        }

    }

    void _AddPushProviderPreferenceTab()
    {
        // The page is created and registered only once; calling Start again while the page exists
        // registers nothing new.
        if(_ConfigPage == null) 
        {
            _ConfigPage = new PushSettingsControl(this);
            _BosMonHost.RegisterConfigPage(StringResources.ConfigPageCaption, StringResources.ConfigPageSubCaption, _ConfigPage);
        }
    }

    void _RemovePushProviderPreferenceTab()
    {
        if(_ConfigPage != null) {
            _BosMonHost.UnRegisterConfigPage(_ConfigPage);
            _ConfigPage = null;
        }
    }

    #region IDisposable
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void Dispose(bool disposing)
    {
        // A repeated Dispose call returns here, so the page is not removed twice and the
        // dispatcher is not stopped twice.
        if(_isDisposed) {
            return;
        }
        if(disposing) {
            // The static reference is cleared first, so GetCurrent returns null once disposal has
            // begun.
            _This = null;
            _RemovePushProviderPreferenceTab();
            StopRetryTimer();
        }
        _isDisposed = true;
    }
    #endregion IDisposable
}
