/*
 * Attaches the plugin's pages to both web servers. The constructor compiles the page templates
 * into Global, builds each HttpModuleHandler and registers the access rules; Start and Stop later
 * attach and detach those handlers. The order is fixed: the local override folder is set before
 * any handler exists, and SetupTemplates fills Global.DefaultTemplate before SetupHandlerNoLayout
 * reads it. m_IsRegistered makes repeated Start or Stop calls act at most once. The files handler
 * exists only if the image folder is present, so both directions null-check it.
 */
#region Using

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using BosMon;
using BosMon.Log;
using BosMon.UserManagement;
using BosMon.Utils;
using HttpPages;
using HttpPages.Handlers;
using HttpPages.Library;
using HttpPages.Menu;
using HttpPages.Pages;
using HttpPages.Templates;
using HttpServer;

#endregion

internal sealed class HttpPagesRegistration
{
	#region	Fields

	private HttpPagesPlugin m_Plugin;
	private HttpModuleHandler m_LoginHandler;
	private HttpModuleHandler m_SessionRedirectHandler;
	private HttpModuleHandler m_NoLayoutHandler;
	private HttpModuleHandler m_ResourcesHandler;
	private HttpModuleHandler m_SharedResourcesHandler;
	private HttpModuleHandler m_MainResourcesHandler;
	/// <summary>
	/// Stays null unless the image folder existed at construction; registration and unregistration
	/// both skip it then.
	/// </summary>
	private HttpModuleHandler m_FilesHandler;
	private HttpModuleHandler m_ApiHandler;
	/// <summary>
	/// True between Start and Stop; it keeps a second Start from adding handlers twice and keeps
	/// Stop from removing handlers that were never added.
	/// </summary>
	private bool m_IsRegistered;

	#endregion

	#region	Constructor

	public HttpPagesRegistration (HttpPagesPlugin plugin) {
		m_Plugin = plugin;

		// Only when the custom page folder exists are the static LocalFolder fields of both the
		// template loader and the resource handler pointed at it; otherwise they are left as they
		// were.
		if (System.IO.Directory.Exists(BosMonEnvironment.AppDataPath + Const.HttpPagesFolder)) {
			BosMonLog.WriteLine(LogSeverity.Notice, LogCategories.HttpPages, "Loading custom page files..", EmbeddedStringTable.GetString(303062648));
			TemplateFromResourceOrLocalPage.LocalFolder = BosMonEnvironment.AppDataPath + Const.HttpPagesFolder;
			ResourceFilesOrLocalHandler.LocalFolder = BosMonEnvironment.AppDataPath + Const.HttpPagesFolder;
		}

		// Rule id 0 must be registered before the files and no-layout rules, because those fetch
		// it with AccessRules.Get(0) as their Parent; it opens /infopage to every account type.
		new AccessRule(0, "More info", new string[] { "/infopage" }, AccountType.All).Register();

		// Must run before SetupHandlerNoLayout, which passes Global.DefaultTemplate, and that
		// value is only assigned by the template setup.
		SetupTemplates();

		SetupHandlerSharedResources();
		SetupHandlerResources();
		SetupHandlerMainResources();
		SetupHandlerNoLayout();
		SetupHandlerLogin();
		SetupHandlerSessionRedirect();
		SetupHandlerApi();

		// Without the image folder no files handler or files access rule is created at all.
		if (System.IO.Directory.Exists (BosMonEnvironment.AppDataPath + Const.HttpPagesImgFolder))
		{
			SetupHandlerFiles();
		}
	}

	#endregion

	#region	(De-)Registration

	public void Start () {
		if (!m_IsRegistered) {
			m_IsRegistered = true;
			BosMonLog.WriteLine(LogSeverity.Notice, LogCategories.HttpPages, "Registering HTTP-pages on webserver..", EmbeddedStringTable.GetString(303062505));

			RegisterHandlers();
		}
	}

	/// <summary>
	/// The flag is cleared before unregistering, so a second Stop does nothing even if
	/// unregistering throws.
	/// </summary>
	public void Stop ()  {
		if (m_IsRegistered)  {
			BosMonLog.WriteLine(LogSeverity.Notice, LogCategories.HttpPages, "Unregistering HTTP-pages from webserver..", "Closing WebSocket connections");
			m_IsRegistered = false;
			UnregisterHandlers();
		}
	}

	#region	Register / Unregister internal

	private void RegisterHandlers () {
		// Each handler and the WebSocket route go onto both the public and the private server, so
		// the pages answer on either one.
		var servers = new IBosMonWebServer[] { HttpServerPlugin.GetInstance ().PublicWebserver,
												HttpServerPlugin.GetInstance ().PrivateWebserver
											};

		m_NoLayoutHandler.Register (servers);
		m_ResourcesHandler.Register (servers);
		m_SharedResourcesHandler.Register (servers);
		m_MainResourcesHandler.Register (servers);
		m_LoginHandler.Register (servers);
		m_SessionRedirectHandler.Register (servers);
		m_ApiHandler.Register (servers);

		if (m_FilesHandler != null) {
			m_FilesHandler.Register (servers);
		}

		// The WebSocket route is given a factory that builds a new WebSocketChannelHandler on each
		// call, not one shared instance.
		foreach (var server in servers) {
			server.Add (EmbeddedStringTable.GetString(303062470), () => new WebSocketChannelHandler());
		}
	}

	private void UnregisterHandlers () {
		m_NoLayoutHandler.Unregister();
		m_ResourcesHandler.Unregister();
		m_SharedResourcesHandler.Unregister();
		m_MainResourcesHandler.Unregister();
		m_LoginHandler.Unregister();
		m_SessionRedirectHandler.Unregister();
		m_ApiHandler.Unregister();

		if (m_FilesHandler != null) {
			m_FilesHandler.Unregister();
		}

		// WebSocket routes are removed per server by the same key that RegisterHandlers added them
		// under.
		HttpServerPlugin.GetInstance ().PublicWebserver.UnregisterWebSocketHandler (EmbeddedStringTable.GetString(303062470));
		HttpServerPlugin.GetInstance ().PrivateWebserver.UnregisterWebSocketHandler (EmbeddedStringTable.GetString(303062470));
	}

	#endregion

	#endregion

	#region	Handle files

	private void SetupHandlerFiles () {
		// File handler
		m_FilesHandler = new HttpModuleHandler (EmbeddedStringTable.GetString(303061841));
		// Serves files from a folder under the app data path through the files module.
		new FilesystemHandler (BosMonEnvironment.AppDataPath + EmbeddedStringTable.GetString(303061671), EmbeddedStringTable.GetString(303061660)).Register (m_FilesHandler);

		AccessRule rule = CreateFilesAccessRule();
		// Hangs the files rule under rule 0, which the constructor registered first; Operator
		// accounts are named on the rule itself.
		rule.Parent = AccessManager.GetInstance().AccessRules.Get(0);
		rule.Register();
	}

	private static AccessRule CreateFilesAccessRule () {
		return new AccessRule(BosMon.Utils.Misc.CreateUID(EmbeddedStringTable.GetString(303061744)), EmbeddedStringTable.GetString(303061713), new string[]
			{
				EmbeddedStringTable.GetString(303061660),
			}, AccountType.Operator);
	}

	#endregion

	#region	Handle resource files

	private void SetupHandlerResources () {
		m_ResourcesHandler = new HttpModuleHandler (EmbeddedStringTable.GetString(303062316));
		new ResourceFilesOrLocalHandler (typeof (HttpPagesRegistration).Assembly, new Tuple<string, string> (Const.Alias_ResourceFiles, Const.ResourceFilesFolder)).Register (m_ResourcesHandler);
	}

	private void SetupHandlerSharedResources () {
		m_SharedResourcesHandler = new HttpModuleHandler (EmbeddedStringTable.GetString(303062178));
		new ResourceFilesOrLocalHandler (typeof (HttpPagesRegistration).Assembly, new Tuple<string, string> (EmbeddedStringTable.GetString(303062203), EmbeddedStringTable.GetString(303062199))).Register (m_SharedResourcesHandler);
	}

	#endregion

	#region	Handle main resource files (fonts, js)

	private void SetupHandlerMainResources () {
		m_MainResourcesHandler = new HttpModuleHandler (EmbeddedStringTable.GetString(303062382));
		new ResourceFilesOrLocalHandler (typeof (HttpPagesRegistration).Assembly, new Tuple<string, string> (Const.Alias_MainResourceFiles, Const.MainResourceFilesFolder)).Register (m_MainResourcesHandler);
	}

	#endregion

	#region	Handle templates and template specific includes (css, js)

	/// <summary>
	/// Returns an empty string when the named resource is not embedded, so a missing template
	/// reaches the compiler as empty text rather than failing here. The buffer is sized to the
	/// whole stream length and decoded in one call.
	/// </summary>
	private string ReadResource (Encoding encoding, Assembly assembly, string name) {
		using (Stream stream = assembly.GetManifestResourceStream(name)) {
			if (stream == null) {
				return string.Empty;
			}

			byte[] buffer = new byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			return encoding.GetString(buffer);
		}
	}

	/// <summary>
	/// Templates are always read as UTF-8 and compiled against the shared variable name/type map.
	/// </summary>
	private ICompiledTemplate CompileTemplate (Assembly assembly, Dictionary<string, Type> variables, string name) {
		return SmartyEngine.BuildTemplate(ReadResource(Encoding.UTF8, assembly, name), variables);
	}

	private void SetupTemplates () {
		ICompiledTemplate template;
		Assembly assembly = Assembly.GetExecutingAssembly();
		// The engine instance is created and not stored; only the static BuildTemplate is used
		// afterwards.
		new SmartyEngine();

		// Declares the variables every template may use, with their types: two are lists of
		// MenuLink for the menus, and all the others are strings.
		var variables = new Dictionary<string, Type>
			{
				{ EmbeddedStringTable.GetString(303061386), typeof (string) },
				{ EmbeddedStringTable.GetString(303061406), typeof (string) },
				{ EmbeddedStringTable.GetString(303061483), typeof (string) },
				{ EmbeddedStringTable.GetString(303061477), typeof (string) },
				{ EmbeddedStringTable.GetString(303061495), typeof (string) },
				{ EmbeddedStringTable.GetString(303061443), typeof (IEnumerable<MenuLink>) },
				{ EmbeddedStringTable.GetString(303061459), typeof (IEnumerable<MenuLink>) },
				{ EmbeddedStringTable.GetString(303061287), typeof (string) },
				{ EmbeddedStringTable.GetString(303061262), typeof (string) },
				{ EmbeddedStringTable.GetString(303061267), typeof (string) },
				{ EmbeddedStringTable.GetString(303061349), typeof (string) },
				{ EmbeddedStringTable.GetString(303060605), typeof (string) },
				{ EmbeddedStringTable.GetString(303061324), typeof (string) },
				{ EmbeddedStringTable.GetString(303061330), typeof (string) },
				{ EmbeddedStringTable.GetString(303061164), typeof (string) },
				{ EmbeddedStringTable.GetString(303061168), typeof (string) },
				{ EmbeddedStringTable.GetString(303061144), typeof (string) },
			};

		// Each compiled template is stored twice: in Global.Templates under its key and in its own
		// Global property. A null result leaves both untouched. A FileNotFoundException ends the
		// whole block and is caught here, so the templates after the failing one stay unset.
		try {
			// Standard with left menu
			if ((template = CompileTemplate(assembly, variables, EmbeddedStringTable.GetString(303061224))) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303061205)] = template;
				Global.DefaultTemplateLeftMenu = template;
			}

			// Standard
			if ((template = CompileTemplate(assembly, variables, Const.Template_Standard)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303061091)] = template;
				Global.DefaultTemplate = template;
			}

			// Black standard
			if ((template = CompileTemplate(assembly, variables, Const.Template_StandardBlack)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056827)] = template;
				Global.DefaultBlackTemplate = template;
			}

			// Header
			if ((template = CompileTemplate(assembly, variables, Const.Template_Header)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056892)] = template;
				Global.BlankTemplate = template;
			}

			// Header
			if ((template = CompileTemplate(assembly, variables, Const.Template_HeaderBlack)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056688)] = template;
				Global.BlankBlackTemplate = template;
			}

			// IFrame left menu
			if ((template = CompileTemplate(assembly, variables, Const.Template_IFrameLeftmenu)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056717)] = template;
				Global.IFrameTemplateLeftMenu = template;
			}

			// White without menu
			if ((template = CompileTemplate(assembly, variables, Const.Template_White)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056516)] = template;
				Global.WhiteTemplate = template;
			}

			// Black without menu
			if ((template = CompileTemplate(assembly, variables, Const.Template_Black)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056582)] = template;
				Global.BlackTemplate = template;
			}

			// Fullscreen (std)
			if ((template = CompileTemplate(assembly, variables, Const.Template_Fullscreen)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056389)] = template;
				Global.FullscreenTemplate = template;
			}

			// Fullscreen (black)
			if ((template = CompileTemplate(assembly, variables, Const.Template_FullscreenBlack)) != null) {
				Global.Templates[EmbeddedStringTable.GetString(303056471)] = template;
				Global.FullscreenBlackTemplate = template;
			}
		}
		catch (FileNotFoundException) {
		}
	}

	#endregion

	#region	Setup API handler

	private void SetupHandlerApi () {
		m_ApiHandler = new HttpModuleHandler (EmbeddedStringTable.GetString(303061519));
		// Both API controllers are registered as factories, so each call builds a new controller.
		m_ApiHandler.Add (EmbeddedStringTable.GetString(303061509), () => new SettingsController());
		m_ApiHandler.Add (EmbeddedStringTable.GetString(303061610), () => new FileApiController());

		// The API paths are restricted to Administrator accounts through a rule whose id comes
		// from CreateUID.
		CreateApiAccessRule().Register();
	}

	private static AccessRule CreateApiAccessRule () {
		return new AccessRule(BosMon.Utils.Misc.CreateUID(EmbeddedStringTable.GetString(303061630)), EmbeddedStringTable.GetString(303061576), new string[]
			{
				EmbeddedStringTable.GetString(303061587),
				EmbeddedStringTable.GetString(303061412),
			}, AccountType.Administrator);
	}

	#endregion

	#region	Handle page without layout

	private void SetupHandlerNoLayout () {
		// An empty prefix mounts this module at the server root, where the login page and
		// /infopage resources are served without layout.
		m_NoLayoutHandler = new HttpModuleHandler (string.Empty);

		// Page content / logic
		new MenuVariablesHandler (Const.Template_Login, Global.DefaultTemplate, Const.LoginPage).Register (m_NoLayoutHandler);

		// Specific, stand-alone resources
		new ResourceFilesOrLocalHandler (typeof (HttpPagesRegistration).Assembly, new Tuple<string, string> ("/infopage", EmbeddedStringTable.GetString(303062216))).Register (m_NoLayoutHandler);

		// Rule id 1 covers the root-level login, error and resource paths for Administrator
		// accounts and inherits from rule 0.
		new AccessRule(1, "No layout", new string[]
			{
				EmbeddedStringTable.GetString(303062027),
				Const.Alias_ResourceFiles,
				Const.Alias_MainResourceFiles,
				EmbeddedStringTable.GetString(303062203),
				Const.ErrorFolder,
				Const.Template_LoginFolder,
				EmbeddedStringTable.GetString(303062113),
				Const.Template_Login,
			}, AccountType.Administrator)
		{
			Parent = AccessManager.GetInstance().AccessRules.Get(0),
		}.Register();
	}

	#endregion

	#region	Handle login

	private void SetupHandlerLogin () {
		m_LoginHandler = new HttpModuleHandler (EmbeddedStringTable.GetString(303062095));
		// The login controller sits in its own module, next to three alias-to-folder resource
		// mappings.
		m_LoginHandler.Add(EmbeddedStringTable.GetString(303062107), () => new LoginController());

		new ResourceFilesOrLocalHandler (typeof (HttpPagesRegistration).Assembly,
			new Tuple<string, string> (EmbeddedStringTable.GetString(303062101), EmbeddedStringTable.GetString(303061924)),
			new Tuple<string, string> (EmbeddedStringTable.GetString(303061918), EmbeddedStringTable.GetString(303061986)),
			new Tuple<string, string> (EmbeddedStringTable.GetString(303061977), EmbeddedStringTable.GetString(303061795))
			).Register (m_LoginHandler);

		// Rule id 2 lets Operator accounts reach the login paths and the shared resource aliases;
		// unlike rule 1, it sets no Parent.
		new AccessRule(2, EmbeddedStringTable.GetString(303061788), new string[]
			{
				EmbeddedStringTable.GetString(303062101),
				EmbeddedStringTable.GetString(303061878),
				Const.Alias_MainResourceFiles,
				Const.Alias_ResourceFiles,
				EmbeddedStringTable.GetString(303062203),
			}, AccountType.Operator).Register();
	}

	#endregion

	#region	Handle session redirect

	private void SetupHandlerSessionRedirect () {
		// Only a controller is added here; no access rule is registered for this module.
		m_SessionRedirectHandler = new HttpModuleHandler (EmbeddedStringTable.GetString(303060252));
		m_SessionRedirectHandler.Add(EmbeddedStringTable.GetString(303061830), () => new SessionRedirectController(EmbeddedStringTable.GetString(303062561)));
	}

	#endregion
}
