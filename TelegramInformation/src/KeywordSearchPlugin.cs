/*
 * Keeps a keyword table filled from a CSV file whose path is held in plugin configuration, and
 * answers keyword lookups from it. Start creates the table and loads it if a path is set. Stop
 * clears the table and drops it. FindKeywords and GetKeywordCount depend on that started state.
 * Changing the path, or confirming the settings dialog, reloads the table only while the plugin is
 * started, because the table exists only between Start and Stop.
 */
using System;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Keyword;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.Utils;


internal sealed class KeywordSearchPlugin : PluginBase, IKeywordSearchProvider, TelegramInformation.ISearchProvider
{
	public KeywordSearchPlugin( IBosMonConfigurationStorage storage ) : base( ComputeUid(), storage )
	{
	}

	public static int ComputeUid()
	{
		return Misc.CreateUID( StringLookup.GetString( -1907472328 ) );
	}

	public string GetFilePath()
	{
		return this.filePath;
	}

	public void SetFilePath( string path )
	{
		this.filePath = path;
		// The path is persisted first; the reload is skipped before Start because keywordTable is
		// still null then.
		base.WriteIfNotNull( StringLookup.GetString( -1907472292 ), path );
		if( this.isStarted )
		{
			this.LoadKeywords( false );
		}
	}

	public int GetKeywordCount()
	{
		if( !this.isStarted )
		{
			// Reports zero instead of touching the table, which is null while stopped.
			return 0;
		}
		return this.keywordTable.GetKeywordCount();
	}

	public IAlarmKeywords FindKeywords( string address, string message )
	{
		if( !this.isStarted )
		{
			throw new BosMonInternalException( StringLookup.GetString( -1907472307 ) );
		}
		return this.keywordTable.FindKeywords( address, message );
	}

	public override void Start()
	{
		base.Start();
		// The guard keeps a second Start call from replacing an already loaded table.
		if( !this.isStarted )
		{
			this.keywordTable = new KeywordTable();
			if( this.filePath.Length > 0 )
			{
				this.LoadKeywords( false );
			}
			// The flag is set only after loading, but LoadKeywords uses keywordTable directly, so
			// loading here still works.
			this.isStarted = true;
		}
	}

	public override void Stop()
	{
		base.Stop();
		if( this.isStarted )
		{
			this.isStarted = false;
			this.keywordTable.ClearKeywords();
			this.keywordTable = null;
		}
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		// The stored integer must equal ComputeUid, otherwise a format exception is thrown before
		// the path is read.
		if( Storage.ReadInteger( StringLookup.GetString( -1907471979 ) ) != KeywordSearchPlugin.ComputeUid() )
		{
			throw new BosMonFormatException();
		}
		this.filePath = Storage.ReadString( StringLookup.GetString( -1907472292 ) );
	}

	public override DialogResult EditSettings()
	{
		KeywordFileDialog dialog = new KeywordFileDialog( this );
		if( dialog.ShowDialog() == DialogResult.OK )
		{
			if( this.isStarted )
			{
				// Passing true reports load errors in a message box, since the user just confirmed
				// the dialog; other callers only log them.
				this.LoadKeywords( true );
			}
			return DialogResult.OK;
		}
		return DialogResult.Cancel;
	}

	private void LoadKeywords( bool showErrors )
	{
		try
		{
			this.keywordTable.LoadFromCsv( this.filePath );
			BosMon.Instance.Host.ProtocolMessage( StringLookup.GetString( -1907471972 ) + this.keywordTable.GetKeywordCount().ToString() + StringLookup.GetString( -1907471939 ) );
		}
		catch( Exception ex )
		{
			// Load errors are swallowed here. LoadFromCsv clears the table first, so rows read
			// before a failure stay in it.
			if( showErrors )
			{
				BosMonMessageBox.Show( StringLookup.GetString( -1907471909 ) + this.filePath + StringLookup.GetString( -1907471882 ) + ex.Message );
			}
			else
			{
				BosMon.Instance.Host.ProtocolMessage( StringLookup.GetString( -1907471909 ) + this.filePath + StringLookup.GetString( -1907471882 ) + ex.Message );
			}
		}
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			// Adds the path variable with an empty default in front of the base class's string
			// variables.
			return base.Merge( new TKeyVal<string>[]
			{
				new TKeyVal<string>( StringLookup.GetString( -1907472292 ), string.Empty )
			}, base.StringVariables );
		}
	}

	private KeywordTable keywordTable;

	private bool isStarted;

	private string filePath;
}
