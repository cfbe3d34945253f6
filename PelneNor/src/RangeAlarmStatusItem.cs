/*
 * Keeps a status-bar icon that summarizes the states of the range-alarm handlers of a
 * TelegramAlarmRouter. Attach subscribes to the router's alarm events and handler-collection
 * changes. Each event posts info messages to the host, recomputes the worst state and the tooltip,
 * then refreshes the icon on the main form's UI thread. The icon is registered with the host only
 * while attached and while the combined state is not None. Clicking the icon opens or closes an
 * overview form placed next to it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using PelneNor.Gui;
using PelneNor.RangeAlarm;

internal sealed class RangeAlarmStatusItem {
    private readonly IRangeAlarmEventProcessor _processor;

    private readonly ToolStripStatusLabel _notificationIcon;

    private RangeAlarmOverviewFrm _overviewFrm;

    private Form _mainForm;

    private bool _startPluginCalled;

    /// <summary>
    /// The lock keeps _highestState and _toolTipText consistent with each other when recalculations
    /// overlap.
    /// </summary>
    private RANGE_ALARM_STATE _highestState = RANGE_ALARM_STATE.None;
    private string _toolTipText = string.Empty;
    private readonly object _toolTipTextSync = new object();

    public RangeAlarmStatusItem(WaveDemodController controller, TelegramAlarmRouter router) {
        if (controller == null || router == null) {
            throw new BosMonArgumentNullException();
        }

        // Throws if the host has no main form, because the form is needed to position the overview
        // and to marshal icon updates to the UI thread.
        _mainForm = BosMon.Instance.Host.GetMainFrm() ?? throw new BosMonInternalException();

        _processor = router;

        // Create the notification icon, which is initially hidden.
        _notificationIcon = new ToolStripStatusLabel(ImageResources.GetBitmap11()) {
            ImageAlign = ContentAlignment.MiddleLeft,
            BorderSides = ToolStripStatusLabelBorderSides.Right,
            BorderStyle = Border3DStyle.Etched
        };
        _notificationIcon.Click += (sender, args) => {
            // A second click while the overview is visible closes it instead of opening another
            // one.
            if (_overviewFrm != null && _overviewFrm.Visible) {
                _overviewFrm.Close();
                return;
            }

            _overviewFrm = new RangeAlarmOverviewFrm();
            // Example: main form at (100, 50) with client height 600, icon X 300, overview client
            // width 200 and height 150 gives (100+300-200, 50+600-150-1) = (200, 499).
            _overviewFrm.Location = new Point(
                _mainForm.Location.X + _notificationIcon.Bounds.Location.X - _overviewFrm.ClientSize.Width,
                _mainForm.Location.Y + _mainForm.ClientSize.Height - _overviewFrm.Height - 1);
            _overviewFrm.Show();
        };
    }

    private delegate void RefreshCallback();

    public void Attach() {
        _processor.RangeAlarmEvent += OnRangeAlarmEvent;
        _processor.Handlers.CollectionChanged += Handlers_CollectionChanged;

        // The flag is set before the refresh so the icon can be registered at once if a handler
        // already has a state.
        _startPluginCalled = true;

        RecalculateHighestState();
        AdjustNotificationIcon();
    }

    public void Detach() {
        _processor.RangeAlarmEvent -= OnRangeAlarmEvent;
        _processor.Handlers.CollectionChanged -= Handlers_CollectionChanged;

        // The flag is cleared first so the following refresh unregisters the icon if it is shown.
        _startPluginCalled = false;

        RecalculateHighestState();
        AdjustNotificationIcon();
    }

    private void Handlers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs<IRangeAlarmHandler> args) {
        try {
            switch (args.Action) {
                case NotifyCollectionChangedAction.Add:
                    // Handlers without a telegram source are skipped silently. Any other action
                    // posts no message but still triggers the recalculation below.
                    foreach (var handler in args.NewItems) {
                        if (handler.TryGetTelegramSource(out var telegramSource)) {
                            BosMon.Instance.Host.AddMessage(MessageType.Info,
                                ResourceStrings.GetString(1302180307) + telegramSource.SourceDescription + ResourceStrings.GetString(1302180335));
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var handler in args.OldItems) {
                        if (handler.TryGetTelegramSource(out var telegramSource)) {
                            BosMon.Instance.Host.AddMessage(MessageType.Info,
                                ResourceStrings.GetString(1302180307) + telegramSource.SourceDescription + ResourceStrings.GetString(1302180241));
                        }
                    }
                    break;
            }

            RecalculateHighestState();
            AdjustNotificationIcon();
        } catch (Exception ex) {
            // Errors are logged rather than rethrown, so a failure here does not reach the code
            // that raised the collection change.
            BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302180225), ResourceStrings.GetString(1302180269) + ex.Message + ResourceStrings.GetString(1302171067) + ex.StackTrace);
        }
    }

    private void RecalculateHighestState() {
        lock (_toolTipTextSync) {
            string message = string.Empty;
            RANGE_ALARM_STATE state = RANGE_ALARM_STATE.None;
            int alarmUnknown = 0, alarmOk = 0, alarmFailed = 0;

            var handlers = _processor.Handlers.ToArray();
            for (int i = 0; i < handlers.Length; i++) {
                // Ranking is Failed over Unknown over Ok over None. For example, Ok, Unknown, Ok
                // gives Unknown with 1 unknown and 2 ok, and any Failed wins regardless of order.
                // Handlers in state None are not counted.
                switch (handlers[i].AlarmState) {
                    case RANGE_ALARM_STATE.Failed:
                        alarmFailed += 1;
                        state = RANGE_ALARM_STATE.Failed;
                        break;
                    case RANGE_ALARM_STATE.Unknown:
                        alarmUnknown += 1;
                        if (state != RANGE_ALARM_STATE.Failed) {
                            state = RANGE_ALARM_STATE.Unknown;
                        }
                        break;
                    case RANGE_ALARM_STATE.Ok:
                        alarmOk += 1;
                        if (state == RANGE_ALARM_STATE.None) {
                            state = RANGE_ALARM_STATE.Ok;
                        }
                        break;
                }
            }

            // Segments are appended in the order unknown, ok, failed, and each one ends with the
            // same separator string.
            if (alarmUnknown > 0) {
                message = message + ResourceStrings.GetString(1302179932) + GetNumSelectionText(alarmUnknown) + ResourceStrings.GetString(1302170696);
            }
            if (alarmOk > 0) {
                message = message + ResourceStrings.GetString(1302179911) + GetNumSelectionText(alarmOk) + ResourceStrings.GetString(1302170696);
            }
            if (alarmFailed > 0) {
                message = message + ResourceStrings.GetString(1302179945) + GetNumSelectionText(alarmFailed) + ResourceStrings.GetString(1302170696);
            }

            if (message.Length > 0) {
                // Drops the last two characters of the joined text. With no counted handlers the
                // tooltip becomes empty.
                _toolTipText = message.Substring(0, message.Length - 2);
            } else {
                _toolTipText = string.Empty;
            }

            _highestState = state;
        }
    }

    private static string GetNumSelectionText(int count) {
        string resStr = count.ToString();
        // Count 1 takes one suffix and every other count takes the other; callers only pass counts
        // above zero.
        switch (count) {
            case 1:
                resStr += ResourceStrings.GetString(1302179850);
                break;

            default:
                resStr += ResourceStrings.GetString(1302179868);
                break;
        }
        return resStr;
    }

    private void OnRangeAlarmEvent(object sender, RangeAlarmEventArgs args) {
        try {
            // A sender that is not an IRangeAlarmHandler makes the cast throw, and the catch logs
            // it. A message is posted only when the handler has a telegram source, but the state
            // is recalculated either way.
            if (((IRangeAlarmHandler)sender).TryGetTelegramSource(out var source)) {
                switch (args.State) {
                    case RANGE_ALARM_STATE.Unknown:
                        BosMon.Instance.Host.AddMessage(MessageType.Info, ResourceStrings.GetString(1302179897) + source.SourceDescription + ResourceStrings.GetString(1302180055));
                        break;
                    case RANGE_ALARM_STATE.Failed:
                        BosMon.Instance.Host.AddMessage(MessageType.Info, ResourceStrings.GetString(1302179897) + source.SourceDescription + ResourceStrings.GetString(1302180088));
                        break;
                    case RANGE_ALARM_STATE.Ok:
                        BosMon.Instance.Host.AddMessage(MessageType.Info, ResourceStrings.GetString(1302179897) + source.SourceDescription + ResourceStrings.GetString(1302180067));
                        break;
                }
            }
            RecalculateHighestState();
            AdjustNotificationIcon();
        } catch (Exception ex) {
            BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302179991), ResourceStrings.GetString(1302173218) + ex.Message);
        }
    }

    private void AdjustNotificationIcon() {
        // Off the UI thread the method queues itself through BeginInvoke and returns at once, so
        // the icon changes asynchronously.
        if (_mainForm.InvokeRequired) {
            _mainForm.BeginInvoke(new RefreshCallback(AdjustNotificationIcon));
            return;
        }

        try {
            switch (_highestState) {
                case RANGE_ALARM_STATE.Ok:
                    _notificationIcon.Image = ImageResources.GetBitmap10();
                    break;

                case RANGE_ALARM_STATE.Unknown:
                case RANGE_ALARM_STATE.None:
                    _notificationIcon.Image = ImageResources.GetBitmap11();
                    break;

                case RANGE_ALARM_STATE.Failed:
                    _notificationIcon.Image = ImageResources.GetBitmap09();
                    break;

                default:
                    break;
            }
            _notificationIcon.ToolTipText = _toolTipText;

            // A null Owner is taken to mean the icon is not in the status bar. It is added only
            // while attached with some handler in a state, and removed when either condition stops
            // holding.
            if (_notificationIcon.Owner == null && _highestState != RANGE_ALARM_STATE.None && _startPluginCalled) {
                // We need to insert the entry
                BosMon.Instance.Host.RegisterStatusItem(1, _notificationIcon);
            } else if (_notificationIcon.Owner != null) {
                if (_highestState == RANGE_ALARM_STATE.None || !_startPluginCalled) {
                    // We need to remove the entry
                    BosMon.Instance.Host.UnRegisterStatusItem(_notificationIcon);
                }
            }
        } catch (Exception ex) {
            // Errors are shown to the user in an error box instead of being thrown back to the
            // event source.
            BosMon.Gui.BosMonErrorBox.Show(ex);
        }
    }
}
