using HttpPages.Handlers;

/// <summary>
/// The plug-in's controller on the public web server (registered under its path by the plug-in);
/// the windows' own pages and APIs are registered by each window.
/// </summary>
internal sealed class ApiController : BosMonApiControllerBase
{
    private readonly TelegramsPlugin plugin;

    public ApiController(TelegramsPlugin plugin)
    {
        this.plugin = plugin;
    }
}
