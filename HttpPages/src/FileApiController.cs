/*
 * Serves per-account storage containers as JSON. GET returns the container stored under an id.
 * POST checks the content type, id, body size and the shape of the pairs, then stores the pairs
 * under that id. Both actions refuse requests without an account, and both read from and write to
 * the account's StorageContainers collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BosMon.UserManagement;
using BosMon.Utils;
using HttpPages.Handlers;
using HttpPages.Models;
using HttpServer;
using HttpServer.Routing;

internal sealed class FileApiController : BosMonApiControllerBase {
    /// <summary>
    /// Ids may hold only word characters, hyphens, braces, parentheses, commas, quotes and
    /// backticks; an empty id fails because of the + quantifier.
    /// </summary>
    private static readonly Regex IdPattern = new Regex(@"^[{}(),'`""\w\-]+$", RegexOptions.Compiled);

    /// <summary>Gets a storage container</summary>
    [BmRoute(BmHttpVerbs.Get, "file.json", false)]
    public async Task<BosMonActionResult> GetFile([BmQueryField("id", true)] string id) {
        if (HttpContext.Account == null)
            return Forbidden();

        if (!HttpContext.Account.StorageContainers.TryGetValue(id, out var container))
            return NotFound();

        return OK(container);
    }

    /// <summary>Creates or updates a cleartext storage container</summary>
    [BmRoute(BmHttpVerbs.Post, "file.json", false)]
    public async Task<BosMonActionResult> PutFile([BmQueryField("id", true)] string id) {

        if (HttpContext.Account == null)
            return Forbidden();

        if (HttpContext.RequestContentType.MediaType != "application/json"
            && HttpContext.RequestContentType.MediaType != "text/plain")
            return new BosMonActionResult(HttpStatusCode.UnsupportedMediaType);

        if (id == null || !IdPattern.IsMatch(id))
            return BadRequest();

        var data = HttpContext.RequestBody();
        // Size is counted in UTF-8 bytes, not characters, so a body of 40,000 two-byte characters
        // (80,000 bytes) gets 413.
        if (data != null && Encoding.UTF8.GetByteCount(data) > 65536)
            return new BosMonActionResult(HttpStatusCode.RequestEntityTooLarge);

        if (data == null || !SimpleJson.TryDeserializeDictionary(data, out IDictionary<string, object> pairs))
            return BadRequest();

        // Only flat objects are accepted: null values and anything that is neither a string nor a
        // primitive type, such as a nested object or array, make the request a bad request.
        if (pairs.Values.Any(value => {
                if (value == null)
                    return true;

                // Check for nested structures
                if (value.GetType().IsPrimitive)
                    return false;

                return !(value is string);
            }))
            return BadRequest();

        var containers = HttpContext.Account.StorageContainers;

        // The limit of 100 containers applies only to new ids, so an account already holding 100
        // can still update existing ones.
        if (!containers.ContainsKey(id) && containers.Count >= 100)
            return BadRequest();

        // Creates the container for this id when it is absent, then sets the validated pairs on
        // it.
        containers.GetOrCreate(id).Set(pairs);

        return OK();
    }
}
