/*
 * Wraps one telegram with an event name, optional section templates, a variables collection and an
 * output format, and serializes them into a string. SerializeToString asks the factory for a
 * writer and prepends an XML declaration when that writer is the XML one. It then passes itself to
 * the writer under the object name eventxml, together with extension indices that leave out the
 * short-description extension. GetSerializedData picks a flat field layout for XML_FORMAT and a
 * layout embedding the whole telegram otherwise. The telegram must be set before serializing, and
 * the variables too whenever filters are set.
 */
using System;

using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Data.Serialization;
using System.Text;

internal sealed class TelegramSerializable : RecorderBase, IBosMonSerializable
{
	#region Constructor

	/// <summary>
	/// sequenceId goes to the inherited sequence member, while m_sequence changes only through
	/// SetSequence. A null factory throws at once.
	/// </summary>
	public TelegramSerializable( int sequenceId, BosMon.Data.Serialization.IBosMonSerializationWriterFactory bosMonSerializationWriterFactory )
	{
		sequence								= sequenceId;

		m_bosMonSerializationWriterFactory		= bosMonSerializationWriterFactory ?? throw new BosMonArgumentNullException();
	}

	#endregion

	#region Accessors

	public BosMon.Data.Variables.IVariablesCollection GetVariables()
	{
		return m_variablesCollection;
	}

	public void SetVariables( BosMon.Data.Variables.IVariablesCollection value )
	{
		m_variablesCollection = value;
	}

	public BosMon.Data.Telegrams.ITelegram GetTelegram()
	{
		return m_telegram;
	}

	public void SetTelegram( BosMon.Data.Telegrams.ITelegram value )
	{
		m_telegram = value;
	}

	public int GetSequence2()
	{
		return m_sequence;
	}

	public void SetSequence( int value )
	{
		m_sequence = value;
	}

	public string GetCategory()
	{
		return m_category;
	}

	public void SetCategory( string value )
	{
		m_category = value;
	}

	public string GetEventName()
	{
		return m_eventName;
	}

	public void SetEventName( string value )
	{
		m_eventName = value;
	}

	public bool GetIncludeDetails()
	{
		return m_includeDetails;
	}

	public void SetIncludeDetails( bool value )
	{
		m_includeDetails = value;
	}

	public string[] GetFilters()
	{
		return m_filters;
	}

	public void SetFilters( string[] value )
	{
		m_filters = value;
	}

	public string GetNodeName()
	{
		return m_nodeName;
	}

	public void SetNodeName( string value )
	{
		m_nodeName = value;
	}

	public TelegramsEvents.Actions.NETWORK_EVENT_FORMAT GetFormat()
	{
		return m_eventFormat;
	}

	public void SetFormat( TelegramsEvents.Actions.NETWORK_EVENT_FORMAT value )
	{
		m_eventFormat = value;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Lists every extension index except the excluded one, in order. With ExtCount 4 and
	/// excludedIndex 1: i=0 stores 0 in slot 0, i=1 decrements and then increments target back to
	/// 1, and i=2 and i=3 fill slots 1 and 2, giving {0, 2, 3}. excludedIndex must lie in
	/// 0..ExtCount-1, since the array has exactly ExtCount-1 slots.
	/// </summary>
	private static int[] GetExtensionIndicesExcept( int excludedIndex )
	{
		int[] indices	= new int[TelegramExtensionManager.ExtCount - 1];
		int target		= 0;

		for( int i = 0; i < TelegramExtensionManager.ExtCount; i++ )
		{
			if( i == excludedIndex )
			{
				target--;
			}
			else
			{
				indices[target] = i;
			}

			target++;
		}

		return indices;
	}

	public string SerializeToString()
	{
		StringBuilder sb							= new StringBuilder();
		BosMon.Data.Serialization.IBosMonSerializationWriter					outputWriter	= m_bosMonSerializationWriterFactory.CreateInstance();
		TelegramSerializationAdditionalInfo info	= new TelegramSerializationAdditionalInfo( GetExtensionIndicesExcept( AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex ) );

		// Only the XML writer gets the declaration line ahead of its output.
		if( outputWriter is BosMon.Data.Serialization.BosMonXmlSerializationWriter )
		{
			sb.AppendLine( @"<?xml version=""1.0"" encoding=""utf-8"" ?>" );
		}

		outputWriter.Serialize( this, this.GetSerializedObjectName( null ), sb, info );

		return sb.ToString();
	}

	private void SerializeData( BosMon.Data.Serialization.IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo )
	{
		// XML writers open this block with a format property of eventxml; other writers open it
		// plainly.
		if( writer is BosMonXmlSerializationWriter )
		{
			((BosMonXmlSerializationWriter)writer).Begin( new BosMonXmlProperty( "format", "eventxml" ) );
		}
		else
		{
			writer.Begin();
		}

		writer.Write( "event", GetEventName() );

		if( GetFilters() != null )
		{
			// Each filter is a template whose variables are replaced from the collection before it
			// is written as a section.
			foreach( string section in GetFilters() )
			{
				writer.Write( "section", GetVariables().ReplaceVariables( section ) );
			}
		}

		// The telegram is written whole under its own object name, with additionalInfo carrying
		// the extension indices chosen in SerializeToString.
		writer.Write( GetTelegram().GetSerializedObjectName( additionalInfo ), GetTelegram(), additionalInfo );

		writer.End();
	}

	/// <summary>
	/// Writes flat fields instead of the whole telegram: address, type, a Unix millisecond
	/// timestamp and a time field that is always 0, followed by type-specific and description
	/// fields.
	/// </summary>
	private void SerializeDataXml( BosMon.Data.Serialization.IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo )
	{
		writer.Begin();

		writer.Write( "event", GetEventName() );

		writer.Write( "source", GetTelegram().Address );
		writer.Write( "type", GetTelegram().Type );
		writer.Write( "timestamp", BosMon.Utils.Misc.ConvertToUnixTimestampMilli( GetTelegram().Timestamp, false ) );
		writer.Write( "time", 0 );

		if( GetTelegram() is FmsTelegram telegramFms )
		{
			// The status is written in decimal here, unlike the two-digit hex form
			// BuildDescription uses.
			writer.Write( "status", telegramFms.Status.ToString() );

			if( telegramFms.GetDirection() == FmsTelegram.Direction.From )
			{
				writer.Write( "direction", "from" );
			}
			else
			{
				writer.Write( "direction", "to" );
			}

			// The message is written only for FMS status telegrams.
			if( ( telegramFms.Flags & TelegramFlags.STATUS_TELEGRAM ) == TelegramFlags.STATUS_TELEGRAM )
			{
				writer.Write( "message", telegramFms.Message );
			}
		}
		else if( GetTelegram() is PocsagTelegram telegramPocsag )
		{
			writer.Write( "function", telegramPocsag.Func );
			writer.Write( "message", telegramPocsag.Message );
		}

		// Because of the as-cast, a null or non-description extension skips all description
		// fields; empty strings are omitted as well.
		IDescription telegramDescriptions = GetTelegram().Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as IDescription;

		if( telegramDescriptions != null )
		{
			if( telegramDescriptions is IDescriptionWithLocation descriptionWithLocation )
			{
				if( !string.IsNullOrEmpty( descriptionWithLocation.Location ) )
				{
					writer.Write( "location", descriptionWithLocation.Location );
				}
			}

			if( !string.IsNullOrEmpty( telegramDescriptions.ShortDescription ) )
			{
				writer.Write( "shortDescription", telegramDescriptions.ShortDescription );
			}

			if( !string.IsNullOrEmpty( telegramDescriptions.LongDescription ) )
			{
				writer.Write( "longDescription", telegramDescriptions.LongDescription );
			}
		}

		if( GetFilters() != null )
		{
			foreach( string section in GetFilters() )
			{
				writer.Write( "section", GetVariables().ReplaceVariables( section ) );
			}
		}

		writer.End();
	}

	public void GetSerializedData( BosMon.Data.Serialization.IBosMonSerializationWriter writer, BosMon.Data.Serialization.IBosMonSerializationAdditionalInfo info )
	{
		// Any format other than XML_FORMAT falls to the generic layout.
		if( GetFormat() == TelegramsEvents.Actions.NETWORK_EVENT_FORMAT.XML_FORMAT )
		{
			SerializeDataXml( writer, info );
		}
		else
		{
			SerializeData( writer, info );
		}
	}

	public string GetSerializedObjectName( BosMon.Data.Serialization.IBosMonSerializationAdditionalInfo info )
	{
		return "eventxml";
	}

	#endregion

	#region Attributes

	private BosMon.Data.Variables.IVariablesCollection					m_variablesCollection;
	private BosMon.Data.Telegrams.ITelegram								m_telegram;

	private int															m_sequence;
	private string														m_category;
	private string														m_eventName;
	private bool														m_includeDetails;
	private string[]													m_filters;
	private string														m_nodeName;
	private TelegramsEvents.Actions.NETWORK_EVENT_FORMAT				m_eventFormat;

	private readonly BosMon.Data.Serialization.IBosMonSerializationWriterFactory					m_bosMonSerializationWriterFactory;

	#endregion
}
