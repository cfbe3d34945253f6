/*
 * Provides an alarm action that publishes alarm telegrams on the built-in HTTP server. The
 * provider supplies the action's identity and creates, reads and edits WebserverSettings. When an
 * alarm fires, ExecuteAction hands the event to every registered page whose settings object is the
 * one that triggered. Pages pairs each HTTP page with its settings and is assigned from outside.
 * GetInstance returns the last constructed provider.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using HttpServer;
using TelegramsEvents.Gui;
using TelegramsEvents.Http;
using TelegramsEvents.Prefs;
using TelegramsEvents.Properties;
using TelegramsEvents.Utils;

namespace TelegramsEvents.Actions
{
    internal class WebserverPageContainer
    {
        public WebserverPageContainer(HttpEventPage page, WebserverSettings settings)
        {
            HttpPage = page;
            Settings = settings;
        }

        public readonly HttpEventPage HttpPage;
        public readonly WebserverSettings Settings;
    }

    // Main action class for this tab
    internal class WebserverActionProvider : ActionProvider, IActionProvider, IDisposable
    {
        /// <summary>
        /// Set by the constructor, so GetInstance returns the most recently created provider, or
        /// null before any exists.
        /// </summary>
        private static WebserverActionProvider m_webserverActionProvider;

        public static WebserverActionProvider GetInstance()
        {
            return m_webserverActionProvider;
        }

        // each alarm action holds the link to the page
        private WebserverPageContainer[] m_pages = null;

        public WebserverActionProvider()
        {
            m_webserverActionProvider = this;
        }

        // IActionProvider

        public int ActionId
        {
            get { return 6; }
        }

        public string Name
        {
            get { return "Über Server bereitstellen"; }
        }

        public string Description
        {
            get { return "Über Server bereitstellen"; }
        }

        public string Category
        {
            get { return "Netzwerk"; }
        }

        public Image Image
        {
            get { return Resources.publish_24x24; }
        }


        public WebserverPageContainer[] Pages
        {
            get { return m_pages; }
            set { m_pages = value; }
        }

        public DialogResult EditAction(WebserverSettings settings)
        {
            EditWebserverAlarmActionDlg dlg = new EditWebserverAlarmActionDlg(this, settings);
            return dlg.ShowDialog();
        }

        /// <summary>
        /// Only WebserverSettings are accepted; any other settings type, and null, raises
        /// BosMonArgumentException.
        /// </summary>
        public DialogResult EditAction(IActionSettings item)
        {
            WebserverSettings webserverItem = item as WebserverSettings;
            if (webserverItem == null)
                throw new BosMonArgumentException();
            return EditAction(webserverItem);
        }

        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
            return new WebserverSettings(this, alarmSettings);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            return new WebserverSettings(this, alarmSettings, storage);
        }

        /// <summary>
        /// Events without a telegram are skipped, and so are disabled actions. The page array is
        /// read into a local once, so a concurrent assignment to Pages does not change the array
        /// mid-loop. A null array means nothing is published.
        /// </summary>
        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            ITelegram telegram = args.GetAdditionalData<ITelegram>();
            IVariablesCollection variables = args.GetAdditionalData<IVariablesCollection>();
            WebserverSettings settings = (WebserverSettings)actionSettings;

            if (telegram == null) /* ignore other events (heartbeat, noise, ...) */
                return;

            if (settings.Enabled)
            {
                var pages = m_pages;
                if (pages != null)
                    foreach (WebserverPageContainer pageContainer in pages)
                    {
                        // Settings are matched by reference, so only pages bound to this exact
                        // settings instance receive the alarm id, description and telegram.
                        if (pageContainer.Settings == settings)
                        {
                            {
                                pageContainer.HttpPage.EnqueueAction(alarmEvent.Id, description, settings, telegram);
                            }
                        }
                    }
            }
        }

       
    }

}
