/*
 * Declares internal contracts: source providers hand out state items that report readiness, give a
 * value and can be processed; typed enumerators add a reset; and HTTP route handlers return a
 * status code for each request.
 */
using System.Net;

using HttpServer;

internal interface ISourceProvider
{
    IStateItem GetStateItem();
}

internal delegate void ContextEventHandler(object sender, StatusEventArgs e);

internal interface IStateItem
{
    bool IsReady();

    object GetValue();

    void Process();
}

internal interface IHttpRouteHandler
{
    string[] GetPrefixes();

    HttpStatusCode HandleRequest(IBosMonHttpListenerContext context, string path, string query);
}

internal interface IEnumerableSource<T> : ISourceProvider
{
    IItemEnumerator<T> GetEnumerator();
}

internal interface IItemEnumerator<T> : IStateItem, IResettable
{
    /// <summary>
    /// Hides the object-returning GetValue of IStateItem with a typed one, so callers holding an
    /// IStateItem reference still get the untyped value.
    /// </summary>
    new T GetValue();
}

internal delegate void ContextNotifyHandler(object sender, StatusEventArgs e);

internal interface IResettable
{
    void Reset();
}
