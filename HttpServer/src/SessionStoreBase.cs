using HttpServer.Session;

/// <summary>
/// Base of the session stores (memory and database).
/// </summary>
internal abstract class SessionStoreBase : IHttpSessionStore
{
	public abstract IHttpSession this[string key] { get; }

	public abstract IHttpSession Create();

	public abstract IHttpSession Create(string sessionId);

	public abstract void Remove(string sessionId);
}
