/*
 * Describes an HTTP page: the relative paths it answers, and Respond, which serves a requested
 * file and returns the status code.
 */
using System;
using System.Net;
using BosMon.Data.Telegrams;
using HttpServer;
using HttpServer.Sessions;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;
using TelegramsEvents.Utils;


namespace TelegramsEvents.Http
{
    internal interface IHttpPage
    {
        String[] RelativePaths { get; }
        HttpStatusCode Respond(IBosMonHttpListenerContext context, string fileName, string fileExt);
    }
}
