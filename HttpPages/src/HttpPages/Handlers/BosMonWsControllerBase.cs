using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using HttpPages.Models;
using HttpServer;
using Unosquare.Net;

namespace HttpPages.Handlers {
	/// <summary>
	///  Контроллер без состояния для последующей обработки данных
	/// </summary>
	public abstract class BosMonWsControllerBase {
		/// <summary>
		/// Конструктор по умолчанию (с фабрикой по умоланию)
		/// </summary>
		public BosMonWsControllerBase() {
			// Default JSON writer factory; the constructor arguments are passed through as they
			// stand.
			SerializationWriterFactory = new BosMonJsonSerializationWriterFactory(false, true, 0);
		}

		/// <summary>
		/// Конструктор с произвольной фабрикой для сериализации
		/// </summary>
		/// <param name="bosMonSerializationWriterFactory">Фабрика</param>
		/// <exception cref="BosMonArgumentNullException">Фабрика не может быть null</exception>
		public BosMonWsControllerBase(IBosMonSerializationWriterFactory bosMonSerializationWriterFactory) {
			// A null factory would only fail later, at the first send or respond, so it is
			// rejected here.
			SerializationWriterFactory =
				bosMonSerializationWriterFactory ?? throw new BosMonArgumentNullException(nameof(bosMonSerializationWriterFactory));
		}

		/// <summary>
		/// Текущий контекст Http запроса
		/// </summary>
		public IBosMonHttpListenerContext HttpContext { get; private set; }

		/// <summary>
		/// Internal setters let the hosting code inject the context after the factory creates the
		/// controller, while subclasses can only read it.
		/// </summary>
		internal void SetHttpContext(IBosMonHttpListenerContext value) {
			HttpContext = value;
		}

		/// <summary>
		/// Контекст websocket
		/// </summary>
		public IBosMonWebSocketListenerContext WebSocketContext { get; private set; }

		internal void SetWebSocketContext(IBosMonWebSocketListenerContext value) {
			WebSocketContext = value;
		}

		/// <summary>
		/// Фабрика сериализаторов
		/// </summary>
		public IBosMonSerializationWriterFactory SerializationWriterFactory { get; private set; }

		internal void SetSerializationWriterFactory(IBosMonSerializationWriterFactory value) {
			SerializationWriterFactory = value;
		}

		#region (Websocket events executors) Обработчик событий Websocket

		//-----------------------------
		// Virtual websocket event section{
		//-----------------------------

		/// <summary>
		/// (virtual) Обработчик запроса Http
		/// </summary>
		/// <param name="ct">Токен отмены (таймаут исчерпан)</param>
		/// <returns>Task с кодом результата (для возврата ошибка - обработчики)</returns>
		public virtual Task<HttpStatusCode?> HttpRequestAsync(CancellationToken ct) {
			// Default for controllers that do not override HTTP handling: the request is answered
			// with 404.
			return Task.FromResult<HttpStatusCode?>(HttpStatusCode.NotFound);
		}


		/// <summary>
		/// (virtual) Обработчик открытия Websocket
		/// </summary>
		/// <param name="ct">Токен отмены (отключение)</param>
		/// <returns>Task</returns>
		public virtual Task WebsocketOpenedAsync(CancellationToken ct) {
			return Task.CompletedTask;
		}

		/// <summary>
		/// (virtual) Обработчик закрытия Websocket
		/// </summary>
		/// <param name="ct">Токен отмены (отключение)</param>
		/// <returns>Task</returns>
		public virtual Task WebsocketClosedAsync(CancellationToken ct) => Task.CompletedTask;

		/// <summary>
		/// (virtual) Обработчик получения сообщений из Websocket
		/// </summary>
		/// <param name="data">Полученные данные</param>
		/// <param name="ct">Токен отмены (отключение)</param>
		/// <returns>Task</returns>
		public virtual Task WebsocketMessageReceivedAsync(string data, CancellationToken ct) {
			return Task.CompletedTask;
		}

		//-----------------------------
		// }Virtual websocket event section
		//-----------------------------

		#endregion

		#region (Websocket methods) Публичные методы

		/// <summary>
		/// Закрыть Websocket
		/// </summary>
		/// <param name="code">Код причины закрытия</param>
		/// <param name="reason">Причины закрытия</param>
		/// <param name="ct">Токен для отмены</param>
		/// <returns>Task</returns>
		public Task CloseWebSocketAsync(CloseStatusCode code = CloseStatusCode.Normal, string reason = null,
			CancellationToken ct = default) =>
			WebSocketContext.WebSocket.CloseAsync(code, reason, ct);

		/// <summary>
		/// Отправить в сокет текстовые данные
		/// </summary>
		/// <param name="payload">Данные</param>
		/// <param name="cancellationToken">Токен отмены (отключение)</param>
		/// <returns>Task</returns>
		protected Task SendWebSocketAsync(string payload, CancellationToken cancellationToken = default) {
			return WebSocketContext.WebSocket.SendWebSocketAsync(payload, cancellationToken);
		}

		/// <summary>
		/// Отправить в сокет сериализованные данные
		/// </summary>
		/// <param name="data">Даннае</param>
		/// <param name="additionalInfo">Дополнительная информация для сериализации</param>
		/// <param name="cancellationToken">Токен для отмены</param>
		/// <returns>Task</returns>
		public Task SendWebSocketAsync(IBosMonSerializable data, IBosMonSerializationAdditionalInfo additionalInfo,
			CancellationToken cancellationToken = default) {
			// A new writer is created per call, so concurrent sends share no writer state.
			var s = SerializationWriterFactory.CreateInstance()
				.Serialize(data, data.GetSerializedObjectName(additionalInfo), additionalInfo);
			return WebSocketContext.WebSocket.SendWebSocketAsync(s, cancellationToken);
		}

		/// <summary>
		/// Отправить в сокет произвольные данные
		/// </summary>
		/// <param name="result">Данные (для {string} и {BosMonSerializable} - как есть, для остальных - json)</param>
		/// <param name="cancellationToken">Токен отмены (отключение)</param>
		/// <returns>Task</returns>
		public Task SendWebSocketAsync(object result, CancellationToken cancellationToken = default) {
			// Order matters: string is tested before IBosMonSerializable, so a string is sent as
			// it is and never serialized.
			switch (result) {
				case string s: return WebSocketContext.WebSocket.SendWebSocketAsync(s, cancellationToken);
				case IBosMonSerializable serializable:
					var json = SerializationWriterFactory.CreateInstance().Serialize(serializable);
					return WebSocketContext.WebSocket.SendWebSocketAsync(json, cancellationToken);
				default: return WebSocketContext.WebSocket.SendWebSocketAsync(SimpleJson.SerializeObject(result), cancellationToken);
			}
		}

		/// <summary>
		/// Отправить в ответ (http) данные
		/// </summary>
		/// <param name="text">Данные</param>
		/// <param name="contentType">Mime тип (content-type)</param>
		/// <param name="cancellationToken">Токен отмены (отключение)</param>
		/// <returns>Task</returns>
		protected Task RespondAsync(string text, string contentType = "application/json",
			CancellationToken cancellationToken = default) {
			return HttpContext.RespondAsync(text, contentType, cancellationToken);
		}
		
		/// <summary>
		/// Отправить в ответ (http) сериализованные данные
		/// </summary>
		/// <param name="data">Даннае</param>
		/// <param name="additionalInfo">Дополнительная информация для сериализации</param>
		/// <param name="contentType">Mime тип (content-type)</param>
		/// <param name="cancellationToken">Токен для отмены</param>
		/// <returns>Task</returns>
		public Task RespondAsync(IBosMonSerializable data, IBosMonSerializationAdditionalInfo additionalInfo,
			string contentType = "application/json", CancellationToken cancellationToken = default) {
			var s = SerializationWriterFactory.CreateInstance()
				.Serialize(data, data.GetSerializedObjectName(additionalInfo), additionalInfo);
			return HttpContext.RespondAsync(s, contentType, cancellationToken);
		}

		/// <summary>
		/// Отправить в ответ (http) порционные данные (только для данных с размерами более 64 Кб)
		/// </summary>
		/// <param name="data">Данные</param>
		/// <param name="additionalInfo">Дополнительная информация для сериализации</param>
		/// <param name="contentType">Mime тип (content-type)</param>
		/// <param name="cancellationToken">Токен для отмены</param>
		/// <returns>Task</returns>
		public Task RespondChunkedAsync(IBosMonSerializable data, IBosMonSerializationAdditionalInfo additionalInfo,
			string contentType = "application/json", CancellationToken cancellationToken = default) {
			var s = SerializationWriterFactory.CreateInstance()
				.Serialize(data, data.GetSerializedObjectName(additionalInfo), additionalInfo);
			return HttpContext.RespondChunkedAsync(s, contentType, cancellationToken);
		}

		/// <summary>
		/// Turns any result into an optional status code and response text. Strings pass as they
		/// are, IBosMonSerializable goes through the factory, a BosMonActionResult keeps its
		/// StatusCode and converts its Data the same way, and anything else becomes SimpleJson.
		/// </summary>
		private (HttpStatusCode? StatusCode, string Text) RespondConvToDump(object a) {
			switch (a) {
				case string text:
					return (null, text);
				case IBosMonSerializable serializable:
					return (null, SerializationWriterFactory.CreateInstance().Serialize(serializable));
				case BosMonActionResult actionResult:
					switch (actionResult.Data) {
						case string text: return (actionResult.StatusCode, text);
						case IBosMonSerializable serializable:
							return (actionResult.StatusCode,
								SerializationWriterFactory.CreateInstance().Serialize(serializable));
						case object o:
							return (actionResult.StatusCode, SimpleJson.SerializeObject(o));
						// Reached only when Data is null, since "object o" matches every non-null
						// value; the text is then null.
						default: return (actionResult.StatusCode, default);
					}
			}

			// Also reached for a null argument, which is passed to SimpleJson.SerializeObject.
			return (null, SimpleJson.SerializeObject(a));
		}

		/// <summary>
		/// Отправить в ответ (http) порционные данные (только для данных с размерами более 64 Кб)
		/// </summary>
		/// <param name="result">Данные запроса</param>
		/// <param name="contentType">Mime тип (content-type)</param>
		/// <param name="cancellationToken">Токен для отмены</param>
		/// <returns>Task</returns>
		public Task RespondChunkedAsync(object result, string contentType = "application/json",
			CancellationToken cancellationToken = default) {
			var (statusCode, text) = RespondConvToDump(result);
			var dump = text;
			// A null status code means the payload was a plain string, IBosMonSerializable or
			// other object, so the context's default status is used; only a BosMonActionResult
			// carries an explicit code, sent with its enum name as the status description.
			if (statusCode == null) return HttpContext.RespondChunkedAsync(dump, contentType, cancellationToken);
			return HttpContext.RespondChunkedAsync(
				(int) statusCode.Value, statusCode.Value.ToString(), dump ?? string.Empty,
				contentType, null, null, cancellationToken);
		}

		/// <summary>
		/// Отправить в ответ (http) данные
		/// </summary>
		/// <param name="result">Данные</param>
		/// <param name="contentType">Mime тип (content-type)</param>
		/// <param name="cancellationToken">Токен отмены (отключение)</param>
		/// <returns>Task</returns>
		public Task RespondAsync(object result, string contentType = "application/json",
			CancellationToken cancellationToken = default) {

			var (statusCode, text) = RespondConvToDump(result);

			var dump = text;
			if (statusCode == null) return HttpContext.RespondAsync(dump, contentType, cancellationToken);
			// An action result with null Data yields no text, so the status is sent without a body
			// or content type; the chunked variant sends an empty string instead.
			if (dump == null)
				return HttpContext.RespondAsync(
					(int) statusCode.Value, statusCode.Value.ToString(),
					cancellationToken);

			return HttpContext.RespondAsync(
				(int) statusCode.Value, statusCode.Value.ToString(), dump,
				contentType, null, null, cancellationToken);
		}

		/// <summary>
		/// Закрыть html-сессию (только при существовании) / соединение websocket
		/// </summary>
		/// <param name="ct">Токен отмены</param>
		/// <returns>Task</returns>
		public async Task CloseAsync(CancellationToken ct = default) {
			// A WebSocket session takes priority: a controller holding both contexts is closed as
			// a socket, not answered over HTTP.
			if (WebSocketContext != null)
				await CloseWebSocketAsync(CloseStatusCode.Normal, "Complete", ct).ConfigureAwait(false);
			else if (HttpContext != null)
				await RespondChunkedAsync(string.Empty, HttpContext.RequestContentType.MediaType, ct)
					.ConfigureAwait(false);
			else throw new BosMonIOException();
		}

		#endregion

		/// <summary>
		/// Создать фабрику контроллеров
		/// </summary>
		/// <typeparam name="T">Тип контроллера</typeparam>
		/// <param name="factory">Метод создания экземпляра контроллера</param>
		/// <returns>Экземпляр фабрики для регистрации</returns>
		public static IBosMonWsControllerFactory CreateFactory<T>(Func<T> factory) where T : BosMonWsControllerBase {
			return new BosMonWsControllerFactory<T>(factory);
		}
	}

	/// <inheritdoc cref="IBosMonWsControllerFactory" />
	/// <summary>
	/// Фабрика контроллеров
	/// </summary>
	public class
		BosMonWsControllerFactory<T> : IBosMonWsControllerFactory where T : BosMonWsControllerBase {
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="factory">Метод создания экземпляра контроллера</param>
		public BosMonWsControllerFactory(Func<T> factory) {
			this.factory = factory ?? throw new BosMonArgumentNullException(nameof(factory));
		}

		/// <summary>
		/// Remembers each handler and path pair so UnregisterHttpHandler can remove exactly what
		/// this factory added.
		/// </summary>
		private readonly List<KeyValuePair<HttpModuleHandler, string>> mapPathHandlers =
			new List<KeyValuePair<HttpModuleHandler, string>>();

		private readonly List<KeyValuePair<IBosMonWebServer, string>> wsHandlers =
			new List<KeyValuePair<IBosMonWebServer, string>>();

		private readonly Func<T> factory;

		/// <inheritdoc cref="IBosMonWsControllerFactory" />
		/// <inheritdoc cref="IBosMonWsControllerFactory.RegisterHttpHandler" />
		public void RegisterHttpHandler(HttpModuleHandler handler, string path) {
			// The factory delegate itself is stored, so a new controller is produced per request
			// rather than one shared instance.
			handler.Add(path, factory);

			mapPathHandlers.Add(new KeyValuePair<HttpModuleHandler, string>(handler, path));
		}

		/// <inheritdoc cref="IBosMonWsControllerFactory" />
		/// <inheritdoc cref="IBosMonWsControllerFactory.UnregisterHttpHandler" />
		public void UnregisterHttpHandler() {
			// Removes every registration, then clears the list; calling it twice does nothing the
			// second time. The list is not locked, so registration and unregistration must not run
			// concurrently.
			foreach (var kv in mapPathHandlers) kv.Key.Remove(kv.Value);
			mapPathHandlers.Clear();
		}

		/// <inheritdoc cref="IBosMonWsControllerFactory" />
		/// <inheritdoc cref="IBosMonWsControllerFactory.RegisterWsAtHttpWebServer" />
		public void RegisterWsAtHttpWebServer(IBosMonWebServer webServer, string path) {
			// Registers the same delegate for WebSocket connections at the given path; the pair is
			// kept for UnregisterWsFromHttpWebServer.
			webServer.Add(path, factory);
			wsHandlers.Add(new KeyValuePair<IBosMonWebServer, string>(webServer, path));
		}

		/// <inheritdoc cref="IBosMonWsControllerFactory" />
		/// <inheritdoc cref="IBosMonWsControllerFactory.UnregisterWsFromHttpWebServer" />
		public void UnregisterWsFromHttpWebServer() {
			foreach (var kv in wsHandlers) kv.Key.UnregisterWebSocketHandler(kv.Value);
			wsHandlers.Clear();
		}
	}

	/// <summary>
	/// Список контроллеров
	/// </summary>
	/// <typeparam name="T">Тип контроллера</typeparam>
	public class BosMonWsControllerList<T> where T : BosMonWsControllerBase {
		/// <summary>
		/// Writers swap the whole array under this lock; readers take the volatile reference
		/// without locking and see either the old or the new array, never a half-updated one.
		/// </summary>
		private readonly object SyncObject = new object();
		private volatile T[] _Items;

		/// <summary>
		/// Проекции контроллеров в виде массива для "безопасного" чтения в цикле
		/// </summary>
		public T[] Items => _Items;

		/// <summary>
		/// Получить все экземпляры контроллеров
		/// </summary>
		/// <returns></returns>
		public IEnumerable<T> GetItems() {
			// Copied into a local so the null test and the return use the same snapshot.
			var items = _Items;
			return items == null ? Enumerable.Empty<T>() : items;
		}

		/// <summary>
		/// Добавить контроллер в список
		/// </summary>
		/// <param name="controller">Контроллер</param>
		public void Add(T controller) {
			if (controller == null) throw new BosMonArgumentNullException(nameof(controller));

			// A new array is built and published in one assignment, so an enumeration already
			// running over the old array is not disturbed.
			lock (SyncObject)
				_Items = ArrayEx.AddItem(_Items, controller, false);

		}

		/// <summary>
		/// Удалить контроллер из списка
		/// </summary>
		/// <param name="controller">Контроллер</param>
		public void Remove(T controller) {
			if (controller == null) throw new BosMonArgumentNullException(nameof(controller));

			lock (SyncObject)
				_Items = ArrayEx.RemoveItem(_Items, controller);

		}

		/// <summary>
		/// Закрыть все контроллеры в списке
		/// </summary>
		/// <returns>Task</returns>
		public Task CloseAllAsync() {
			// Works on a snapshot: controllers added or removed while closing are not affected by
			// this call.
			var items = Items;
			// Before the first Add the array is null, so an empty or unset list completes at once.
			if (items == null || items.Length == 0) return Task.CompletedTask;
			return Task.WhenAll(Array.ConvertAll(items, a => CloseController(a)));
		}

		/// <summary>
		/// Each close error is logged and swallowed, so one failing controller does not fault
		/// Task.WhenAll or stop the others from closing.
		/// </summary>
		internal static async Task CloseController(T a) {
			try {
				await a.CloseAsync().ConfigureAwait(false);
			}
			catch (Exception e) {
				BosMonLog.WriteException(LogSeverity.Minor, "WsControllerList.CloseAllAsync",
					nameof(a), "Failure at stopping ws host", e);

			}
		}
	}
}
