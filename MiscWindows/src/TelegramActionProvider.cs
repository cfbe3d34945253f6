/*
 * Routes alarm actions to telegram windows: when an action runs, it looks for the controller's
 * open windows whose Id equals the position stored in the action's ProfileSettings and passes them
 * the telegram. New settings come from CreateAction, saved ones from ReadAction, and EditAction
 * opens a selection dialog over them. The controller given at construction is the only source of
 * windows, and every action entry point skips settings that are not enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class TelegramActionProvider : IActionProvider, IDisposable
{
    private WindowPluginController controller;
    private bool disposed;

    public TelegramActionProvider(WindowPluginController controller)
    {
        this.controller = controller;
    }
    
    public WindowPluginController GetRuleSet()
    {
        return controller;
    }

    public string Name
    {
        get
        {
            return StringResources.Resolve(835306640);
        }
    }

    public string Description
    {
        get
        {
            // Resolves the same key as Name, so the description shown is the same text as the
            // name.
            return StringResources.Resolve(835306640);
        }
    }

    public string Category
    {
        get
        {
            return StringResources.Resolve(835306547);
        }
    }
    
    public Image Image
    {
        get
        {
            return null;
        }
    }

    public int ActionId
    {
        get
        {
            return ComputeActionId();
        }
    }

    /// <summary>
    /// Static, so the id can be obtained without an instance; it is derived from a resolved string
    /// and stays the same as long as that string does.
    /// </summary>
    public static int ComputeActionId()
    {
        return Misc.CreateUID(StringResources.Resolve(835306736));
    }

    public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
    {
    }

    public DialogResult EditAction(IActionSettings settingsObject)
    {
        // Casting through object throws InvalidCastException when the settings are not a
        // ProfileSettings.
        return ShowSettingsDialog((ProfileSettings)(object)settingsObject);
    }
    
    public DialogResult ShowSettingsDialog(ProfileSettings js)
    {
        ProfileSelectionForm m = new ProfileSelectionForm(js);
        // ShowDialog blocks until the dialog closes, and its result is passed straight back to the
        // caller.
        return m.ShowDialog();
    }

    public IActionSettings CreateAction(IAlarmSettings alarmSettings)
    {
        return new ProfileSettings(this);
    }

    public IActionSettings ReadAction(IAlarmSettings alarm, IBosMonConfigurationStorage section)
    {
        return new ProfileSettings(this, section);
    }

    public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string groupName, AlarmEventArgs args)
    {
        if (!actionSettings.Enabled)
            return;
            
        ITelegram tlg = args.GetAdditionalData<ITelegram>();
        IVariablesCollection variables = args.GetAdditionalData<IVariablesCollection>();
        
        var ourSetting = (ProfileSettings)actionSettings;
        
        TelegramForm[] arts = controller.GetMapWindows();
        // The window list may be null, in which case the telegram is dropped.
        if (arts != null)
        {
            foreach (TelegramForm art in arts)
            {
                // Every matching window gets the telegram, so two windows sharing an Id are both
                // updated.
                if (art.Id == ourSetting.GetPosition())
                {
                    art.SetTelegram(tlg);
                }
            }
        }
    }

    public void RunAction(int a, string bytes, IActionSettings settings, IVariablesCollection col, ITelegram telegram)
    {
        // The argument is typed ProfileSettings, so overload resolution picks the private overload
        // below instead of calling this one again.
        RunAction(a, bytes, (ProfileSettings)settings, col, telegram);
    }

    /// <summary>
    /// Shows the telegram with the given variables in the window the settings name (the typed overload the call above
    /// means).
    /// </summary>
    private void RunAction(int a, string bytes, ProfileSettings settings, IVariablesCollection col, ITelegram telegram)
    {
        if (!settings.Enabled)
            return;
        foreach (TelegramForm art in controller.GetMapWindows())
        {
            if (art.Id == settings.GetPosition())
                art.ShowTelegram(col, telegram);
        }
    }
    
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // Only sets the flag, so calling Dispose more than once does nothing further.
        if (!disposed)
        {
            disposed = true;
        }
    }
}
