// Stand-in for EmbedIO's Unosquare.Labs.EmbedIO.Constants.HttpVerbs and RoutingStrategy.
namespace Unosquare.Labs.EmbedIO.Constants
{
	public enum HttpVerbs
	{
		Any,
		Delete,
		Get,
		Head,
		Options,
		Patch,
		Post,
		Put
	}

	public enum RoutingStrategy
	{
		Wildcard,
		Regex
	}
}
