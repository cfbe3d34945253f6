using System;
using System.Collections.Generic;

namespace Tests.P036_PelneNor {
	/// <summary>Makes 16-bit PCM at 22050 Hz: ZVEI tone sequences, FMS FFSK telegrams and POCSAG NRZ transmissions.</summary>
	internal static class Pcm {
		public const int Rate = 22050;
		private static readonly double[] Zvei = { 2400, 1060, 1160, 1270, 1400, 1530, 1670, 1830, 2000, 2200, 2800, 810, 2600 };

		public static void Silence(List<short> o, int ms) { for (int i = 0; i < Rate * ms / 1000; i++) o.Add(0); }

		/// <summary>Five-tone sequence, 70 ms per tone; a digit equal to the one before is sent as the repeat tone.</summary>
		public static void ZveiSequence(List<short> o, string digits) {
			double phase = 0;
			for (int d = 0; d < digits.Length; d++) {
				int kind = d > 0 && digits[d] == digits[d - 1] ? 12 : digits[d] - '0';
				for (int i = 0; i < Rate * 70 / 1000; i++) { phase += 2 * Math.PI * Zvei[kind] / Rate; o.Add((short)(8000 * Math.Sin(phase))); }
			}
		}

		/// <summary>A DTMF key held for <paramref name="ms"/> ms: its row and column tones added.</summary>
		public static void Dtmf(List<short> o, char key, int ms) {
			const string keys = "123A456B789C*0#D";
			double row = new[] { 697, 770, 852, 941 }[keys.IndexOf(key) / 4], col = new[] { 1209, 1336, 1477, 1633 }[keys.IndexOf(key) % 4];
			for (int i = 0; i < Rate * ms / 1000; i++) o.Add((short)(4000 * (Math.Sin(2 * Math.PI * row * i / Rate) + Math.Sin(2 * Math.PI * col * i / Rate))));
		}

		/// <summary>FMS telegram: 12 one-bits, sync 0001, then BOS, land, place, vehicle (16), status, BST, direction, TKI (2), 7 CRC bits (first bit first), stop bit; nibbles LSB first.</summary>
		public static void Fms(List<short> o, int bos, int land, int ort, int kfz, int status, int direction) {
			var bits = new List<int>();
			for (int i = 0; i < 12; i++) bits.Add(1);
			bits.AddRange(new[] { 0, 0, 0, 1 });
			void Lsb(int v, int n) { for (int i = 0; i < n; i++) bits.Add((v >> i) & 1); }
			Lsb(bos, 4); Lsb(land, 4); Lsb(ort >> 4, 4); Lsb(ort & 0xF, 4);
			for (int nib = 3; nib >= 0; nib--) Lsb((kfz >> (4 * nib)) & 0xF, 4);
			Lsb(status, 4); bits.Add(0); bits.Add(direction); Lsb(0, 2);
			int crc = 0; // the 40 data bits divided by x^7+x^6+x^5+x^2+1
			for (int i = 16; i < bits.Count + 7; i++) { crc = crc << 1 | (i < bits.Count ? bits[i] : 0); if ((crc & 0x80) != 0) crc ^= 0xE5; }
			for (int i = 6; i >= 0; i--) bits.Add((crc >> i) & 1);
			bits.Add(1);
			double phase = 0;
			double t = o.Count;
			foreach (int b in bits) {
				t += Rate / 1200.0;
				while (o.Count < t) { phase += 2 * Math.PI * (b == 1 ? 1200 : 1800) / Rate; o.Add((short)(8000 * Math.Sin(phase))); }
			}
			Silence(o, 20);
		}

		/// <summary>A POCSAG transmission (576 preamble bits, one batch per 16 codewords) at <paramref name="baud"/>; a one-bit is the negative level.</summary>
		public static void Pocsag(List<short> o, int baud, int ric, int function, string alphaText) {
			var cws = new List<uint>();
			int frame = ric & 7;
			for (int i = 0; i < 2 * frame; i++) cws.Add(0x7A89C197u);
			cws.Add(Codeword(((uint)(ric >> 3) << 2) | (uint)function, false));
			var data = new List<int>();
			foreach (char c in alphaText + "\u0004") for (int i = 0; i < 7; i++) data.Add((c >> i) & 1);
			while (data.Count % 20 != 0) data.Add(0);
			for (int i = 0; i < data.Count; i += 20) {
				uint v = 0;
				for (int j = 0; j < 20; j++) v = (v << 1) | (uint)data[i + j];
				cws.Add(Codeword(v, true));
			}
			while (cws.Count % 16 != 0) cws.Add(0x7A89C197u);
			var bits = new List<int>();
			for (int i = 0; i < 576; i++) bits.Add((i + 1) & 1);
			for (int i = 0; i < cws.Count; i++) {
				if (i % 16 == 0) Word(bits, 0x7CD215D8u);
				Word(bits, cws[i]);
			}
			Word(bits, 0x7A89C197u);
			double t = o.Count;
			foreach (int b in bits) { t += (double)Rate / baud; while (o.Count < t) o.Add((short)(b == 1 ? -8000 : 8000)); }
			Silence(o, 100);
		}

		private static void Word(List<int> bits, uint w) { for (int i = 31; i >= 0; i--) bits.Add((int)((w >> i) & 1)); }

		/// <summary>21 bits (flag + 20) with BCH(31,21) check bits and even parity.</summary>
		private static uint Codeword(uint data20, bool message) {
			uint cw = ((message ? 1u : 0u) << 31) | (data20 << 11);
			uint r = cw >> 1;
			for (int i = 30; i >= 10; i--) if ((r & (1u << i)) != 0) r ^= 0x769u << (i - 10);
			cw |= (r & 0x3FF) << 1;
			int ones = 0; for (uint v = cw; v != 0; v >>= 1) ones += (int)(v & 1);
			return cw | (uint)(ones & 1);
		}
	}
}
