/*
 * Pairs an HTTP status code with an optional result payload, which defaults to null.
 */
using System.Net;

namespace HttpPages.Models
{
    public class BosMonActionResult
    {
        public readonly HttpStatusCode StatusCode;
        public readonly object Data;

        public BosMonActionResult(HttpStatusCode code, object data = null)
        {
            StatusCode = code;
            Data = data;
        }
    }
}
