/*
 * Guards every request and path by comparing one named request header against a fixed value. On a
 * mismatch it sets status 401 and ends handling; on a match it lets the request pass on to later
 * modules.
 */
using System.Net;
using System.Threading;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;

internal sealed class HeaderValueAuthModule : WebModuleBase
{
    /// <summary>
    /// The != check is an exact, case-sensitive string comparison, so "abc" and "ABC" do not match.
    /// </summary>
    public HeaderValueAuthModule(string headerName, string expectedValue)
    {
        // Registra o manipulador para todas as requisições
        base.AddHandler(StringResolver.Resolve(-712210923), HttpVerbs.Any, async (Unosquare.Net.HttpListenerContext context, CancellationToken cancellationToken) =>
        {
            // Verifica se o token está inválido
            if (context.Request.Headers[headerName] != expectedValue)
            {
                // Envia 401
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                // Returning true marks the request as handled, so no later module processes it.
                return true;
            }

            // Returning false means not handled, so the request continues to the next module.
            return false;
        });
    }

    public override string Name => StringResolver.Resolve(-712197133);
}
