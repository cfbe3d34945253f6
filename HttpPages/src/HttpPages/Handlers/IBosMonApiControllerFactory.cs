/*
 * Registers one HTTP module handler under a path and removes it again.
 */
using System;

namespace HttpPages.Handlers {
    public interface IBosMonApiControllerFactory {
		void RegisterHttpHandler(HttpModuleHandler handler, String path);
		void UnregisterHttpHandler();
	}
}
