/*
 * Provides the talk-group switching action to the action registry: it creates or loads
 * ControlDeviceActionConfiguration objects, opens their edit dialog, and runs them. ExecuteAction
 * starts the work on the thread pool and returns at once. ExecuteActionAsync finds the configured
 * source through the Tetra event processor and asks that port's device to switch group. Switching
 * errors are shown as host messages, while other faults in the task reach the log.
 */
using System;
using System.Threading.Tasks;

using BosMon;
using BosMon.Log;
using BosMon.Utils;

using TelegramsEvents.Prefs;
using TelegramsEvents.Actions;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using BosMon.Data;
using BosMon.Prefs;
using BosMon.Data.Variables;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using TelegramsEvents;
using TetraInput;
using TetraInput.Models;
using TetraEvents.Prefs;
using TetraEvents.Gui;

namespace TetraEvents.Provider
{
    class ControlDeviceActionProvider : IActionProvider, IDisposable
    {
        public string Name => "Gruppe umschalten";

        public string Description => "Gruppe umschalten";

        public string Category => "Tetra";

        public Image Image => Properties.Resources.switch_group_24x24;

        /// <summary>
        /// Derived from the hash code of a fixed string; the configuration classes save this number
        /// with each action, so it has to come out the same on every run.
        /// </summary>
        public static int ActionId => "Control Device".GetHashCode();

        /// <summary>
        /// The explicit interface member forwards to the static one, so the registry and the
        /// configuration classes see the same id.
        /// </summary>
        int IActionProvider.ActionId
        {
            get => ActionId;
        }

        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
            return new ControlDeviceActionConfiguration(this);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            return new ControlDeviceActionConfiguration(this, storage);
        }

        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            // The caller does not wait for the task, and with CancellationToken.None the switch
            // cannot be cancelled.
            Task.Run(async () => await ExecuteActionAsync(
                alarmEvent,
                (ControlDeviceActionConfiguration)actionSettings,
                description,
                args,
                CancellationToken.None
            ).ConfigureAwait(false)).ContinueWith(t =>
            {
                // Runs only when the task faulted, that is for exceptions thrown outside the try
                // block, such as a settings object of the wrong type failing the cast.
                BosMonLog.WriteException(LogSeverity.Error, "TetraEvents", nameof(ExecuteAction), t.Exception);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public async Task ExecuteActionAsync(AlarmEvent alarmEvent, ControlDeviceActionConfiguration configuration, string description, AlarmEventArgs args, CancellationToken cancellationToken)
        {
            if (!configuration.Enabled) return;

            var processor = Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraEventProcessor");

            // An unknown SourceId or a source that is not an ITetraPort ends the action silently,
            // with no message.
            if (!processor.Sources.TryGetValue(configuration.SourceId, out var source) || !(source is ITetraPort tetraPort)) return;

            Instance.Host.AddMessage(MessageType.Info, $"Wechsle Tetra-Rufgruppe an Gerät {tetraPort.SourceDescription}.");

            try
            {
                await tetraPort.Device.SwitchGroupAsync(
                    (OPERATION_MODE)configuration.Mode,
                    configuration.Gtsi,
                    cancellationToken);
            }
            catch(Exception ex)
            {
                // Caught errors are reported at Info level and not rethrown, so they never reach
                // the faulted-task log.
                Instance.Host.AddMessage(MessageType.Info, $"Fehler beim Wecheln der Tetra-Rufgruppe an Gerät {tetraPort.SourceDescription}: {ex.Message}");
            }
        }

        public void Dispose()
        {
        }

        public DialogResult EditAction(IActionSettings item)
        {
            // item must be a ControlDeviceActionConfiguration, otherwise the cast throws
            // InvalidCastException; the dialog is shown modally.
            var actionSettings = new ControlDeviceDlg((ControlDeviceActionConfiguration)item);

            return actionSettings.ShowDialog();
        }

        public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
        {
        }
    }
}
