/*
 * Turns weather warning notifications into alarms queued on TelegramsEventsPlugin. Each
 * WarningSelection made here is held in a locked list. Selections read from configuration storage
 * register their source ids as observed ids on the controller's warning store, and editing or
 * deleting a selection adds or removes ids to match. Init subscribes to the store's modification
 * event. For every notification other than Clear, Remove or Obsolete, one alarm is enqueued per
 * enabled selection that matches the warning's cell id, severity and urgency.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Data.Variables;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramsEvents;
using TelegramsEvents.Prefs;
using TelegramsEvents.EventSources;

namespace WeatherInformation {

    internal sealed class WeatherWarningEventSource : IEventSourceProvider
    {
        private WeatherMonitorController controller;
        /// <summary>
        /// Shared by the store's event handler and the create and delete calls, so every access
        /// locks the list itself.
        /// </summary>
        private List<WarningSelection> selections = new List<WarningSelection>();

        public WeatherWarningEventSource(WeatherMonitorController a)
        {
            controller = a;
        }

        /// <summary>
        /// Computed once from a string-table entry and returned by SourceId.
        /// </summary>
        public static int SourceUid = Misc.CreateUID(StringTable.asa(549078832));

        // Name and description will appear in plugin selection dialog in application
        public string Name { get { return StringTable.asa(549082739); } }
        public string Description { get { return StringTable.asa(549082713); } }

        // Plugin Source ID
        public int SourceId { get { return SourceUid; } }

        // Optional: return image
        public Image Image { get { return ResourceImages.aiu(); } }

        public WeatherMonitorController GetPluginContext()
        {
            return controller;
        }

        // Initialize plugin
        public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
        {
            // Init only subscribes; the storage and plugin arguments are not used.
            controller.GetWarningStore().WarningsModifiedEvent += OnWarningsModified;
        }

        private void OnWarningsModified(object sender, WeatherWarningsModifiedEventArgs e)
        {
            // Notifications that clear, remove or mark warnings obsolete never produce alarms.
            if (e.Action == WeatherWarningsModifiedAction.Clear ||
                e.Action == WeatherWarningsModifiedAction.Remove)
                return;

            if (e.Action == WeatherWarningsModifiedAction.Obsolete ||
                 e.Action == WeatherWarningsModifiedAction.Remove)
                return;


            lock (selections)
            {
                foreach (IWeatherWarning i in e.Warnings)
                {
                    foreach (var j in selections)
                    {
                        if (!j.AlarmSettings.Enabled)
                            continue;

                        // A warning matches only when its CellId appears in the selection's source
                        // ids; IndexOf returns -1 otherwise.
                        if (Array.IndexOf(j.GetSourceIds(), i.CellId) <= -1)
                            continue;

                        // Warnings below the selection's severity threshold are skipped, so a
                        // warning of equal severity still alarms.
                        if (i.Severity < j.GetSeverity()) 
                            continue;

                        // When IsEnabled() is false, warnings whose Urgency equals a string-table
                        // value, ignoring case, are skipped; a null Urgency is never filtered
                        // here.
                        if (!j.IsEnabled() && i.Urgency != null && i.Urgency.Equals(StringTable.asa(549082802), StringComparison.OrdinalIgnoreCase))
                            continue;

                        // Each matching selection enqueues its own alarm, so a warning matching
                        // two selections produces two alarms. The warning is passed both inside
                        // the variables container and on its own.
                        TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(j.AlarmSettings,
                            new object[]
                            {
                            new RootContainerVariablesCollection(i, i.UtcTimestamp, i.Description, String.Empty),
                            i
                            }
                            ));
                    }
                }
            }
        }


        // Edit event source
        public DialogResult EditEventSource(IEventSourceSettings a)
        {
            var e = (WarningSelection)a;

            // The ids are captured before the dialog opens, so they can be compared with the
            // selection's ids afterward.
            var oldRegions = e.GetSourceIds();

            Form i;
            // AnyRegion opens the all-warnings form; CertainRegion and every other mode open the
            // regions form.
            switch (controller.GetServiceMode())
            {
                case ServiceMode.CertainRegion:
                    i = new Gui.EditWeatherRegionsWarningFrm(controller, e);
                    break;
                case ServiceMode.AnyRegion:
                    i = new Gui.EditAllWeatherWarningFrm(controller, e);
                    break;
                default:
                    i = new Gui.EditWeatherRegionsWarningFrm(controller, e);
                    break;
            }
            var result = i.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The store is updated only on OK. For example, old ids {1,2} and new ids {2,3}
                // remove 1 and add 3.
                ArrayEx.Differences(oldRegions, e.GetSourceIds(), out var removedRegions, out var addedRegions);

                if (removedRegions != null && removedRegions.Length > 0)
                    controller.GetWarningStore().RemoveObservedIds(removedRegions);
                if (addedRegions != null && addedRegions.Length > 0)
                    controller.GetWarningStore().AddObservedIds(addedRegions);
            }

            return result;
        }

        // Create new event source
        public IEventSourceSettings CreateEventSource(IAlarmSettings a)
        {
            // Unlike the storage-based overload, this one registers no observed ids with the
            // store.
            WarningSelection e = new WarningSelection(this, a);
            lock (selections)
            {
                selections.Add(e);
            }
            return e;
        }

        // Create event source for a given id
        public IEventSourceSettings CreateEventSource(IAlarmSettings a, IBosMonConfigurationStorage e)
        {
            var i = new WarningSelection(this, a, e);
            if (i.GetSourceIds() != null && i.GetSourceIds().Length > 0)
                controller.GetWarningStore().AddObservedIds(i.GetSourceIds());
            lock (selections)
            {
                selections.Add(i);
            }

            return i;
        }

        // Delete event source
        public void DeleteEventSource(IEventSourceSettings a)
        {
            WarningSelection e = (WarningSelection)a;

            // Ids are unregistered from the store before the selection leaves the list.
            if (e.GetSourceIds() != null && e.GetSourceIds().Length > 0)
                controller.GetWarningStore().RemoveObservedIds(e.GetSourceIds());

            lock (selections)
            {
                selections.Remove(e);
            }
        }
    }
}
