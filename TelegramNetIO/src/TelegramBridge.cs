/*
 * Connects the plugin to the host's telegram event processor, HTTP server and access manager, and
 * owns every input module, web page and access rule that it creates. The constructor runs one
 * fixed setup sequence. It waits for the database so the alarm sender exists, registers the base
 * access rules so later rules can use them as parents, then loads modules in the paused state and
 * builds channel and real-time pages. Start enables processing, resumes web registration and opens
 * modules with their event handlers. Stop and Dispose undo this in reverse. Two flags,
 * modulesStarted and processingEnabled, guard the steps that must not run twice or while active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;

using HttpPages;
using TelegramNetIO;
using InChannel = TelegramNetIO.InChannel;

internal sealed class TelegramBridge : IDisposable
{
	#region Constructors



	public TelegramBridge(TelegramNetIOPlugin plugin)
	{
		// A null plugin fails immediately, before any host registration has happened, so nothing
		// needs undoing.
		this.plugin = plugin ?? throw new BosMon.Exceptions.BosMonArgumentNullException (  );
		pluginHost = plugin.PluginHost;
		configuration = new ProfileConfiguration ( plugin.ConfigurationStorage );

		telegramEventProcessor = pluginHost.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>();

		// When the buffer has no chunks (null or empty), one chunk is created so the push
		// notification service built next always gets a buffer with at least one chunk.
		chunkBuffer = new KeyRingCipher ( this );

		if ( chunkBuffer.ReadChunks ( ) == null || chunkBuffer.ReadChunks ( ).Length == 0 )
		{
			chunkBuffer.CreateChunks( 1 );
		}

		pushNotificationService = new PushNotificationService ( "TelegramNetIO", chunkBuffer );
		batchSender = new TelegramBatchSender ( pushNotificationService );

		primaryInputProvider = new DefaultTelegramInputProvider ( this );
		secondaryInputProvider = new ManagedTelegramInputProvider ( this );
		tertiaryInputProvider = new ChannelInputProvider ( this );
		pollingProvider = new TelegramInputProvider ( this );
		sourceProvider = new TelegramSourceProvider ( this );

		resetPasswordHandler = new ResetPasswordHandler ( pushNotificationService );

		// Runs the database setup on the thread pool and blocks the constructor until it finishes.
		// This is needed because RegisterRealtimePages, further down, passes alarmEventSender into
		// its pages, and that field is only set by this step.
		Task.Run ( async ( ) => await InitializeAsync ( ) ).Wait ( );

		RegisterConfigPages ( );
		RegisterInputProviders ( );
		// Must run before CreateChannelPages and LoadModules, which take the first and second
		// entries of accessRules as parents for the rules they create.
		RegisterAccessRules ( );
		RegisterActionProvider();

		CreateChannelPages ( );
		LoadModules ( );
		RegisterRealtimePages ( );

		RegisterDefaultPages ( );
	}



	#endregion

	/// <summary>
	/// Static, so it is shared by every bridge instance in the process.
	/// </summary>
	public static ExpiryScheduler SharedState = new ExpiryScheduler();


	#region Private Fields



	private bool processingEnabled	=	false;
	private bool modulesStarted	=	false;
	private bool disposed	=	false;

	/// <summary>
	/// Static and overwritten by each constructor, so GetEventProcessor returns the processor
	/// fetched by the most recently constructed bridge.
	/// </summary>
	private static BosMon.Data.Processors.ITelegramEventProcessor telegramEventProcessor = null;

	private BosMon.Plugins.IBosMonHost pluginHost;
	private ProfileConfiguration configuration;
	private TelegramNetIOPlugin plugin;

	private ChannelMappingPanel channelMappingPanel;
	private PreferencesPanel preferencesPanel;
	private ConnectionSettingsControl connectionSettingsControl;

	/// <summary>
	/// Holds modules in load or add order. AddModule and RemoveModule persist their configurations
	/// in this same order.
	/// </summary>
	private List<IConnectionController> modules = new List<IConnectionController> ( );
	private TelegramChannelPage2[] channelPages;

	private DefaultTelegramInputProvider primaryInputProvider;
	private ManagedTelegramInputProvider secondaryInputProvider;
	private ChannelInputProvider tertiaryInputProvider;
	private TelegramInputProvider pollingProvider;
	private TelegramSourceProvider sourceProvider;

	private ConsoleApiPage consoleApiPage;

	private PageListHandler pageListHandler;

	private ChannelStatusPage channelStatusPage;

	private HttpPages.Handlers.HttpModuleHandler	mainHttpHandler	=	new HttpPages.Handlers.HttpModuleHandler ( "TelegramNetIO" );
	private HttpPages.Handlers.HttpModuleHandler	channelHttpHandler	=	new HttpPages.Handlers.HttpModuleHandler( "TelegramsOnline");

	private ResetPasswordHandler	resetPasswordHandler;
	private List<BosMon.UserManagement.AccessRule>	accessRules	=	new List<BosMon.UserManagement.AccessRule> ( );


	private IAlarmEventSender alarmEventSender;
	private TelegramBatchSender batchSender;
	private PushNotificationService pushNotificationService;
	private IChunkBuffer chunkBuffer;

	private AlarmActionProvider alarmActionProvider ;

	private Publisher pageGroup;

	#endregion


	#region Public Accessors

	public BosMon.Plugins.IBosMonHost	GetPluginHost ( )
	{
		return pluginHost;
	}

	public ProfileConfiguration	GetConfigStore ( )
	{
		return configuration;
	}

	public static BosMon.Data.Processors.ITelegramEventProcessor	GetEventProcessor ( )
	{
		return telegramEventProcessor;
	}


	public DefaultTelegramInputProvider	GetDefaultInputProvider ( )
	{
		return primaryInputProvider;
	}

	public ManagedTelegramInputProvider	GetManagedInputProvider ( )
	{
		return secondaryInputProvider;
	}

	public ChannelInputProvider	GetChannelInputProvider ( )
	{
		return tertiaryInputProvider;
	}

	public TelegramInputProvider	GetPollingProvider ( )
	{
		return pollingProvider;
	}

	public IEnumerable<BosMon.UserManagement.AccessRule>	GetAccessRules ( )
	{
		return accessRules;
	}

	public HttpPages.Handlers.HttpModuleHandler GetChannelHttpHandler ( )
	{
		return channelHttpHandler;
	}

	public HttpPages.Handlers.HttpModuleHandler GetMainHttpHandler ( )
	{
		return mainHttpHandler;
	}

	public IAlarmEventSender	GetAlarmEventSender ( )
	{
		return alarmEventSender;
	}

	public IReadOnlyList<IConnectionController> GetModules ( )
	{
		return modules;
	}

	public TelegramBatchSender	GetBatchSender ( )
	{
		return batchSender;
	}


	#endregion




	#region Plugin Control Methods

	public void	Start( )
	{
		BosMon.Log.BosMonLog.WriteLine ( BosMon.Log.LogSeverity.Debug, "TelegramNetIO", "Start", "Starting TelegramNetIO plugin..." );

		// Only the processing flag depends on the configuration. The reset password handler and
		// the modules are started either way.
		if ( configuration.GetEnabled ( ) )
		{
			EnableProcessing ( );
		}


		RegisterResetPasswordHandler ( );
		StartModules ( );

	}

	public void Stop ( )
	{


		// Modules are stopped before processing is disabled. Dispose relies on this call leaving
		// both flags false.
		UnregisterResetPasswordHandler ( );
		StopModules ( );
		DisableProcessing ( );
	}

	private void	AddAccessRule ( BosMon.UserManagement.AccessRule rule )
	{
		rule.Register ( );
		accessRules.Add ( rule );
	}

	private void	RemoveAccessRule ( BosMon.UserManagement.AccessRule rule )
	{
		rule.Unregister ( );
		accessRules.Remove ( rule );
	}

	/// <summary>
	/// Removes only the first rule whose Id matches. Returning at once also keeps the loop from
	/// going on enumerating a list it has just changed.
	/// </summary>
	private void	RemoveAccessRule ( int id )
	{
		foreach ( BosMon.UserManagement.AccessRule rule in accessRules )
		{
			if ( rule.Id == id )
			{
			rule.Unregister ( );
			accessRules.Remove ( rule );
			return;
			}
		}
	}


	/// <summary>
	/// All rules are unregistered first and the list is cleared once afterwards, so the list is
	/// never changed while the loop runs over it.
	/// </summary>
	private void	ClearAccessRules ( )
	{
		foreach ( BosMon.UserManagement.AccessRule rule in accessRules )
		{
			rule.Unregister ( );
		}

		accessRules.Clear ( );
	}


	private void	RegisterAccessRules ( )
	{

		// Entry 0 of the host's access rules serves as the parent of the plugin's top-level rules.
		BosMon.UserManagement.IAccessRule	rootRule	=	BosMon.UserManagement.AccessManager.GetInstance ( ).AccessRules.Get ( 0 );

		// Insertion order matters. This rule lands at index 0 and becomes the parent of section
		// rules in CreateChannelPages. statesRule lands at index 1 and becomes the parent of
		// channel rules.
		BosMon.UserManagement.AccessRule descriptionsRule =
			new BosMon.UserManagement.AccessRule
			(
				BosMon.Utils.Misc.CreateUID ( "TelegramNetIO" ),
				"Get Telegram descriptions",
				new string[] { "/netio/descriptions/get" },
				BosMon.UserManagement.AccountType.User
			);
		descriptionsRule.Parent = rootRule;
		AddAccessRule ( descriptionsRule );

		BosMon.UserManagement.AccessRule statesRule = 
			new BosMon.UserManagement.AccessRule
			( 
				BosMon.Utils.Misc.CreateUID ( "TelegramNetIO" ),
				"Get channel states",
				new string[] { "/netio/channels/states/get" },
				BosMon.UserManagement.AccountType.User
			);
		statesRule.Parent = rootRule;
		AddAccessRule ( statesRule );

		BosMon.UserManagement.AccessRule queueRule = 
			new BosMon.UserManagement.AccessRule
			( 
				BosMon.Utils.Misc.CreateUID ( "TelegramNetIO" ),
				"Queue management",
				new string[] { "/netio/queue/add", "/netio/queue/remove" },
				BosMon.UserManagement.AccountType.Operator
			);
		queueRule.Parent = rootRule;
		AddAccessRule ( queueRule );

		// The archive query rule has no parent assigned here. The detail rule below hangs off it.
		BosMon.UserManagement.AccessRule	queryRule	=	new BosMon.UserManagement.AccessRule ( BosMon.Utils.Misc.CreateUID ( "TelegramNetIO.Archive" ),
			"Query telegram(s)",
				new string [ ] { "/netio/archive/query", "/netio/archive/find/*" }, BosMon.UserManagement.AccountType.Admin);
		AddAccessRule ( queryRule );


		BosMon.UserManagement.AccessRule	detailRule	=	new BosMon.UserManagement.AccessRule ( BosMon.Utils.Misc.CreateUID ( "TelegramNetIO.Archive" ),
			"Detail of found telegram(s)",
				new string [ ] { "/netio/archive/query" },
				BosMon.UserManagement.AccountType.Admin	);
		detailRule.Parent = queryRule;
		AddAccessRule ( detailRule );
	}

	/// <summary>
	/// The null check makes repeated calls add the provider to the global action list only once.
	/// </summary>
	private void		RegisterActionProvider()
	{
		if ( alarmActionProvider == null )
		{
			alarmActionProvider = new AlarmActionProvider ( this );
			TelegramsEvents.Actions.ActionProviders.Add ( alarmActionProvider );
		}
	}

	private void	RegisterConfigPages ( )
	{			
		channelMappingPanel = new ChannelMappingPanel ( this );				
		pluginHost.RegisterConfigPage ( "TelegramNetIO", "Channels", channelMappingPanel );

		connectionSettingsControl = new ConnectionSettingsControl ( this );
		pluginHost.RegisterConfigPage ( "TelegramNetIO", "Plugin configuration", connectionSettingsControl );
	}

	/// <summary>
	/// Each panel is unregistered only if it is set, and then all fields are nulled, so a second
	/// call does nothing.
	/// </summary>
	private void UnregisterConfigPages ( )

	{
		if ( preferencesPanel != null )
		{
			pluginHost.UnRegisterConfigPage ( preferencesPanel );
		}



		if ( channelMappingPanel != null )
		{
			pluginHost.UnRegisterConfigPage ( channelMappingPanel );
		}

		if ( connectionSettingsControl != null )
		{
			pluginHost.UnRegisterConfigPage ( connectionSettingsControl );
		}



		preferencesPanel = null;
		connectionSettingsControl = null;
		channelMappingPanel = null;
	}

	private void	RegisterResetPasswordHandler( )
	{			
		resetPasswordHandler.Register( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );
	}

	private void	UnregisterResetPasswordHandler( )
	{			
		resetPasswordHandler.Unregister( );
	}

	private void	RegisterInputProviders( )
	{
        // Adds all five providers to the shared processor. Each one was constructed with this
        // bridge earlier in the constructor.
        telegramEventProcessor.Provider.Add(primaryInputProvider);
        telegramEventProcessor.Provider.Add(secondaryInputProvider);			
        telegramEventProcessor.Provider.Add(tertiaryInputProvider);

        telegramEventProcessor.Provider.Add(pollingProvider);
        telegramEventProcessor.Provider.Add(sourceProvider);
	}
    #endregion



    #region Private Methods
    /// <summary>
    /// Stores the sender that the database initializer returns. The real-time pages and
    /// GetAlarmEventSender use this value.
    /// </summary>
    public async Task StartAsync(CancellationToken cancellationToken)
    {
        alarmEventSender = await DatabaseInitializer.InitializeDatabaseAsync(configuration, cancellationToken).ConfigureAwait(false);
    }

    private async Task InitializeAsync()
    {
        await StartAsync(CancellationToken.None).ConfigureAwait(false);
    }

	public void	RegisterDefaultPages ( )
	{

		// A separate handler of its own serves the console API page. It is registered with the
		// public web server right after the page is attached.
		HttpPages.Handlers.HttpModuleHandler	netTelegramsHandler	=	
			new HttpPages.Handlers.HttpModuleHandler ( "TelegramNetIO_NetTelegrams" );

		BosMon.UserManagement.IAccessRule	rootRule	=	BosMon.UserManagement.AccessManager.GetInstance ( ).AccessRules.Get ( 0 );


		// The JSON writer factory here takes the same arguments as the JSON pages elsewhere in
		// this class.
		consoleApiPage	=	new ConsoleApiPage ( "getnettelegramxmlpage", new BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory ( false, 0 ) );

		consoleApiPage.RegisterAsPage ( netTelegramsHandler, "/netio/channels/states/get" );

		netTelegramsHandler.Register ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );

		BosMon.UserManagement.AccessRule	netTelegramRule	=	new BosMon.UserManagement.AccessRule ( BosMon.Utils.Misc.CreateUID ( "TelegramNetIO.NetTelegram" ),
			"TelegramNetIO.NetTelegram",
				new string [ ] { "/netio/channels/states/get" }, BosMon.UserManagement.AccountType.User	);

		netTelegramRule.Parent = rootRule;
		AddAccessRule ( netTelegramRule );

	}

	/// <summary>
	/// Sets the field to null after unregistering, so repeated calls are no-ops.
	/// </summary>
	public void		UnregisterJsonPage(	)
	{
		if ( consoleApiPage != null )
		{
			consoleApiPage.Unregister ( );
			consoleApiPage = null;
		}
	}


	/// <summary>
	/// Re-attaches a module. It is closed and both handlers are removed first, so adding them again
	/// after Open never leaves a handler subscribed twice. For a monitored channel, its access rule
	/// is rebuilt from the current configuration.
	/// </summary>
	public void AttachModule(IConnectionController module)
	{
		module.Close();

		module.RemoveItemChangedHandler (	OnTelegramReceived );

		module.RemoveStatusChangedHandler(OnChannelStateChanged);


		if (module is MonitoredChannel)
		{

			// Drops the old rule by UID before a rule with the same UID is added below. Without
			// this, the list would hold two rules for the channel.
			RemoveAccessRule ( module.GetConfiguration().GetUid() );

			ConfigurationTemplate	template	=	(ConfigurationTemplate) module.GetConfiguration();


			BosMon.UserManagement.AccessRule	channelRule	=	new BosMon.UserManagement.AccessRule (	template.GetUid(),
				"Telegram " + template.GetLabel() + " from channel ",
				new string [ ] { "/netio/archive/find/" + template.GetName().ToLower() + "/*" },
				BosMon.UserManagement.AccountType.User	);

			channelRule.Parent	=	accessRules [ 1 ];
			AddAccessRule ( channelRule );

		}

		module.Open();

		module.AddItemChangedHandler(OnTelegramReceived);

		module.AddStatusChangedHandler(OnChannelStateChanged);
	}

	/// <summary>
	/// Registers the module as a telegram source and saves the configurations of all modules. For
	/// example, with two modules loaded, adding a third saves three items in list order. The module
	/// is paused, and it is opened only when open is true.
	/// </summary>
	public void	AddModule ( IConnectionController module, bool open )
	{
		modules.Add ( module );
		telegramEventProcessor.Sources.Add ( (BosMon.Data.ITelegramSource) module );

        List<ConfigItem> items = new List<ConfigItem>();

		foreach ( IConnectionController current in modules )
		{
			items.Add ( current.GetConfiguration ( ) );
		}

		configuration.SetItems(items.ToArray());

		module.Pause ( );


		if ( module is MonitoredChannel )
		{
			ConfigurationTemplate	template	=	(ConfigurationTemplate) module.GetConfiguration();


			BosMon.UserManagement.AccessRule	channelRule	=	new BosMon.UserManagement.AccessRule (	template.GetUid(),
				"Telegram " + template.GetLabel() + " from channel ",
				new string [ ] { "/netio/archive/find/" + template.GetName().ToLower() + "/*" },
				BosMon.UserManagement.AccountType.User	);

			channelRule.Parent	=	accessRules [ 1 ];
			AddAccessRule ( channelRule );
		}

		if ( open )
		{
			module.Open ();
		}			
	}

	/// <summary>
	/// The module is resumed before Close, undoing the Pause that AddModule and LoadModules apply.
	/// Removing a module that is not in the list still resumes and closes it.
	/// </summary>
	public void RemoveModule ( IConnectionController module )
	{
		modules.Remove ( module );
		telegramEventProcessor.Sources.Remove ( (BosMon.Data.ITelegramSource) module );

		module.Resume ();

		module.Close ();

		// Rebuilds the saved configuration from the modules that remain. For example, removing one
		// of three modules leaves two items.
		List<ConfigItem> items	=	new List<ConfigItem> ();

		foreach ( IConnectionController current in modules )
		{				
			items.Add ( current.GetConfiguration() );
		}

        configuration.SetItems(items.ToArray());

		if (module is MonitoredChannel)
		{
			RemoveAccessRule ( module.GetConfiguration().GetUid() );
		}
	}

	/// <summary>
	/// Throws while modules are started. For each module it resumes the module, removes it as a
	/// source and drops a monitored channel's access rule before the list is emptied.
	/// </summary>
	private void ClearModules ( )
	{

		if ( modulesStarted )
		{
			throw new BosMon.Exceptions.BosMonInternalException ( );
		}



		foreach ( IConnectionController module in modules )
		{
			module.Resume ();
			telegramEventProcessor.Sources.Remove ( (BosMon.Data.ITelegramSource) module );

			if ( !( module is MonitoredChannel ) )
			{
				continue;
			}


			RemoveAccessRule ( module.GetConfiguration().GetUid() );
		}	

		modules.Clear ( );
	}

	public Publisher	GetPageGroup ( )
	{
		return pageGroup;
	}

	protected void	SetPageGroup(Publisher group)
	{
		pageGroup	=	group;
	}

	private void RegisterRealtimePages ( )
	{
		HttpPages.Handlers.HttpModuleHandler		realTimeHandler	=	new HttpPages.Handlers.HttpModuleHandler ( "TelegramNetIO_RealTimeTelegrams" );

		// The XML and JSON pages share alarmEventSender. That is why the constructor waits for
		// InitializeAsync before calling this method.
		AlarmChannelPage	xmlPage	=	new AlarmChannelPage ( "telegramxml", new BosMon.Data.Serialization.BosMonXmlSerializationWriterFactory ( BosMon.Data.Serialization.BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.FULL_END_TAG ), alarmEventSender );
		AlarmChannelPage	jsonPage	=	new AlarmChannelPage ( "telegramjson", new BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory ( false, 0 ), alarmEventSender );

		xmlPage.RegisterHttpHandler ( realTimeHandler );
		jsonPage.RegisterHttpHandler ( realTimeHandler );

		xmlPage.RegisterWsHandler ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );
		jsonPage.RegisterWsHandler ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );

		SetPageGroup ( new Publisher ( new AlarmChannelPage [ ] { xmlPage, jsonPage }, alarmEventSender)	);

		// The handler is registered with the web server only after both pages have been attached
		// to it.
		realTimeHandler.Register ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );
	}

	private void	LoadModules	( )
	{
		if ( modulesStarted )
		{
			throw new BosMon.Exceptions.BosMonInternalException ( );
		}


		// The items are read before ClearModules empties the current module list.
		ConfigItem[]	items	=	configuration?.GetItems ( );
		ClearModules ( );

		if ( items != null )
		{
			IConnectionController	module;

			foreach ( ConfigItem item in items )
			{
				module	=	null;


				// The type checks run in order and the first match wins. An item that matches more
				// than one listed type therefore gets the earliest branch, and an item matching
				// none is skipped.
				if ( item is ConfigurationTemplate2 )
				{
					module	=	new HttpTelegramInput ( this, (ConfigurationTemplate2) item );
				}
				else if ( item is RangeAlarmSettingsTemplate )
				{
					module	=	new TelegramSocketInput ( this, (RangeAlarmSettingsTemplate) item );
				}
				else if ( item is ConfigurationTemplate3 )
				{
					module	=	new SocketTelegramInput ( this, (ConfigurationTemplate3) item );
				}
				else if ( item is DemodSettingsTemplate )
				{
					module	=	new TcpTelegramInput ( this, (DemodSettingsTemplate) item );
				}
				else if ( item is ConfigurationTemplate )
				{
					module	=	
						new MonitoredChannel ( this, (ConfigurationTemplate) item, sourceProvider );

					BosMon.UserManagement.AccessRule	channelRule	=	new BosMon.UserManagement.AccessRule (	item.GetUid(),
						"Telegram " + item.GetLabel() + " from channel ",
			new string [ ] { "/netio/archive/find/" + ((ConfigurationTemplate) item).GetName().ToLower() + "/*" },
						BosMon.UserManagement.AccountType.User	);
					// Parent is index 1, the "Get channel states" rule from RegisterAccessRules.
					channelRule.Parent	=	accessRules [ 1 ];
					AddAccessRule ( channelRule );
				}
                else
                {
                    continue;
                }


                // Every loaded module starts paused. RemoveModule and ClearModules resume modules
                // before releasing them.
                module.Pause();							


				modules.Add ( module );
				telegramEventProcessor.Sources.Add ( (BosMon.Data.ITelegramSource) module );
			}
		}
	}

	/// <summary>
	/// The flag makes repeated calls no-ops. Handlers are attached before Open, so telegrams and
	/// state changes raised while opening are not lost.
	/// </summary>
	public void	StartModules ( )
	{
		if ( !modulesStarted )
		{
			modulesStarted	=	true;

			channelStatusPage	=	new ChannelStatusPage ( this );
			channelStatusPage.RegisterPaths ( );

			foreach ( IConnectionController module in	modules )
			{
				module.AddItemChangedHandler (OnTelegramReceived );

				module.AddStatusChangedHandler(OnChannelStateChanged);

				module.Open ();					
			}

			mainHttpHandler.Register ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );
		}
	}



    /// <summary>
    /// Writes one protocol line for each known state. For example, Disconnected with detail
    /// "timeout" yields "Channel X state: connection closed (error: timeout).". A null detail adds
    /// nothing, and any other state writes no message.
    /// </summary>
    private void OnChannelStateChanged(object sender, InChannelStateEventArgs e)
    {
        // The cast assumes every module that raises this event derives from TelegramSourceBase.
        TelegramSourceBase source = (TelegramSourceBase)sender;

        string errorText = e.detail == null ? string.Empty : " (error: " + e.detail + ")";

        switch (e.state)
        {
            case InChannel.InChannelState.Connected:
                {
                    pluginHost.ProtocolMessage("Channel " + source.Description + " state: receiving telegrams" + errorText + ".");
                    break;
                }
            case InChannel.InChannelState.Connecting:
                {
                    pluginHost.ProtocolMessage("Attempting to connect channel " + source.Description + " ..." + errorText + ".");
                    break;
                }
            case InChannel.InChannelState.Reconnecting:
                {
                    pluginHost.ProtocolMessage("Attempting to reconnect channel " + source.Description + " ..." + errorText + ".");
                    break;
                }
            case InChannel.InChannelState.Disconnected:
                {
                    pluginHost.ProtocolMessage("Channel " + source.Description + " state: connection closed" + errorText + ".");
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

	private void OnTelegramReceived ( object sender, TelegramEventArgs2 e )
	{
		// Wraps the incoming telegram in the host's event args with no flags and passes it to the
		// shared processor.
		telegramEventProcessor.NewEvent ( sender, new BosMon.Data.TelegramEventArgs( e.Telegram, BosMon.Data.TelegramEventArgs.TelegramFlags.None) );
	}

	/// <summary>
	/// The item handler is removed before Close so no telegram reaches the processor during
	/// closing. The state handler is removed afterwards, so a state change raised by closing is
	/// still logged.
	/// </summary>
	public void	StopModules ( )
	{
		if ( modulesStarted )
		{
			modulesStarted	=	false;

			mainHttpHandler.Unregister ( );

			channelStatusPage.UnregisterPaths ( );

			foreach ( IConnectionController module in modules )
			{
				module.RemoveItemChangedHandler(OnTelegramReceived);

				module.Close ();

				module.RemoveStatusChangedHandler(OnChannelStateChanged);
			}
		}
	}

	/// <summary>
	/// Throws while processing is enabled. For each channel page it undoes the handler
	/// registrations and subscription, closes open contexts and removes the section rule by the
	/// filter's UID. It then unregisters the shared channel handler and the page list.
	/// </summary>
	public void	ReleaseChannels ( )
	{
		if ( processingEnabled )
		{
			throw new BosMon.Exceptions.BosMonInternalException ( );
		}


		TelegramChannelPage2[]	pages	=	channelPages;

		if ( pages != null )
		{
			foreach ( TelegramChannelPage2 page in pages )
			{
				page.UnregisterWsHandler ( );
				page.UnregisterHttpHandler ( );
				page.Unsubscribe ( );				
				page.CloseAllContexts ( );

				RemoveAccessRule ( page.GetFilter().GetUid() );
			}
		}

		channelPages = null;

		channelHttpHandler.Unregister ( );
		pageListHandler.Unregister ( );
	}

	/// <summary>
	/// Throws while processing is enabled. The constructor calls it before Start, while the flag is
	/// still false.
	/// </summary>
	public void	CreateChannelPages ( )
	{
		if ( processingEnabled )
		{
			throw new BosMon.Exceptions.BosMonInternalException ( );
		}



		List<TelegramChannelPage2>	pages	=	new List<TelegramChannelPage2> ( );


		NotificationTemplate[]	sections	=	configuration?.GetSections ( );


		if ( sections != null )
		{
			foreach ( NotificationTemplate section in	sections )
			{
				// Page names come from the lower-cased section label. For example, label "Fire"
				// gives "telegramqueuefire_xml" and "telegramqueuefire_json".
				TelegramChannelPage2	xmlPage	=	new TelegramChannelPage2 ( section, "telegramqueue" + section.GetLabel ( ).ToLower ( ) + "_xml",
					new BosMon.Data.Serialization.BosMonXmlSerializationWriterFactory ( BosMon.Data.Serialization.BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.FULL_END_TAG ) );

				TelegramChannelPage2	jsonPage	=	new TelegramChannelPage2 ( section, "telegramqueue" + section.GetLabel ( ).ToLower ( ) + "_json",
					new BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory ( false, 0 ) );


				BosMon.UserManagement.AccessRule	sectionRule	=	new BosMon.UserManagement.AccessRule ( section.GetUid ( ),
					"Telegram " + section.GetLabel ( ) + " from channel ",
					new string [ ] { "cqueue_xml", "cqueue_json", "telegramqueue" + section.GetLabel ( ).ToLower ( ) + "/*" },
					BosMon.UserManagement.AccountType.User	);
				// Parent is index 0, the "Get Telegram descriptions" rule from
				// RegisterAccessRules.
				sectionRule.Parent	=	accessRules [ 0 ];
				AddAccessRule ( sectionRule );

				xmlPage.RegisterHttpHandler ( channelHttpHandler );
				jsonPage.RegisterHttpHandler ( channelHttpHandler );

				xmlPage.RegisterWsHandler ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );
				jsonPage.RegisterWsHandler ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );

				xmlPage.Subscribe( );
				jsonPage.Subscribe( );


				pages.Add ( xmlPage );
				pages.Add ( jsonPage );
			}
		}


		// Assigned even when there are no sections, so ReleaseChannels then finds an empty array.
		channelPages	=	pages.ToArray ( );




		pageListHandler	=	new PageListHandler ( this );
		pageListHandler.RegisterAsPage (	channelHttpHandler,
			new string [ ] { "cqueue_xml", "cqueue_json" }
			);

		// Registered last, after every section page and the page list are attached to the handler.
		channelHttpHandler.Register ( HttpServer.HttpServerPlugin.GetInstance ( ).PublicWebserver );
	}

	/// <summary>
	/// Only sets the flag. The flag blocks CreateChannelPages and ReleaseChannels while it is true.
	/// </summary>
	public void	EnableProcessing ( )
	{
		if ( !processingEnabled )
		{
			processingEnabled	=	true;

		}
	}

	public void DisableProcessing( )
	{
		if ( processingEnabled )
		{
			processingEnabled	=	false;

		}
	}

	public void Dispose ( )
	{
		Dispose ( true );
		GC.SuppressFinalize ( this );
	}

	/// <summary>
	/// Stop runs first because it clears modulesStarted and processingEnabled. ClearModules and
	/// ReleaseChannels would otherwise throw. The disposed flag makes later calls do nothing.
	/// </summary>
	private void Dispose ( bool disposing )
	{
		if ( !disposed )
		{
			if ( disposing )
			{
				Stop();
				UnregisterConfigPages();
				ClearAccessRules();
				ClearModules ( );
				ReleaseChannels ( );
			}

			disposed = true;
		}
	}

    #endregion

}
