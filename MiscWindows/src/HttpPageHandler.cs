/// <summary>
/// HTTP module handler that passes a resolved resource string to its base and keeps the window
/// plugin controller.
/// </summary>
internal sealed class HttpPageHandler : HttpPages.Handlers.HttpModuleHandler
{
    private WindowPluginController m_Controller;

    public HttpPageHandler(WindowPluginController controller) : base(StringResources.Resolve(835313196))
    {
        m_Controller = controller;
    }
}
