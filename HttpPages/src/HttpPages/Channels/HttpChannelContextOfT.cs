using System;
using HttpServer;

namespace HttpPages.Channels
{
	/// <summary>
	/// Plain HTTP (chunked) client of a channel page: the shared channel state over the request's context.
	/// </summary>
	public class HttpChannelContext<T> : GenericChannelContext<IBosMonHttpListenerContext, T> where T : GenericChannelArguments
	{
		public HttpChannelContext(IBosMonHttpListenerContext context, Func<IBosMonHttpListenerContext, T> createArguments)
			: base(context, createArguments)
		{
		}
	}
}
