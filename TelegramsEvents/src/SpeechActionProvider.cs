/*
 * Action provider that turns alarm events into timed voice announcements. ExecuteAction builds a
 * SpeechAnnouncement from the action's title, with its variables replaced, its notes and a due
 * time. It adds the announcement to the cache and makes sure OnProcessorTick is subscribed to the
 * event processor's Tick. On a tick, the handler unsubscribes when the cache reports a limit of
 * zero and a count of zero. Speak plays text in a named voice on the default audio device, and the
 * editor entry points open VoiceSettingsForm on an AlarmConfigurationTemplate.
 */
using System;
using System.Drawing;
using System.Speech.Synthesis;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Action provider that speaks alarm texts aloud.
/// </summary>
internal sealed class SpeechActionProvider : ActionProvider, IActionProvider, IDisposable
{
    /// <summary>
    /// True while the processor handler is attached.
    /// </summary>
    private bool handlerAttached;

    /// <summary>
    /// Queue of pending announcements.
    /// </summary>
    private DeviceAccountCache cache;

    /// <summary>
    /// Stay -1 until the constructor resolves them through the extension manager.
    /// </summary>
    private int firstExtIndex = -1;
    private int secondExtIndex = -1;
    private int thirdExtIndex = -1;

    /// <summary>
    /// Guards handlerAttached, so concurrent ExecuteAction calls subscribe to Tick at most once.
    /// </summary>
    private object syncRoot = new object();

    /// <summary>
    /// Creates the provider and resolves telegram extension indexes.
    /// </summary>
    public SpeechActionProvider()
    {
        firstExtIndex = TelegramExtensionManager.GetExtIndex(StringResolver.GetString(-1844665321));
        secondExtIndex = TelegramExtensionManager.GetExtIndex(StringResolver.GetString(-1844665336));
        thirdExtIndex = TelegramExtensionManager.GetExtIndex(StringResolver.GetString(-1844665287));
    }

    public override void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
    {
        base.Init(storage, plugin);
        // The cache is created here and not in the constructor, so Init must run before any
        // ExecuteAction call.
        cache = new DeviceAccountCache(this);
    }

    public int ActionId
    {
        get
        {
            // Fixed id that identifies this provider's actions.
            return 11;
        }
    }

    public bool SupportsPreview()
    {
        return false;
    }

    public string Name
    {
        get
        {
            return StringResolver.GetString(-1844665305);
        }
    }

    public string Description
    {
        get
        {
            // Uses the same resolved string as Name.
            return StringResolver.GetString(-1844665305);
        }
    }

    public string Category
    {
        get
        {
            return StringResolver.GetString(-1844664332);
        }
    }

    public Image Image
    {
        get
        {
            return ActionIcons.LoadBitmap21();
        }
    }

    /// <summary>
    /// Shows the settings dialog for given action.
    /// </summary>
    /// <param name="settings"></param>
    /// <returns></returns>
    public DialogResult ShowEditor(AlarmConfigurationTemplate settings)
    {
        var form = new VoiceSettingsForm(this, settings);
        return form.ShowDialog();
    }

    public DialogResult EditAction(IActionSettings settings)
    {
        var template = settings as AlarmConfigurationTemplate;
        if (template == null)
        {
            // Only settings of the template type this provider creates can be edited; any other
            // type is rejected.
            throw new BosMonArgumentException();
        }
        return ShowEditor(template);
    }

    public IActionSettings CreateAction(IAlarmSettings alarm)
    {
        return new AlarmConfigurationTemplate(this);
    }

    public IActionSettings ReadAction(IAlarmSettings alarm, IBosMonConfigurationStorage storage)
    {
        return new AlarmConfigurationTemplate(this, storage);
    }

    public void ExecuteAction(IActionSettings settings, AlarmEvent alarmEvent, string text, AlarmEventArgs args)
    {
        // Acts only for enabled actions and only while the store's GetIsActive returns false; in
        // every other case the event is ignored.
        if (settings.Enabled && !TelegramsPluginController.GetCurrent().GetAlarmSettingsStore().GetIsActive())
        {
            args.GetAdditionalData<ITelegram>();
            IVariablesCollection variables = args.GetAdditionalData<IVariablesCollection>();
            var template = (AlarmConfigurationTemplate)settings;
            string title = variables.ReplaceVariables(template.GetTitle());
            // Grows by 10,000 for each retry: a count of 3 gives 30,000, which is added to
            // DateTime.Now.Ticks to form the announcement's due time.
            long delay = template.GetRetryCount() * 10L * 1000L;
            var announcement = new SpeechAnnouncement(template.Id, template.GetNotes(), title, delay + DateTime.Now.Ticks);
            // Called on every event; it costs little because AttachHandler skips the subscription
            // once handlerAttached is true.
            AttachHandler();
            cache.Add(announcement);
        }
    }

    /// <summary>
    /// Attaches the processor handler once.
    /// </summary>
    private void AttachHandler()
    {
        lock (syncRoot)
        {
            if (!handlerAttached)
            {
                TelegramsPluginController.GetCurrent().GetEventProcessor().Tick += new EventHandler<EventArgs>(OnProcessorTick);
                handlerAttached = true;
            }
        }
    }

    /// <summary>
    /// Detaches the processor handler when nothing is pending.
    /// </summary>
    private void DetachHandler()
    {
        lock (syncRoot)
        {
            if (handlerAttached)
            {
                // Keeps the subscription while announcements remain, so a tick cannot stop
                // handling of pending items.
                if (cache.GetCount() == 0)
                {
                    // Removing a newly created delegate works because delegates to the same method
                    // on the same instance compare equal.
                    TelegramsPluginController.GetCurrent().GetEventProcessor().Tick -= new EventHandler<EventArgs>(OnProcessorTick);
                    handlerAttached = false;
                }
            }
        }
    }

    private void OnProcessorTick(object sender, EventArgs e)
    {
        // A zero limit is the only case that leads to detaching; DetachHandler then also checks
        // the count.
        if (cache.GetLimit() == 0)
        {
            DetachHandler();
        }
    }

    /// <summary>
    /// Speaks given text with given voice.
    /// </summary>
    /// <param name="voice"></param>
    /// <param name="text"></param>
    public void Speak(string voice, string text)
    {
        var synthesizer = new SpeechSynthesizer();
        synthesizer.SetOutputToDefaultAudioDevice();
        var builder = new PromptBuilder();
        // The voice is chosen by name and applies only to the text between StartVoice and
        // EndVoice.
        builder.StartVoice(voice);
        builder.AppendText(text);
        builder.EndVoice();
        // SpeakAsync returns before the speech ends, so the caller is not blocked while it plays.
        synthesizer.SpeakAsync(builder);
    }
}
