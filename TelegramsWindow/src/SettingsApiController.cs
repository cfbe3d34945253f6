/*
 * Serves the telegrams window settings over HTTP as settings.json, built from the form given at
 * construction. A no-cache header is added to each reply.
 */
using BosMon.Exceptions;
using HttpPages.Handlers;
using HttpServer;
using HttpServer.Routing;
using System.Threading.Tasks;

internal sealed class SettingsApiController : BosMonApiControllerBase
{
    private readonly TelegramsForm form;

    public SettingsApiController(TelegramsForm form)
    {
        this.form = form ?? throw new BosMonArgumentNullException(nameof(form));
    }

    [BmRoute(BmHttpVerbs.Get, "settings.json", false)]
    public async Task<FormSerializer> GetSettings()
    {
        this.HttpContext.Response.Headers.Add("Pragma", "no-cache");
        return new FormSerializer(this.form);
    }
}
