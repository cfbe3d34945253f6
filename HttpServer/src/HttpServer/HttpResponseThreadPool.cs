/*
 * Runs HTTP response callbacks on the .NET thread pool so the caller returns at once. Each Enqueue
 * overload checks the callback, packs context, request, callback and optional state into a private
 * holder, and queues the shared worker. The worker calls whichever callback the holder carries and
 * writes the returned status if nothing has been sent yet. If the callback throws, it answers Bad
 * Request and logs a warning, and then it closes the connection.
 */
using System;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using HttpServer.Server;
using System.Net;
using System.Threading;

namespace HttpServer
{
    /// <summary>
    /// Provides an http response callback for thread pool requests
    /// </summary>
    public static class HttpResponseThreadPool
    {
        private static void HttpResponseThreadPoolCallback(object param)
        {
            var arrivedParams = (ThreadPoolStateEventArgs)param;
            var context = arrivedParams.Context;
            HttpStatusCode? statusCode = HttpStatusCode.BadRequest;
            try
            {
                // Each holder constructor sets exactly one of the two callback fields, so a null
                // Callback means the state-carrying variant is present.
                if (arrivedParams.Callback != null)
                    statusCode = arrivedParams.Callback(context, arrivedParams.RequestInfo);
                else
                    statusCode = arrivedParams.CallbackWithState(context, arrivedParams.RequestInfo, arrivedParams.State);
                // A callback that already sent headers, or that returned null, leaves the response
                // alone. Otherwise the status goes out with its enum name as the reason, so
                // NotFound gives 404 with reason "NotFound".
                if (!context.HeadersSent && statusCode.HasValue)
                    context.Respond(statusCode.Value, statusCode.ToString());
            }
            catch (Exception exception)
            {
                if (context != null && !context.HeadersSent)
                {
                    // A failure while sending Bad Request is swallowed so that the callback's
                    // exception is still the one logged.
                    try
                    {
                        context.RespondWithBadRequest();
                    }
                    catch
                    {
                        /* Don't lose the original exception */
                    }
                }
                BosMonLog.WriteException(LogSeverity.Warning, "HttpResponseThreadPoolCallback", "Problem in HTTP request processing.", exception);
            }
            // Close runs after both the success path and the exception path, so the connection is
            // released once the callback is done.
            if (context != null)
            {
                try
                {
                    context.Close();
                }
                catch
                {
                    /* Don't lose the original exception */
                }
            }
        }

        /// <summary>
        /// Queue a http request to thread pool
        /// </summary>
        /// <param name="callback">Method that should be queued</param>
        /// <param name="context">Current context</param>
        /// <param name="request">Request that should be evaluated</param>
        /// <returns>A status code</returns>
        public static HttpStatusCode? Enqueue(HttpResponseCallback callback, IHttpClientContext context,
            RequestEventArgs request)
        {
            if (callback == null)
                throw new BosMonInternalException("callback cannot be null");
            var param = new ThreadPoolStateEventArgs(context, request, callback, null);
            ThreadPool.QueueUserWorkItem(HttpResponseThreadPoolCallback, param);
            // Null tells the caller that no status is available yet; the worker sends it after the
            // callback has run.
            return null;
        }

        public static HttpStatusCode? Enqueue(HttpResponseCallbackWithState callback, IHttpClientContext context,
            RequestEventArgs request, object state)
        {
            if (callback == null)
                throw new BosMonInternalException("callback cannot be null");
            var param = new ThreadPoolStateEventArgs(context, request, callback, state);
            ThreadPool.QueueUserWorkItem(HttpResponseThreadPoolCallback, param);
            return null;
        }

        /// <summary>
        /// Holds everything the worker needs, because QueueUserWorkItem passes a single object; the
        /// fields are readonly and set once by a constructor.
        /// </summary>
        private sealed class ThreadPoolStateEventArgs
        {
            public readonly IHttpClientContext Context;
            public readonly RequestEventArgs RequestInfo;
            public readonly HttpResponseCallback Callback;
            public readonly HttpResponseCallbackWithState CallbackWithState;
            public readonly object State;

            public ThreadPoolStateEventArgs(IHttpClientContext context, RequestEventArgs requestInfo,
                HttpResponseCallback callback, object state)
            {
                Context = context;
                Callback = callback;
                RequestInfo = requestInfo;
                State = state;
            }

            public ThreadPoolStateEventArgs(IHttpClientContext context, RequestEventArgs requestInfo,
                HttpResponseCallbackWithState callback, object state)
            {
                Context = context;
                CallbackWithState = callback;
                RequestInfo = requestInfo;
                State = state;
            }
        }
    }

}
