/*
 * Marks a response as not handled, handled, or kept open.
 */
namespace HttpServer
{
    public enum HttpResponseState
    {
        NotHandled,
        Handled,
        KeepOpen
    }
}
