/*
 * Shows a small image-only status bar label for the plugin, registered with the host in status
 * slot 1. Callers mark work with BeginBusy and EndBusy, which raise and lower a shared connection
 * counter. A 500 ms WinForms timer flips a blink state while the counter is positive and stops
 * itself once it reaches zero or below. The image is the active icon whenever the server config is
 * active; otherwise it is the idle or blink icon, depending on the blink state. Double-clicking
 * toggles the server's active flag when there are no connections, and raises the activated
 * handlers otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class StatusIndicator
{
    private PluginConfigTemplate mServer = null;
    private ToolStripStatusLabel mLabel = null;
    private Timer mTimer = null;
    private BlinkState mBlinker = BlinkState.Off;
    private int mConnections = 0;
    private EventHandler<EventArgs> _eClick = null;

    public StatusIndicator(PluginConfigTemplate server)
    {
        mServer = server;
        InitGui();
        AppendTimer();
        BosMon.Instance.Host.RegisterStatusItem(1, mLabel);
    }

    /// <summary>
    /// Lock-free subscribe: combine with the current delegate and publish only if _eClick is
    /// unchanged. If another thread swapped it in between, retry, so no concurrent add or remove is
    /// lost.
    /// </summary>
    public void AddActivatedHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> d1 = _eClick;
        EventHandler<EventArgs> d2;
        do
        {
            d2 = d1;
            EventHandler<EventArgs> d3 = (EventHandler<EventArgs>)Delegate.Combine(d2, handler);
            d1 = System.Threading.Interlocked.CompareExchange(ref _eClick, d3, d2);
        } while (!ReferenceEquals(d1, d2));
    }

    /// <summary>
    /// Same compare-and-swap loop as the add, using Delegate.Remove.
    /// </summary>
    public void RemoveActivatedHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> d1 = _eClick;
        EventHandler<EventArgs> d2;
        do
        {
            d2 = d1;
            EventHandler<EventArgs> d3 = (EventHandler<EventArgs>)Delegate.Remove(d2, handler);
            d1 = System.Threading.Interlocked.CompareExchange(ref _eClick, d3, d2);
        } while (!ReferenceEquals(d1, d2));
    }

    public void BeginBusy()
    {
        // A WinForms Timer ticks on the UI thread's message loop, so the counter increment and
        // timer start are marshalled there.
        if (BosMon.Instance.Host.InvokeRequired)
        {
            BosMon.Instance.Host.Invoke(new Action(BeginBusy));
            return;
        }
        System.Threading.Interlocked.Increment(ref mConnections);
        mTimer.Start();
    }

    /// <summary>
    /// The timer is not stopped here; the next tick sees a count of zero or less, resets the blink
    /// state to Off and stops itself.
    /// </summary>
    public void EndBusy()
    {
        System.Threading.Interlocked.Decrement(ref mConnections);
    }

    private void AppendTimer()
    {
        mTimer = new Timer();
        // At 500 ms the icon alternates twice a second, one full blink per second.
        mTimer.Interval = 500;
        mTimer.Tick += new EventHandler(OnTimerTick);
    }

    private void InitGui()
    {
        mLabel = new ToolStripStatusLabel();
        mLabel.AutoSize = false;
        mLabel.BorderSides = ((ToolStripStatusLabelBorderSides)(ToolStripStatusLabelBorderSides.Right));
        mLabel.BorderStyle = Border3DStyle.Etched;
        mLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
        mLabel.DoubleClickEnabled = true;
        mLabel.Image = ActionIcons.GetIdleImage();
        mLabel.ImageScaling = ToolStripItemImageScaling.None;
        mLabel.ImageAlign = ContentAlignment.MiddleCenter;
        mLabel.ImageTransparentColor = Color.White;
        mLabel.Name = StringResolver.GetString(-1844666301);
        mLabel.Size = new System.Drawing.Size(25, 17);
        mLabel.TextImageRelation = TextImageRelation.Overlay;
        mLabel.DoubleClick += OnDoubleClick;
    }

    private void UpdateImage()
    {
        // An active server always shows the active icon, whatever the blink state.
        if (mServer.GetIsActive())
        {
            mLabel.Image = ActionIcons.GetActiveImage();
            return;
        }

        if (BlinkState.Off == mBlinker)
        {
            mLabel.Image = ActionIcons.GetIdleImage();
            return;
        }

        mLabel.Image = ActionIcons.GetBlinkImage();
    }

    private void OnTimerTick(object sender, EventArgs args)
    {
        // The check uses zero-or-less, so the timer also stops if the counter has gone below zero.
        if (0 >= mConnections)
        {
            mBlinker = BlinkState.Off;
            mTimer.Stop();
        }
        else
        {
            if (BlinkState.On == mBlinker)
            {
                mBlinker = BlinkState.Off;
            }
            else
            {
                mBlinker = BlinkState.On;
            }
        }
        UpdateImage();
    }

    private void OnDoubleClick(object sender, EventArgs args)
    {
        if (0 == mConnections)
        {
            mServer.SetIsActive(!mServer.GetIsActive());
        }
        else
        {
            _eClick?.Invoke(this, EventArgs.Empty);
        }
        // The image is refreshed at once, so a toggle shows without waiting for the next timer
        // tick.
        UpdateImage();
    }
}
