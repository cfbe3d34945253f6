using System.Collections.Generic;

/// <summary>
/// The plug-in's controller on the public web server (registered under its path by the plug-in):
/// the index of the telegram windows' pages the account may open.
/// </summary>
internal sealed class ApiController : PageIndexHandler
{
    public ApiController(TelegramsPlugin plugin)
        : base(Routes(plugin))
    {
    }

    /// <summary>The open windows' pages, read again on each request.</summary>
    private static IEnumerable<PageRoute> Routes(TelegramsPlugin plugin)
    {
        foreach (TelegramsForm window in plugin.GetWindows())
        {
            string title = window.GetFormConfiguration().WindowTitle;
            yield return new PageRoute("/BosMon/Telegrams/" + title.Trim() + "/", title);
        }
    }
}
