/*
 * Lists the HTTP methods by name, plus an extra Any member.
 */
using Unosquare.Labs.EmbedIO;

namespace HttpServer
{
	public enum BmHttpVerbs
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
}
