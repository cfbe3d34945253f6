/*
 * Adds or removes a telegram input provider in the Provider collection of the host's event
 * processor named "TelegramEventProcessor", which is looked up again on each call.
 */
using BosMon.Data;
using BosMon.Data.Processors;
using static BosMon.Instance;

namespace BosMon.Extensions
{
	public static class TelegramInputProviderExtensions
	{
		public static void Register( this ITelegramInputProvider telegramInputProvider )
		{
			Host
				.GetEventProcessor<ITelegramEventProcessor>( "TelegramEventProcessor" )
				.Provider
				.Add( telegramInputProvider );
		}

		public static void Unregister( this ITelegramInputProvider telegramInputProvider )
		{
			Host
				.GetEventProcessor<ITelegramEventProcessor>( "TelegramEventProcessor" )
				.Provider
				.Remove( telegramInputProvider );
		}
	}
}
