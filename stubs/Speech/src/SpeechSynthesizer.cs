// Stand-in for System.Speech's speech synthesis (System.Speech.Synthesis), as far as 028's speech action calls it.
// Mono has no System.Speech and this machine no speech output: it speaks nothing aloud. One installed voice; speaking a
// prompt takes a time that grows with its text and raises SpeakStarted, SpeakProgress (per word), BookmarkReached and
// SpeakCompleted in that order; each spoken text is kept with its voice (Spoken) and written as a line to the console.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace System.Speech.Synthesis {
	public class SpeechSynthesizer {
		/// <summary>The time one character of text takes to speak.</summary>
		private const int MillisecondsPerCharacter = 20;

		private static readonly InstalledVoice[] Voices = { new InstalledVoice(new VoiceInfo("StandIn", "Stand-in voice (silent)")) };
		private static readonly List<Prompt> SpokenPrompts = new List<Prompt>();

		/// <summary>The prompts this synthesizer speaks in turn.</summary>
		private Task m_queue = Task.FromResult(0);

		public event EventHandler<SpeakStartedEventArgs> SpeakStarted;
		public event EventHandler<SpeakProgressEventArgs> SpeakProgress;
		public event EventHandler<BookmarkReachedEventArgs> BookmarkReached;
		public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

		/// <summary>Stand-in only: each prompt spoken so far (its voice and text), oldest first.</summary>
		public static Prompt[] Spoken {
			get { lock (SpokenPrompts) return SpokenPrompts.ToArray(); }
		}

		public ReadOnlyCollection<InstalledVoice> GetInstalledVoices() => new ReadOnlyCollection<InstalledVoice>(Voices);

		/// <summary>There is no audio device: the output goes nowhere.</summary>
		public void SetOutputToDefaultAudioDevice() {
		}

		/// <summary>Queues the prompt behind this synthesizer's earlier ones and returns at once.</summary>
		public Prompt SpeakAsync(PromptBuilder promptBuilder) {
			var prompt = new Prompt(promptBuilder, Voice(promptBuilder.VoiceName));
			lock (this) m_queue = m_queue.ContinueWith(t => Speak(prompt), TaskScheduler.Default);
			return prompt;
		}

		/// <summary>Stops the prompt (before or while it is spoken): no more of it is spoken, and it completes.</summary>
		public void SpeakAsyncCancel(Prompt prompt) {
			prompt.Cancelled = true;
		}

		/// <summary>An installed voice of that name, else (as the real one does) the default voice.</summary>
		private static string Voice(string name) {
			foreach (InstalledVoice v in Voices)
				if (v.VoiceInfo.Name == name)
					return name;
			return Voices[0].VoiceInfo.Name;
		}

		private void Speak(Prompt prompt) {
			if (!prompt.Cancelled) {
				lock (SpokenPrompts) SpokenPrompts.Add(prompt);
				Console.WriteLine("[speech " + prompt.Voice + "] " + prompt.Text);
				SpeakStarted?.Invoke(this, new SpeakStartedEventArgs());
				foreach (object part in prompt.Parts) {
					if (prompt.Cancelled)
						break;
					if (part is string[] words) {
						foreach (string word in words) {
							Thread.Sleep(MillisecondsPerCharacter * (word.Length + 1));
							if (prompt.Cancelled)
								break;
							SpeakProgress?.Invoke(this, new SpeakProgressEventArgs());
						}
					} else
						BookmarkReached?.Invoke(this, new BookmarkReachedEventArgs());
				}
			}
			SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs());
		}
	}

	/// <summary>A prompt's texts (as their words) and bookmarks, in order, in the voice started before them.</summary>
	public class PromptBuilder {
		internal readonly List<object> Parts = new List<object>();
		internal string VoiceName;

		public void StartVoice(string name) {
			VoiceName = name;
		}

		public void EndVoice() {
		}

		public void AppendText(string textToSpeak) {
			Parts.Add(textToSpeak.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
		}

		public void AppendBookmark(string bookmarkName) {
			Parts.Add(bookmarkName);
		}
	}

	public class Prompt {
		internal readonly object[] Parts;
		internal volatile bool Cancelled;

		internal Prompt(PromptBuilder builder, string voice) {
			Parts = builder.Parts.ToArray();
			Voice = voice;
			var text = new StringBuilder();
			foreach (object part in Parts)
				if (part is string[] words)
					text.Append(text.Length > 0 && words.Length > 0 ? " " : "").Append(string.Join(" ", words));
			Text = text.ToString();
		}

		/// <summary>Stand-in only: the voice the prompt is spoken in.</summary>
		public string Voice { get; }

		/// <summary>Stand-in only: the prompt's text.</summary>
		public string Text { get; }
	}

	public class InstalledVoice {
		internal InstalledVoice(VoiceInfo voiceInfo) {
			VoiceInfo = voiceInfo;
		}

		public VoiceInfo VoiceInfo { get; }
	}

	public class VoiceInfo {
		internal VoiceInfo(string name, string description) {
			Name = name;
			Description = description;
		}

		public string Name { get; }
		public string Description { get; }
	}

	public class SpeakStartedEventArgs : EventArgs {
		internal SpeakStartedEventArgs() { }
	}

	public class SpeakProgressEventArgs : EventArgs {
		internal SpeakProgressEventArgs() { }
	}

	public class BookmarkReachedEventArgs : EventArgs {
		internal BookmarkReachedEventArgs() { }
	}

	public class SpeakCompletedEventArgs : EventArgs {
		internal SpeakCompletedEventArgs() { }
	}
}
