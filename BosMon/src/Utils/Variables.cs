/*
 * Fills %name% placeholders in user text with values from a telegram or from a location.
 * Replace(string, ITelegram) runs two passes. ReplaceTelegramVariables precomputes every value
 * from the telegram and its Location, Keywords and Description extensions, then scans the text one
 * token at a time. ReplaceChannelVariables then substitutes any %kanal% still present with the
 * source description it finds through the host's TelegramEventProcessor. Replace(string,
 * ILocation) runs only the location scan, and the telegram pass keeps the event processor in a
 * static field once the host returns one.
 */
using System;
using System.Globalization;
using System.Text;
using BosMon.Data;
using BosMon.Data.Keyword;
using BosMon.Exceptions;
using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;
using BosMon.Data.Location;
using BosMon.Data.Processors;

namespace BosMon.Utils {
	public static class Variables {

		private static int HASH_TYPE = "%typ%".GetHashCode();
		private static int HASH_TIME = "%zeit%".GetHashCode();
		private static int HASH_TIME1 = "%zeit1%".GetHashCode();
		private static int HASH_TIME2 = "%zeit2%".GetHashCode();
		private static int HASH_TIME3 = "%zeit3%".GetHashCode();

		/// <summary>
		/// Filled lazily by the telegram pass and kept only once the host returns a processor;
		/// while the lookup yields null, it is retried on every call.
		/// </summary>
		private static ITelegramEventProcessor s_telegramEventProcessor = null;

		/// <summary>
		/// Replaces every %kanal% with plain string replacement. kanal stays empty when no
		/// processor exists or the source id is unknown (for example -1 for a null telegram), so
		/// the token is removed. Unlike the telegram pass, this method queries the host on every
		/// call.
		/// </summary>
		private static string ReplaceChannelVariables(string inputString, int sourceId) {
			string kanal = "";

			ITelegramEventProcessor telegramEventProcessor = BosMonClasses.Host.GetEventProcessor("TelegramEventProcessor") as ITelegramEventProcessor;
			if(telegramEventProcessor != null) {
				ITelegramSource tSrc;
				if(telegramEventProcessor.Sources.TryGetValue(sourceId, out tSrc)) {
					kanal = tSrc.SourceDescription;
				}
			}

			inputString = inputString.Replace("%kanal%", kanal);

			return inputString;
		}


		/// <summary>
		/// Replace given variables with data of the given telegram. <br/>
		/// If telegram is null the variables are just replaced with "". If inputString is null a
		/// BosMonArgumentNullException is thrown.
		/// </summary>
		/// <param name="inputString">String to replace variables in.</param>
		/// <param name="telegram">The telegram from which the data for variables is taken.</param>
		/// <returns>Returns the replaced string.</returns>
		public static string Replace(string inputString, ITelegram telegram) {
			// The telegram pass throws BosMonArgumentNullException on null input before the
			// channel pass would call Replace on that null string.
			inputString = ReplaceTelegramVariables(inputString, telegram);
			inputString = ReplaceChannelVariables(inputString, telegram == null ? -1 : telegram.SourceId);

			return inputString;
		}

		/// <summary>
		/// Only location tokens are recognised here; any other %...% token stays in the text.
		/// </summary>
		public static string Replace(string inputString, ILocation location) {
			StringBuilder sb = new StringBuilder(inputString);

			ReplaceLocationVariables(sb, location);

			return sb.ToString();
		}

		private static int SimpleHash(string str) {
			int hash = 0;
			for(int i = 0; i < str.Length; i++) { hash += (i * str[i]) % int.MaxValue; }

			return hash;
		}

		/// <summary>
		/// Uses the same scanning scheme as the telegram pass, limited to location tokens; a null
		/// location turns each of them into an empty string.
		/// </summary>
		private static void ReplaceLocationVariables(StringBuilder sb, ILocation location) {
			int nextVariableStart = 0;
			string s1;
			int variableStart;
			int variableEnd = 0;
			int variableLength;
			string replacementString;

			// search for first variable in the string
			while(nextVariableStart < sb.Length && (variableStart = sb.ToString().IndexOf('%', nextVariableStart)) >= 0
				&& variableStart + 1 < sb.Length && (variableEnd = sb.ToString().IndexOf('%', variableStart + 1)) >= 0) {
				// The token spans both percent signs, so a "%plz%" starting at index 3 ends at
				// index 7 and has a length of 5.
				variableLength = variableEnd - variableStart + 1;
				replacementString = null;
				s1 = sb.ToString().Substring(variableStart, variableLength);

				switch(s1) {
				// location variables
				case "%land%":
					replacementString = location == null ? "" : location.Country;
					break;
				case "%plz%":
					replacementString = location == null ? "" : location.PostalCode;
					break;
				case "%stadt%":
					replacementString = location == null ? "" : location.LocalityName;
					break;
				case "%stadtteil%":
					replacementString = location == null ? "" : location.SubLocalityName;
					break;
				case "%strasse%":
					replacementString = location == null ? "" : location.StreetName;
					break;
				case "%hausnummer%":
					replacementString = location == null ? "" : location.HouseNumber;
					break;
				case "%objekt%":
					replacementString = location == null ? "" : location.PremiseName;
					break;
				case "%gps_longitude%":
					// Invariant formatting keeps '.' as the decimal separator whatever the current
					// culture is.
					replacementString = location == null ? "" : 
						location.Coordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo);
					break;
				case "%gps_latitude%":
					replacementString = location == null ? "" :
						location.Coordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo);
					break;
				}

				// do replacement
				if(replacementString != null) {
					sb.Remove(variableStart, variableLength);
					sb.Insert(variableStart, replacementString);
					// Scanning resumes behind the inserted text, so a value that contains '%' is
					// never rescanned. A null property, such as a missing postal code, leaves
					// replacementString null and the token is kept.
					nextVariableStart = variableStart + replacementString.Length;
				} else {
					// An unknown token resumes at its own closing '%', which can open the next
					// token: in "a%%plz%" the pair "%%" is skipped and "%plz%" is still found.
					nextVariableStart = variableEnd;
				}
			}
		}

		private static string ReplaceTelegramVariables(string inputString, ITelegram telegram) {
			if(inputString == null) {
				// Thrown before any extension lookup or scanning takes place.
				throw new BosMonArgumentNullException();
			}

			// retrieve extensions
			ILocation location = null;
			IAlarmKeywords alarmKeywords = null;
			IDescription description = null;
			if(telegram != null) {
				// Extensions are looked up by name and cast with 'as', so a missing or differently
				// typed extension leaves the local null and its tokens become empty.
				location = telegram.Extensions["Location"] as ILocation;
				alarmKeywords = telegram.Extensions["Keywords"] as IAlarmKeywords;
				description = telegram.Extensions["Description"] as IDescription;
			}

			// Timestamp is read as DateTime ticks (100 ns units). With no telegram, dt is the
			// current time, but all values below stay empty, so every known token is removed.
			DateTime dt = telegram == null ? DateTime.Now : new DateTime(telegram.Timestamp);
			TimeSpan diffTime = DateTime.Now - dt;

			string adresse = "";
			string zeit = "";
			string zeit1 = "";
			string zeit2 = "";
			string zeit3 = "";
			string vergangen2 = "";
			string tag = "";
			string monat = "";
			string jahr = "";
			string stunde = "";
			string minute = "";
			string sekunde = "";

			string kanal = "";
			string ort = "";
			string meldung = "";
			string status = "";
			string richtung = "";
			string funktion = "";
			string typ = "";
			string kurzbeschreibung = "";
			string beschreibung = "";
			string statusBeschreibung = "";
			string statusKurzbeschreibung = "";

			if(telegram != null) {
				adresse = telegram.Address;
				zeit = dt.ToString("dd.MM.yyyy HH:mm:ss");
				zeit1 = dt.ToString("dd_MM_yyyy_HH_mm_ss");
				// Dividing ticks by 10,000,000 gives whole seconds counted from the start of
				// DateTime's range; for example, 25,000,000 ticks yields "2".
				zeit2 = ((long)(telegram.Timestamp / 10000000L)).ToString();
				// Elapsed time since the telegram, with hours not wrapped at 24: 1 day 2 h 5 min 7
				// s gives TotalMinutes of about 1565.1, floor(26.09) = 26, so the result is
				// "26:05:07". vergangen2 holds the same value with '_' separators.
				zeit3 = (Math.Floor((double)diffTime.TotalMinutes / 60)).ToString("00") + ":" + diffTime.Minutes.ToString("00") + ":" + diffTime.Seconds.ToString("00");
				vergangen2 = (Math.Floor((double)diffTime.TotalMinutes / 60)).ToString("00") + "_" + diffTime.Minutes.ToString("00") + "_" + diffTime.Seconds.ToString("00");
				tag = dt.ToString("dd");
				monat = dt.ToString("MM");
				jahr = dt.ToString("yyyy");
				stunde = dt.ToString("HH");
				minute = dt.ToString("mm");
				sekunde = dt.ToString("ss");

				if(s_telegramEventProcessor == null) {
					s_telegramEventProcessor = BosMonClasses.Host.GetEventProcessor("TelegramEventProcessor") as ITelegramEventProcessor;
				}

				ITelegramSource tSrc;
				// Reuses the cached processor; kanal stays empty if the telegram's source id is
				// not registered.
				if(s_telegramEventProcessor != null && s_telegramEventProcessor.Sources.TryGetValue(telegram.SourceId, out tSrc)) {
					kanal = tSrc.SourceDescription;
				}

				// telegram type specific variables
				if(telegram is ZveiTelegram || telegram is ZveiDtmfTelegram) {
					typ = "ZVEI";
				} else if(telegram is FmsTelegram) {
					FmsTelegram fmsTelegram = (FmsTelegram)telegram;
					typ = "FMS";
					meldung = fmsTelegram.Message;
					// The status is written in upper-case hexadecimal, so 10 becomes "A".
					status = fmsTelegram.Status.ToString("X");
					richtung = fmsTelegram.GetDirection().ToString();
					// Status descriptions come only from an FmsDescription that carries a status
					// description; otherwise both stay empty.
					FmsDescription fmsDescription = description as FmsDescription;
					if(fmsDescription != null && fmsDescription.FmsStatusDescription != null) {
						statusKurzbeschreibung = fmsDescription.FmsStatusDescription.ShortDescription;
						statusBeschreibung = fmsDescription.FmsStatusDescription.LongDescription;
					}
				} else if(telegram is PocsagTelegram) {
					PocsagTelegram pocsagTelegram = (PocsagTelegram)telegram;
					typ = "POCSAG";
					meldung = pocsagTelegram.Message;
					funktion = pocsagTelegram.Func;
				}

				// description
				if(description != null) {
					// The null-conditional yields null when the description has no location, and a
					// null value leaves %ort% in the text instead of blanking it.
					ort = (description as IDescriptionWithLocation)?.Location;
					kurzbeschreibung = description.ShortDescription;
					beschreibung = description.LongDescription;
				}
			}

			int nextVariableStart = 0;
			string s1;
			int variableStart;
			int variableEnd = 0;
			int variableLength;
			string replacementString;

			StringBuilder sb = new StringBuilder(inputString);

			// search for first variable in the string
			while(nextVariableStart < sb.Length && (variableStart = sb.ToString().IndexOf('%', nextVariableStart)) >= 0
				&& variableStart + 1 < sb.Length && (variableEnd = sb.ToString().IndexOf('%', variableStart + 1)) >= 0) {
				variableLength = variableEnd - variableStart + 1;
				replacementString = null;
				// The string is rebuilt from the builder on each iteration because earlier
				// replacements have shifted all later indices.
				s1 = sb.ToString().Substring(variableStart, variableLength);

				switch(s1) {
				// BosMon variables
				case "%zeit%":
				// %zeit% and %zeit1% both produce the "dd.MM.yyyy HH:mm:ss" form.
				case "%zeit1%":
					replacementString = zeit;
					break;
				case "%zeit2%":
					replacementString = zeit1;
					break;
				case "%zeit3%":
					replacementString = zeit2;
					break;
				case "%vergangen1%":
					replacementString = zeit3;
					break;
				case "%vergangen2%":
					replacementString = vergangen2;
					break;
				case "%tag%":
					replacementString = tag;
					break;
				case "%monat%":
					replacementString = monat;
					break;
				case "%jahr%":
					replacementString = jahr;
					break;
				case "%stunde%":
					replacementString = stunde;
					break;
				case "%minute%":
					replacementString = minute;
					break;
				case "%sekunde%":
					replacementString = sekunde;
					break;
				case "%kanal%":
					replacementString = kanal;
					break;
				case "%typ%":
					replacementString = typ;
					break;


				// FMS telegram variables
				case "%adresse%":
					replacementString = adresse;
					break;
				case "%ort%":
					replacementString = ort;
					break;
				case "%meldung%":
					replacementString = meldung;
					break;
				case "%status%":
					replacementString = status;
					break;
				case "%richtung%":
					replacementString = richtung;
					break;

				// POCSAG telegram variables
				case "%funktion%":
					replacementString = funktion;
					break;

				// description variables
				case "%kurzbeschreibung%":
					replacementString = kurzbeschreibung;
					break;
				case "%beschreibung%":
					replacementString = beschreibung;
					break;
				case "%statusbeschreibung%":
					replacementString = statusBeschreibung;
					break;
				case "%statuskurzbeschreibung%":
					replacementString = statusKurzbeschreibung;
					break;

				// keywords variables
				case "%alarmstichwort%":
				case "%stichwortkurz%":
					// %alarmstichwort% and %stichwortkurz% both give the short keyword; here null
					// keyword fields become empty strings rather than leaving the token.
					replacementString = alarmKeywords != null && alarmKeywords.KeyShort != null ? alarmKeywords.KeyShort : "";
					break;
				case "%stichwortlang%":
					replacementString = alarmKeywords != null && alarmKeywords.KeyLong != null ? alarmKeywords.KeyLong : "";
					break;
				case "%alarmtext%":
					replacementString = alarmKeywords != null && alarmKeywords.Text != null ? alarmKeywords.Text : "";
					break;

				// location variables
				case "%land%":
					replacementString = location == null ? "" : location.Country;
					break;
				case "%plz%":
					replacementString = location == null ? "" : location.PostalCode;
					break;
				case "%stadt%":
					replacementString = location == null ? "" : location.LocalityName;
					break;
				case "%stadtteil%":
					replacementString = location == null ? "" : location.SubLocalityName;
					break;
				case "%strasse%":
					replacementString = location == null ? "" : location.StreetName;
					break;
				case "%hausnummer%":
					replacementString = location == null ? "" : location.HouseNumber;
					break;
				case "%objekt%":
					replacementString = location == null ? "" : location.PremiseName;
					break;
				case "%gps_longitude%":
					replacementString = location == null ? "" : 
						location.Coordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo);
					break;
				case "%gps_latitude%":
					replacementString = location == null ? "" :
						location.Coordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo);
					break;
				}

				// do replacement
				if(replacementString != null) {
					sb.Remove(variableStart, variableLength);
					sb.Insert(variableStart, replacementString);
					// Continuing behind the inserted value keeps replacement text such as a
					// message containing '%' from being parsed as further tokens.
					nextVariableStart = variableStart + replacementString.Length;
				} else {
					// An unknown token such as "%x%" resumes at its closing '%': in "%x%zeit%" the
					// next candidate is "%zeit%", which is then replaced.
					nextVariableStart = variableEnd;
				}
			}

			// Text without any second '%' ends the loop at once, so an input with no tokens comes
			// back unchanged.
			return sb.ToString();
		}
	}

}
