/*
 * Speaks one message once through its own speech synthesizer and tells subscribers when speech
 * starts and ends. Announce marks the instance as announcing, starts asynchronous speech of the
 * text in the named voice followed by a bookmark, then raises started. The end comes either when
 * the synthesizer reaches that bookmark or when Cancel runs first. The completed flag is set
 * before finished is raised, which keeps the other path from raising it again.
 */
using System;
using System.Speech.Synthesis;
using System.Threading;

internal sealed class SpeechAnnouncement
{
    protected int retryCount;

    public readonly long createdTicks;

    private bool announcing;

    private bool completed;

    public readonly int sequenceId;

    public readonly string voiceName;

    public readonly string messageText;

    private Prompt currentPrompt;

    private EventHandler<System.EventArgs> started;

    private EventHandler<System.EventArgs> finished;

    /// <summary>
    /// Each instance owns a separate synthesizer, so Cancel stops only the prompt this instance
    /// queued.
    /// </summary>
    private SpeechSynthesizer synthesizer = new SpeechSynthesizer();

    public SpeechAnnouncement(int sequenceId, string voiceName, string messageText, long createdTicks)
    {
        this.sequenceId = sequenceId;
        this.voiceName = voiceName;
        this.messageText = messageText;
        this.createdTicks = createdTicks;
    }

    public bool IsAnnouncing()
    {
        return announcing;
    }

    private void SetAnnouncing(bool value)
    {
        announcing = value;
    }

    public bool IsCompleted()
    {
        return completed;
    }

    private void SetCompleted(bool value)
    {
        completed = value;
    }

    /// <summary>
    /// Lock-free subscribe: it builds a combined delegate from the value last read and swaps it in
    /// only if the field still holds that value. If another thread changed the field meanwhile,
    /// CompareExchange returns the newer value and the loop retries against it.
    /// </summary>
    public void AddStarted(EventHandler<System.EventArgs> handler)
    {
        EventHandler<System.EventArgs> current = started;
        EventHandler<System.EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<System.EventArgs> combined = (EventHandler<System.EventArgs>)System.Delegate.Combine(previous, handler);

            current = System.Threading.Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref started, combined, previous);

        }
        while ((object)current != previous);
    }

    /// <summary>
    /// Same retry loop as AddStarted, but it removes the handler. Removing a handler that was never
    /// added leaves the list as it was.
    /// </summary>
    public void RemoveStarted(EventHandler<System.EventArgs> handler)
    {
        EventHandler<System.EventArgs> current = started;
        EventHandler<System.EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<System.EventArgs> combined = (EventHandler<System.EventArgs>)System.Delegate.Remove(previous, handler);

            current = System.Threading.Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref started, combined, previous);

        }
        while ((object)current != previous);
    }

    /// <summary>
    /// Same compare-and-swap pattern, applied to the finished list.
    /// </summary>
    public void AddFinished(EventHandler<System.EventArgs> handler)
    {
        EventHandler<System.EventArgs> current = finished;
        EventHandler<System.EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<System.EventArgs> combined = (EventHandler<System.EventArgs>)System.Delegate.Combine(previous, handler);

            current = System.Threading.Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref finished, combined, previous);

        }
        while ((object)current != previous);
    }

    public void RemoveFinished(EventHandler<System.EventArgs> handler)
    {
        EventHandler<System.EventArgs> current = finished;
        EventHandler<System.EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<System.EventArgs> combined = (EventHandler<System.EventArgs>)System.Delegate.Remove(previous, handler);

            current = System.Threading.Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref finished, combined, previous);

        }
        while ((object)current != previous);
    }

    /// <summary>
    /// announcing is set before speaking and never cleared, so only the first call speaks. started
    /// is raised after SpeakAsync has queued the prompt, so handlers may run while audio is already
    /// playing.
    /// </summary>
    public void Announce()
    {
        if (!IsAnnouncing())
        {
            SetAnnouncing(true);
            SpeakText(voiceName, messageText);
            if (null != started)
            {
                started(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Does nothing before Announce, or after the bookmark has already ended the announcement.
    /// finished is raised before the prompt is cancelled, so handlers see the announcement as
    /// completed while audio may still be stopping.
    /// </summary>
    public void Cancel()
    {
        if (IsAnnouncing())
        {
            if (!IsCompleted()) 
            {
                SetCompleted(true);
                if (null != finished)
                {
                    finished(this, System.EventArgs.Empty);
                }

                if (null != synthesizer && null != currentPrompt)
                {
                    synthesizer.SpeakAsyncCancel(currentPrompt);
                }
            }
        }
    }

    public void SpeakText(string voice, string text)
    {
        synthesizer.SpeakStarted += new EventHandler<SpeakStartedEventArgs>(OnSpeakStarted);
        synthesizer.SpeakCompleted += new EventHandler<SpeakCompletedEventArgs>(OnSpeakCompleted);
        synthesizer.SpeakProgress += new EventHandler<SpeakProgressEventArgs>(OnSpeakProgress);
        synthesizer.BookmarkReached += new EventHandler<BookmarkReachedEventArgs>(OnBookmarkReached);
        synthesizer.SetOutputToDefaultAudioDevice();

        // The bookmark is appended after the text inside the same voice block, so reaching it
        // means the whole text has been spoken; OnBookmarkReached relies on this.
        PromptBuilder builder = new PromptBuilder();
        builder.StartVoice(voice);
        builder.AppendText(text);
        builder.AppendBookmark(StringResolver.GetString(-1844665133));
        builder.EndVoice();

        currentPrompt = synthesizer.SpeakAsync(builder);
    }

    /// <summary>
    /// This is the normal end path. It marks the announcement completed first, so a later Cancel
    /// does not raise finished a second time.
    /// </summary>
    private void OnBookmarkReached(object sender, System.Speech.Synthesis.BookmarkReachedEventArgs e)
    {
        if (!IsCompleted())
        {
            SetCompleted(true);
            if (null != finished)
            {
                finished(this, System.EventArgs.Empty);
            }
        }
    }

    private void OnSpeakProgress(object sender, System.Speech.Synthesis.SpeakProgressEventArgs e)
    {
    }

    private void OnSpeakStarted(object sender, System.Speech.Synthesis.SpeakStartedEventArgs e)
    {
    }

    private void OnSpeakCompleted(object sender, System.Speech.Synthesis.SpeakCompletedEventArgs e)
    {
    }
}
