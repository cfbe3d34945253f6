using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BosMon;
using BosMon.Exceptions;
using HttpPages.Handlers;
using HttpServer;
using System;
using System.Collections.Generic;

namespace HttpPages.Pages
{
	/// <summary>
	/// Basic class with basic functionality for all pages in HttpPages.
	/// </summary>
	public abstract class BasicPage
	{
		/// <summary>
		/// A page is registered at most once, either as a module or under paths, never both.
		/// </summary>
		private enum RegistrationState
		{
			NotRegistered = 0,
			AsModule = 1,
			AsPage = 2
		}

		private string[] absolutePaths;
		private IHttpModuleHandler parentHandler;
		private string moduleName;

		/// <summary>
		/// The event to be called when a http connection request with a matching absolutePath is received. (Taken from BasicPage.AbsolutePaths)
		/// </summary>
		public abstract Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct);

		/// <summary>
		/// Gets the absolute paths used to handle the request.
		/// </summary>
		public virtual string[] AbsolutePaths
		{
			get { return absolutePaths; }
		}

		/// <summary>
		/// Gets the name of the webmodule (root path that is handled by this page).
		/// </summary>
		public virtual string ModuleName
		{
			get { return moduleName; }
		}

		/// <summary>
		/// Gets whether this object is registered.
		/// </summary>
		public bool IsRegistered
		{
			get { return RegisteredAs != RegistrationState.NotRegistered; }
		}

		private RegistrationState RegisteredAs = RegistrationState.NotRegistered;
		private IBosMonWebServer webserver;

		/// <summary>
		/// Gets the value from the specified string, value is between [TagName] and [/TagName]
		/// </summary>
		/// <param name="str">String to search in.</param>
		/// <param name="tag">Tag to search for.</param>
		/// <returns>Returns the value, or a empty string if the tag is not found/does not exists.</returns>
		protected string GetPartOfString(string str, string tag)
		{
			string StartTag = "[" + tag + "]";
			string EndTag = "[/" + tag + "]";

			// Ordinal search, so tag matching is case-sensitive and culture-independent.
			int StartIndex = str.IndexOf(StartTag, StringComparison.Ordinal);

			if (StartIndex < 0)
				return string.Empty;

			StartIndex += StartTag.Length;

			// The end tag is searched only after the start tag, so "[/x]..[x]" yields an empty
			// string. Only the first occurrence is returned.
			int EndIndex = str.IndexOf(EndTag, StartIndex, StringComparison.Ordinal);

			if (EndIndex < 0)
				return string.Empty;

			return str.Substring(StartIndex, EndIndex - StartIndex);
		}

		/// <summary>
		/// Register page as a module on the specified webserver
		/// </summary>
		/// <param name="webserver">Webserver to register the page on</param>
		/// <param name="moduleName">Name of the module (root path) that is handled by this page.</param>
		public virtual void RegisterAsModule(IBosMonWebServer webserver, string moduleName)
		{
			if (string.IsNullOrEmpty(moduleName))
				throw new BosMonArgumentNullException();

			if (RegisteredAs == RegistrationState.NotRegistered)
			{
				// Stored lower-cased so Unregister removes the same key that was registered.
				this.moduleName = moduleName.ToLowerInvariant();
				this.webserver = webserver;

				this.webserver.RegisterHttpHandler(this.moduleName, HttpRequestEventHandlerAsync);

				RegisteredAs = RegistrationState.AsModule;
			}
			else
				throw new BosMonInternalException();
		}

		public virtual void RegisterAsPage(IHttpModuleHandler parentHandler, string[] absolutePaths)
		{
		    if (RegisteredAs != RegistrationState.NotRegistered)
				throw new BosMonInternalException();

		    // Tracks paths added so far so a failure midway removes them again and leaves the
		    // parent handler unchanged.
		    var pathRegistered = new List<string>();
		    try
		    {
                foreach (var path in absolutePaths)
		        {
		            //Only allow lower-case as it matches better with the toolkit and regexes only match lowercase (all the others are lowercased)
		            parentHandler.Add(path.ToLowerInvariant(), HttpRequestEventHandlerAsync);
                    pathRegistered.Add(path.ToLowerInvariant());
                }
		    }
		    catch
		    {
		        foreach (var path in pathRegistered)
		        {
		            parentHandler.Remove(path);
                }

		        throw;
		    }

		    // State is set only after every path was added, so a failed registration leaves the
		    // page unregistered.
		    this.parentHandler = parentHandler;
			// The original casing is kept here; Unregister lower-cases again to match the keys
			// added.
			this.absolutePaths = absolutePaths;
			RegisteredAs = RegistrationState.AsPage;
		}

        public void RegisterAsPage(IHttpModuleHandler parentHandler, string absolutePath)
        {
            RegisterAsPage(parentHandler, new string[] { absolutePath });
        }
        
        /// <summary>
        /// Unregister this object, or remove it from the parenthandler
        /// </summary>
        public virtual void Unregister()
		{
		    if (RegisteredAs == RegistrationState.AsModule)
		    {
		        webserver.UnregisterHttpHandler(moduleName);
		        RegisteredAs = RegistrationState.NotRegistered;
		    }
		    else if(RegisteredAs == RegistrationState.AsPage)
		    {
                foreach (var path in absolutePaths)
                {
                    parentHandler.Remove(path.ToLowerInvariant());
                }
                RegisteredAs = RegistrationState.NotRegistered;
            }
		}
	}
}
