/*
 * Parses one text line with a regex from the resource strings into identifier, comment and extra
 * fields. It throws when the line is null, empty or does not match. Identifiers must be exactly
 * four hex characters.
 */
using System;
using System.Text.RegularExpressions;
using BosMon.Exceptions;
using BosMon.Utils;
namespace AddTelegramDescriptions {
	sealed class ShortAddress : RecordBase {
		/// <summary>
		/// Compiled once per instance, not shared between instances.
		/// </summary>
		Regex pattern = new Regex(ResourceStrings.GetString(401556574), RegexOptions.Compiled);
		public ShortAddress(string line) : base() {
			if (string.IsNullOrEmpty(line)) throw new BosMonArgumentNullException();
			var match = pattern.Match(line);
			if (match.Success) {
				SetIdentifier(match.Groups[ResourceStrings.GetString(401562420)].Value);
				SetComment(match.Groups[ResourceStrings.GetString(401562428)].Value);
				SetExtra(match.Groups[ResourceStrings.GetString(401562404)].Value);
			} else throw new BosMonArgumentException();
		}

		/// <summary>
		/// Example: "1A2F" passes, "1A2" fails on length, and "1A2G" fails the hex check.
		/// </summary>
		protected override void ValidateIdentifier(string identifier) {
			if (identifier == null) throw new BosMonArgumentNullException();
			if (identifier.Length != 4) throw new BosMonArgumentException();
			if (!Converter.IsHex(identifier)) throw new BosMonArgumentException();
		}
	}
}
