/*
 * Shows a sound icon in the host's status bar that reflects the mute setting and blinks while the
 * play count is above zero. Add is marshalled onto the host's UI thread, raises a shared counter
 * and starts a half-second timer. Each tick flips the icon between two images until the counter,
 * lowered by Remove, is no longer positive; the timer then stops with the icon on its steady
 * image. Double-clicking the icon toggles mute when the counter is exactly zero, and otherwise
 * raises Stop.
 */
using System;
using TelegramsEvents;
using System.Windows.Forms;
using TelegramsEvents.Properties;
using System.Drawing;
using System.Threading;

namespace TelegramsEvents.Gui
{
	internal class AudioStatusIcon
	{
		private enum AudioPlayTimerStates  { On, Off, }

 		private TelegramsEvents.Prefs.PluginConfiguration m_settings;
        private ToolStripStatusLabel              m_audioStatusLabel;
        private System.Windows.Forms.Timer        m_audioPlayTimer;
        private int                               m_audioPlayTimerCounter = 0;
        private AudioPlayTimerStates              m_audioPlayTimerState;
        /// <summary>
        /// Count of Add calls not yet matched by Remove. Ticks treat any value at or below zero as
        /// idle, but the double-click handler tests for exactly zero.
        /// </summary>
        private int                               m_counter = 0;

        public AudioStatusIcon(TelegramsEvents.Prefs.PluginConfiguration settings)
        {
	    m_settings = settings;
            CreateAudioStatusLabel();
            CreateAudioStatusTimer();
            // The label and timer are built first because this call hands the finished label to
            // the host.
            BosMon.Instance.Host.RegisterStatusItem(1, m_audioStatusLabel);
        }

        public event EventHandler<EventArgs> Stop;

        public void Add()
        {
            if (BosMon.Instance.Host.InvokeRequired)
            {
                // Runs Add again on the host's UI thread, where the Windows Forms timer has to be
                // started; that second call takes the else branch.
                BosMon.Instance.Host.Invoke(new Action(Add));
            }
            else
            {
                Interlocked.Increment(ref m_counter);
                m_audioPlayTimer.Start();
            }
        }

        public void Remove()
        {
            // The timer is not touched here, so a running timer sees the count reach zero on its
            // next tick, within 500 ms, and stops itself.
            Interlocked.Decrement(ref m_counter);
        }

        private void CreateAudioStatusTimer()
        {
            m_audioPlayTimer = new System.Windows.Forms.Timer();
            // One image per tick, so a full blink cycle of two images takes one second.
            m_audioPlayTimer.Interval = 500;
            m_audioPlayTimer.Tick += new EventHandler(AudioPlayTimer_Tick);
        }

        private void CreateAudioStatusLabel()
        {
            m_audioStatusLabel = new ToolStripStatusLabel();
            m_audioStatusLabel.AutoSize = false;
            m_audioStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.Right;
            m_audioStatusLabel.BorderStyle = Border3DStyle.Etched;
            m_audioStatusLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_audioStatusLabel.DoubleClickEnabled = true;
            m_audioStatusLabel.Image = Resources.sound;
            m_audioStatusLabel.ImageScaling = ToolStripItemImageScaling.None;
            m_audioStatusLabel.ImageAlign = ContentAlignment.MiddleCenter;
            m_audioStatusLabel.ImageTransparentColor = Color.White;
            m_audioStatusLabel.Name = "muteToolStripStatusLabel";
            m_audioStatusLabel.Size = new Size(25, 17);
            m_audioStatusLabel.TextImageRelation = TextImageRelation.Overlay;
            m_audioStatusLabel.DoubleClick += new EventHandler(audioStatusLabel_DoubleClick);
        }

        private void UpdateAudioStatusLabel()
        {
            if (m_settings.Mute)
            {
                m_audioStatusLabel.Image = Resources.nosound;
            }
            else
            {
                if (m_audioPlayTimerState == AudioPlayTimerStates.On)
                    m_audioStatusLabel.Image = Resources.sound;
                else
                    m_audioStatusLabel.Image = Resources.sound2;
            }
        }

        private void AudioPlayTimer_Tick(object sender, EventArgs e)
        {
            if (m_counter <= 0)
            {
                // Resetting to On leaves the icon on the plain sound image after playback. The
                // first tick after a later Add then switches to the alternate image.
                m_audioPlayTimerState = AudioPlayTimerStates.On;
                m_audioPlayTimer.Stop();
            }
            else if (m_audioPlayTimerState == AudioPlayTimerStates.Off)
            {
                m_audioPlayTimerState = AudioPlayTimerStates.On;
            }
            else
            {
                m_audioPlayTimerState = AudioPlayTimerStates.Off;
            }
            UpdateAudioStatusLabel();
        }

        private void audioStatusLabel_DoubleClick(object sender, EventArgs e)
        {
            if (m_counter == 0)
            {
                // Mute only toggles when nothing is counted as playing; otherwise the double-click
                // asks subscribers to stop and leaves mute unchanged.
                m_settings.Mute = !m_settings.Mute;
            }
            else
            {
                Stop?.Invoke(this, EventArgs.Empty);
            }
            UpdateAudioStatusLabel();
        }
    }
}
