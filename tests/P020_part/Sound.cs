using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Tests.P020_part {
	/// <summary>WAV files for the stand-in sound card, and helpers to wait with the message loop running and to reach a page's controls.</summary>
	internal static class Sound {
		/// <summary>Writes 16-bit mono PCM at 22050 Hz as a WAV file and returns its path.</summary>
		public static string Wav(List<short> pcm) {
			string path = Path.Combine(TestHost.AppData, Guid.NewGuid().ToString("N") + ".wav");
			Directory.CreateDirectory(TestHost.AppData);
			using (var w = new BinaryWriter(File.Create(path))) {
				w.Write("RIFF".ToCharArray()); w.Write(36 + 2 * pcm.Count); w.Write("WAVEfmt ".ToCharArray());
				w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(22050); w.Write(44100); w.Write((short)2); w.Write((short)16);
				w.Write("data".ToCharArray()); w.Write(2 * pcm.Count);
				foreach (short s in pcm) w.Write(s);
			}
			return path;
		}

		public static void Tone(List<short> o, int ms, double hz, int amplitude) {
			for (int i = 0; i < 22050 * ms / 1000; i++) o.Add((short)(amplitude * Math.Sin(2 * Math.PI * hz * i / 22050)));
		}

		public static bool Until(Func<bool> condition, int ms) {
			var watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(20); }
			return condition();
		}
	}
}
