/*
 * A named module maps request paths, optionally per HTTP verb, to asynchronous request handlers
 * and can remove them again.
 */
using HttpServer;

namespace HttpPages.Handlers {
	public interface IHttpModuleHandler {
		string ModuleName { get; }
		void Add(string path, BosMonHttpRequestEventHandlerAsync eventHandler);
		void Add(string path, BmHttpVerbs verb, BosMonHttpRequestEventHandlerAsync eventHandler);
		void Remove(string path);
		void Remove(string path, BmHttpVerbs verb);
	}
}
