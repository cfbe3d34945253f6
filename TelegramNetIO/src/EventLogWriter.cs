/*
 * Builds a JSON-like text line from an AppConfiguration and sends it through SendStringData,
 * optionally followed by a config description. BuildTimeFilter picks one time field by mode,
 * AppendPart opens or continues the object, and WriteEventLine closes it.
 */
using System;

sealed class EventLogWriter : LogWriterBase
{
	private long mImsi = 0;

	/// <summary>
	/// With an empty to, s starts a new object after {"; otherwise s follows ",". The closing "} is
	/// left to the caller.
	/// </summary>
	protected string AppendPart(string to, string s)
	{
		if (to.Length == 0)
		{
			to = @"{""";
		}
		else
		{
			to = to + @""",""";
		}
		to = to + s;

		return to;
	}

	/// <summary>
	/// A nonzero mImsi takes precedence over the config. A disabled config, or a mode that matches
	/// no case, gives an empty result. ttBos subtracts GetSendTimeout hours as ticks from now, so 3
	/// gives now minus three hours in Unix milliseconds.
	/// </summary>
	protected string BuildTimeFilter(AppConfiguration config)
	{
		String jsonTimestamp = string.Empty;
		if (mImsi != 0)
		{
			jsonTimestamp = AppendPart(jsonTimestamp, "local\":\"" + mImsi.ToString());
		}
		else
		{
			if (config.GetEnabled())
			{
				switch (config.GetMode())
				{
					case AppConfiguration.ConfigMode.ttNone:
						jsonTimestamp = AppendPart(jsonTimestamp, "time\":\"none");
						break;
					case AppConfiguration.ConfigMode.ttBos:
						jsonTimestamp = AppendPart(jsonTimestamp, "local\":\"" + BosMon.Utils.Misc.ConvertToUnixTimestampMilli(DateTime.Now.Ticks - config.GetSendTimeout() * TimeSpan.TicksPerHour,false).ToString());
						break;
					case AppConfiguration.ConfigMode.ttBsc:
						jsonTimestamp = AppendPart(jsonTimestamp, @"gsm"":""" + config.GetReceiveTimeout().ToString());
						break;
					default:
						break;
				}
			}
		}

		return jsonTimestamp;
	}

	protected void WriteEventLine(AppConfiguration config)
	{
		String timeFilter = BuildTimeFilter(config);
		// ttNone yields {"time":"none, which becomes {"time":"none"} here, and an empty filter
		// becomes {}. GetLogToFile true sets dir to up, otherwise down.
		String sendData = (config.GetLogToFile() ? @"{""dir"":""up"",""type"":""" : @"{""dir"":""down"",""type"":""")
			+ config.GetServerAddress()
			+ @""",""id"":" + config.GetRetryCount().ToString()
			+ @",""tf"":""" + config.GetListenAddress()
			+ @""",""data"":" + (timeFilter.Length == 0 ? "{}" : timeFilter + @"""}") + "}";

		SendStringData(sendData);

		// The description is sent only after the event line.
		if (config.GetAutoStart())
		{
			SendConfigDescription(config.GetLanguage(),config.GetPassword(),true);
		}
	}

	protected override void ParseJson(string s)
	{
		object receivedData = BosMon.Utils.SimpleJson.DeserializeObject(s);
	}
}
