using HttpServer;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.Log;
using BosMon.Utils;
using HttpPages.Models;

namespace HttpPages.Handlers
{
  /// <summary>
  /// Base class for all ApiControllers, defines common functionality
  /// </summary>
  public abstract class BosMonApiControllerBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="BosMonApiControllerBase"/> class
    /// </summary>
    public BosMonApiControllerBase()
    {
      // JSON is the default. The setter is internal, so only this assembly can swap in another
      // writer.
      SerializationWriterFactory = new BosMonJsonSerializationWriterFactory();
    }

    /// <summary>
    /// Gets the HTTP context (<see cref="IBosMonHttpListenerContext"/>) object corresponding to this controller
    /// </summary>
    /// <value>The <see cref="IBosMonHttpListenerContext"/> of the controller.</value>
    public IBosMonHttpListenerContext HttpContext { get; internal set; }

    /// <summary>
    /// Gets the serialization factory for serializing API results.
    /// </summary>
    public IBosMonSerializationWriterFactory SerializationWriterFactory { get; internal set; }

    /// <summary>
    /// Returns <see cref="BosMonActionResult"/> at BadRequest status
    /// </summary>
    /// <param name="data">data</param>
    public BosMonActionResult BadRequest(object data = null) => new BosMonActionResult(HttpStatusCode.BadRequest, data);

    /// <summary>
    /// Returns <see cref="BosMonActionResult"/> at OK status
    /// </summary>
    /// <param name="data">data</param>
    public BosMonActionResult OK(object data = null) => new BosMonActionResult(HttpStatusCode.OK, data);

    /// <summary>
    /// Returns <see cref="BosMonActionResult"/> at NotFound status
    /// </summary>
    /// <param name="data">data</param>
    public BosMonActionResult NotFound(object data = null) => new BosMonActionResult(HttpStatusCode.NotFound, data);

    /// <summary>
    /// Returns <see cref="BosMonActionResult"/> at Forbidden status
    /// </summary>
    /// <param name="data">data</param>
    public BosMonActionResult Forbidden(object data = null) => new BosMonActionResult(HttpStatusCode.Forbidden, data);

    /// <summary>
    /// Returns <see cref="BosMonActionResult"/> at Unauthorized status
    /// </summary>
    /// <param name="data">data</param>
    public BosMonActionResult Unauthorized(object data = null) => new BosMonActionResult(HttpStatusCode.Unauthorized, data);

    /// <summary>
    /// Reply to request.
    /// </summary>
    /// <param name="code">HTTP status code</param>
    /// <param name="description">reason string</param>
    public Task RespondCodeAsync(int code, string description, CancellationToken cancellationToken = default)
    {
      // HttpContext is set after construction, so these helpers must not run from the constructor,
      // where it is still null.
      return HttpContext.RespondAsync(code, description, cancellationToken);
    }

    /// <summary>
    /// Reply to request, sending HTTP status 200 OK.
    /// </summary>
    public Task RespondOKAsync(CancellationToken cancellationToken = default)
    {
      return HttpContext.RespondAsync(200, "OK", cancellationToken);
    }

    /// <summary>
    /// Reply to request, sending HTTP status 403 Forbidden.
    /// </summary>
    public Task RespondForbiddenAsync(CancellationToken cancellationToken = default)
    {
      return HttpContext.RespondAsync(403, "Forbidden", cancellationToken);
    }

    /// <summary>
    /// Reply to request, sending HTTP status 404 Not found.
    /// </summary>
    public Task RespondNotFoundAsync(CancellationToken cancellationToken = default)
    {
      return HttpContext.RespondAsync(404, "Not Found", cancellationToken);
    }

    /// <summary>
    /// Responds with serialized (JSON) string, with optional custom content type.
    /// </summary>
    /// <param name="result">a string, a <see cref="BosMonActionResult"/> or an object
    /// that can be serialized with <see cref="SimpleJson.SerializeObject(object)"/></param>
    /// <param name="contentType">Optional custom response content type</param>
    /// <remarks>Known <see cref="SimpleJson"/> limitations: does not serialize type information,
    /// instead uses a best-effort CLR type to name type mapping</remarks>
    public Task RespondAsync(object result, string contentType = "application/json", CancellationToken cancellationToken = default)
    {
      // if string was passed, just return as-is
      if (result is string valueAsString)
      {
        // A string is taken to be already serialized and is sent unescaped with a 200 status.
        // Callers must pass valid content for contentType.
        return HttpContext.RespondAsync(valueAsString, contentType, cancellationToken);
      }

      // if a serializable was passed, use a appropriate serialization writer to serialize the result
      if (result is IBosMonSerializable valueAsSerializable)
      {
        // A new writer is created for every response, so no writer state is shared between
        // requests.
        string bmSerializationWriterResult = SerializationWriterFactory.CreateInstance().Serialize(valueAsSerializable);
        return HttpContext.RespondAsync(bmSerializationWriterResult, contentType, cancellationToken);
      }

      // The type checks run in a fixed order: a plain string, then IBosMonSerializable, then
      // BosMonActionResult, then SimpleJson. An action result is neither a string nor a
      // serializable, so it only ever reaches this branch.
      if (result is BosMonActionResult actionResult)
      {
        // Serializable data goes through the configured writer and not SimpleJson. This keeps the
        // output consistent with the plain serializable branch while still using the result's
        // status code.
        if (actionResult.Data is IBosMonSerializable serializable)
        {
          string serializerResult = SerializationWriterFactory.CreateInstance().Serialize(serializable);
          // The reason phrase is the enum name, so HttpStatusCode.NotFound is sent as "NotFound"
          // and not "Not Found". The two null arguments are passed through unchanged.
          return HttpContext.RespondAsync((int)actionResult.StatusCode, actionResult.StatusCode.ToString(),
            serializerResult, contentType, null, null, cancellationToken);
        }

        // data is present
        if (actionResult.Data != null)
        {
          string serializationResult = SimpleJson.SerializeObject(actionResult.Data);
          return HttpContext.RespondAsync((int) actionResult.StatusCode, actionResult.StatusCode.ToString(),
            serializationResult, contentType, null, null, cancellationToken);
        }

        // data is null
        return HttpContext.RespondAsync((int) actionResult.StatusCode, actionResult.StatusCode.ToString(),
          cancellationToken);
      }

      // as last resort try a serialization with our SimpleJson implementation
      string simpleJsonResult = SimpleJson.SerializeObject(result);
      return HttpContext.RespondAsync(simpleJsonResult, contentType, cancellationToken);
    }

    /// <summary>
    /// This wraps a sequence so it can be handed to a serialization writer that expects a single
    /// IBosMonSerializable. It is private because only RespondEnumerableAsync uses it.
    /// </summary>
    sealed class EnumerableSerializable : IBosMonSerializable
    {
      private readonly IEnumerable<IBosMonSerializable> serialized;
      private readonly string tag;

      public EnumerableSerializable(
        string tag,
        IEnumerable<IBosMonSerializable> serializeable)
      {
        this.tag = tag;
        // Only the reference is stored. The sequence is enumerated later, during Serialize, so
        // deferred queries run at that point.
        serialized = serializeable;
      }

      public void GetSerializedData(
        IBosMonSerializationWriter writer,
        IBosMonSerializationAdditionalInfo info)
      {
        // Begin and End wrap the array, so the output is one object that holds a single array
        // under the tag.
        writer.Begin();
        writer.WriteAsArray(tag, serialized, info);
        writer.End();
      }

      /// <summary>
      /// The empty name means the wrapper adds no name of its own around the array.
      /// </summary>
      public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) => string.Empty;
    }

    /// <summary>
    /// Serializes the given <see cref="IEnumerable{T}"/> of type <see cref="IBosMonSerializable"/> with a
    /// proper serialization writer and responses on the given <see cref="HttpContext"/>.
    /// </summary>
    /// <param name="serializeable">Enumerable of serializeable objects.</param>
    /// <param name="tag">The tag.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <remarks>Serialized as an array with the given tag</remarks>
    public Task RespondEnumerableAsync(IEnumerable<IBosMonSerializable> serializeable, string tag, CancellationToken cancellationToken = default)
    {
      string responseString = SerializationWriterFactory.CreateInstance()
        .Serialize(new EnumerableSerializable(tag, serializeable));
      // The content type is always JSON here, whatever writer the factory supplies.
      return HttpContext.RespondAsync(responseString, "application/json", cancellationToken);
    }

    /// <summary>
    /// Awaits a <see cref="Task{TResult}"/> of any type and responds to the <see cref="IBosMonHttpListenerContext" />
    /// </summary>
    /// <param name="task">the task</param>
    /// <param name="contentType">content type of response, defaults to application/json</param>
    public async Task RespondAsyncTask<TResult>(Task<TResult> task, string contentType = "application/json", CancellationToken cancellationToken = default)
    {
      // The task is awaited before anything is sent. The controller may have written its own
      // response while it ran, so the header check must come after the await.
      TResult resultTask = await task.ConfigureAwait(false);

      // api controller decides itself how to respond
      if (HttpContext.Response.HeadersSent)
      {
        // well we tried here...if it's not an actionResult with status 200 OK and data is null send a message
        if (!(resultTask is BosMonActionResult bosMonApiResult) || bosMonApiResult.StatusCode != HttpStatusCode.OK ||
            bosMonApiResult.Data != null)
        {
          BosMonLog.WriteLine(LogSeverity.Warning, "Api call", "Respond task",
            $"Headers have already been sent. Will not respond with message of type '{GetType().Name}'.");
        }

        // Nothing more is written once headers are out. A second response on the same context
        // would send content after the headers. An OK result with null data is taken as a
        // controller that answered by itself, so no warning is logged for it.
        return;
      }

      // we have some serializable output from the API method
      await RespondAsync(resultTask, contentType, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates a new instance of a <see cref="IBosMonApiControllerFactory"/>.
    /// </summary>
    /// <param name="factory">A factory <see cref="Func{TResult}"/>, that takes no parameters
    /// and returns an instance of the type parameter <typeparamref name="T"/>.</param>
    /// <returns>A new instance of the <see cref="IBosMonApiControllerFactory"/></returns>
    public static IBosMonApiControllerFactory CreateFactory<T>(Func<T> factory) where T : BosMonApiControllerBase => new BosMonApiControllerFactory<T>(factory);
  }
}
