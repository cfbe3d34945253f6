/*
 * Alarm settings editor. The left list shows the alarms from the controller's settings store,
 * filtered by a substring of their description. Selecting exactly one alarm loads its description,
 * waiting time, silent and repeat flags, actions, event sources, ignored telegram sources and
 * filters into the right-hand panel. Most edits only set the modified flag, and SaveFormChanges
 * writes them back when the selection changes, before a refresh, on export, on test and on close.
 * Some edits go straight to the alarm instead: the enabled check, the description, action enable
 * checks, source ids and the time filter dialog. Toolbar buttons add, copy, delete, import, export
 * and test alarms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using BosMon.Gui;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Data;
using BosMon.Data.Variables;
using TelegramsEvents;
using TelegramsEvents.Prefs;
using TelegramsEvents.Actions;
using TelegramsEvents.EventSources;
using TelegramFilter;
using TimeFilter;
using TimeFilter.gui;

/// <summary>
/// Nastavení předávání zpráv aplikacím a spouštění událostí
/// </summary>
sealed partial class AlarmsEditorForm : Form
{
    #region Vlastnosti #######################################################################

    /// <summary>
    /// Aktuálně zvolené nastavení
    /// </summary>
    private AlarmSettings selectedAlarm = null;

    /// <summary>
    /// Aktuální controller
    /// </summary>
    private TelegramsPluginController controller;

    /// <summary>
    /// Plugin pro telegram filter
    /// </summary>
    private TelegramFilterPlugin tgPlugin;

    /// <summary>
    /// Plugin pro time filter
    /// </summary>
    private TimeFilterPlugin timeFilterPlugin;

    /// <summary>
    /// Oznamuje, jestli toto nastavení bylo změněno
    /// </summary>
    private bool modified = false;

    /// <summary>
    /// True, pokud je nad seznamem akcí stisknuto tlačítko myši
    /// </summary>
    private bool inActionsMouseDown = false;

    /// <summary>
    /// True, pokud je nad seznamem poplachů stisknuto tlačítko myši
    /// </summary>
    private bool inScreenPick = false;

    /// <summary>
    /// Uložená velikost formuláře
    /// </summary>
    private static Size? savedSize = null;

    /// <summary>
    /// Index aktuálně zvolené položky v seznamu poplachů
    /// </summary>
    private int selectedListLinkId = -1;

    /// <summary>
    /// Hlídač zda je obnovován seznam poplachů
    /// </summary>
    private bool inTimeFilterRefreshing;

    /// <summary>
    /// Current description filter. An empty string means every alarm is listed; it is updated on
    /// each keystroke in the filter box.
    /// </summary>
    private string filterString = String.Empty;

    #endregion Vlastnosti ####################################################################
    #region Konstruktor a destruktor #########################################################

    /// <summary>
    /// Konstruktor, jako parametr se předává controller - pokud je null, je vyhozena výjimka
    /// </summary>
    /// <param name="controller"></param>
    public AlarmsEditorForm(TelegramsPluginController controller)
    {
        // The null check comes before InitializeComponent, so no controls are built for a form
        // that cannot work.
        if (controller == null)
        {
            throw new BosMonArgumentNullException();
        }

        InitializeComponent();
        this.controller = controller;
        // Both filter plugins are looked up by name through the plugin host. The time filter
        // plugin is later passed to the included-time-filter dialog.
        tgPlugin = controller.GetPlugin().PluginHost.GetPlugin<TelegramFilterPlugin>("TelegramFilterPlugin");
        timeFilterPlugin = controller.GetPlugin().PluginHost.GetPlugin<TimeFilterPlugin>("TimeFilterPlugin");

        // Both filter controls share one handler, so any filter change refreshes the tab counts
        // and marks the alarm as modified.
        tgcEditTelegramsFilterList.FilterModified += new EventHandler(FilterList_FilterModified);
        etcTimeFilterList.FilterModified += new EventHandler(FilterList_FilterModified);
    }

    protected override void Dispose(bool disposing)
    {
        // components holds designer-created components such as the image list; it is disposed only
        // on an explicit dispose, not from the finalizer path.
        if (disposing && (components != null)) components.Dispose();

        base.Dispose(disposing);
    }

    #endregion Konstruktor a destruktor ######################################################
    #region Metody ############################################################################

    #region Metody pro prohlížení vybraných nastavení ########################################

    /// <summary>
    /// Kreslení seznamu zdrojů telegramů
    /// </summary>
    private void RefreshCheckedListAlarms()
    {
        // With no selected alarm the list is left as it is; RefreshSelectedAlarm clears it
        // separately in that case.
        if (this.selectedAlarm != null)
        {
            this.clbEventSourcesList.Items.Clear();
            // Lists every processed telegram source on the message bus, not only the ones stored
            // on the alarm. The item tag keeps the source so SaveFormChanges can read its SourceId
            // back.
            foreach (ITelegramProcessedSource source in controller.GetMessageBus().GetProcessedSources())
            {
                ListViewItem item = new ListViewItem(source.SourceDescription);
                item.Tag = source;
                // A check here means the source is ignored. A null ignored-id array leaves every
                // source unchecked. For example, ignored ids {2, 5} check only the sources with
                // SourceId 2 and 5.
                item.Checked = this.selectedAlarm.GetIgnoredIds() != null && this.selectedAlarm.GetIgnoredIds().Contains(source.SourceId);
                this.clbEventSourcesList.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Obnova a zobrazení filtrů
    /// </summary>
    private void RefreshFilters()
    {
        if (this.selectedAlarm != null)
        {
            // The filter controls are given the alarm's own filter lists, so edits in those
            // controls act directly on the alarm's filter objects.
            tgcEditTelegramsFilterList.FilterList = this.selectedAlarm.GetTelegramFilter();
            etcTimeFilterList.FilterList = this.selectedAlarm.GetExcludedTimeFilter();
        }
        else
        {
            tgcEditTelegramsFilterList.FilterList = null;
            etcTimeFilterList.FilterList = null;
        }
    }

    /// <summary>
    /// Obnova textů záložek s počty nastavení
    /// </summary>
    private void RefreshCaptions()
    {
        if (this.selectedAlarm != null)
        {
            // A null filter list counts as 0 items, so the caption can still be built.
            int telegramsFilterItems = this.tgcEditTelegramsFilterList.FilterList == null ? 0 : tgcEditTelegramsFilterList.FilterList.Count;
            int timeFilterItems = this.etcTimeFilterList.FilterList == null ? 0 : etcTimeFilterList.FilterList.Count;
            int eventSourcesCount = this.lvEventSources.Items.Count;
            int sourcesChecked = this.clbEventSourcesList.CheckedItems.Count;

            // Each caption gets the current count in brackets, e.g. three telegram filter entries
            // give "Filtr telegramů [3]". The sources tab counts only checked, that is ignored,
            // sources.
            telegramsFilter.Text = "Filtr telegramů" + " [" + telegramsFilterItems.ToString() + "]";
            timeFilter.Text = "Časový filtr" + " [" + timeFilterItems.ToString() + "]";
            events.Text = "Seznam událostí" + " [" + eventSourcesCount.ToString() + "]";
            sourcesList.Text = string.Format("Zdroje telegramů [{0}]", sourcesChecked);
            return;
        }

        // With nothing selected, the plain tab titles without counts are restored.
        telegramsFilter.Text = "Filtr telegramů";
        timeFilter.Text = "Časový filtr";
        events.Text = StringResolver.GetString(-1844661761);
        sourcesList.Text = "Zdroje";
    }

    /// <summary>
    /// Povolení tlačítek pro práci s poplachy
    /// </summary>
    private void RefreshControlButtons()
    {
        // Copy needs exactly one alarm. Delete works for one or many.
        if (lvAlarmsList.SelectedItems.Count > 1)
        {
            this.tsbDeleteAlarm.Enabled = true;
            this.tsbCopyAlarm.Enabled = false;
        }
        else if (lvAlarmsList.SelectedItems.Count == 1)
        {
            this.tsbDeleteAlarm.Enabled = true;
            this.tsbCopyAlarm.Enabled = true;
        }
        else
        {
            this.tsbDeleteAlarm.Enabled = false;
            this.tsbCopyAlarm.Enabled = false;
        }
    }

    /// <summary>
    /// Ověří, že text je celé číslo v zadaném rozsahu, jinak vyhodí výjimku s danou zprávou.
    /// </summary>
    private int GetIntegrity(string text, int min, int max, string errorMessage)
    {
        // Empty or null text fails before any parsing.
        if (string.IsNullOrEmpty(text))
        {
            throw new BosMonArgumentException(errorMessage);
        }

        int value;
        try
        {
            // Convert.ToInt32 throws on non-numeric text and on values outside the int range. Both
            // are turned into the same argument exception with the caller's message.
            value = Convert.ToInt32(text);
        }
        catch (Exception)
        {
            throw new BosMonArgumentException(errorMessage);
        }

        // Bounds are inclusive. With min 0, "-3" fails and "0" passes.
        if (value < min || value > max)
        {
            throw new BosMonArgumentException(errorMessage);
        }
        return value;
    }

    private void AddEventSourceSettingsToList(IEventSourceSettings es)
    {
        // The settings object is kept in the item tag. GetEventSourcesFromList reads it back from
        // there when saving.
        ListViewItem item = new ListViewItem(es.Name);
        item.Tag = es;
        this.lvEventSources.Items.Add(item);
    }

    /// <summary>
    /// Přidá settings akce do ListViewku.
    /// </summary>
    /// <param name="actionSettings"></param>
    private void AddActionSettingsToEventListView(IActionSettings actionSettings)
    {
        // The item's check box mirrors the action's Enabled flag. Later check changes are written
        // back by SetProgramEnabled.
        ListViewItem item = new ListViewItem(actionSettings.Name)
        {
            Tag = actionSettings,
            Checked = actionSettings.Enabled
        };

        this.lvEvents.Items.Add(item);
    }

    /// <summary>
    /// Vrátí nastavení zdrojů událostí ze seznamu.
    /// </summary>
    private IEnumerable<IEventSourceSettings> GetEventSourcesFromList(ListView.ListViewItemCollection sources)
    {
        // The iterator is lazy. It runs only when the caller enumerates it, and it skips items
        // whose tag is not event source settings.
        foreach (ListViewItem item in sources)
        {
            IEventSourceSettings eventSource = item.Tag as IEventSourceSettings;
            if (eventSource != null)
            {
                yield return eventSource;
            }
        }
    }

    /// <summary>
    /// Vrátí nastavení akcí ze seznamu.
    /// </summary>
    /// <param name="l">Seznam položek v ListViewu</param>
    private IEnumerable<IActionSettings> GetActionListFromList(ListView.ListViewItemCollection l)
    {
        // Same lazy pattern as GetEventSourcesFromList. Items whose tag is not action settings are
        // skipped, and list order is kept, so the order shown becomes the order saved.
        foreach (ListViewItem item in l)
        {
            IActionSettings actionSettings = item.Tag as IActionSettings;

            if (actionSettings != null)
            {
                yield return actionSettings;
            }
        }
    }

    /// <summary>
    /// Obnovuje seznam poplachů podle filtru
    /// </summary>
    private void RefreshAll()
    {
        // The current alarm is remembered so it can be reselected after the list is rebuilt, if it
        // still passes the filter.
        AlarmSettings selSett = selectedAlarm;
        bool found = false;
        // Pending edits are written before the list is cleared, because clearing changes the
        // selection.
        if (selectedAlarm != null)
            SaveFormChanges();

        lvAlarmsList.BeginUpdate();
        // While this flag is set, the selection-change and item-check handlers return at once.
        // Clearing and refilling the list therefore neither saves nor changes alarms.
        inTimeFilterRefreshing = true;
        try
        {
            lvAlarmsList.Items.Clear();
            foreach (AlarmSettings alarm in this.controller.GetAlarmSettingsStore().GetSections())
            {
                // An empty filter lists every alarm. Otherwise only alarms whose description
                // contains the filter text are listed.
                if (this.filterString.Length <= 0 || HasSatisfyingText(filterString, alarm))
                {
                    if (alarm == selectedAlarm)
                        found = true;

                    AddAlarmListViewItem(alarm, false);

                    // After the save above, the flag is cleared. The SaveFormChanges call
                    // triggered by the later selection change then writes nothing twice.
                    modified = false;
                }
            }
        }
        finally
        {
            inTimeFilterRefreshing = false;
            lvAlarmsList.EndUpdate();
        }

        // If the previous alarm is still listed, it is reselected by reference. The raised
        // selection event then reloads the panel.
        if (found)
        {
            SelectAlarm(selSett);
            return;
        }
        // Otherwise the first listed item is selected, which loads it through the selection
        // handler.
        if (lvAlarmsList.Items.Count > 0)
        {
            lvAlarmsList.SelectedItems.Clear();
            lvAlarmsList.Items[0].Selected = true;
            return;
        }

        if (selectedAlarm != null)
            SaveFormChanges();
        // The list is empty here, so UpdateSelectedAlarmThings finds no selection, hides the panel
        // and clears the form.
        UpdateSelectedAlarmThings();
    }

    private bool HasSatisfyingText(string filter, AlarmSettings alrm)
    {
        // string.Contains is an ordinal, case-sensitive substring test. For example, filter "Fire"
        // matches "Fire alarm" but not "fire alarm".
        if (alrm.Description.Contains(filter)) return true;
        return false;
    }

    /// <summary>
    /// Uloží změny formuláře do vybraného nastavení
    /// </summary>
    private void SaveFormChanges()
    {
        // Nothing is written unless an edit handler set the modified flag. Loading an alarm clears
        // the flag.
        if (this.modified && this.selectedAlarm != null)
        {
            int waitingTime;

            string textTime = this.tbWaitingTime.Text;
            // The waiting time is validated before storage is suspended, so invalid text throws
            // without changing the alarm.
            if (!int.TryParse(textTime, out waitingTime) || waitingTime < 0) throw new BosMonArgumentException("Zadaný čas čekání není platné číslo, nebo je čas čekání mimo platné hodnoty.");

            // Saving is suspended for the duration of the batch of setters and resumed in finally,
            // even if a setter throws.
            this.selectedAlarm.GetStorage().SuspendSave();
            try
            {
                this.selectedAlarm.SetDescription(this.tbDescription.Text);
                this.selectedAlarm.SetEnabled(this.pnCurrentAlarmSettings.Checked);
                // The textbox holds seconds and the alarm stores milliseconds: "5" becomes 5000.
                // RefreshSelectedAlarm divides by 1000 for display.
                this.selectedAlarm.SetRetryCount(waitingTime * 1000);
                this.selectedAlarm.SetSilentMode(this.cbSilentMode.Checked);
                this.selectedAlarm.SetRepeatAlarms(this.cbRepeatAlarms.Checked);

                // Actions and event sources are replaced wholesale from the list views. Their
                // order in the lists becomes the stored order.
                this.selectedAlarm.GetActions().Clear();
                List<IActionSettings> settings = new List<IActionSettings>();
                foreach (var actionSetting in this.GetActionListFromList(this.lvEvents.Items))
                {
                    settings.Add(actionSetting);
                }
                this.selectedAlarm.GetActions().AddRange(settings);

                this.selectedAlarm.GetEventSources().Clear();
                List<IEventSourceSettings> eventSourceSettings = new List<IEventSourceSettings>();
                foreach (IEventSourceSettings item in this.GetEventSourcesFromList(this.lvEventSources.Items))
                {
                    eventSourceSettings.Add(item);
                }

                this.selectedAlarm.GetEventSources().AddRange(eventSourceSettings);

                // The checked items in the sources list become the ignored ids. Every tag there is
                // a processed source set by RefreshCheckedListAlarms.
                this.selectedAlarm.SetIgnoredIds(this.clbEventSourcesList.CheckedItems.Cast<ListViewItem>().Select(item => ((ITelegramProcessedSource)item.Tag).SourceId).ToArray());
            }
            finally
            {
                this.selectedAlarm.GetStorage().ResumeSave();
            }

            // Listeners are notified only when something was actually written.
            controller.RaiseAlarmsModified(this, AlarmsModifiedEventArgs.Empty);
        }
    }

    private void RefreshActionsButtons()
    {
        // Move up is disabled on the first row and move down on the last. For example, with 3
        // actions and index 2 selected, only up is enabled.
        if (this.lvEvents.SelectedItems.Count == 1)
        {
            this.btnDeleteAction.Enabled = true;
            this.btnEditAction.Enabled = true;
            this.btnMoveActionUp.Enabled = this.lvEvents.SelectedIndices[0] > 0;
            this.btnMoveActionDown.Enabled = this.lvEvents.SelectedIndices[0] < this.lvEvents.Items.Count - 1;
        }
        else
        {
            this.btnMoveActionDown.Enabled = false;
            this.btnMoveActionUp.Enabled = false;
            this.btnDeleteAction.Enabled = false;
            this.btnEditAction.Enabled = false;
        }
    }

    #endregion Metody pro prohlížení vybraných nastavení #####################################
    #region Metody pro prohlížení daného nastavení ############################################

    /// <summary>
    /// Zobrazí ve formuláři hodnoty vybraného nastavení
    /// </summary>
    private void RefreshSelectedAlarm()
    {
        if (this.selectedAlarm != null)
        {
            // The control setters below raise their change handlers, which set modified. The flag
            // is therefore reset at the end of this branch.
            pnCurrentAlarmSettings.Checked = selectedAlarm.Enabled;
            tbDescription.Text = selectedAlarm.Description;
            // Milliseconds are shown as whole seconds by integer division, e.g. 4500 is shown as
            // "4".
            tbWaitingTime.Text = (selectedAlarm.GetRetryCount() / 1000).ToString();
            cbSilentMode.Checked = selectedAlarm.GetSilentMode();
            cbRepeatAlarms.Checked = selectedAlarm.GetRepeatAlarms();
            lvEvents.Items.Clear();
            foreach (IActionSettings actionSettings in selectedAlarm.GetActions())
            {
                AddActionSettingsToEventListView(actionSettings);
            }
            // The column is sized to its header and then narrowed by the vertical scrollbar width
            // plus 2 pixels, leaving room for the scrollbar.
            this.lvEvents.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.lvEvents.Columns[0].Width -= SystemInformation.VerticalScrollBarWidth + 2;

            lvEventSources.Items.Clear();
            foreach (IEventSourceSettings es in selectedAlarm.GetEventSources())
            {
                AddEventSourceSettingsToList(es);
            }

            // The sources list and the filters must be filled before RefreshCaptions, because the
            // captions count their contents.
            this.RefreshCheckedListAlarms();
            this.RefreshFilters();
            this.RefreshCaptions();
            this.modified = false;
            return;
        }

        // With no alarm, every editor control is cleared and the modified flag reset, so nothing
        // stale can be saved later.
        pnCurrentAlarmSettings.Checked = false;
        tbDescription.Text = string.Empty;
        tbWaitingTime.Text = string.Empty;
        cbSilentMode.Checked = false;
        cbRepeatAlarms.Checked = false;
        lvEvents.Items.Clear();
        lvEventSources.Items.Clear();
        clbEventSourcesList.Items.Clear();
        this.RefreshFilters();
        this.RefreshCaptions();
        this.modified = false;
    }

    private void RefreshSelectedAlarmCaption()
    {
        if (this.selectedAlarm != null)
        {
            // With no selected alarm the title is left unchanged; the panel is hidden in that
            // case.
            this.pnCurrentAlarmSettings.Title = "Vybraný telegram: " + this.selectedAlarm.Description;
        }
    }

    #endregion Metody pro prohlížení daného nastavení #######################################
    #region Metody pro úpravu zdrojů událostí ###############################################

    /// <summary>
    /// Provede přidání zdroje události.
    /// </summary>
    private void AddEventSource()
    {
        // The picker chooses a provider. That provider creates settings bound to the selected
        // alarm and opens its own editor.
        EventSourcePickerForm form = new EventSourcePickerForm(controller);
        if (form.ShowDialog() == DialogResult.OK)
        {
            IEventSourceProvider plugin = form.GetSelectedProvider();
            if (plugin != null)
            {
                IEventSourceSettings settings = plugin.CreateEventSource(this.selectedAlarm);

                // Any result other than Cancel adds the source. The new source reaches the alarm
                // only when SaveFormChanges runs.
                if (plugin.EditEventSource(settings) != DialogResult.Cancel)
                {
                    AddEventSourceSettingsToList(settings);
                    this.modified = true;
                }
            }
        }
    }

    /// <summary>
    /// Provede úpravu vybraného zdroje události pomocí dialog okna.
    /// </summary>
    private void EditEventSource()
    {
        // Only a single selection can be edited. The item text is refreshed because the edit may
        // rename the source.
        if (this.lvEventSources.SelectedItems.Count == 1)
        {
            ListViewItem lvi = this.lvEventSources.SelectedItems[0];
            IEventSourceSettings eventSettings = this.lvEventSources.SelectedItems[0].Tag as IEventSourceSettings;
            if (eventSettings.EditEventSource() == DialogResult.OK)
            {
                lvi.Text = eventSettings.Name;
                this.modified = true;
            }
        }
    }

    /// <summary>
    /// Provede odstranění zdroje události ze seznamu.
    /// </summary>
    private void RemoveEventSource()
    {
        if (this.lvEventSources.SelectedIndices.Count == 1)
        {
            int index = this.lvEventSources.SelectedIndices[0];
            ListViewItem lvi = this.lvEventSources.SelectedItems[0];
            IEventSourceSettings eventSettings = this.lvEventSources.SelectedItems[0].Tag as IEventSourceSettings;

            // The item leaves the list and the provider deletes the source right away; this does
            // not wait for SaveFormChanges.
            this.lvEventSources.Items.Remove(lvi);
            eventSettings.EventSourceProvider.DeleteEventSource(eventSettings);
            this.modified = true;

            // Selection moves to the item now at the same index, or else to the previous one.
            // Deleting index 2 of 3 selects index 1; deleting the only item selects nothing.
            if (index < this.lvEventSources.Items.Count)
            {
                this.lvEventSources.Items[index].Selected = true;
            }
            else if (index > 0)
            {
                this.lvEventSources.Items[index - 1].Selected = true;
            }
        }
    }

    #endregion Metody pro úpravu zdrojů událostí #############################################
    #region Metody pro úpravu akce na vykonání ####################################################

    private void AddAction()
    {
        // Unlike AddEventSource, an action is added only when its editor returns OK.
        ActionPickerDialog radf = new ActionPickerDialog(controller);
        if (radf.ShowDialog() == DialogResult.OK)
        {
            IActionProvider plugin = radf.GetSelectedProvider();
            if (plugin != null)
            {
                IActionSettings option = plugin.CreateAction(selectedAlarm);
                if (plugin.EditAction(option) == DialogResult.OK)
                {
                    AddActionSettingsToEventListView(option);
                    modified = true;
                }
            }
        }
    }

    private void EditAction()
    {
        if (lvEvents.SelectedItems.Count == 1)
        {
            ListViewItem lvi = lvEvents.SelectedItems[0];
            IActionSettings option = lvEvents.SelectedItems[0].Tag as IActionSettings;
            // The action's own provider edits it. Changing lvi.Checked raises ItemChecked, and
            // SetProgramEnabled then finds the values equal and does nothing.
            if (option.ActionProvider.EditAction(option) == DialogResult.OK)
            {
                lvi.Text = option.Name;
                lvi.Checked = option.Enabled;
                this.modified = true;
            }
        }
    }

    private void RemoveAction()
    {
        if (lvEvents.SelectedIndices.Count == 1)
        {
            // The index is taken before removal, so the neighbouring item can be selected
            // afterwards.
            int index = lvEvents.SelectedIndices[0];
            lvEvents.Items.Remove(lvEvents.SelectedItems[0]);
            this.modified = true;

            if (index < this.lvEvents.Items.Count)
            {
                this.lvEvents.Items[index].Selected = true;
            }
            else if (index > 0)
            {
                this.lvEvents.Items[index - 1].Selected = true;
            }
        }
    }

    /// <summary>
    /// Provede úpravu pořadí akcí v seznamu.
    /// </summary>
    /// <param name="indexFrom"></param>
    /// <param name="indexTo"></param>
    private void MoveAction(int indexFrom, int indexTo)
    {
        // The arguments are normalized so that indexFrom is the lower index. The two items then
        // swap places.
        if (indexTo < indexFrom)
        {
            MoveAction(indexTo, indexFrom);
            return;
        }

        if (indexFrom == indexTo) return;

        ListViewItem from = lvEvents.Items[indexFrom];
        ListViewItem to = lvEvents.Items[indexTo];

        // The higher index is removed first, so the lower index still points at the right item.
        // Example: A,B,C with (1,2) gives A,B, then A, then A,C, then A,C,B.
        lvEvents.Items.RemoveAt(indexTo);
        lvEvents.Items.RemoveAt(indexFrom);

        lvEvents.Items.Insert(indexFrom, to);
        lvEvents.Items.Insert(indexTo, from);
    }

    /// <summary>
    /// Nastaví povolení akce podle zaškrtnutí položky.
    /// </summary>
    private void SetProgramEnabled(ListViewItem item)
    {
        // Writes the check state straight into the action settings, independent of the modified
        // flag and SaveFormChanges.
        IActionSettings actionSettings = item.Tag as IActionSettings;
        if (actionSettings.Enabled != item.Checked)
        {
            actionSettings.Enabled = item.Checked;
        }
    }

    #endregion Metody pro úpravu akce na vykonání ############################################
    #region Metody pro práci s poplachy #######################################################

    /// <summary>
    /// Vytvoří položku v seznamu poplachů, případně ji hned vybere.
    /// </summary>
    private void AddAlarmListViewItem(AlarmSettings alarm, bool selectRightAway)
    {
        ListViewItem item = new ListViewItem(alarm.Description);
        item.Tag = alarm;
        item.Checked = alarm.Enabled;

        // The selection is cleared before the add, so a new item selected afterwards is the only
        // selected one. Because the list sorts ascending, the item's position follows its
        // description.
        lvAlarmsList.SelectedItems.Clear();
        lvAlarmsList.Items.Add(item);
        if (selectRightAway)
        {
            // Selecting the item raises the selection handler, which loads the alarm. Focus then
            // moves to the description box with its text selected for renaming.
            item.Selected = true;
            tbDescription.Focus();
            tbDescription.SelectAll();
        }
    }

    /// <summary>
    /// Odstraní vybrané poplachy.
    /// </summary>
    private void RemoveSelectedAlarms()
    {
        using (new ListViewBeginEndUpdateHelper(this.lvAlarmsList))
        {
            int index = 0;
            // Captured before removal, because removing items changes the selection and the
            // handlers may update selectedListLinkId.
            int previousSelectedId = this.selectedListLinkId;
            ListViewItem[] items = new ListViewItem[this.lvAlarmsList.SelectedItems.Count];
            AlarmSettings[] alarms = new AlarmSettings[this.lvAlarmsList.SelectedItems.Count];
            // Items and alarms are copied into arrays first, because removing from the list while
            // enumerating SelectedItems would change that collection.
            foreach (ListViewItem item in this.lvAlarmsList.SelectedItems)
            {
                items[index] = item;
                alarms[index] = (AlarmSettings)item.Tag;
                index++;
            }

            // All selected alarms are removed from the store in one call, and only then from the
            // list view.
            controller.GetAlarmSettingsStore().RemoveSection(alarms);

            for (index = 0; index < items.Length; index++)
            {
                this.lvAlarmsList.Items.Remove(items[index]);
            }

            // selectedListLinkId is -1 whenever the selection was not exactly one item. A
            // multi-item delete therefore falls through to selecting the last item. For example,
            // deleting index 4 of 5 leaves 4 items, and index 3 is selected.
            if (this.selectedListLinkId >= 0 && previousSelectedId < this.lvAlarmsList.Items.Count)
            {
                this.lvAlarmsList.Items[previousSelectedId].Selected = true;
                return;
            }
            if (this.lvAlarmsList.Items.Count > 0)
            {
                this.lvAlarmsList.Items[this.lvAlarmsList.Items.Count - 1].Selected = true;
            }
        }
    }

    /// <summary>
    /// Vybere v seznamu položky daného poplachu.
    /// </summary>
    private void SelectAlarm(AlarmSettings alarm)
    {
        // Matching is by reference to the settings object in the item tag, not by description.
        lvAlarmsList.SelectedItems.Clear();
        foreach (ListViewItem item in lvAlarmsList.Items)
        {
            if (item.Tag == (object)alarm)
            {
                item.Selected = true;
            }
        }
    }

    /// <summary>
    /// Vybere v seznamu daný poplach, ostatní výběr zruší.
    /// </summary>
    private void SelectAlarmSettings(IAlarmSettings alarm)
    {
        // Selected items are copied first, so deselecting them while scanning does not change the
        // collection being read.
        ListViewItem[] selected = new ListViewItem[lvAlarmsList.SelectedItems.Count];
        lvAlarmsList.SelectedItems.CopyTo(selected, 0);
        for (int i = 0; i < lvAlarmsList.Items.Count; i++)
        {
            if ((IAlarmSettings)lvAlarmsList.Items[i].Tag == alarm)
            {
                foreach (ListViewItem item in selected)
                {
                    item.Selected = false;
                }
                lvAlarmsList.Items[i].Selected = true;
                return;
            }
        }
        // If the alarm is not listed, the selection is left untouched and a not-found exception is
        // thrown.
        throw new BosMonNotFoundException();
    }

    private AlarmSettings CopySelectedAlarm()
    {
        return CopyAlarm(this.selectedAlarm);
    }

    private AlarmSettings CopyAlarm(AlarmSettings alarm)
    {
        // The copy is built from the source alarm and gets a prefixed description. It is added to
        // the store and to the list, and then selected.
        AlarmSettings copy = new AlarmSettings(alarm);
        copy.SetDescription(StringResolver.GetString(-1844662098) + alarm.Description);
        controller.GetAlarmSettingsStore().AddSection(copy);
        AddAlarmListViewItem(copy, true);
        return copy;
    }

    #endregion Metody pro práci s poplachy ####################################################
    #region Metody pro ukládání konfigurace ###################################################

    /// <summary>
    /// Provede uložení vybraných poplachů do souboru.
    /// </summary>
    private void SaveSelectedAlarms()
    {
        // The current list selection is passed as the preselection in the dialog, which offers
        // every alarm in the store.
        AlarmSettings[] selected = new AlarmSettings[this.lvAlarmsList.SelectedItems.Count];
        for (int i = 0; i < selected.Length; i++)
        {
            selected[i] = (AlarmSettings)this.lvAlarmsList.SelectedItems[i].Tag;
        }

        ItemSelectionDialog selectAlarmsForm = new ItemSelectionDialog(controller.GetAlarmSettingsStore().GetSections(), false, selected);
        if (selectAlarmsForm.ShowDialog() == DialogResult.OK)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.OverwritePrompt = true;
            sfd.Title = StringResolver.GetString(-1844661843);
            sfd.Filter = "Soubor s nastavením programu BosMon|*.ini|Všechny soubory |*.*";

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                int counter = 0;

                // Each export writes a new file-backed configuration with one numbered section per
                // alarm.
                IBosMonConfigurationStorage storage =
                    BosMonConfigurationFactory.CreateStorage("IniFile", sfd.FileName, "BosMon");

                foreach (AlarmSettings alarm in selectAlarmsForm.GetSelectedItems())
                {
                    // The section storage is set on a clone, not on the alarm held in the store.
                    // Sections are numbered from 0, so three alarms give sections 0 to 2 and a
                    // count of 3.
                    AlarmSettings exported = (AlarmSettings)alarm.Clone();
                    IBosMonConfigurationStorage exportSectionStorage = storage.AddSection(StringResolver.GetString(-1844662209) + counter.ToString());
                    exported.SetStorage(exportSectionStorage);
                    counter++;
                }

                // LoadFromExternalFile reads this count key and expects the same section prefix,
                // so both sides must stay in step.
                storage.Write("NumberOfAlarmsExported", counter.ToString());
                storage.Save();

                BosMonMessageBox.Show(StringResolver.GetString(-1844662232), "Uložení dokončeno.");
            }
        }
    }

    #endregion Metody pro ukládání konfigurace ################################################
    #region Metody pro načítání konfigurace ###################################################

    /// <summary>
    /// Provede načtení nastavení z externího souboru
    /// </summary>
    private void LoadFromExternalFile()
    {
        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Title = StringResolver.GetString(-1844661843);
        ofd.CheckFileExists = true;
        ofd.Filter = "Soubor s nastavením programu BosMon|*.ini|Všechny soubory |*.*";

        if (ofd.ShowDialog() == DialogResult.OK)
        {
            if (!File.Exists(ofd.FileName))
            {
                BosMonMessageBox.Show("Vybraný soubor neexistuje.", StringResolver.GetString(-1844658524));
            }

            List<AlarmSettings> allAlarmSettingsForm = new List<AlarmSettings>();

            IBosMonConfigurationStorage storage = BosMonConfigurationFactory.CreateStorage("IniFile", ofd.FileName, "BosMon");
            storage.Load();

            // A missing count reads as 0, so nothing is loaded and the "nothing found" message is
            // shown.
            int counter = storage.ReadInteger("NumberOfAlarmsExported", 0);

            for (int i = 0; i < counter; i++)
            {
                // Loading stops at the first missing section. With a count of 5 but section 2
                // absent, only sections 0 and 1 are offered.
                if (!storage.SectionExists(StringResolver.GetString(-1844662209) + i.ToString()))
                {
                    break;
                }
                allAlarmSettingsForm.Add(new AlarmSettings(controller, storage.GetSection(StringResolver.GetString(-1844662209) + i.ToString())));
            }

            if (allAlarmSettingsForm.Count == 0)
            {
                BosMonMessageBox.Show(StringResolver.GetString(-1844662114), StringResolver.GetString(-1844658524));
                return;
            }

            // Only the alarms chosen in this dialog are imported.
            ItemSelectionDialog importAlarmSettingsForm = new ItemSelectionDialog(allAlarmSettingsForm.ToArray(), true);

            if (importAlarmSettingsForm.ShowDialog() == DialogResult.OK)
            {
                foreach (AlarmSettings alarm in importAlarmSettingsForm.GetSelectedItems())
                {
                    // Each imported alarm is detached from the file's section storage before it is
                    // added to the store.
                    alarm.SetStorage(null);
                    controller.GetAlarmSettingsStore().AddSection(alarm);
                    AddAlarmListViewItem(alarm, true);
                }

                controller.RaiseAlarmsModified(this, AlarmsModifiedEventArgs.Empty);
            }
        }
    }

    #endregion Metody pro načítání konfigurace ################################################

    #endregion Metody ########################################################################
    #region Události #########################################################################

    private void EditAlarmSettingsDlg_Load(object sender, EventArgs e)
    {
        // savedSize is static, so the last size set by a resize is shared by every instance of
        // this form.
        if (savedSize.HasValue)
        {
            this.Size = savedSize.Value;
        }
        this.lblIntegrationInfo.Dock = DockStyle.Fill;
        // Assigning the filter text raises TextChanged, which calls RefreshAll. This branch
        // therefore returns without calling it a second time.
        if (filterString.Length > 0)
        {
            this.lvItemText.Text = filterString;
            return;
        }
        RefreshAll();
    }

    private void AlarmsEditorForm_ResizeEnd(object sender, EventArgs e)
    {
        savedSize = this.Size;
    }

    private void lvAlarmsList_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Selection changes made while RefreshAll rebuilds the list are ignored.
        if (this.inTimeFilterRefreshing) return;

        // At this point selectedAlarm still refers to the previously selected alarm, so its
        // pending edits are saved before switching.
        if (this.selectedAlarm != null)
        {
            this.SaveFormChanges();
        }
        UpdateSelectedAlarmThings();
    }

    private void UpdateSelectedAlarmThings()
    {
        // An alarm is loaded only for exactly one selected item; none or several hide the panel.
        if (this.lvAlarmsList.SelectedItems.Count == 1)
        {
            pnCurrentAlarmSettings.Visible = true;
            this.selectedAlarm = (AlarmSettings)this.lvAlarmsList.SelectedItems[0].Tag;
            // Testing is offered only for an enabled alarm.
            this.tsbTestAlarm.Enabled = selectedAlarm.Enabled;
            // selectedListLinkId must be set before RefreshSelectedAlarm. The handlers it triggers
            // index lvAlarmsList with this value.
            selectedListLinkId = this.lvAlarmsList.SelectedIndices[0];
        }
        else
        {
            pnCurrentAlarmSettings.Visible = false;
            this.selectedListLinkId = -1;
            this.selectedAlarm = null;
            this.tsbTestAlarm.Enabled = false;
        }

        RefreshSelectedAlarmCaption();
        this.RefreshSelectedAlarm();
        this.RefreshControlButtons();
    }

    private void pnCurrentAlarmSettings_CheckedChanged(object sender, EventArgs e)
    {
        if (this.selectedAlarm == null)
        {
            return;
        }
        // Mirrors the panel check box onto the alarm's list item. That raises
        // lvAlarmsList_ItemCheck, which stores the enabled state on the alarm.
        this.lvAlarmsList.Items[this.selectedListLinkId].Checked = this.pnCurrentAlarmSettings.Checked;
        this.tsbTestAlarm.Enabled = this.pnCurrentAlarmSettings.Checked;
    }

    private void lvAlarmsList_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        if (this.inTimeFilterRefreshing)
        {
            return;
        }
        if (this.inScreenPick)
        {
            // While the mouse button is held over the list, check changes are reverted. Enabled
            // state then changes only through the panel check box or a non-mouse toggle.
            e.NewValue = e.CurrentValue;
            return;
        }
        AlarmSettings prog = (AlarmSettings)this.lvAlarmsList.Items[e.Index].Tag;
        // The enabled state goes straight to the alarm, without the modified flag. The panel check
        // box is synced if this is the loaded alarm.
        prog.SetEnabled(e.NewValue == CheckState.Checked);
        if (this.selectedAlarm == prog)
        {
            this.pnCurrentAlarmSettings.Checked = prog.Enabled;
        }
    }

    private void lvAlarmsList_MouseDown(object sender, MouseEventArgs e)
    {
        this.inScreenPick = true;
    }

    private void lvAlarmsList_MouseUp(object sender, MouseEventArgs e)
    {
        this.inScreenPick = false;
    }

    private void tbDescription_TextChanged(object sender, EventArgs e)
    {
        if (selectedAlarm != null)
        {
            // The description is written to the alarm at once and mirrored into its list item. The
            // comparison skips an assignment when the text is already equal.
            selectedAlarm.SetDescription(this.tbDescription.Text);
            if (this.lvAlarmsList.Items[this.selectedListLinkId].Text != this.tbDescription.Text)
            {
                this.lvAlarmsList.Items[this.selectedListLinkId].Text = this.tbDescription.Text;
            }
        }
        RefreshSelectedAlarmCaption();
        this.modified = true;
    }

    private void tbWaitingTime_TextChanged(object sender, EventArgs e)
    {
        this.modified = true;
    }

    private void tbWaitingTime_Leave(object sender, EventArgs e)
    {
        try
        {
            // The waiting time must be an integer from 0 to int.MaxValue.
            this.GetIntegrity(tbWaitingTime.Text, 0, int.MaxValue, StringResolver.GetString(-1844670678));
        }
        catch (Exception ex)
        {
            // On invalid input the stored value is restored in seconds and the error is shown.
            // Focus returns to the box, so the user must correct it before moving on.
            this.tbWaitingTime.Text = (this.selectedAlarm.GetRetryCount() / 1000).ToString();
            BosMonErrorBox.Show(ex);
            this.tbWaitingTime.Focus();
            this.tbWaitingTime.SelectAll();
        }
    }

    private void tsbTestAlarm_Click(object sender, EventArgs e)
    {
        // The test runs only on an explicit Yes; No and Cancel do nothing.
        if (this.selectedAlarm != null && BosMonMessageBox.Show(
            StringResolver.GetString(-1844670627),
            StringResolver.GetString(-1844670622),
            MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
        {
            // Pending edits are saved first, so the test uses what the form shows.
            this.SaveFormChanges();
            // A synthetic telegram is stamped with the current time in ticks. new
            // DateTime(telegram.Timestamp) turns those ticks back into the date passed to the
            // variables.
            PayloadTelegram telegram = new PayloadTelegram(DateTime.Now.Ticks, StringResolver.GetString(-1844670712), StringResolver.GetString(-1844659324));
            RootContainerVariablesCollection variables = new RootContainerVariablesCollection(telegram, new DateTime(telegram.Timestamp), telegram.Payload, StringResolver.GetString(-1844670662));
            controller.GetEventProcessor().EnqueueAlarm(this, new AlarmEventArgs(this.selectedAlarm, new object[] { variables, telegram }));
        }
    }

    private void btnAddAction_Click(object sender, EventArgs e)
    {
        this.AddAction();
    }

    private void btnEditAction_Click(object sender, EventArgs e)
    {
        this.EditAction();
    }

    private void btnDeleteAction_Click(object sender, EventArgs e)
    {
        this.RemoveAction();
    }

    private void lvEvents_DoubleClick(object sender, EventArgs e)
    {
        // Clears the mouse-down flag, so the item-check guard does not stay active after a
        // double-click.
        this.inActionsMouseDown = false;
        EditAction();
    }

    private void lvEvents_SelectedIndexChanged(object sender, EventArgs e)
    {
        RefreshActionsButtons();
    }

    private void lvEvents_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
        SetProgramEnabled(e.Item);
    }

    private void lvEvents_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        // While the mouse button is down over the actions list, a check change is cancelled. This
        // stops clicks on a row from toggling an action.
        if (this.inActionsMouseDown)
        {
            e.NewValue = e.CurrentValue;
        }
    }

    private void lvEvents_MouseDown(object sender, MouseEventArgs e)
    {
        this.inActionsMouseDown = true;
    }

    private void lvEvents_MouseUp(object sender, MouseEventArgs e)
    {
        this.inActionsMouseDown = false;
    }

    private void btnMoveActionUp_Click(object sender, EventArgs e)
    {
        if (this.lvEvents.SelectedIndices.Count == 1)
        {
            int indexFrom = this.lvEvents.SelectedIndices[0];
            if (indexFrom > 0)
            {
                // MoveAction itself does not set modified, so the button handlers set it after a
                // real move.
                this.MoveAction(indexFrom, indexFrom - 1);
                this.modified = true;
            }
        }
    }

    private void btnMoveActionDown_Click(object sender, EventArgs e)
    {
        if (this.lvEvents.SelectedIndices.Count == 1)
        {
            int indexFrom = this.lvEvents.SelectedIndices[0];
            if (indexFrom < this.lvEvents.Items.Count - 1)
            {
                this.MoveAction(indexFrom, indexFrom + 1);
                this.modified = true;
            }
        }
    }

    private void btnEditTimeFilter_Click(object sender, EventArgs e)
    {
        // Opens the alarm's included time filter directly. This is separate from the excluded
        // filter shown on the time filter tab, and no modified flag is set. The events tab button
        // uses the same handler.
        EditTimeFilterListDlg dlg = new EditTimeFilterListDlg(this.timeFilterPlugin, this.selectedAlarm.GetIncludedTimeFilter());
        dlg.ShowDialog();
    }

    private void cbSilentMode_CheckedChanged(object sender, EventArgs e)
    {
        this.btnEditTimeFilter.Enabled = this.cbSilentMode.Checked;
        // The two silent-mode check boxes keep each other in sync. CheckedChanged fires only on an
        // actual change, so setting the same value does not loop.
        this.cbEventSourcesSilentMode.Checked = this.cbSilentMode.Checked;
        this.modified = true;
    }

    private void cbEventSourcesSilentMode_CheckedChanged(object sender, EventArgs e)
    {
        this.btnEditEventSourcesTimeFilter.Enabled = this.cbEventSourcesSilentMode.Checked;
        this.cbSilentMode.Checked = this.cbEventSourcesSilentMode.Checked;
        this.modified = true;
    }

    private void cbRepeatAlarms_CheckedChanged(object sender, EventArgs e)
    {
        // Source-id selection is available only while repeated alarms are on.
        this.btnSelectSourceIds.Enabled = this.cbRepeatAlarms.Checked;
        this.modified = true;
    }

    private void btnSelectSourceIds_Click(object sender, EventArgs e)
    {
        SourceSelectionForm fm = new SourceSelectionForm(this.selectedAlarm.GetSelectedIds());
        // Any result other than Cancel stores the ids directly on the alarm, not through
        // SaveFormChanges.
        if (fm.ShowDialog() != DialogResult.Cancel)
        {
            this.selectedAlarm.SetSelectedIds(fm.GetSelectedIds());
        }
    }

    private void clbEventSourcesList_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
        RefreshCaptions();
        this.modified = true;
    }

    private void btnAddEventSource_Click(object sender, EventArgs e)
    {
        this.AddEventSource();
        RefreshCaptions();
    }

    private void btnDeleteEventSource_Click(object sender, EventArgs e)
    {
        this.RemoveEventSource();
        RefreshCaptions();
    }

    private void btnEditEventSource_Click(object sender, EventArgs e)
    {
        this.EditEventSource();
    }

    private void lvEventSources_DoubleClick(object sender, EventArgs e)
    {
        EditEventSource();
    }

    private void lvEventSources_SelectedIndexChanged(object sender, EventArgs e)
    {
        // With one source selected, edit and delete are enabled; with none, both are disabled;
        // with several, only delete is enabled.
        if (this.lvEventSources.SelectedItems.Count == 1)
        {
            this.btnDeleteEventSource.Enabled = true;
            this.btnEditEventSource.Enabled = true;
        }
        else if (this.lvEventSources.SelectedItems.Count == 0)
        {
            this.btnDeleteEventSource.Enabled = false;
            this.btnEditEventSource.Enabled = false;
        }
        else
        {
            this.btnEditEventSource.Enabled = false;
            this.btnDeleteEventSource.Enabled = true;
        }
    }

    private void lvItemText_TextChanged(object sender, EventArgs e)
    {
        this.btnSearch.Enabled = this.lvItemText.Text.Length > 0;
        // The list is refiltered on every keystroke. RefreshAll saves pending edits before
        // rebuilding.
        filterString = this.lvItemText.Text;
        RefreshAll();
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        // Clearing the text raises TextChanged, which resets the filter and lists every alarm.
        this.lvItemText.Text = string.Empty;
    }

    private void tsbClose_Click(object sender, EventArgs e)
    {
        if (selectedAlarm != null) SaveFormChanges();
        this.Close();
    }

    private void tsbAddAlarm_Click(object sender, EventArgs e)
    {
        // The new alarm is created by the store, enabled, given a default description and selected
        // at once for renaming.
        AlarmSettings am = this.controller.GetAlarmSettingsStore().CreateSection();
        am.SetEnabled(true);
        am.SetDescription("Nový blank telegram");
        AddAlarmListViewItem(am, true);
    }

    private void tsbDeleteAlarm_Click(object sender, EventArgs e)
    {
        if (this.lvAlarmsList.SelectedItems.Count == 0) return;
        RemoveSelectedAlarms();
    }

    private void tsbCopyAlarm_Click(object sender, EventArgs e)
    {
        // AddAlarmListViewItem has already selected the copy. SelectAlarmSettings makes sure it is
        // the only selected item.
        IAlarmSettings copy = CopySelectedAlarm();
        SelectAlarmSettings(copy);
    }

    /// <summary>
    /// Událost pro uložení poplachů.
    /// </summary>
    private void tsbSelectedToFile_Click(object sender, System.EventArgs e)
    {
        // Pending edits are saved first, so the exported alarms include them.
        SaveFormChanges();
        SaveSelectedAlarms();
    }

    /// <summary>
    /// Událost pro načítání poplachů.
    /// </summary>
    private void tsbSelectedFromFile_Click(object sender, System.EventArgs e)
    {
        LoadFromExternalFile();
    }

    private void ConfigDlg_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Runs for every way of closing, including the close button on the toolbar, which has
        // already saved once.
        SaveFormChanges();
    }

    #endregion Události ######################################################################

    #region Obsluhy událostí UserControlu #################################################

    private void FilterList_FilterModified(object sender, System.EventArgs e)
    {
        // Raised by both filter controls; the tab counts are refreshed and the alarm is marked
        // modified.
        RefreshCaptions();
        this.modified = true;
    }

    #endregion Obsluhy událostí UserControlu ##############################################
}
