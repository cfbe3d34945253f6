/*
 * Shows one vehicle's status on a SlidingTogglePanel and lets the user submit new statuses from
 * it. The constructor wires panel clicks, vehicle modifications and description changes to
 * handlers, then renders the label, the "from" number and the "to" number. Status changes are
 * marshalled onto the host form's thread: a going-from status refreshes the primary side,
 * optionally highlighted, and any other direction refreshes the secondary side. After that,
 * listeners registered through AddStatusListener are notified. A highlight is undone by a
 * DelayedStatusReset queued in the window catalog. ColoredStatusItem pairs a name with fore and
 * back colours in a colon-separated text form.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using VehicleStatusManager;
using VehicleStatusManager.Models;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class VehicleStatusView : IDisposable
{
    #region Fields

    /// <summary>
    /// Panel rendered by this view; its Tag points back here. It is set to null once the view is
    /// disposed.
    /// </summary>
    protected SlidingTogglePanel view;
    protected IVehicleWithStatus vehicle;
    /// <summary>
    /// Captured once in the constructor, and handlers are attached to and removed from this
    /// instance. GetRowText reads vehicle.Description afresh instead.
    /// </summary>
    protected IDescription description;
    protected MdiFormSettings settings;

    protected MainForm host;
    /// <summary>
    /// Set by Dispose; DelayedStatusReset checks it so a pending reset does nothing on a disposed
    /// view.
    /// </summary>
    protected bool disposed;

    /// <summary>
    /// Multicast listener list, changed only through the compare-and-swap loops below so concurrent
    /// add and remove calls never lose an update.
    /// </summary>
    private EventHandler<VehicleStatusEventArgs> statusEvent;
    /// <summary>
    /// Static, so the first successful lookup is shared by every view.
    /// </summary>
    protected static ITelegramEventProcessor telegramProcessor;

    #endregion

    /// <summary>
    /// Constructs a view for a vehicle and attaches event handlers to the panel, the vehicle and its description
    /// </summary>
    public VehicleStatusView(IVehicleStatusEventProcessor processor, MainForm host,
        IVehicleWithStatus vehicle, MdiFormSettings settings
    )
    {
        // Host, vehicle and settings are required; a null for any of them aborts construction with
        // an exception.
        this.host = host ?? throw new BosMonArgumentNullException();
        this.vehicle = vehicle ?? throw new BosMonArgumentNullException();
        this.settings = settings ?? throw new BosMonArgumentNullException();

        description = this.vehicle.Description;

        // Tag = this lets code that only holds the panel find its view.
        view = new SlidingTogglePanel() { Tag = this };

        // Paired with ProductInfo.RemoveWindow in DetachInstanceHandlers.
        ProductInfo.RegisterWindow(this);

        // Attach event handlers
        view.AddPrimaryClick(new System.EventHandler(this.Handle_FromStatusMouseClick));
        // Primary side picks a going-from status, secondary side a going-to status, and a label
        // double click opens the details or history dialog.
        view.AddSecondaryClick(new System.EventHandler(this.Handle_ToStatusMouseClick));
        view.AddLabelDoubleClick(new System.EventHandler(this.Handle_MouseClick));

        this.vehicle.OnModified += new VehicleStatusEvenHandler(this.Handle_VehicleStatusModified);
        if (description != null)
            description.ItemModified += new EventHandler<DescriptionItemModifiedEventArgs>(this.Handle_VehicleDescriptionModified);

        // RefreshLayout already ends by calling both refresh methods, so the next two calls repeat
        // that work.
        RefreshLayout();

        RefreshDisplayLocation(false);
        RefreshDisplayState(false);
    }

    /// <summary>
    /// Reads the current delegate, builds the combined one and stores it only if the field still
    /// holds what was read; if another thread changed it meanwhile, the loop retries from the value
    /// it saw.
    /// </summary>
    public void AddStatusListener(EventHandler<VehicleStatusEventArgs> a)
    {
        EventHandler<VehicleStatusEventArgs> handler = statusEvent;
        EventHandler<VehicleStatusEventArgs> handler2;
        do
        {
            handler2 = handler;
            EventHandler<VehicleStatusEventArgs> value = (EventHandler<VehicleStatusEventArgs>)Delegate.Combine(handler2, a);
            handler = Interlocked.CompareExchange(ref statusEvent, value, handler2);
        }
        while (handler != handler2);
    }

    /// <summary>
    /// Same retry loop as AddStatusListener; Delegate.Remove leaves the list unchanged if the
    /// handler is absent and yields null when the last one goes.
    /// </summary>
    public void RemoveStatusListener(EventHandler<VehicleStatusEventArgs> a)
    {
        EventHandler<VehicleStatusEventArgs> handler = statusEvent;
        EventHandler<VehicleStatusEventArgs> handler2;
        do
        {
            handler2 = handler;
            EventHandler<VehicleStatusEventArgs> value = (EventHandler<VehicleStatusEventArgs>)Delegate.Remove(handler2, a);
            handler = Interlocked.CompareExchange(ref statusEvent, value, handler2);
        }
        while (handler != handler2);
    }

	/// <summary>
	/// Returns the vehicle associated with this window
	/// </summary>
	public IVehicleWithStatus GetVehicle()
	{
		return vehicle;
	}

	/// <summary>
	/// Returns the panel associated with this window
	/// </summary>
	public SlidingTogglePanel GetView()
	{
		return view;
	}

	/// <summary>
	/// Gets the telegram event processor instance (cached)
	/// </summary>
	private ITelegramEventProcessor GetTelegramEventProcessor()
    {
        // A null result is not cached, so the lookup is tried again on the next call.
        if (telegramProcessor == null)
            telegramProcessor = Instance.Host
                .GetEventProcessor<ITelegramEventProcessor>(BosMonCore.Properties.Resources.BosMonPlugin_TelegramEventProcessorName);

        return telegramProcessor;
    }

    /// <summary>
    /// Returns the processor ID of the simulation source, and throws an exception otherwise
    /// </summary>
    private int GetSimulationSourceId()
    {
		// Returns the Id of the first source, in the order Sources enumerates them, that
		// implements IStatusTelegramSource.
		foreach (var sc in GetTelegramEventProcessor().Sources)
        {
            if (sc is IStatusTelegramSource source)
            {
                return source.Id;
            }
        }

        // The click handlers call this only after the user confirmed a dialog, so the exception
        // surfaces from the click handler.
        throw new BosMonNotFoundException(Plugin.Resources.VehicleWindow_SimulationSourceNotFound);
    }

    /// <summary>
    /// Modifies the view with the latest options
    /// </summary>
    public void RefreshLayout()
    {
        // Settings flags: bit 0 forces swapping, bits 1-2 form a left field and bits 3-4 a right
        // field. A field equal to 1 also swaps, and a nonzero left field wins over the right.
        // Example: flags 10 gives (10>>1)&3 = 1 and (10>>3)&3 = 1, so the panel is swapped and
        // uses the left layout. Flags 4 gives a left field of 2, so it uses the left layout
        // unswapped.
        view.Font = settings.GetFont();

        // Two rows are joined with CRLF so the label shows them on separate lines.
        if (settings.GetSecondaryRow() == MdiFormSettings.ROWS.None)
            view.SetLabelText(GetRowText(settings.GetPrimaryRow()));
        else
            view.SetLabelText($"{GetRowText(settings.GetPrimaryRow())}\r\n{GetRowText(settings.GetSecondaryRow())}");

        view.SetSwapped((settings.GetFlags() & 1) == 1
            || (settings.GetFlags() >> 1 & 3) == 1
            || (settings.GetFlags() >> 3 & 3) == 1);

        if ((settings.GetFlags() >> 1 & 3) > 0)
            view.SetLayout(SlidingTogglePanel.PanelLayout.Left);
        else if ((settings.GetFlags() >> 3 & 3) > 0)
            view.SetLayout(SlidingTogglePanel.PanelLayout.Right);
        else
            view.SetLayout(SlidingTogglePanel.PanelLayout.Center);

        RefreshDisplayLocation(false);
        RefreshDisplayState(false);
    }

	/// <summary>
	/// Shows the latest vehicle status highlighted
	/// </summary>
	public void ShowLatestStatus()
    {
        // Highlighted refresh; the highlight is later reset through the queued DelayedStatusReset.
        RefreshDisplayLocation(true);
    }

    /// <summary>
    /// Releases all instance event handlers for the window
    /// </summary>
    private void DetachInstanceHandlers()
    {
        // Mirrors the constructor's attachments. The vehicle and description events are removed
        // with fresh delegates, which match the added ones because delegate equality compares
        // target and method.
        view.RemovePrimaryClick(new System.EventHandler(this.Handle_FromStatusMouseClick));
        view.RemoveSecondaryClick(new System.EventHandler(this.Handle_ToStatusMouseClick));
        view.RemoveLabelDoubleClick(new System.EventHandler(this.Handle_MouseClick));

        vehicle.OnModified -= new VehicleStatusEvenHandler(this.Handle_VehicleStatusModified);
        if (description != null)
            description.ItemModified -= new EventHandler<DescriptionItemModifiedEventArgs>(this.Handle_VehicleDescriptionModified);

        // After this the refresh methods must not run, since they dereference view.
        view.Dispose(); view = null;

		ProductInfo.RemoveWindow(this);
    }

    /// <summary>
    /// Ensures the specified context menu does not go partially off screen, adjusting the origin if necessary
    /// </summary>
    private Point EnsureContextMenuOnScreen(Point origin, Form f)
    {
        // Moves the dialog to the left of or above the cursor when it would overflow the working
        // area's width or height, but only if the flipped origin stays non-negative. Example: X
        // 1800, width 300, area width 1920 gives 2100 > 1920, so X becomes 1500.
        var newOrigin = origin;
        Rectangle workingArea = Screen.GetWorkingArea(f);
        Size size = f.Size;
        if (origin.X + size.Width > workingArea.Width
            && origin.X - size.Width >= 0)
            newOrigin.X = origin.X - size.Width;

        if (origin.Y + size.Height > workingArea.Height
            && origin.Y - size.Height >= 0)
            newOrigin.Y = origin.Y - size.Height;

        return newOrigin;
    }

    private void Handle_MouseClick(object sender, EventArgs e)
    {
        // No modifier selects the primary mode and Control alone the secondary mode. Any other
        // combination, such as Shift, leaves None and nothing opens.
        ClickAction a = ClickAction.None;

        if (Control.ModifierKeys == Keys.None)
            a = WindowController.Current().GetLayoutSettings().GetPrimaryMode();
        else if (Control.ModifierKeys == Keys.Control)
            a = WindowController.Current().GetLayoutSettings().GetSecondaryMode();

        // Details is tested first, so when both flags are set only the details dialog opens.
        if ((a & ClickAction.DetailsWindow) == ClickAction.DetailsWindow)
        {
            var TDD = new TelegramsWindow.Gui.TelegramDetailsDlg(vehicle.Address, vehicle.Status1, true);
            TDD.Location = EnsureContextMenuOnScreen(Cursor.Position, TDD);
            TDD.ShowDialog();
        }
        else if ((a & ClickAction.HistoryWindow) == ClickAction.HistoryWindow)
        {
            var df = new TelegramHistoryForm(settings, this);
            df.Location = EnsureContextMenuOnScreen(Cursor.Position, df);
            df.ShowDialog();
        }
    }

    /// <summary>
    /// Keeps the last four characters and puts a dash after the first two of them, e.g. "12345678"
    /// becomes "56-78". Three characters give "1-23", and shorter text comes back unchanged.
    /// </summary>
    private static string AddDividers4(string text)
    {
        int textLen = text.Length;

        if (textLen >= 4)
            return new String(new char[] { text[textLen - 4], text[textLen - 3], '-', text[textLen - 2], text[textLen - 1] });
        else if (textLen >= 3)
            return new String(new char[] { text[textLen - 3], '-', text[textLen - 2], text[textLen - 1] });
        else
            return text;
    }

    /// <summary>
    /// Keeps the last five characters as two, two and one, split by dashes: "1234567" gives
    /// "34-56-7". Shorter inputs give "1-23-4", "12-3" and "1-2" for four, three and two
    /// characters. A single character is returned as is.
    /// </summary>
    private static string AddDividers5(string text)
    {
        int textLen = text.Length;

        if (textLen >= 5)
            return new String(new char[] { text[textLen - 5],
				text[textLen - 4], '-',
				text[textLen - 3], text[textLen - 2], '-', text[textLen - 1] });
        else if (textLen >= 4)
            return new String(new char[] { text[textLen - 4], '-',
				text[textLen - 3], text[textLen - 2], '-', text[textLen - 1] });
		else if (textLen >= 3)
            return new String(new char[] { text[textLen - 3],
				text[textLen - 2], '-', text[textLen - 1] });
		else if (textLen >= 2)
	        return new String(new char[] { text[textLen - 2], '-', text[textLen - 1] });
		else
            return text;
    }

	/// <summary>
	/// Determines the correct textual representation for the specified row
	/// </summary>
	private string GetRowText(MdiFormSettings.ROWS row)
    {
        // Description-based rows give an empty string when the vehicle has no description, except
        // Description and ShortDescription, which fall back to the address. Status-based rows read
        // Status1.
        switch (row)
        {
            case MdiFormSettings.ROWS.Address:
                return vehicle.Address;
			case MdiFormSettings.ROWS.Last4OfAddress:
				return AddDividers4(vehicle.Address);
			case MdiFormSettings.ROWS.Last5OfAddress:
				return AddDividers5(vehicle.Address);

			case MdiFormSettings.ROWS.None:
                return string.Empty;
            case MdiFormSettings.ROWS.Location:
                if (vehicle.Description == null) return string.Empty;
                return vehicle.Description.GetDisplayLocation();

            case MdiFormSettings.ROWS.Site:
                if (vehicle.Description == null) return string.Empty;
                return vehicle.Description.Site;

            case MdiFormSettings.ROWS.Description:
                if (vehicle.Description == null) return vehicle.Address;
                return vehicle.Description.GetDisplayLongDescription();

            case MdiFormSettings.ROWS.ShortDescription:
                if (vehicle.Description == null) return vehicle.Address;
                return vehicle.Description.GetDisplayShortDescription();

            case MdiFormSettings.ROWS.Status:
                if (vehicle.Status1 == null) return string.Empty;
                // The extension slot at the descriptions plugin's index must hold a
                // StatusDescription; anything else yields an empty row.
                if (vehicle.Status1.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] is StatusDescription sd)
                    return sd.GetDisplayLongDescription();
                else
                    return string.Empty;

            case MdiFormSettings.ROWS.ShortStatus:
                if (vehicle.Status1 == null) return string.Empty;
                if (vehicle.Status1.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] is StatusDescription sd2)
                    return sd2.GetDisplayShortDescription();
                else
                    return string.Empty;

            case MdiFormSettings.ROWS.DateTime:
                if (vehicle.Status1 == null) return string.Empty;
                // Timestamp is treated as DateTime ticks and formatted with the configured time
                // format.
                return new DateTime(vehicle.Status1.Timestamp).ToString(settings.GetTimeFormat());

            case MdiFormSettings.ROWS.VehicleType:
                if (vehicle.Description == null) return string.Empty;
                return vehicle.Description.VehicleType;

            case MdiFormSettings.ROWS.ExternalId:
                if (vehicle.Description == null) return string.Empty;
                return vehicle.Description.ExternalId;

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Generates a time string for a vehicle state
    /// </summary>
    private static string GetTimeString(StatusTelegram st)
    {
		// Flag value 2 takes precedence and replaces the time with a fixed marker. Flag value 4,
		// which the click handlers set, adds an "I" prefix. Example: flags 4 at 08:05 gives "[I
		// 08:05".
		if ((st.Flags & 2u) > 0u)
            return "[MAX BLEEP] ";
		else if ((st.Flags & 4u) > 0u)
            return "[I " + new DateTime(st.Timestamp).ToString("HH:mm");
		else
            return "[" + new DateTime(st.Timestamp).ToString("HH:mm");
    }

    /// <summary>
    /// Determines whether a status is a previous status that should be ignored
    /// </summary>
    public static bool IsIgnored(StatusTelegram st)
    {
        // Going-from statuses are checked against the from list and every other direction against
        // the to list.
        if (st.Direction == StatusTelegram.DIRECTION.GoingFrom)
        {
            return VehicleStatusManagerPlugin.IgnoreFromVehicleStates.Contains(st.Status);
        }
        else
        {
            return VehicleStatusManagerPlugin.IgnoreToVehicleStates.Contains(st.Status);
        }
    }

	/// <summary>
	/// Updates the view to display the latest vehicle location
	/// </summary>
	/// <param name="bleep">Highlights the view and schedules its reset when true</param>
	public void RefreshDisplayLocation(bool bleep)
    {
        // Acts only on a going-from Status1 that is not ignored and whose status text parses as an
        // integer. The number is shown padded to four digits, e.g. 7 as "0007".
        StatusTelegram st = vehicle.Status1;
        if (st == null || st.Direction != StatusTelegram.DIRECTION.GoingFrom)
            return;

        if (IsIgnored(st))
            return;

        // Convert status into a number
        if (!int.TryParse(StatusTelegram.StatusToString(st.Status), out int oldstatus))
            return;

        if (bleep)
        {
            // Highlight colours are applied and a reset is queued at now plus 5,000,000 ticks,
            // which is half a second at 100 ns per tick. The reset calls this method with false.
            view.BackColor = settings.GetHighlightSection().GetBackColor();
            view.ForeColor = settings.GetHighlightSection().GetForeColor();
            view.SetPrimaryText(oldstatus.ToString("0000"));
            host.GetServices().GetWindowCatalog().Enqueue(new DelayedStatusReset(this, DateTime.Now.Ticks + 5000000L));
        }
        else
        {
            // Colours come from the status description extension; an empty colour falls back to
            // the system control colours. Without that extension the current colours are kept.
            if (vehicle.Status1.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] is VehicleWithStatusDescription vd)
            {
                Color backColor = vd.StatusDescription.BackColor;
                view.BackColor = !backColor.IsEmpty ? vd.StatusDescription.BackColor : SystemColors.Control;
                Color foreColor = vd.StatusDescription.ForeColor;
                view.ForeColor = !foreColor.IsEmpty ? vd.StatusDescription.ForeColor : SystemColors.ControlText;
            }

            view.SetPrimaryText(oldstatus.ToString("0000"));
            view.SetPrimaryToolTip(GetTimeString(st));
        }

        // The label is rebuilt only when a row depends on the status or its time, since other rows
        // do not change with a new status.
        if (settings.GetPrimaryRow() == MdiFormSettings.ROWS.ShortStatus || settings.GetPrimaryRow() == MdiFormSettings.ROWS.Status
            || settings.GetSecondaryRow() == MdiFormSettings.ROWS.ShortStatus || settings.GetSecondaryRow() == MdiFormSettings.ROWS.Status
            || settings.GetPrimaryRow() == MdiFormSettings.ROWS.DateTime || settings.GetSecondaryRow() == MdiFormSettings.ROWS.DateTime)
        {
            if (settings.GetSecondaryRow() == MdiFormSettings.ROWS.None)
                view.SetLabelText(GetRowText(settings.GetPrimaryRow()));
            else
                view.SetLabelText(GetRowText(settings.GetPrimaryRow()) + "\r\n" + GetRowText(settings.GetSecondaryRow()));
        }
    }

	/// <summary>
	/// Updates the view to display the latest vehicle status
	/// </summary>
	public void RefreshDisplayState(bool bleep)
    {
        // Handles the secondary side: only a going-to Status2 that is not ignored and parses as an
        // integer is shown, padded to four digits. No colours are changed here.
        if (vehicle.Status2 == null || vehicle.Status2.Direction != StatusTelegram.DIRECTION.GoingTo || IsIgnored(vehicle.Status2))
            return;

        // Convert status into a number
        if (!int.TryParse(StatusTelegram.StatusToString(vehicle.Status2.Status), out int oldstatus))
            return;

        view.SetSecondaryText(oldstatus.ToString("0000"));
        view.SetSecondaryToolTip(GetTimeString(vehicle.Status2));
    }

    /// <summary>
    /// Handles clicking on a vehicle - add a "FROM" status
    /// </summary>
    private void Handle_FromStatusMouseClick(object sender, EventArgs e)
    {
        // Nothing happens until the vehicle has a Status1. The dialog preselects its number, or 0
        // when the status text is not numeric.
        if (vehicle.Status1 != null)
        {
            int initialIndex;
            if (!int.TryParse(StatusTelegram.StatusToString(vehicle.Status1.Status), out initialIndex))
                initialIndex = 0;

            OptionSelectForm dlg = new OptionSelectForm(settings.GetChannelSections(), VehicleStatusManagerPlugin.IgnoreFromVehicleStates, initialIndex);
            dlg.Location = EnsureContextMenuOnScreen(Cursor.Position, dlg);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The new telegram gets a unique timestamp, the vehicle's address, the going-from
                // direction and flags 4. Its source id is that of the status source and its status
                // is the index chosen in the dialog.
                long timestamp = Instance.Host.GetEventProcessor<ITelegramEventProcessor>(BosMonCore.Properties.Resources.BosMonPlugin_TelegramEventProcessorName).GetUniqueTimestamp();
                string address = vehicle.Address;
                StatusTelegram.DIRECTION direction = StatusTelegram.DIRECTION.GoingFrom;
                uint flagsFromSource = 4;
                // May throw BosMonNotFoundException when no status telegram source is registered.
                int processorId = GetSimulationSourceId();
                int newStatus = dlg.GetSelectedIndex();

                StatusTelegram st = new StatusTelegram(timestamp, address, direction, flagsFromSource, processorId,
                    StatusTelegram.StatusFromString(newStatus.ToString()), null);
                GetTelegramEventProcessor().NewEvent(this, new TelegramEventArgs(st));
            }
        }
    }

    /// <summary>
    /// Handles clicking on a vehicle - add a "TO" status
    /// </summary>
    private void Handle_ToStatusMouseClick(object sender, EventArgs e)
    {
        // Same flow as the from handler, but it requires Status2, offers no channel sections and
        // sends a going-to telegram.
        if (vehicle.Status2 != null)
        {
            int initialIndex;
            if (!int.TryParse(StatusTelegram.StatusToString(vehicle.Status2.Status), out initialIndex))
                initialIndex = 0;

            OptionSelectForm dlg = new OptionSelectForm(null, VehicleStatusManagerPlugin.IgnoreToVehicleStates, initialIndex);
            dlg.Location = EnsureContextMenuOnScreen(Cursor.Position, dlg);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                long timestamp = Instance.Host.GetEventProcessor<ITelegramEventProcessor>(BosMonCore.Properties.Resources.BosMonPlugin_TelegramEventProcessorName).GetUniqueTimestamp();
                string address = vehicle.Address;
                StatusTelegram.DIRECTION direction = StatusTelegram.DIRECTION.GoingTo;
                uint flagsFromSource = 4;
                int processorId = GetSimulationSourceId();
                int newStatus = dlg.GetSelectedIndex();

                StatusTelegram st = new StatusTelegram(timestamp, address, direction, flagsFromSource, processorId,
                    StatusTelegram.StatusFromString(newStatus.ToString()), null);
                GetTelegramEventProcessor().NewEvent(this, new TelegramEventArgs(st));
            }
        }
    }

    /// <summary>
    /// Notifies subscribers of a status update to this window
    /// </summary>
    private void HandleDescriptionChanged(VehicleStatusEventArgs e)
    {
		// Copying the field first means a concurrent removal between the null check and the call
		// cannot leave a null delegate to invoke.
		EventHandler<VehicleStatusEventArgs> handler = statusEvent;
        if (handler != null)
        {
            handler(this, e);
        }
    }

	/// <summary>
	/// Handle incoming telegrams
	/// </summary>
	private void Handle_VehicleStatusModified(object sender, VehicleStatusEventArgs e)
    {
        // May be raised off the UI thread, so each step uses the host form's synchronous Invoke
        // when needed.
        if (e.Status.Direction == StatusTelegram.DIRECTION.GoingFrom)
        {
            // Flag 0x10000000 suppresses the highlight; every other going-from status is
            // highlighted.
            if ((e.Status.Flags & 0x10000000u) > 0u)
            {
                if (host.GetHostForm().InvokeRequired)
                    host.GetHostForm().Invoke(new Action<bool>(RefreshDisplayLocation), false);
                else
                    RefreshDisplayLocation(false);
            }
            else
            {
                if (host.GetHostForm().InvokeRequired)
                    host.GetHostForm().Invoke(new Action<bool>(RefreshDisplayLocation), true);
                else
                    RefreshDisplayLocation(true);
            }
        }
        else
        {
            if (host.GetHostForm().InvokeRequired)
                host.GetHostForm().Invoke(new Action<bool>(RefreshDisplayState), false);
            else
                RefreshDisplayState(false);
        }

        // Listeners run after the view has been refreshed, on the host form's thread.
        if (host.GetHostForm().InvokeRequired)
            host.GetHostForm().Invoke(new Action<VehicleStatusEventArgs>(HandleDescriptionChanged), new object[] { e });
        else
            HandleDescriptionChanged(e);
    }

	private void Handle_VehicleDescriptionModified(object sender, EventArgs e)
	{
		// Any description change can alter the label rows, so the whole layout is rebuilt.
		if (host.GetHostForm().InvokeRequired)
			host.GetHostForm().Invoke(new Action(RefreshLayout));
		else
			RefreshLayout();
	}

    #region IDisposable
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // Repeated calls do nothing once disposed is set.
        if (!this.disposed)
        {
            if (disposing)
            {
                DetachInstanceHandlers();
            }

            this.disposed = true;
        }
    }
    #endregion

    /// <summary>
    /// Restores the normal display of a view once its highlight has run out
    /// </summary>
    private sealed class DelayedStatusReset : DeferredAction
    {
        /// <summary>
        /// Absolute DateTime.Now tick count at which the reset becomes due, reported by GetDueTime.
        /// </summary>
        private readonly long dueTicks;
        private readonly VehicleStatusView owner;

        public DelayedStatusReset(VehicleStatusView owner, long dueTicks)
        {
            this.dueTicks = dueTicks;
            this.owner = owner;
        }

        public void Execute()
        {
            // Returns early if the view was disposed while the reset waited in the queue.
            if (owner.disposed)
                return;

            // Off the UI thread, the method re-invokes itself on the host's thread, where the
            // disposed check runs again before the refresh.
            if (Instance.Host.InvokeRequired)
            {
                Instance.Host.Invoke(new Action(Execute));
                return;
            }

            // A non-highlight refresh restores the description colours and the tooltip.
            owner.RefreshDisplayLocation(false);
        }

        public long GetDueTime()
        {
            return dueTicks;
        }
    }
}

/// <summary>
/// Named value carrying a back and a fore colour.
/// </summary>
internal sealed class ColoredStatusItem : NamedValue
{
    private Color backColor;
    private Color foreColor;

    public ColoredStatusItem(string name, Color a, Color b) : base(name)
    {
        backColor = a;
        foreColor = b;
    }

    public Color GetBackColor()
    {
        return backColor;
    }

    public void SetBackColor(Color backColor)
    {
        this.backColor = backColor;
    }

    public Color GetForeColor()
    {
        return foreColor;
    }

    public void SetForeColor(Color foreColor)
    {
        this.foreColor = foreColor;
    }

    public static ColoredStatusItem Parse(string text)
    {
        // Expects exactly "name:fore:back", so a name containing a colon is rejected. Example:
        // "Fire:White:Red" gives name Fire, fore White and back Red.
        string[] tokens = text.Split(new char[] { ':' });
        if (tokens.Length != 3)
            throw new BosMonArgumentException();

#pragma warning disable IDE0017 // Simplify object initialization
        // The constructor takes the back colour first, hence token 2 before token 1.
        // Color.FromName gives a colour with an ARGB value of zero for a name that is not a
        // predefined colour.
        var obj = new ColoredStatusItem(tokens[0], Color.FromName(tokens[2]), Color.FromName(tokens[1]));
#pragma warning restore IDE0017 // Simplify object initialization

        return obj;
    }

    public string ToString2()
    {
        string[] values = new string[5];
        // Writes the name, then the fore colour, then the back colour, each by its bare name as
        // Parse reads it.
        values[0] = this.Name; values[1] = ":"; values[2] = this.foreColor.Name; values[3] = ":"; values[4] = this.backColor.Name;

        // For "Fire" with fore White and back Red this yields "Fire:White:Red", which Parse reads
        // back to the same name and colours.
        return string.Concat(values);
    }
}
