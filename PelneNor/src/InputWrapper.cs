using System;
using BosMon.Prefs;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using PelneNor.TelegramGrouping;
using PelneNor.RangeAlarm;

/// <summary>
/// Ereignisargumente für ein neu empfangenes Telegramm.
/// </summary>
internal sealed class TelegramEventArgs2 : EventArgs
{
	public readonly ITelegram Telegram;

	public TelegramEventArgs2(ITelegram newTelegram)
	{
		Telegram = newTelegram;
	}
}

/// <summary>
/// Alarmierungsvariablensammlung für Auswertung oder Benachrichtigung von Wertebereichsalarmen.
/// </summary>
internal sealed class RangeAlarmVariables : NamedVariablesCollection
{
	/// <summary>
	/// Ein die Variablensammlung auslösender <i>RangeAlarmEvent</i>-Aufruf - oder
	/// <i>null</i>, falls die Variablensammlung gerade kein Resultat liefert.
	/// </summary>
	private RangeAlarmEvent _event;

	/// <summary>
	/// The collection is registered under the name "RANGEALARM".
	/// </summary>
	public RangeAlarmVariables(RangeAlarmEvent e) : base("RANGEALARM")
	{
		this._event = e;
	}

	/// <summary>
	/// Liefert die Variable eines gegebenen Kanals oder Feldes.
	/// </summary>
	/// <param name="channel">Der Kanal bzw. das Feld, das von der Variablen
	/// repräsentiert wird.</param>
	/// <param name="key">Im Fall der Wertebereichsalarmierung <i>Message</i></param>
	/// <param name="value">Im Erfolgsfall wird an dieser Stelle der Wert der Variablen
	/// übergegeben.</param>
	/// <returns><i>true</i>, falls die Auswertung der Variablen erfolgreich war -
	/// andernfalls <i>false</i>.</returns>
	public override bool TryGetValue(string channel, string key, out string value)
	{
		// Only the key "Message" is resolved; the channel argument is ignored.
		if(key == "Message")
		{
			// Without a triggering event the variable still resolves, to an empty string, so
			// templates using it do not fail.
			value = this._event == null ? string.Empty : this._event.Message;
			return true;
		}
		else
		{
			value = null;
			return false;
		}
	}
}
