namespace TelegramsEvents.Actions
{
    // The audio list's start and stop events (declared beside the speech queue in AudioPlaybackAction.cs, which is not built).
    internal delegate void AudioPlaybackStartEventHandler(object sender, AudioPlayerEventArgs e);

    internal delegate void AudioPlaybackStopEventHandler(object sender, AudioPlayerEventArgs e);
}
