using Unosquare.Labs.EmbedIO;

/// <summary>
/// A module that looks up accounts through an <see cref="AccountLookupHandler"/>; the handler is
/// told which module asks.
/// </summary>
internal abstract class LookupScope : WebModuleBase
{
}
