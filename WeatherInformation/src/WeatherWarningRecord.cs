/*
 * Creates a weather warning for one cell, using fixed texts from the string table. Onset, expiry,
 * severity and group are taken from the caller as given.
 */
using BosMon.Exceptions;
using System;

using BosMon;

internal sealed class WeatherWarningRecord : WeatherWarning
{
	public WeatherWarningRecord(string cellId, DateTime onset, DateTime expires, WeatherInformation.WeatherWarningSeverity severity, WeatherInformation.WeatherWarningGroup group)
	{
		SetCellId(cellId);
		SetHeadline(StringTable.Get(549078956));
		SetDescription(StringTable.Get(549078965));
		// Stamped with the creation time in UTC, not with the onset.
		SetTimestamp(DateTime.UtcNow);
		SetUtcOnset(onset);
		SetUtcExpires(expires);
		SetSender(StringTable.Get(549079020));
		SetEventName(StringTable.Get(549079012));
		SetStatusText(StringTable.Get(549078986));
		SetKind(StringTable.Get(549078976));
		SetInstruction(StringTable.Get(549079007));
		SetUrgency(StringTable.Get(549077034));
		SetSeverity(severity);
		SetGroup(group);
	}
}
