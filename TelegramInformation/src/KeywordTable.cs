/*
 * Refills the registry from a CSV file, one keyword pair per non-empty row, made from the first
 * and second columns. Any further columns are ignored. A missing file leaves the registry empty,
 * and read errors propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BosMon;
using BosMon.Data.Keyword;
using BosMon.Utils;


internal sealed class KeywordTable : KeywordRegistry
{
	public void LoadFromCsv( string path )
	{
		this.ClearKeywords();
		if( File.Exists( path ) )
		{
			try
			{
				using( CSVReader csvreader = new CSVReader( new FileInfo( path ) ) )
				{
					string text;
					for( ; ; )
					{
						List<string> list;
						// A null row marks the end of the file.
						if( ( list = csvreader.ReadRow() ) == null )
						{
							break;
						}
						if( list.Count > 0 )
						{
							string text2 = list[ 0 ];
							text = string.Empty;
							// A one-column row such as "A" gives the pair ("A", "").
							if( list.Count > 1 )
							{
								text = list[ 1 ];
							}
							StringPair pair = new StringPair( text2, text );
							base.AddKeyword( pair );
						}
					}
				}
			}
			catch( Exception )
			{
				throw;
			}
		}
	}
}
