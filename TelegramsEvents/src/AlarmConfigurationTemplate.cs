/*
 * Keeps one action's settings in fields and mirrors them into an IBosMonConfigurationStorage: an
 * enabled flag, a silent-mode flag, an address string, a non-negative integer under the Port key
 * and an event-data string. The two-argument constructor registers the template with the storage
 * through ApplyTemplate and then loads the fields with Read. Assigning a non-null Storage later
 * pushes every field out with Write. Each setter updates its field first and then passes that
 * single key to WriteIfNotNull. The Variables properties declare the keys and their defaults, and
 * Clone yields a copy detached from any storage.
 */
using System;

using BosMon.Prefs;
using BosMon.Exceptions;

internal sealed class AlarmConfigurationTemplate : TelegramsEvents.Prefs.ActionSettings, IBosMonConfigurationTemplate, TelegramsEvents.Prefs.IActionSettings, System.ICloneable
{
	#region Constructor / Destructor

	/// <summary>
	/// Without storage, the fields keep their initializers (Enabled true, the rest default) until a
	/// Storage is assigned, whose setter then writes them all.
	/// </summary>
	public AlarmConfigurationTemplate( SpeechActionProvider actionProvider ) 
		: base( StringResolver.GetString( -1844665305 ), (TelegramsEvents.Prefs.IAlarmSettings)null )
	{
		// The provider is required because IsProviderActive calls into it.
		if( actionProvider == null )
		{
			throw new BosMonArgumentNullException();
		}

		m_actionProvider	= actionProvider;

		m_configurationStorage	= null;
	}

	public AlarmConfigurationTemplate( SpeechActionProvider actionProvider, IBosMonConfigurationStorage networkEventsConfiguration ) 
		: base( StringResolver.GetString( -1844665305 ), (TelegramsEvents.Prefs.IAlarmSettings)null )
	{
		if( networkEventsConfiguration == null || actionProvider == null )
		{
			throw new BosMonArgumentNullException();
		}

		m_actionProvider		= actionProvider;
		m_configurationStorage	= networkEventsConfiguration;

		// The template is registered with the storage before Read pulls the values out of it.
		m_configurationStorage.ApplyTemplate( this );
		
		Read();
	}

	#endregion

	#region IBosMonConfigurationTemplate Members

	public int GetTemplateVersion()
	{
		return TemplateVersion;
	}

	public bool IsProviderActive()
	{
		return( m_actionProvider.SupportsPreview() );
	}

	public IBosMonConfigurationStorage Storage
	{
		get
		{
			return( m_configurationStorage );
		}
		// Assigning null only detaches the storage; a non-null one receives every field plus the
		// template version.
		set
		{
			m_configurationStorage	= value;

			if( value != null )
			{
				Write();
			}
		}
	}

	public bool Enabled
	{
		get
		{
			return( m_Enabled );
		}
		set
		{
			m_Enabled			= value;

			m_configurationStorage.WriteIfNotNull( "Enabled", value );
		}
	}

	public bool GetSilentMode()
	{
		return( m_OnAlarm );
	}

	public void SetSilentMode( bool value )
	{
		m_OnAlarm			= value;

		m_configurationStorage.WriteIfNotNull( "OnAlarm", value );
	}

	public string GetTitle()
	{
		return( m_EventAddress );
	}

	public void SetTitle( string value )
	{
		m_EventAddress			= value;

		m_configurationStorage.WriteIfNotNull( "Address", value );
	}

	public int GetRetryCount()
	{
		return( m_EventPort );
	}

	public void SetRetryCount( int value )
	{
		// A negative value is rejected before anything changes, so both the field and the storage
		// keep the old value.
		if( value < 0 )
		{
			throw( new BosMonArgumentException() );
		}

		m_EventPort			= value;

		m_configurationStorage.WriteIfNotNull( "Port", value );
	}

	public string GetNotes()
	{
		return( m_EventData );
	}

	public void SetNotes( string value )
	{
		m_EventData			= value;

		m_configurationStorage.WriteIfNotNull( "EventData", value );
	}

	/// <summary>
	/// Only the two-argument constructor calls this, after the storage has been set.
	/// </summary>
	private void Read()
	{
		m_Enabled								= m_configurationStorage.ReadBoolean( "Enabled" );
		m_EventAddress							= m_configurationStorage.ReadString( "Address" );
		m_EventPort								= m_configurationStorage.ReadInteger( "Port" );
		m_OnAlarm								= m_configurationStorage.ReadBoolean( "OnAlarm" );
		m_EventData								= m_configurationStorage.ReadString( "EventData" );

		// A negative stored Port is clamped to the range SetRetryCount enforces, e.g. -5 reads as
		// 0; the clamped value is not written back.
		if( m_EventPort < 0 )
		{
			m_EventPort							= 0;
		}
	}

	private void Write()
	{
		// The template version (the action id) is stored under the provider-id key AlarmSettings
		// reads, whose default is -1 when nothing was written.
		m_configurationStorage.Write( StringResolver.GetString( -1844668745 ), TemplateVersion );

		m_configurationStorage.Write( "Enabled", m_Enabled );
		
		m_configurationStorage.Write( "Address", m_EventAddress );
		m_configurationStorage.Write( "OnAlarm", m_OnAlarm );

		m_configurationStorage.Write( "Port", m_EventPort );

		m_configurationStorage.Write( "EventData", m_EventData );
	}

	/// <summary>
	/// Enabled defaults to true, matching the field initializer, and OnAlarm defaults to false.
	/// </summary>
	public BosMon.Prefs.TKeyVal<bool>[] BoolVariables
	{
		get
		{

			return new TKeyVal<bool>[]
				{ 
					new TKeyVal<bool>( "Enabled", true ),
					new TKeyVal<bool>( "OnAlarm", false ),
				};
		}
	}

	public BosMon.Prefs.TKeyVal<int>[] IntVariables
	{
		get
		{
			return new TKeyVal<int>[]
				{ 
					new TKeyVal<int>( StringResolver.GetString( -1844668745 ), -1 ),
					new TKeyVal<int>( "Port", 0 ),
				};
		}
	}

	public BosMon.Prefs.TKeyVal<string>[] StringVariables
	{
		get
		{
			return new TKeyVal<string>[]
				{ 
					new TKeyVal<string>( "Address", string.Empty ),
					new TKeyVal<string>( "EventData", string.Empty ),
				};
		}
	}

	/// <summary>
	/// No long-valued keys or sections are declared, so both this and Sections return null.
	/// </summary>
	public BosMon.Prefs.TKeyVal<long>[] LongVariables
	{
		get
		{
			return null;
		}
	}
	
	public BosMon.Prefs.TKeyVal<bool>[] Sections
	{
		get
		{
			return null;
		}
	}

	#endregion

	#region Properties

	public TelegramsEvents.Actions.IActionProvider ActionProvider
	{
		get
		{
			return( m_actionProvider );
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// MemberwiseClone shares the provider and string references; clearing the storage keeps the
	/// copy's setters from writing into the original's storage until a new Storage is assigned.
	/// </summary>
	public object Clone()
	{
		AlarmConfigurationTemplate template	= (AlarmConfigurationTemplate)this.MemberwiseClone();
		
		template.m_configurationStorage					= null;

		return( template );
	}

	#endregion

	#region Attributes

	private const int											TemplateVersion		= 11;

	private IBosMonConfigurationStorage							m_configurationStorage;

	private bool												m_Enabled			= true;
	private bool												m_OnAlarm;
	private int													m_EventPort;
	private string												m_EventAddress;

	private string												m_EventData;

	private SpeechActionProvider								m_actionProvider;

	#endregion
}
