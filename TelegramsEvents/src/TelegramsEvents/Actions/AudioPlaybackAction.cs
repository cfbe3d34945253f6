/*
 * Speaks a text aloud with a named voice through System.Speech and reports when speaking starts
 * and ends. A TTSQueueItem is created with its text and start time, then Start runs the
 * asynchronous synthesis once and raises Started. Stopped is raised exactly once, either when the
 * prompt's closing bookmark is reached or when Stop cancels the prompt, because both paths check
 * and set the same IsStopped flag. Two delegate types for audio playback start and stop events,
 * carrying AudioPlayerEventArgs, are also declared.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Speech.Synthesis;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;
using TelegramsEvents.Properties;
using TelegramsEvents.Utils;

namespace TelegramsEvents.Actions
{
    internal class TTSQueueItem
    {
        public readonly long StartTime;
        public readonly int Id;
        public readonly string Voice;
        public readonly string Text;
        protected int m_id = 0;
        /// <summary>
        /// Each item owns its own synthesizer, so cancelling in Stop affects only this item's
        /// prompt.
        /// </summary>
        private SpeechSynthesizer m_speechSynthesizer = new SpeechSynthesizer();
        private Prompt m_prompt = null;

        public TTSQueueItem(int id, string voice, string text, long startTime)
        {
            Id = id;
            Voice = voice;
            Text = text;
            StartTime = startTime;
        }

        public bool IsStarted
        {
            get; private set;
        }

        public bool IsStopped
        {
            get; private set;
        }

        public void Start()
        {
            if (!IsStarted)
            {
                IsStarted = true;
                TTS(Voice, Text);
                Started?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Stop()
        {
            // Stop has effect only between Start and the end of speech. IsStopped is set before
            // Stopped is raised, so a bookmark callback arriving afterwards does not raise Stopped
            // a second time.
            if (IsStarted && !IsStopped)
            {
                Debug.WriteLine("TTSQueueItem::Stop()");
                IsStopped = true;
                Stopped?.Invoke(this, EventArgs.Empty);
                var m_ss = m_speechSynthesizer;
                var m_p = m_prompt;
                if (m_ss != null && m_p != null)
                    m_speechSynthesizer.SpeakAsyncCancel(m_p);
            }
        }

        public event EventHandler<EventArgs> Started;
        public event EventHandler<EventArgs> Stopped;

        public void TTS(string voice, string text)
        {
            m_speechSynthesizer.SpeakStarted += OnSpeakStarted;
            m_speechSynthesizer.SpeakCompleted += OnSpeakCompleted;
            m_speechSynthesizer.SpeakProgress += OnSpeakProgress;
            m_speechSynthesizer.BookmarkReached += OnBookmarkReached;
            m_speechSynthesizer.SetOutputToDefaultAudioDevice();
            PromptBuilder pb = new PromptBuilder();
            pb.StartVoice(voice);
            pb.AppendText(text);
            // The bookmark follows the text, so BookmarkReached fires only after the whole text
            // has been spoken and serves as the completion signal.
            pb.AppendBookmark("__final_event");
            pb.EndVoice();

            // SpeakAsync returns at once; the returned Prompt is kept so Stop can cancel exactly
            // this utterance.
            m_prompt = m_speechSynthesizer.SpeakAsync(pb);
        }

        private void OnBookmarkReached(object sender, BookmarkReachedEventArgs e)
        {
            Debug.WriteLine("TTSQueueItem::OnBookmarkReached()");
            if (!IsStopped)
            {
                IsStopped = true;
                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnSpeakProgress(object sender, SpeakProgressEventArgs e)
        {
            Debug.WriteLine("TTSQueueItem::OnSpeakProgress()");
        }

        private void OnSpeakStarted(object sender, SpeakStartedEventArgs e)
        {
            Debug.WriteLine("TTSQueueItem::OnSpeakStarted()");
        }

        private void OnSpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            Debug.WriteLine("TTSQueueItem::OnSpeakStopped()");
        }
    }

    internal delegate void AudioPlaybackStartEventHandler(object sender, AudioPlayerEventArgs e);

    internal delegate void AudioPlaybackStopEventHandler(object sender, AudioPlayerEventArgs e);
}
