/*
 * Registers or unregisters an event processor with Instance.Host, registering it under the
 * processor's own Name.
 */
using BosMon.Data.Processors;

namespace BosMon.Extensions
{
	public static class EventProcessorExtensions
	{
		public static void Register( this IEventProcessor eventProcessor )
		{
			Instance.Host.RegisterEventProcessor( eventProcessor.Name, eventProcessor );
		}

		public static void Unregister( this IEventProcessor eventProcessor )
		{
			Instance.Host.UnregisterEventProcessor( eventProcessor );
		}
	}
}
