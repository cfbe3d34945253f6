/*
 * Listens to the Telegrams event processor and turns arriving telegrams into queued alarms, one
 * per matching alarm-settings section. Start must run first to subscribe, and Dispose
 * unsubscribes. For each telegram, OnTelegramArrived drops ones with either excluded flag and ZVEI
 * telegrams. It then tests every enabled section against its silent-mode time filter, its selected
 * source ids when repeat alarms are on, and its telegram filter. All matching sections share one
 * variables collection, built on the first match from the telegram, its timestamp, the text from
 * BuildDescription and the source's description.
 */
using System;

using BosMon.Data;
using BosMon.Data.Telegrams;

internal sealed class AlarmEventSubscriber : IDisposable
{
	#region Constructors

	public AlarmEventSubscriber( TelegramsPluginController controller )
	{
		m_controller	= controller;
	}

	#endregion

	#region Methods

	/// <summary>
	/// The constructor does not subscribe; telegrams are only handled after this call.
	/// </summary>
	public void Start()
	{
		RegisterTelegramEvent();
	}

	#endregion

	#region IDisposable Members

	public void Dispose()
	{
		Dispose( true );
		GC.SuppressFinalize( this );
	}

	/// <summary>
	/// m_disposed makes repeated Dispose calls do nothing; the only caller passes true.
	/// </summary>
	private void Dispose( bool disposing ) 
	{
		if( !m_disposed )
		{
			if( disposing )
			{
				CleanupResources();
			}

			m_disposed = true;
		}
	}

	private void RegisterTelegramEvent()
	{
		m_eventProcessor = BosMon.Instance.Host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>( "Telegrams" );

		m_eventProcessor.TelegramEvent += OnTelegramArrived;
	}

	private void CleanupResources()
	{
		// The null check lets Dispose run even when Start was never called.
		if( m_eventProcessor != null  )
		{
			m_eventProcessor.TelegramEvent -= OnTelegramArrived;
		}
	}

	/// <summary>
	/// An unknown source id yields an empty string rather than failing.
	/// </summary>
	private string GetSourceDescription( BosMon.Data.Telegrams.ITelegram telegram )
	{
		BosMon.Data.ITelegramSource source;

		if( m_eventProcessor.Sources.TryGetValue( telegram.SourceId, out source ) )
		{
			return source.SourceDescription;
		}
		else
		{
			return( string.Empty );
		}
	}

	/// <summary>
	/// Prefers the long description, then the short one, then the telegram's formatted value.
	/// POCSAG text is followed by " : " and the message. FMS text is followed by the message for
	/// status telegrams, otherwise by the status description or the status as two hex digits, so
	/// status 10 without descriptions gives the formatted value plus " : 0A". Other telegram types
	/// get no suffix.
	/// </summary>
	public static string BuildDescription( BosMon.Data.Telegrams.ITelegram tg )
	{
		// A missing description comes through as null, which every branch below handles.
		BosMon.Data.Descriptions.IDescription tgDesc = (BosMon.Data.Descriptions.IDescription)tg.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
		string telegramDescription = string.Empty;
		
		if( tg is BosMon.Data.Telegrams.PocsagTelegram tgPocsag )
		{
			if( tgDesc != null )
			{
				if( !string.IsNullOrEmpty( tgDesc.LongDescription ) )
				{
					telegramDescription = tgDesc.LongDescription;
				}
				else if( !string.IsNullOrEmpty( tgDesc.ShortDescription ) )
				{
					telegramDescription = tgDesc.ShortDescription;
				}
				else
				{
					telegramDescription = tgPocsag.GetFormattedValue();
				}
			}
			else
			{
				telegramDescription = tgPocsag.GetFormattedValue();
			}

			telegramDescription += " : " + tgPocsag.Message;
		}
		else if( tg is BosMon.Data.Telegrams.FmsTelegram tgFms )
		{
			// For FMS only a vehicle-with-status description is used; any other description type
			// falls through to the formatted value.
			if( tgDesc is BosMon.Data.Descriptions.VehicleWithStatusDescription )
			{
				BosMon.Data.Descriptions.VehicleWithStatusDescription tgVehicleWithStatusDescription = (BosMon.Data.Descriptions.VehicleWithStatusDescription)tgDesc;

				if( !string.IsNullOrEmpty( tgVehicleWithStatusDescription.LongDescription ) )
				{
					telegramDescription = tgVehicleWithStatusDescription.LongDescription;
				}
				else if( !string.IsNullOrEmpty( tgVehicleWithStatusDescription.ShortDescription ) )
				{
					telegramDescription = tgVehicleWithStatusDescription.ShortDescription;
				}
				else
				{
					telegramDescription = tgFms.GetFormattedValue();
				}

				if( tgFms.IsFlagSet( TelegramFlags.STATUS_TELEGRAM ) )
				{
					telegramDescription += " : " + tgFms.Message;
				}
				else if( tgVehicleWithStatusDescription.StatusDescription != null )
				{
					if( !string.IsNullOrEmpty( tgVehicleWithStatusDescription.StatusDescription.LongDescription ) )
					{
						telegramDescription += " : " + tgVehicleWithStatusDescription.StatusDescription.LongDescription;
					}
					else if( !string.IsNullOrEmpty( tgVehicleWithStatusDescription.StatusDescription.ShortDescription ) )
					{
						telegramDescription += " : " + tgVehicleWithStatusDescription.StatusDescription.ShortDescription;
					}
					else
					{
						telegramDescription += " : " + tgFms.Status.ToString( "X2" );
					}
				}
				else
				{
					telegramDescription += " : " + tgFms.Status.ToString( "X2" );
				}
			}
			else if( tgFms.IsFlagSet( TelegramFlags.STATUS_TELEGRAM ) )
			{
				telegramDescription = tgFms.GetFormattedValue() + " : " + tgFms.Message;
			}
			else
			{
				telegramDescription	= tgFms.GetFormattedValue() + " : " + tgFms.Status.ToString( "X2" );
			}
		}
		else
		{
			if( tgDesc != null )
			{
				if( !string.IsNullOrEmpty( tgDesc.LongDescription ) )
				{
					telegramDescription = tgDesc.LongDescription;
				}
				else if( !string.IsNullOrEmpty( tgDesc.ShortDescription ) )
				{
					telegramDescription = tgDesc.ShortDescription;
				}
				else
				{
					telegramDescription = tg.GetFormattedValue();
				}
			}
			else
			{
				telegramDescription = tg.GetFormattedValue();
			}
		}

		return( telegramDescription );
	}

	private void OnTelegramArrived( Object sender, BosMon.Data.TelegramEventArgs e )
	{
		// Telegrams with either excluded flag bit set are dropped before any section is checked.
		if( e.Telegram.IsFlagSet( FirstExcludedFlag ) )
		{
			return;
		}

		if( e.Telegram.IsFlagSet( SecondExcludedFlag ) )
		{
			return;
		}

		if( e.Telegram is BosMon.Data.Telegrams.ZveiTelegram )
		{
			return;
		}

		// Built lazily, so telegrams matching no section cost no description or source lookup.
		BosMon.Data.Variables.IVariablesCollection variables = null;

		foreach( AlarmSettings curSetting in m_controller.GetAlarmSettingsStore().GetSections() )
		{
			if( curSetting.Enabled == false )
			{
				continue;
			}

			if( curSetting.GetSilentMode() )
			{
				// In silent mode the telegram passes only when a time-filter item matches it and
				// that item is not negated.
				TimeFilter.Filter.ITimeFilterItem item = curSetting.GetIncludedTimeFilter().MatchingFilterItem( e.Telegram );

				if( item == null || item.Negated )
				{
					continue;
				}
			}

			if( curSetting.GetRepeatAlarms() )
			{
				int[] sourceValues = curSetting.GetSelectedIds();
				// A null id list rejects every telegram for this section.
				if( sourceValues == null || System.Array.IndexOf( sourceValues, e.Telegram.SourceId ) < 0 )
				{
					continue;
				}
			}


			// Both a plain match and MATCH_END raise the alarm.
			if( curSetting.GetTelegramFilter().Matching( e.Telegram ) == TelegramFilter.Filter.FilterList.MATCH.MATCH ||
				curSetting.GetTelegramFilter().Matching( e.Telegram ) == TelegramFilter.Filter.FilterList.MATCH.MATCH_END )
			{
				if( variables == null )
				{
					variables = new BosMon.Data.Variables.RootContainerVariablesCollection( e.Telegram, new System.DateTime( e.Telegram.Timestamp ), BuildDescription( e.Telegram ), GetSourceDescription( e.Telegram ) );
				}

				// The payload order is the variables collection followed by the telegram.
				m_controller.GetEventProcessor().EnqueueAlarm( this, new TelegramsEvents.AlarmEventArgs( curSetting, new object[] { variables, e.Telegram } ) );
			}
		}
	}

	#endregion

	#region Attributes

	private const uint													FirstExcludedFlag			= 0x00000001;
	private const uint													SecondExcludedFlag			= 0x10000000;

	private TelegramsPluginController									m_controller;

	private BosMon.Data.Processors.ITelegramEventProcessor				m_eventProcessor;

	private bool														m_disposed					= false;

	#endregion
}
