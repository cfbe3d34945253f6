/*
 * Parses channel arguments exactly as the base class does, then forces Loop to true whatever the
 * request said.
 */
using HttpPages.Handlers;
using BosMon.Tools;
using HttpServer;

namespace HttpPages.Channels
{
	public class GenericChannelArgumentsLoop : GenericChannelArguments
	{
		public GenericChannelArgumentsLoop(IBosMonHttpListenerContext context) : base(context)
		{
		}

		protected override void InitArguments(IBosMonHttpListenerContext context)
		{
			base.InitArguments(context);
			Loop = true;
		}
	}
}
